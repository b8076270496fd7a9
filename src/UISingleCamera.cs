using UnityEngine;

/// <summary>
/// The UI camera object; screens read its camera to scale to the screen.
/// </summary>
public class UISingleCamera : MonoBehaviour
{
    public Camera m_kCam;
}
