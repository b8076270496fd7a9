using UnityEngine;

/// <summary>
/// This is an empty MonoBehaviour. Its Start and Update do nothing.
/// </summary>
public class UnitFSMStateWander : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
