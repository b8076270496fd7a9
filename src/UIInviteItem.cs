using UnityEngine;

/// <summary>
/// One invited friend in the invite list; isRefresh tells the list that the invite data changed.
/// </summary>
public class UIInviteItem : MonoBehaviour
{
    public static bool isRefresh = false;
    public UILabel m_kInviteTitle;
    public UILabel m_kInviteDesc;

    /// <summary>Shows the invite reward of CSVFacebookInviteConfig row nIndex.</summary>
    public void SetData(int nIndex)
    {
        CSVFacebookInviteConfig.Item kItem = CSVFacebookInviteConfig.Instance().GetItem(nIndex);
        m_kInviteTitle.text = kItem.strTitle;
        m_kInviteDesc.text = kItem.strDesc;
    }
}
