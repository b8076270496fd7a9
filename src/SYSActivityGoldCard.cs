using sanguoprotocol;

/// <summary>
/// The gold-card chase (EAT_GoldCard): four cards (the row's nParam1..4) whose progress percents are the
/// player's iParam; the player picks a card and a difficulty, and the server answers with the formation step.
/// </summary>
public class SYSActivityGoldCard : SYSAcivityBase
{
    private int[] m_kCardCsvID = new int[4];
    private string[] m_kCardDes = new string[4];
    private GoldCardResult m_kResult;
    public string m_strTime = string.Empty;

    public override bool InitEx(CSVActivity.Item rItem)
    {
        m_kCardCsvID = new int[] { rItem.nParam1, rItem.nParam2, rItem.nParam3, rItem.nParam4 };
        m_kCardDes = new string[] { rItem.strParam1, rItem.strParam2, rItem.strParam3, rItem.strParam4 };
        m_strTime = rItem.strDefaultTimeDes;
        return true;
    }

    public string GetCardDes(int nIndex)
    {
        return nIndex >= 0 && nIndex < m_kCardDes.Length ? m_kCardDes[nIndex] : string.Empty;
    }

    /// <summary>The last battle's result (GMT_Result: card, percent before, percent after) until taken.</summary>
    public GoldCardResult GetResult()
    {
        return m_kResult;
    }

    public void DeleteResult()
    {
        m_kResult = null;
    }

    public int GetCardCsvID(int nIndex)
    {
        return nIndex >= 0 && nIndex < m_kCardCsvID.Length ? m_kCardCsvID[nIndex] : 0;
    }

    /// <summary>
    /// A card whose progress has reached 100 percent has been won.
    /// </summary>
    public bool IsGotOneCard()
    {
        ActivityPlayerData kData = Singleton<SYSActivitySystem>.Instance().GetPlayerDataById(m_iAcivityID);
        return kData != null && kData.iParam.Exists(n => n >= 100);
    }

    public void SelectCardDifficulty(int nCardIndex, EActivityGoldCardBattleMode eMode)
    {
        SendActivityEvent((int)EActivityGoldCardMsgType.GMT_Select, nCardIndex, (int)eMode);
    }

    public override bool JoinIn()
    {
        UnityEngine.GameObject go = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ACTIVITY_GOLD_CARD);
        if (go != null)
        {
            go.SendMessage("SetActivityID", m_iAcivityID);
        }
        return go != null;
    }

    /// <summary>
    /// GMT_Buzhen (param 2: the battle level) opens the activity formation; GMT_Result keeps the result.
    /// </summary>
    public override void OnAcivityEvent(GameEvent kGameEvent)
    {
        if (kGameEvent.intparam.Count > 2 && kGameEvent.intparam[1] == (int)EActivityGoldCardMsgType.GMT_Buzhen)
        {
            Singleton<UIManager>.Instance().ShowBuzhenActivityUI(kGameEvent.intparam[2]);
        }
        else if (kGameEvent.intparam.Count > 4 && kGameEvent.intparam[1] == (int)EActivityGoldCardMsgType.GMT_Result)
        {
            m_kResult = new GoldCardResult { m_nCardIndex = kGameEvent.intparam[2], m_nOriPercent = kGameEvent.intparam[3], m_nCurPercent = kGameEvent.intparam[4] };
        }
    }
}
