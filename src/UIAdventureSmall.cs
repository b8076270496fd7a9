using UnityEngine;

/// <summary>
/// A small adventure: each entry's message, then on a tap its outcome, then the next entry; after
/// the last it hands back to the adventure.
/// </summary>
public class UIAdventureSmall : MonoBehaviour
{
    public UIAdventure m_kRoot;
    public UILabel m_kStageText;
    public GameObject m_kStageBtn;

    sanguoprotocol.SCAdventureResult m_kResult;
    int m_nStep;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        UIEventListener.Get(m_kStageBtn).onClick += OnClick;
    }

    public void Run(sanguoprotocol.SCAdventureResult kResult)
    {
        m_kResult = kResult;
        m_nStep = 0;
        gameObject.SetActive(true);
        Show();
    }

    /// <summary>
    /// Even steps show entry step/2's message, odd ones its outcome (2 is a miss).
    /// </summary>
    void Show()
    {
        int i = m_nStep / 2;
        if (m_nStep % 2 == 0)
        {
            m_kStageText.text = SYSAdventureSystem.GetMsgText(m_kResult.nAdventureID, i + 1);
        }
        else
        {
            m_kStageText.text = m_kResult.nAdventureResultList[i] == 2 ? ConstString.Regret : SYSAdventureSystem.GetRewardDesc(m_kResult.nAdventureID, i + 1);
        }
    }

    void OnClick(GameObject kGo)
    {
        if (m_kResult == null)
        {
            return;
        }
        if (++m_nStep < m_kResult.nAdventureResultList.Count * 2)
        {
            Show();
            return;
        }
        m_kResult = null;
        gameObject.SetActive(false);
        m_kRoot.ShowAdventureReturn();
    }
}
