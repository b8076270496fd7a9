using UnityEngine;

/// <summary>
/// The adventure's rewards: the reward of each entry not missed (2); a tap hands back to the
/// adventure.
/// </summary>
public class UIAdventureReward : MonoBehaviour
{
    public UIAdventure m_kRoot;
    public UILabel m_kRewardText;
    public GameObject m_kRewardBtn;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        UIEventListener.Get(m_kRewardBtn).onClick += OnClick;
    }

    public void Run(sanguoprotocol.SCAdventureResult kResult)
    {
        string strText = string.Empty;
        for (int i = 0; i < kResult.nAdventureResultList.Count; ++i)
        {
            if (kResult.nAdventureResultList[i] != 2)
            {
                strText += SYSAdventureSystem.GetRewardName(kResult.nAdventureID, i + 1) + "\n";
            }
        }
        m_kRewardText.text = strText;
        gameObject.SetActive(true);
    }

    void OnClick(GameObject kGo)
    {
        gameObject.SetActive(false);
        m_kRoot.RewardReturned();
    }
}
