/*
 * When enabled, stretches a background's x scale to the screen's aspect ratio and places two edge
 * sprites at its ends.
 */
using UnityEngine;


// 让背景的图片根据分辨率适配

public class UIAdaptiveBg : MonoBehaviour
{
    public GameObject m_kBg;

    public GameObject m_kSpriteLeft;
    public GameObject m_kSpriteRight;

    private void OnEnable()
    {
        float screenWidth = (float)Screen.width;
        float screenHeight = (float)Screen.height;

        float screenRatio = screenWidth / screenHeight;//屏幕比例

        float bgRatio = 1.5f;//背景比例

        float bgNewRatio = screenRatio / bgRatio;

        Vector3 currentScaleRatio = m_kBg.transform.localScale;
        // 960 is the width at a 1.5 ratio. A 1920x1080 screen gives 1.778 / 1.5 ≈ 1.185, so a
        // width of about 1138.
        m_kBg.transform.localScale = new Vector3(960 * bgNewRatio, currentScaleRatio.y, currentScaleRatio.z);  //原图适配后的尺寸，修改成与sceen适应的尺寸

        m_kSpriteLeft.transform.localPosition = new Vector3(-m_kBg.transform.localScale.x / 2, m_kSpriteLeft.transform.localPosition.y, m_kSpriteLeft.transform.localPosition.z);  //把左边界放在原点
        m_kSpriteRight.transform.localPosition = new Vector3(m_kBg.transform.localScale.x / 2, m_kSpriteLeft.transform.localPosition.y, m_kSpriteLeft.transform.localPosition.z);
    }
}
