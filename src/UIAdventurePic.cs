using UnityEngine;

/// <summary>
/// An event shown as a picture with its text (CSVEventShow).
/// </summary>
public class UIAdventurePic : MonoBehaviour
{
    public UITexture m_kPic;
    public UILabel m_kPicText;

    public void SetData(int nId)
    {
        CSVEventShow.Item kItem = CSVEventShow.Instance().GetItem(nId);
        RenderUtility.LoadUITexture(m_kPic, kItem.strPicName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        m_kPicText.text = kItem.strDesc;
    }
}
