using UnityEngine;

public class SkyBoxControl : MonoBehaviour {

    // Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Rotates 0.03 degrees about z every frame, so the speed follows the frame rate: about 1.8
        // degrees per second at 60 fps.
        gameObject.transform.Rotate(0.0f, 0.0f, 0.03f);
	}
}
