using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle lottery panel (UI_BATTLE_CARD_LOTTERY) after a level: a won level deals four cards face down (UILotteryShow);
/// a pick draws one card of the battle's draw type (CLS_Battle: CLT_Normal_Battle1..4, CLT_Chalge_Battle/Boss1..3) through
/// SYSLotteryCard, and a click on the card won closes the panel, as its OK does (MN_BattleLotteryUIClose).
/// </summary>
public class UIBattleLottery : MonoBehaviour
{
    /// <summary>Each stage of the boss challenge is this many of its levels, the last one its boss.</summary>
    const int CHALLENGE_STAGE_LEVELS = 5;

    public GameObject m_btnOK;
    public GameObject m_kPanel;
    private UILotteryShow m_kShow;

    void Start()
    {
        UIEventListener.Get(m_btnOK).onClick += OnOK;
        if (!Singleton<SYSBattleSystem>.Instance().m_bWin)
        {
            return;
        }
        MessageHelper.AddListener<Card, List<Card>>(MessageName.MN_LotteryCardRsp, OnLotteryCardRsp);
        MessageHelper.Broadcast<int>(MessageName.MN_LotteryTypeChange, GetLotteryType());
        MessageHelper.Broadcast<int>(MessageName.MN_LotteryTimesChange, 1);
        m_kShow = UICardFactory.GetUILotteryCardItem(false);
        m_kShow.AddToPanel(m_kPanel);
        m_kShow.SetClicker(UILotteryCard.OnCardClick);
        m_kShow.SetFinishDealer(OnFinish);
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<Card, List<Card>>(MessageName.MN_LotteryCardRsp, OnLotteryCardRsp);
    }

    /// <summary>The level won in the boss challenge: the one before the index the server has moved on to.</summary>
    int GetLotteryType()
    {
        SYSBattleSystem kBattle = Singleton<SYSBattleSystem>.Instance();
        ChallengeDataAsset kData = Singleton<SYSChallengeSystem>.Instance().GetData();
        bool bChallenge = kBattle.GetBattleType() == (int)EBattleType.EBT_Challenge && kData != null;
        int nWon = bChallenge ? (kData.iLevelIndex + SYSChallengeSystem.LEVEL_COUNT - 2) % SYSChallengeSystem.LEVEL_COUNT : 0;
        return GetLotteryType(bChallenge, kBattle.m_iGetStars, nWon);
    }

    /// <summary>
    /// A won level's draw: a level's goes by the stars past the win's first (1 to 4); a challenge's by the level won (nWon,
    /// from 0), its stage of five, the fifth being the stage's boss.
    /// </summary>
    public static int GetLotteryType(bool bChallenge, int nStars, int nWon)
    {
        if (bChallenge)
        {
            int nBoss = nWon % CHALLENGE_STAGE_LEVELS == CHALLENGE_STAGE_LEVELS - 1 ? 1 : 0;
            return (int)ECardLotteryType.CLT_Chalge_Battle_Base + nWon / CHALLENGE_STAGE_LEVELS * 2 + nBoss;
        }
        return (int)ECardLotteryType.CLT_Normal_Battle_Base + Mathf.Clamp(nStars - 1, 1, 4) - 1;
    }

    void OnLotteryCardRsp(Card kCard, List<Card> kLieCards)
    {
        m_kShow.LotteryCardsShow(kCard, kLieCards, true, Singleton<SYSCardSystem>.Instance().Collected(kCard.GetCsvId()));
    }

    private void OnFinish()
    {
        OnOK(m_btnOK);
    }

    private void OnOK(GameObject kGo)
    {
        MessageHelper.Broadcast(MessageName.MN_BattleLotteryUIClose);
    }
}
