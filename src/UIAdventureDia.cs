using UnityEngine;

/// <summary>
/// An event shown as a dialog: the NPC's name and the event's text (CSVEventShow).
/// </summary>
public class UIAdventureDia : MonoBehaviour
{
    public UILabel m_kDiaName;
    public UILabel m_kDiaText;

    public void SetData(int nId)
    {
        CSVEventShow.Item kItem = CSVEventShow.Instance().GetItem(nId);
        m_kDiaName.text = kItem.strNpcName;
        m_kDiaText.text = kItem.strDesc;
    }
}
