/*
 * Spins two transforms in opposite directions about z at 3 degrees per second each, scaled by
 * Time.deltaTime so the speed does not depend on frame rate.
 */
using UnityEngine;

public class UIHalo : MonoBehaviour 
{
    private const float SPEED = 3.0f;
    public UnityEngine.Transform    m_kBSpr;
    public UnityEngine.Transform    m_kFSpr;
	
	void Update () 
    {
        m_kBSpr.localRotation *= UnityEngine.Quaternion.Euler(0, 0, SPEED * Time.deltaTime);
        m_kFSpr.localRotation *= UnityEngine.Quaternion.Euler(0, 0, -SPEED*Time.deltaTime);
	}
}
