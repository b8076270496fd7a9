/*
 * Runs the card draw flow. The chosen lottery type and draw count arrive through two messages and
 * are kept in fields. When the dispatcher asks to send, SendLotRequest checks card space and
 * currency, then either returns a failure text or sends CS_LOTTERY_CARD. The reply is broadcast as
 * a first card plus the rest, and for multi-draws the rest are queued. Update later turns the
 * queue into notices, once the main UI is open with no dialog or scene load, and ShowCardsComplete
 * clears it and tells the server.
 */
using sanguoprotocol;
using System;
using System.Collections.Generic;
using System.IO;

public class SYSLotteryCard : Singleton<SYSLotteryCard>
{
    /// <summary>
    /// Size of m_nLotTypeState; SetLotTypeExtraReward accepts only indexes 0 to 6.
    /// </summary>
    static int m_MaxTypeCount = 7;

    /// <summary>
    /// Both values stay -1 until the MN_LotteryTypeChange and MN_LotteryTimesChange messages set
    /// them. CheckLotteryValue uses whatever values they hold when a send is requested.
    /// </summary>
    private int m_nLotType = -1;
    private int m_nTimes = -1;
    private int[] m_nLotTypeState = new int[m_MaxTypeCount];
    private Dictionary<int, bool> m_kShowCards = new Dictionary<int, bool>();
    private List<CardStatus> m_ShowCards = new List<CardStatus>();

    /// <summary>
    /// Incremented on each lottery reply; starting at -1, the first reply makes it 0.
    /// </summary>
    private int m_nDirty = -1;

