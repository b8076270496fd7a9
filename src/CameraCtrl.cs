/*
 * Drives the main camera each frame as a chase view of the GameObject this component sits on. It
 * eases height and field of view toward a near or far preset and steps a yaw angle toward a
 * target. It then places the camera behind and above the object and aims it at a point above the
 * object's pivot. The near/far flag and target yaw come from two message listeners, registered in
 * Start and removed in OnDestroy, or from the public fields directly.
 */
using UnityEngine;

public class CameraCtrl : MonoBehaviour
{
    public float m_fCamHeightMax = 3.72f;
    public float m_fCamHeightCur;
    /// <summary>
    /// Offset along the rotated forward axis; being negative, it puts the camera behind the object,
    /// e.g. at yaw 0 the camera sits at (0, height, -6.2) from the object.
    /// </summary>
    public float m_fFollowMax = -6.2f;
    public float m_fCamHeightMin = 2.0f;
    private const float ms_fFOVMax = 60.0f;
    private const float ms_FOVMin = 30.0f;
    private float m_fFOVCur = CameraCtrl.ms_fFOVMax;

    public bool m_bFarToNear;

    private float m_fFOVSmoothVel;
    private float m_fHeightSmoothVel;

    public float m_fTargetYRot;
    private float m_fCurrentYRot;
    /// <summary>
    /// Fixed yaw step in degrees per frame, so turning speed depends on frame rate: a 90 degree
    /// change takes 90 frames.
    /// </summary>
    private float m_fDeltaRot = 1.0f;


    // Use this for initialization
    void Start()
    {
        m_fCamHeightCur = m_fCamHeightMax;

        MessageHelper.AddListener<bool>(MessageName.MN_CameraMove, OnCameraMove);
        MessageHelper.AddListener<float>(MessageName.MN_SetCameraYRot, OnCameraYRot);
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<bool>(MessageName.MN_CameraMove, OnCameraMove);
        MessageHelper.RemoveListener<float>(MessageName.MN_SetCameraYRot, OnCameraYRot);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bFarToNear)
        {
            // The smooth time is Time.deltaTime * 10, about 0.17 s at 60 fps, so the easing runs
            // faster at higher frame rates.
            m_fCamHeightCur = Mathf.SmoothDamp(m_fCamHeightCur, m_fCamHeightMin, ref m_fHeightSmoothVel, Time.deltaTime * 10f);
            m_fFOVCur = Mathf.SmoothDamp(m_fFOVCur, ms_FOVMin, ref m_fFOVSmoothVel, Time.deltaTime * 10f);
        }
        else
        {
            m_fCamHeightCur = Mathf.SmoothDamp(m_fCamHeightCur, m_fCamHeightMax, ref m_fHeightSmoothVel, Time.deltaTime * 10f);
            m_fFOVCur = Mathf.SmoothDamp(m_fFOVCur, ms_fFOVMax, ref m_fFOVSmoothVel, Time.deltaTime * 10f);
        }

        if (m_fCurrentYRot != m_fTargetYRot)
        {
            // The difference is taken raw, with no wrap at 360, so going from 350 toward 10 walks
            // down through 340 one-degree steps.
            float fAngleRevise = m_fCurrentYRot - m_fTargetYRot;
            // Within one step of the target the angle snaps to it, so it cannot overshoot and
            // oscillate around the target.
            if (fAngleRevise <= m_fDeltaRot && fAngleRevise >= -m_fDeltaRot)
            {
                m_fCurrentYRot = m_fTargetYRot;
            }
            else
            {
                int nDirection = 1;
                if (fAngleRevise > 0)
                {
                    nDirection = -1;
                }
                m_fCurrentYRot += nDirection * m_fDeltaRot;
            }
        }


        Camera kCameraMain = Camera.main;
        if (kCameraMain != null)
        {

            Vector3 vecPosition = gameObject.transform.position;
            Quaternion kRotation =   Quaternion.Euler(0, m_fCurrentYRot, 0);
            Vector3 kFollowVec = kRotation*Vector3.forward*m_fFollowMax;
            vecPosition.y += m_fCamHeightCur;
            vecPosition += kFollowVec;
            kCameraMain.transform.position = vecPosition;

            Vector3 vecDestination = gameObject.transform.position;
            // The aim point is 1.56 units above the object's pivot, whatever the current height
            // preset is.
            vecDestination.y += 1.56f;
            kCameraMain.transform.LookAt(vecDestination);
            kCameraMain.fieldOfView = m_fFOVCur;
        }
    }

    void SwitchToNear()
    {
        if (!m_bFarToNear)
        {
            m_bFarToNear = true;
        }
        else
        {
            return;
        }
    }

    void SwitchToFar()
    {
        if (m_bFarToNear)
        {
            m_bFarToNear = false;
        }
        else
        {
            return;
        }
    }

    void OnCameraMove(bool bNear)
    {
        // Only the FOV smoothing velocity is reset on a switch; the height keeps its current
        // SmoothDamp velocity.
        m_fFOVSmoothVel = 0.0f;
        if (bNear)
        {
            SwitchToNear();
        }
        else
        {
            SwitchToFar();
        }
    }

    /// <summary>
    /// Cameras the Y rot.
    /// </summary>
    /// <param name="fTargetYRot">f target Y rotation.</param>
    void OnCameraYRot(float fTargetYRot)
    {
        m_fTargetYRot = fTargetYRot;
    }
}
