/*
 * Runs the big adventure view as a state machine over the result's entry list, moving one step per
 * click. Run sets the title and prologue and resets to the first entry. Clicks then show an
 * entry's message, spin the lantern toward the entry's reward, stop it and show the outcome, and
 * move on to the next entry or the ending text. A click on the ending hides the view and hands
 * control back to the root to show rewards. Entry index i is looked up in the text tables as i +
 * 1.
 */
using UnityEngine;
using System;
using sanguoprotocol;


public class UIAdventureBig : MonoBehaviour
{
    //***************定义变量***************
    private Int32 m_nCurIndex;  //循环EventList的Index

    private sanguoprotocol.SCAdventureResult m_kSCAdventureResult;
    private BigAdventureState m_eCurState;  //当前的EventList执行进度

    public UILantern m_kLantern;
    public GameObject m_kBtn;
    public UILabel m_kTopText;  //大标题
    public UILabel m_kBottomText;  //小对话框

    public UIAdventure m_kRoot;

    private enum BigAdventureState
    {
        BAS_PROLOGUE = 0,
        BAS_MESSAGE = 1,
        BAS_LANTERN = 2,
        BAS_RESULT = 3,
        BAS_END = 4,
    }

    //***************函数***************
    // Use this for initialization
	void Start ()
    {
        UIEventListener.Get(m_kBtn).onClick += OnClick;
	}
    
    //***************对外接口***************
    //UIAdventure调这个
    public void Run(sanguoprotocol.SCAdventureResult kSCAdventureResult)
    {
        //初始化
        m_kSCAdventureResult = kSCAdventureResult;
        m_eCurState = BigAdventureState.BAS_PROLOGUE;
        m_nCurIndex = 0;

        //用战报中的AdventureID初始化UI
        CSVAdventure.Item kItem = CSVAdventure.Instance().GetItem(m_kSCAdventureResult.nAdventureID);
        // The big-view row comes from the adventure row's size ID and supplies the prologue and
        // end texts.
        CSVAdventureBig.Item kBigItem = CSVAdventureBig.Instance().GetItem(kItem.nSizeID);
        m_kTopText.text = kItem.strTitle;
        m_kBottomText.text = kBigItem.strPrologue;

        //开始显示动画
        gameObject.SetActive(true);
        m_kLantern.SetActive(false);  //拉霸关闭

    }

    private void ShowMessage()
    {
        
    }

    //***************状态机事件预定义***************

    //按钮事件
    private void OnClick(GameObject kGo)
    {
        // State changes only here, one step per click, and Run must have been called first so the
        // result is set.
        switch (m_eCurState)
        {
            case BigAdventureState.BAS_PROLOGUE:
                On_BAS_PROLOGUE();
                break;
            case BigAdventureState.BAS_MESSAGE:
                On_BAS_MESSAGE();
                break;
            case BigAdventureState.BAS_LANTERN:
                On_BAS_LANTERN();
                break;
            case BigAdventureState.BAS_RESULT: 
                On_BAS_RESULT();
                break;
            case BigAdventureState.BAS_END: 
                On_BAS_END();
                break;
        }
    }

    //序言撰写状态
    private void On_BAS_PROLOGUE()
    {
        // Leaving the prologue shows the first entry's message without advancing the index.
        m_kBottomText.text = SYSAdventureSystem.GetMsgText(m_kSCAdventureResult.nAdventureID, m_nCurIndex + 1);
        m_eCurState = BigAdventureState.BAS_MESSAGE;
    }

