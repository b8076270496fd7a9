/*
 * Enlarges the login effects once, in Awake, so they cover screens whose aspect differs from 960
 * by 640.
 */
using UnityEngine;

public class UILoginFxController : MonoBehaviour
{
    public UILoginFxController()
    {
    }

    private void _adjust()
    {
        float width = 960f;
        float height = 640f;
        float maxRatio = width / height;

        float ratio = 1f * Screen.width / Screen.height;
        float scale = ratio > maxRatio ? ratio : 1f;

        float defaultRatio = 1f * Screen.width / 960f;
        float scaleRatio = 1f * Screen.height / 640f;
        // Multiplies by the larger of width/960 and height/640 over the smaller, so the scale
        // never shrinks; 1920×1080 gives 2 and 1.6875, scaling by about 1.185.
        if (scaleRatio > defaultRatio)
        {
            this.transform.localScale *= scaleRatio / defaultRatio;
        }
        else
        {
            this.transform.localScale *= defaultRatio / scaleRatio;
        }
    }

    private void Awake()
    {
        this._adjust();
    }
}
