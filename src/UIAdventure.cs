/*
 * Coordinates an adventure's display across child views and keeps the current result for them.
 * RunAdventure starts the message view. When the opening message returns, ShowMsgReturned starts
 * the small, medium or big view for table size 3, 2 or 1, and those views call back to show
 * rewards. After the reward view, RewardReturned shows the player-reward message, and its return
 * closes the adventure UI.
 */
using UnityEngine;

public class UIAdventure : MonoBehaviour
{
    [SerializeField]
    private UITexture m_scrollBg;

    public UIAdventureMsg m_kMsg;
    public UIAdventureReward m_kReward;
    public UIAdventureBig m_kBig;
    public UIAdventureMedium m_kMedium;
    public UIAdventureSmall m_kSmall;
    private sanguoprotocol.SCAdventureResult m_kCurrentAdventureResult;

    private enum BigAdventureState
    {
        BAS_SHOW_MESSAGE = 0,
        BAS_SELECTION = 1,
        BAS_SELECTED = 2,
    }

	// Use this for initialization
	void Start () 
    {
        RenderUtility.LoadUITexture(m_scrollBg, "Essential/UI/Other/Scroll01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    //***************对外接口***************
    //从UIManager调到此
    public void RunAdventure(sanguoprotocol.SCAdventureResult kAdventureResult)
    {
        m_kCurrentAdventureResult = kAdventureResult;
        m_kMsg.Run(m_kCurrentAdventureResult, UIAdventureMsg.AdventureMsgType.AMT_MESSAGE);
    }

    //消息显示状态机
    public void ShowMsgReturned(UIAdventureMsg.AdventureMsgType eAMT)
    {
        if(UIAdventureMsg.AdventureMsgType.AMT_MESSAGE == eAMT)
        {
            CSVAdventure.Item kCSVAdvItem = CSVAdventure.Instance().GetItem(m_kCurrentAdventureResult.nAdventureID);
            // A size other than 1, 2 or 3 starts no view, so the flow stops here.
            if (kCSVAdvItem.nSize == 3)
            {
                m_kSmall.Run(m_kCurrentAdventureResult);
            }
            else if(kCSVAdvItem.nSize == 2)
            {
                m_kMedium.Run(m_kCurrentAdventureResult);
            }
            else if(kCSVAdvItem.nSize == 1)
            {
                m_kBig.Run(m_kCurrentAdventureResult);
            }
        }
        else if(UIAdventureMsg.AdventureMsgType.AMT_PLAYER_REWARD == eAMT)
        {
            UIManager.Instance().CloseAdventureUI(m_kCurrentAdventureResult);
        }
    }

    //消息显示状态机
    public void RewardReturned()
    {
        m_kMsg.Run(m_kCurrentAdventureResult, UIAdventureMsg.AdventureMsgType.AMT_PLAYER_REWARD);
    }

    //奖励显示状态机
    public void ShowAdventureReturn()
    {
        // Called by a size view when it exits, for example UIAdventureBig after its ending.
        m_kReward.Run(m_kCurrentAdventureResult);
    }

    
}
