/*
 * Keeps a list of channel indexes. A button's position in m_kBtnChannels is its channel index, and
 * m_kChecks shows a mark at the same index. A click toggles that index, draws the marks again and
 * passes the list to the main chat panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the channels (EChatMsgType, one button and check mark each) whose messages the main screen's chat
/// panel shows.
/// </summary>
public class UIChatChannelConfig : MonoBehaviour
{
    public UIMainChatPanel m_kPanelChat;
    public GameObject m_kBtnClose;
    public GameObject[] m_kBtnChannels;
    public GameObject[] m_kChecks;
    private List<int> m_kFilter = new List<int>();

    void Start()
    {
        UIEventListener.Get(m_kBtnClose).onClick += go => gameObject.SetActive(false);
        foreach (GameObject kBtn in m_kBtnChannels)
        {
            UIEventListener.Get(kBtn).onClick += OnChannel;
        }
        gameObject.SetActive(false);
    }

    public void SetFliter(List<int> kFilter)
    {
        // Keeps the caller's list itself, not a copy, so toggling here changes that same list.
        m_kFilter = kFilter;
        for (int i = 0; i < m_kChecks.Length; ++i)
        {
            m_kChecks[i].SetActive(m_kFilter.Contains(i));
        }
    }

    void OnChannel(GameObject go)
    {
        int nType = System.Array.IndexOf(m_kBtnChannels, go);
        // Remove returns false when the index was not in the list, so the click adds it; for
        // example, [0, 2] becomes [0] on a click of button 2.
        if (!m_kFilter.Remove(nType))
        {
            m_kFilter.Add(nType);
        }
        SetFliter(m_kFilter);
        m_kPanelChat.SetFilterList(m_kFilter);
    }
}
