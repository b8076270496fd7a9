/*
 * Moves an NPC along a fixed, repeating path. After a start delay it moves forward every frame and
 * steers by which frame window its step counter is in. Past the last threshold it snaps back to
 * its starting pose and starts again. Counts are in frames, not seconds, so speed and path length
 * follow the frame rate. Each window runs from one threshold up to, but not including, the next,
 * so a window is empty unless its thresholds ascend.
 */
using UnityEngine;

public class GuildNpcAI : MonoBehaviour
{
    /// <summary>
    /// Distance moved along local forward each moving frame.
    /// </summary>
    public float fSpeed = 0.002f;
    /// <summary>
    /// Yaw in degrees applied each frame while the left or right flag is set.
    /// </summary>
    private float fLeftSpeed = -0.5f;
    private float fRightSpeed = 0.5f;
    public int nFirstState = 0;
    private int nStep = 0;
    private bool bStepLeft = false;
    private bool bStepRight = false;
    /// <summary>
    /// Frame thresholds for the turn pattern: left, straight, right, straight, right, straight,
    /// right, straight, left, straight. For example, with the first two at 10 and 20, frames 10 to
    /// 19 turn left 0.5 degrees each, 5 degrees in all.
    /// </summary>
    public int nStepOneDistance = 0;
    public int nStepTwoDistance = 0;
    public int nStepThreeDistance = 0;
    public int nStepFourDistance = 0;
    public int nStepFiveDistance = 0;
    public int nStepSixDistance = 0;
    public int nStepSevenDistance = 0;
    public int nStepEightDistance = 0;
    public int nStepNineDistance = 0;
    public int nStepTenDistance = 0;
    public int nStepElevenDistance = 0;
    /// <summary>
    /// Frame count at which the pose and counter reset, checked only when no earlier window
    /// matches.
    /// </summary>
    public int nStepMax = 0;
    /// <summary>
    /// Frames waited so far. Moving starts on the first frame where this exceeds nStartTime, so
    /// nStartTime 30 starts on frame 31.
    /// </summary>
    private int nReadyTime = 0;
    public int nStartTime = 0;
    /// <summary>
    /// Setting it true beforehand skips the start delay.
    /// </summary>
    public bool bFlagStart = false;

    private Vector3 vInitPos;
    private Quaternion vInitRot;

    void Awake()
    {
        nStep = 0;
        bStepLeft = false;
        bStepRight = false;

        // Local pose saved so each loop restarts from the same place.
        vInitPos = this.gameObject.transform.localPosition;
        vInitRot = this.gameObject.transform.localRotation;
    }

    void Update()
    {
        if (bFlagStart == false)
        {
            nReadyTime++;

            if (nReadyTime > nStartTime)
            {
                bFlagStart = true;
            }
        }

        if (bFlagStart == true)
        {
            transform.Translate(Vector3.forward * fSpeed);

            // Counted after moving, so the first moving frame is step 1.
            nStep++;
            if (nStep >= nStepOneDistance && nStep < nStepTwoDistance)
            {
                ChangePosition(1);
            }
            else if (nStep >= nStepTwoDistance && nStep < nStepThreeDistance)
            {
                ChangePosition(0);
            }
            else if (nStep >= nStepThreeDistance && nStep < nStepFourDistance)
            {
                ChangePosition(2);
            }
            else if (nStep >= nStepFourDistance && nStep < nStepFiveDistance)
            {
                ChangePosition(0);
            }
            else if (nStep >= nStepFiveDistance && nStep < nStepSixDistance)
            {
                ChangePosition(2);
            }
            else if (nStep >= nStepSixDistance && nStep < nStepSevenDistance)
            {
                ChangePosition(0);
            }
            else if (nStep >= nStepSevenDistance && nStep < nStepEightDistance)
            {
                ChangePosition(2);
            }
            else if (nStep >= nStepEightDistance && nStep < nStepNineDistance)
            {
                ChangePosition(0);
            }
            else if (nStep >= nStepNineDistance && nStep < nStepTenDistance)
            {
                ChangePosition(1);
            }
            else if (nStep >= nStepTenDistance && nStep < nStepElevenDistance)
            {
                ChangePosition(0);
            }
            else if (nStep >= nStepMax)
            {
                // The turn flags are left as last set, so a reset while turning keeps turning.
                this.gameObject.transform.localPosition = vInitPos;
                this.gameObject.transform.localRotation = vInitRot;
                nStep = 0;
            }

            // Turn flags persist between windows and are applied after the forward move.
            if (bStepLeft == true)
            {
                transform.Rotate(new Vector3(0, fLeftSpeed, 0));
            }
            if (bStepRight == true)
            {
                transform.Rotate(new Vector3(0, fRightSpeed, 0));
            }
        }
    }

    /// <summary>
    /// 0 goes straight, 1 turns left and 2 turns right; any other value leaves the flags unchanged.
    /// </summary>
    private void ChangePosition(int nType)
    {
        if (nType == 0)
        {
            bStepLeft = false;
            bStepRight = false;
        }
        else if (nType == 1)
        {
            bStepLeft = true;
            bStepRight = false;
        }
        else if (nType == 2)
        {
            bStepLeft = false;
            bStepRight = true;
        }
    }
}
