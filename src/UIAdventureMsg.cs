/*
 * Shows one message panel, which stays hidden from Awake until Run fills its text. A click hides
 * it again and reports which kind was shown to the adventure root.
 */
using UnityEngine;

/// <summary>
/// The adventure's opening (its title) or closing message; a tap hands back to the adventure.
/// </summary>
public class UIAdventureMsg : MonoBehaviour
{
    public enum AdventureMsgType
    {
        AMT_MESSAGE,
        AMT_PLAYER_REWARD,
    }

    public UIAdventure m_kRoot;
    public UILabel m_kMsgText;
    public GameObject m_kMsgBtn;

    AdventureMsgType m_eType;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        UIEventListener.Get(m_kMsgBtn).onClick += OnClick;
    }

    public void Run(sanguoprotocol.SCAdventureResult kResult, AdventureMsgType eType)
    {
        m_eType = eType;
        // A message shows the adventure's title from its table row; a reward shows the fixed
        // congratulation text.
        m_kMsgText.text = eType == AdventureMsgType.AMT_MESSAGE ? CSVAdventure.Instance().GetItem(kResult.nAdventureID).strTitle
            : ConstString.CongratulationsToGet;
        gameObject.SetActive(true);
    }

    void OnClick(GameObject kGo)
    {
        gameObject.SetActive(false);
        // The panel hides first, and then the root is told which type was shown.
        m_kRoot.ShowMsgReturned(m_eType);
    }
}