    //消息与显示状态机
    private void On_BAS_MESSAGE()
    {
        m_kBottomText.text = SYSAdventureSystem.GetRewardDesc(m_kSCAdventureResult.nAdventureID, m_nCurIndex + 1);

        // These flags go to the lantern. Result code 3 sets both true, 2 only the first, 1
        // neither, and any other code leaves both true.
        bool bCanPreEvent = true;
        bool bFinalAlwaysTrue = true;  //结果是否正确
        //根据战报结果 当达到战报条目时，使得Lantern随机到特定值
        if (m_kSCAdventureResult.nAdventureResultList[m_nCurIndex] == 3)
        {
            bCanPreEvent = bFinalAlwaysTrue = true;

        }
        else if (m_kSCAdventureResult.nAdventureResultList[m_nCurIndex] == 2)
        {

            bCanPreEvent = true;
            bFinalAlwaysTrue = false;

        }
        else if (m_kSCAdventureResult.nAdventureResultList[m_nCurIndex] == 1)
        {

            bCanPreEvent = bFinalAlwaysTrue = false;
        }
        //-----------随机出灯笼条目-----------
        Int32 iBeginID = CSVAdventureBigConfig.Instance().GetItem(0).nBeginID;
        Int32 iEndID = CSVAdventureBigConfig.Instance().GetItem(0).nEndID;
        m_kLantern.SetActive(true);
        string WinName = SYSAdventureSystem.GetRewardName(m_kSCAdventureResult.nAdventureID, m_nCurIndex + 1);
        m_kLantern.Run(bCanPreEvent, bFinalAlwaysTrue, 5, iBeginID, iEndID, 0.1f, WinName);  //Run(bool bCanPreEventShow, bool bFinalAlwaysTrue, int iTimes, int iBeginID, int iEndID, float fInterval)
        m_eCurState = BigAdventureState.BAS_LANTERN;
    }

    //拉霸抽取展示状态
    private void On_BAS_LANTERN()
    {
        //停止动画并显示：停止动画，显示（根据运气越差越负面的文案）
        m_kLantern.Stop();

        // Codes 3 and 1 show a congratulation with the lantern's current name and the reward name.
        // Code 2 shows the regret text, and any other code keeps the reward description.
        if (m_kSCAdventureResult.nAdventureResultList[m_nCurIndex] == 3 || m_kSCAdventureResult.nAdventureResultList[m_nCurIndex] == 1)
        {
            m_kBottomText.text = ConstString.Congratulations + m_kLantern.GetCurName() + ConstString.Got + SYSAdventureSystem.GetRewardName(m_kSCAdventureResult.nAdventureID, m_nCurIndex + 1);
        }
        else if (m_kSCAdventureResult.nAdventureResultList[m_nCurIndex] == 2)
        {
            m_kBottomText.text = ConstString.Regret;
        }
        m_eCurState = BigAdventureState.BAS_RESULT;
    }

    //结果展示状态（以及尾声）
    private void On_BAS_RESULT()
    {
        //尾声或者等待下一条条目
        m_nCurIndex++;
        //若全部条目都结束
        if(m_kSCAdventureResult.nAdventureResultList.Count <= m_nCurIndex)  //说明已全部走完了eventlist
        {
            m_kLantern.SetActive(false);

            CSVAdventure.Item kItem = CSVAdventure.Instance().GetItem(m_kSCAdventureResult.nAdventureID);
            CSVAdventureBig.Item kBigItem = CSVAdventureBig.Instance().GetItem(kItem.nSizeID);
            m_kBottomText.text = kBigItem.strEnd;
            // Two entries take 1 prologue click, 3 clicks per entry and 1 final click, 8 in all,
            // before Exit.
            m_eCurState = BigAdventureState.BAS_END;
        }
        //若有剩余条目
        else
        {
            m_kLantern.SetActive(false);
            m_kBottomText.text = SYSAdventureSystem.GetMsgText(m_kSCAdventureResult.nAdventureID, m_nCurIndex + 1);
            m_eCurState = BigAdventureState.BAS_MESSAGE;  //不可以跳转到prologue的状态
        }
    }

    private void On_BAS_END()
    {
        Exit();
    }

    //***************自建函数***************

    //跳出此Root的UI的方法
    private void Exit()
    {
        gameObject.SetActive(false);
        // The root then runs its reward view with the same result.
        m_kRoot.ShowAdventureReturn();
    }

    private void OnReturn()
    {
        Exit();
    }
}
