using UnityEngine;

/// <summary>
/// An event shown as a letter: the event's text (CSVEventShow).
/// </summary>
public class UIAdventureMail : MonoBehaviour
{
    public UILabel m_kMailText;

    public void SetData(int nId)
    {
        m_kMailText.text = CSVEventShow.Instance().GetItem(nId).strDesc;
    }
}
