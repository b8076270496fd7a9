/*
 * Shows the selected server's name and builds one clickable row per entry in the server system's
 * connect list. Call InitCharInfo before InitUI so that each row can add the player's character
 * text, looked up by the game server id as a string. Clicking a row selects that index, updates
 * the name label, hides the list and shows the login receiver's server button.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The login screen's server choice: the selected server's name, and a panel with one row per server
/// (its name and, when known, the player's character there); a row's click selects that server.
/// </summary>
public class UIServerList : MonoBehaviour
{
    public UILabel m_kLabServerName;
    public GameObject m_kPanelList;
    public UIGrid m_kGrid;

    private Dictionary<string, string> m_kCharInfo = new Dictionary<string, string>();

    public void SetDefaultServer()
    {
        m_kLabServerName.text = SYSServerSystem.Instance().GetSelectConnectInfo().m_strConnectName;
    }

    public void InitCharInfo(Dictionary<string, string> kCharInfo)
    {
        m_kCharInfo = kCharInfo;
    }

    public void InitUI()
    {
        foreach (Transform t in m_kGrid.transform)
        {
            Destroy(t.gameObject);
        }
        List<ConnectInfo> kList = SYSServerSystem.Instance().GetNewConnectList();
        for (int i = 0; i < kList.Count; ++i)
        {
            GameObject kRow = new GameObject("server" + i);
            kRow.transform.parent = m_kGrid.transform;
            kRow.AddComponent<BoxCollider>();
            string strChar;
            // When the id is missing, strChar stays null and the row shows only the server name.
            m_kCharInfo.TryGetValue(kList[i].m_iGameServerID.ToString(), out strChar);
            kRow.AddComponent<UILabel>().text = kList[i].m_strConnectName + (string.IsNullOrEmpty(strChar) ? "" : " " + strChar);
            // Copying i gives each click handler its own index. If the handlers captured the loop
            // variable, every row would select kList.Count.
            int nIndex = i;
            UIEventListener.Get(kRow).onClick += go => OnSelect(nIndex);
        }
        m_kGrid.Reposition();
        m_kPanelList.SetActive(true);
    }

    void OnSelect(int nIndex)
    {
        SYSServerSystem.Instance().SetSelectConnectInfo(nIndex);
        SetDefaultServer();
        m_kPanelList.SetActive(false);
        NGUITools.FindInParents<UILoginReciever>(gameObject).ShowBtnServer(true);
    }
}
