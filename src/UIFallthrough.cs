using UnityEngine;

public class UIFallthrough : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only logs the click; it has no other effect.
    /// </summary>
    void OnClick()
    {
        Debug.Log("click me !");
    }
}
