using UnityEngine;

/// <summary>
/// A scene's water surface; its mode (simple, reflective, refractive) follows the quality level.
/// </summary>
public class Water : MonoBehaviour
{
    public enum WaterMode
    {
        Simple = 0,
        Reflective = 1,
        Refractive = 2,
    }

    public WaterMode m_WaterMode = WaterMode.Refractive;
}
