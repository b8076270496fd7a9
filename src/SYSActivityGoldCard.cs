using sanguoprotocol;

/// <summary>
/// The gold-card chase (EAT_GoldCard): four cards (the row's nParam1..4) whose progress percents are the
/// player's iParam; the player picks a card and a difficulty, and the server answers with the formation step.
/// </summary>
public class SYSActivityGoldCard : SYSAcivityBase
{
    private int[] m_kCardCsvID = new int[4];

    public override bool InitEx(CSVActivity.Item rItem)
    {
        m_kCardCsvID = new int[] { rItem.nParam1, rItem.nParam2, rItem.nParam3, rItem.nParam4 };
        return true;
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
            go.GetComponent<UIActivityGoldCard>().SetActivityID(m_iAcivityID);
        }
        return go != null;
    }

    /// <summary>
    /// GMT_Buzhen (param 2: the battle level) opens the activity formation.
    /// </summary>
    public override void OnAcivityEvent(GameEvent kGameEvent)
    {
        if (kGameEvent.intparam.Count > 2 && kGameEvent.intparam[1] == (int)EActivityGoldCardMsgType.GMT_Buzhen)
        {
            Singleton<UIManager>.Instance().ShowBuzhenActivityUI(kGameEvent.intparam[2]);
        }
    }
}
