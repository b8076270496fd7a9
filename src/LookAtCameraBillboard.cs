using UnityEngine;

[ExecuteInEditMode]
public class LookAtCameraBillboard : MonoBehaviour {

    Transform mMainCamera;
    Transform mThisTransform;

    // Use this for initialization
    void Start()
    {
        mMainCamera = Camera.main.transform;
        mThisTransform = this.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Reacquired when the cached camera has been destroyed.
        if (mMainCamera == null)
        {
            mMainCamera = Camera.main.transform;
        }
        // World forward is the up hint, so the object's up axis turns toward +Z.
        mThisTransform.LookAt(mMainCamera, Vector3.forward);
    }
}