    public void Init()
    {
        // 1. register reaction function
        MessageHelper.AddListener<int>(MessageName.MN_LotteryTypeChange, new MessageHandler<int>(SetLotType));
        MessageHelper.AddListener<int>(MessageName.MN_LotteryTimesChange, new MessageHandler<int>(SetLotTimes));

        // 2. register send function
        MessageDispatcher.Instance().m_SendLotteryRequest += new MessageDispatcher.SendLotteryRequest(SendLotRequest);

        // 3. register receive function
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_LOTTERY_CARD, OnRecieve_SCLotteryCard);
        MessageDispatcher.Instance().RegeditEventFunc((int)GameEventType.TYPE_LOTTERY_CARD_UNFINISHED, OnLotteryUnfinish);
    }

    public void Exit()
    {
        MessageHelper.RemoveListener<int>(MessageName.MN_LotteryTypeChange, new MessageHandler<int>(SetLotType));
        MessageHelper.RemoveListener<int>(MessageName.MN_LotteryTimesChange, new MessageHandler<int>(SetLotTimes));
        MessageDispatcher.Instance().m_SendLotteryRequest -= new MessageDispatcher.SendLotteryRequest(SendLotRequest);
        MessageDispatcher.Instance().UnRegeditMsgFunc((int)ProtocolType.SC_LOTTERY_CARD, OnRecieve_SCLotteryCard);
        MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEventType.TYPE_LOTTERY_CARD_UNFINISHED, OnLotteryUnfinish);
    }

    /// <summary>
    /// Waits until there are queued cards, the main UI is open, and no scene load or dialog is in
    /// progress. Then each queued card becomes one card notice and the queue is cleared. Until
    /// those conditions hold, the queue is kept and checked again on each Update.
    /// </summary>
    public void Update()
    {
        if(m_ShowCards.Count <= 0)
        {
            return;
        }

        // Check show checkin panel
        if(!(Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN)))
        {
            return;
        }

        if (Game.Instance().IsLoadingScene() ||
            Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
        {
            return;
        }
        
        
        for (int index = 0; index < m_ShowCards.Count; ++index)
        {
            SYSInfoSystem.Instance().AddNotice((int)ERewardType.RT_Card, 1, 20, m_ShowCards[index].cardId);
        }

        ShowCardsComplete();
    }
    /// <summary>
    /// Returns null when the draw may go ahead, otherwise the text to show. Card space is checked
    /// first: with a MAX_CARD_COUNT of 500 and 10 draws, owning more than 440 cards fails, keeping
    /// a margin of 50 beyond the draw size.
    /// </summary>
    string CheckLotteryValue()
    {
        bool result = true;
        string failMsg = string.Empty;
        if (Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count > SYSCardSystem.MAX_CARD_COUNT - m_nTimes - 50)
        {
            return ConstString.CardCopiesFull;
        }
        int nLotType = m_nLotType;
        var rec = CSVLotteryType.Instance().GetItem(m_nLotType);
        // A type missing from CSVLotteryType is treated as an activity id. A
        // SYSActivitySpecialLottery activity supplies the lottery type for the CSV row, but its
        // draw limit is checked against the times recorded under the original id. A limit of 0
        // disables that check.
        if (rec == null)
        {
            SYSActivitySpecialLottery sac = Singleton<SYSActivitySystem>.Instance().GetAcivity(nLotType) as SYSActivitySpecialLottery;
            if (sac != null)
            {
                nLotType = sac.GetLotteryType();
                rec = CSVLotteryType.Instance().GetItem(nLotType);
            }

            if (rec == null)
            {
                result = false;
                failMsg = "CSV Error";
            }
            else if (SYSInfoSystem.Instance().GetMoney() < rec.nResCount * m_nTimes)
            {
                result = false;
                failMsg = ConstString.MoneyNotEnough;
            }
            else if (sac.GetMaxCount() != 0 && SYSInfoSystem.Instance().GetLotteryTimes(m_nLotType) > sac.GetMaxCount())
            {
                result = false;
                failMsg = ConstString.UI_LotCard_NoCount;
            }
        }
        else
        {
            // For regular types, failMsg is set before each check but returned only when result
            // turns false. Until FT_ADVANCED_LOTTERY is open, the coin types fail only when both
            // the coin count and the money for nResCount per draw fall short. Once it is open,
            // only the coin count is checked. Types with no case pass.
            bool unlock = SYSInfoSystem.Instance().IsOpened((int)GameFunctionType.FT_ADVANCED_LOTTERY);
            switch (m_nLotType)
            {
                case (int)LotteryType.LOTTERY_TYPE_FIRST:
                    failMsg = ConstString.FreeTimesOut;
                    if (SYSInfoSystem.Instance().GetFreeLotteryCount() < m_nTimes)
                    {
                        result = false;
                    }
                    break;

                case (int)LotteryType.LOTTERY_TYPE_SECOND:
                    if (unlock)
                    {
                        failMsg = ConstString.NoSilverCoin;
                        if (SYSInfoSystem.Instance().GetSilverCoin() < m_nTimes)
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        failMsg = ConstString.MoneyNotEnough;
                        if (SYSInfoSystem.Instance().GetSilverCoin() < m_nTimes && (SYSInfoSystem.Instance().GetMoney() < rec.nResCount * m_nTimes))
                        {
                            result = false;
                        }
                    }
                    break;

                case (int)LotteryType.LOTTERY_TYPE_GOD:
                    failMsg = ConstString.GodLuckysOut;
                    // God draws need a god lottery value of at least 100, whatever the number of
                    // times.
                    if (SYSInfoSystem.Instance().GetGodLotteryValue() < 100)
                    {
                        result = false;
                    }
                    break;

                case (int)LotteryType.LOTTERY_TYPE_PUB:
                    if (unlock)
                    {
                        failMsg = ConstString.NoGoldCoin;
                        if (SYSInfoSystem.Instance().GetGoldCoin() < m_nTimes)
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        failMsg = ConstString.MoneyNotEnough;
                        if (SYSInfoSystem.Instance().GetGoldCoin() < m_nTimes && (SYSInfoSystem.Instance().GetMoney() < rec.nResCount * m_nTimes))
                        {
                            result = false;
                        }
                    }
                    break;
                case (int)LotteryType.LOTTERY_TYPE_USE_ITEM_BLUE:
                case (int)LotteryType.LOTTERY_TYPE_USE_ITEM_VIOLET:
                case (int)LotteryType.LOTTERY_TYPE_USE_ITEM_ORANGE:
                    if (unlock)
                    {
                        failMsg = ConstString.NoGoldCoin;
                        if (SYSInfoSystem.Instance().GetGoldCoin() < m_nTimes)
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        failMsg = ConstString.MoneyNotEnough;
                        if (SYSInfoSystem.Instance().GetGoldCoin() < m_nTimes && (SYSInfoSystem.Instance().GetMoney() < rec.nResCount * m_nTimes))
                        {
                            result = false;
                        }
                    }
                    break;
            }
        }

        if (!result)
        {
            return failMsg;
        }

        return null;
    }
    
    string SendLotRequest()
    {
        // A failed check returns its message without sending anything.
        string msg = CheckLotteryValue();
        if (msg != null)
        {
            return msg;
        }

        // NOTE: It's for guide. Some guide will skip recieve step, so add max multi-screen limitation.
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg((int)ProtocolType.SC_LOTTERY_CARD, 0.0f, 5.0f);

        // 2.send CSLotteryCard packet
        CSLotteryCard cSMailInfoPack = new CSLotteryCard() { prototype = (int)ProtocolType.CS_LOTTERY_CARD,
            lotteryType = m_nLotType,
            times = m_nTimes };

        Game.Instance().GetNetMsgSender().Send(cSMailInfoPack, ProtocolType.CS_LOTTERY_CARD);
        return null;
    }

    private void SetLotType(int nType)
    {
        m_nLotType = nType;
    }

    void SetLotTimes(int times)
    {
        m_nTimes = times;
    }
    
    /// <summary>
    /// The first entry of lieCard is broadcast alone as firstCard and the remaining entries as a
    /// list. When the first entry's guid is 0, each remaining card is also queued for Update, with
    /// newCard taken from SYSCardSystem.Collected at reply time. The queue is cleared first, so
    /// earlier cards not yet shown are dropped.
    /// </summary>
    private void OnRecieve_SCLotteryCard(int iMsgType, MemoryStream kStream)
    {
        SCLotteryCard pPtoto = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCLotteryCard)) as SCLotteryCard;
        if (pPtoto == null)
        {
            return;
        }

        int nCardID = pPtoto.lieCard[0].cardID;
        int nCareLevel = pPtoto.lieCard[0].caredLevel;
        int nAdvLevel = pPtoto.lieCard[0].cardAdvLevel;
        Card firstCard = new Card(nCardID, nCareLevel, nAdvLevel);
        m_ShowCards.Clear();

        List<Card> cardsList = new List<Card>();
        for (int index = 1; index < pPtoto.lieCard.Count; ++index)
        {
            int cardId = pPtoto.lieCard[index].cardID;
            int careLevel = pPtoto.lieCard[index].caredLevel;
            int advLevel = pPtoto.lieCard[index].cardAdvLevel;
            cardsList.Add(new Card(cardId, careLevel, advLevel));

            //multilottory
            if (pPtoto.lieCard[0].guid == 0)
            {
                CardStatus cardStatus = new CardStatus();
                cardStatus.cardId = cardId;
                cardStatus.newCard = Singleton<SYSCardSystem>.Instance().Collected(cardId);
                m_ShowCards.Add(cardStatus);
            }

        }

        MessageHelper.Broadcast<Card, List<Card>>(MessageName.MN_LotteryCardRsp, firstCard, cardsList);
        // Incremented after the broadcast so code polling GetDirty can tell a new reply has
        // arrived.
        m_nDirty++;
    }

    /// <summary>
    /// The event must carry exactly five ints, each a card id that becomes one card notice. Any
    /// other count is ignored.
    /// </summary>
    private void OnLotteryUnfinish()
    {
        GameEvent kEvent = PlayerData.Instance().GetGameEvent();
        if (kEvent.intparam.Count != 5)
        {
            return;
        }

        for (int index = 0; index < kEvent.intparam.Count; ++index)
        {
            SYSInfoSystem.Instance().AddNotice((int)ERewardType.RT_Card, 1, 20, kEvent.intparam[index]);
        }
    }

    /// <summary>
    /// Indexes outside 0 to m_MaxTypeCount - 1 are ignored.
    /// </summary>
    public void SetLotTypeExtraReward(int index, int type)
    {
        if (index < 0 || index > m_MaxTypeCount - 1)
        {
            return;
        }
        m_nLotTypeState[index] = type;
    }
    public int GetLotTypeExtraReward(int index)
    {
        return m_nLotTypeState[index];
    }
    public int GetLotType()
    {
        return m_nLotType;
    }
    public int GetLotTimes()
    {
        return m_nTimes;
    }
    public int GetDirty()
    {
        return m_nDirty;
    }

    /// <summary>
    /// One entry in the queue that OnRecieve_SCLotteryCard fills and Update turns into notices.
    /// </summary>
    public class CardStatus
    {
        public int cardId;
        public bool newCard;
    }

    /// <summary>
    /// Returns the list itself, which ShowCardsComplete and each new reply clear.
    /// </summary>
    public List<CardStatus> GetShowCards()
    {
        return m_ShowCards;
    }

    public void ShowCardsComplete()
    {
        // Clearing first stops Update from adding the same notices again on later updates.
        m_ShowCards.Clear();
        Game.Instance().GetNetMsgSender().Send(string.Empty, ProtocolType.CS_LOTTERY_COMPLETE); //抽卡完成后 告诉服务器一声, 方便服务器用于内部的活动统计

    }
}
