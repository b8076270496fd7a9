/*
 * Gives the horizontal offset, in units of a 960×640 layout, when the screen is wider than 3:2.
 */
using UnityEngine;

public class UIUtility {

    public static float GetDockOffsetX()
    {
        // For 1136×640, fx ≈ 1.183 and fy = 1, so the offset is 0.183 × 960 / 2 ≈ 88; a 3:2 or
        // narrower screen gives 0.
        float fx = (float)Screen.width / 960.0f;
        float fy = (float)Screen.height / 640.0f;

        if (fx > fy)
        {
            return ((fx - fy)/fy)*960.0f/2.0f;
        }
        else
        {
            return 0.0f;
        }
    }    
}
