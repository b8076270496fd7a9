// Stands in for the game's server: card and weapon draws, the recharge-reward cards, the store, redeem codes, diamond orders and gift packages, from the tables shipped in Bundles/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's shop state: one-off goods bought, reward cards claimed, recharged total, codes used, package counts, special draws, the cards of a draw whose show has not ended.</summary>
    public class ShopState
    {
        public List<int> m_kUsedGoods = new List<int>();
        public HashSet<int> m_kClaimed = new HashSet<int>();
        public int m_nRecharged;
        public HashSet<string> m_kRedeemed = new HashSet<string>();
        public SCGiftPackgeAsset m_kGifts = new SCGiftPackgeAsset();
        public SCDataSpecialLotterys m_kSpecial = new SCDataSpecialLotterys();
        /// <summary>The battle draw (ECardLotteryType) the last won level gives, until drawn; 0 for none.</summary>
        public int m_nBattleLottery;
        /// <summary>The cards of the last several-card draw until the client tells its show ended (CS_LOTTERY_COMPLETE).</summary>
        public List<int> m_kUnshown = new List<int>();
    }

    /// <summary>The redeem codes held, with the money each gives.</summary>
    public static readonly Dictionary<string, int> ms_kRedeemCodes = new Dictionary<string, int> { { "WELCOME", 100 }, { "SPRING", 50 } };

    // A store goods type the client does not keep as bought (SYSShopSystem.OnBuyOneGood), and the one-off tech goods.
    const int ms_nMallGoods = 4, ms_nTechGoods = 1;
    // ELotterWeaponType.ELW_Ten (internal to the game).
    const int ms_nWeaponTen = 2;

    public readonly Dictionary<int, ShopState> m_kShopStates = new Dictionary<int, ShopState>();
    // Orders issued and not yet paid: serial -> (player, shop money row).
    readonly Dictionary<string, KeyValuePair<PlayerState, int>> m_kOrders = new Dictionary<string, KeyValuePair<PlayerState, int>>();
    readonly Random m_kShopRandom = new Random();
    int m_nNextOrder = 1;

    /// <summary>Called at the end of RegisterHandlers; the enter-game handler already there still runs.</summary>
    void RegisterShopHandlers()
    {
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                ShopState k = Shop(s.m_kPlayer);
                GameEvent e = new GameEvent();
                e.intparam.AddRange(k.m_kUsedGoods);
                s.Send(ProtocolType.GameEvent_BuyGameGoods, e);
                s.Send(ProtocolType.SC_RECHARGE_REWARD, RewardCards(s.m_kPlayer, CS_LOTTERY_Type.CS_LOTTERY_QUERY, -1));
                s.Send(ProtocolType.SC_GIFT_PACKAGE, k.m_kGifts);
                s.Send(ProtocolType.SC_SPECIALLOTTERY, k.m_kSpecial);
                s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEvent.EID_FirstRecharge, k.m_nRecharged > 0 ? 1 : 0));
                s.Send(ProtocolType.SC_RECHARGE_BACK_ASSET, RechargeBack(s.m_kPlayer));
                if (k.m_kUnshown.Count > 0)
                {
                    s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEventType.TYPE_LOTTERY_CARD_UNFINISHED, k.m_kUnshown.ToArray()));
                    k.m_kUnshown.Clear();
                }
            }
        });
        Register(ProtocolType.CS_LOTTERY_CARD, OnLotteryCard);
        Register(ProtocolType.CS_LOTTERY_COMPLETE, (s, b) => Mine(s, p => Shop(p).m_kUnshown.Clear()));
        RegisterFirst<BattleInfo>(ProtocolType.CS_REAL_BATTLE_INFO, (s, r) =>
        {
            OnBattleLotteryReport(s, r);
            return false;
        });
        Register(ProtocolType.CS_MWEAPON_LOTTERY, OnWeaponLottery);
        Register(ProtocolType.CS_RECHARGE_REWARD, OnRechargeReward);
        Register(ProtocolType.CS_REQ_SHOP_BUY, OnShopBuy);
        Register(ProtocolType.CS_REDEEM, OnRedeem);
        Register(ProtocolType.MG_CG_REQ_BUY, OnReqBuyGoods);
        Register(ProtocolType.MG_PG_REQ_PAYORDER, OnPayOrder);
        Register(ProtocolType.SC_GIFT_PACKAGE_REQ, OnGiftPackage);
    }

    public ShopState Shop(PlayerState p)
    {
        return StateOf(m_kShopStates, p);
    }

    static GameEvent Event(int nType, params int[] kParams)
    {
        GameEvent e = new GameEvent { eventtype = nType };
        e.intparam.AddRange(kParams);
        return e;
    }

    /// <summary>
    /// A card draw of a CSVLotteryType row (or a special-lottery activity, nParam1 its row), paid as the client
    /// checks it: free draws, one silver coin (diamond pool) or gold coin (country pools) a draw, the god value
    /// of 100, else the row's money; refused (no reply) when unpaid. The cards come from the pool (free:
    /// quality up to 2, diamond: 2 and up, god: 4 and up, country pools: that country). A battle draw (CLS_Battle) is
    /// the one the last won level gives, free, once, from its pool (OnBattleLotteryReport). The reply's first
    /// card is the card won and 3 decoys follow; for several draws a first card of guid 0 precedes them all.
    /// </summary>
    void OnLotteryCard(Session s, MemoryStream b)
    {
        CSLotteryCard kReq = s.Read<CSLotteryCard>(b);
        PlayerState p = s.m_kPlayer;
        int nTimes = Math.Max(kReq.times, 1);
        string[] r = Row("CSVLotteryType", kReq.lotteryType);
        string[] a = r != null ? null : Table("CSVActivity").FirstOrDefault(x => N(x, 0) == kReq.lotteryType && N(x, 1) == (int)EActivityType.EAT_SpecialLottery);
        int nType = a != null ? N(a, 17) : kReq.lotteryType;
        r = r ?? (a != null ? Row("CSVLotteryType", nType) : null);
        if (p == null || r == null)
        {
            return;
        }
        int nDraw = Shop(p).m_nBattleLottery, nBattleBase = (int)ECardLotteryType.CLT_Chalge_Battle_Base;
        bool bBattle = nType >= (int)ECardLotteryType.CLT_Normal_Battle_Base && nType < (int)ECardLotteryType.CLT_No_FushangCard;
        if (bBattle && (nDraw == 0 || nTimes > 1))
        {
            return;
        }
        int nMaxQuality = nDraw < nBattleBase ? nDraw - (int)ECardLotteryType.CLT_Normal_Battle_Base + 1 : (nDraw - nBattleBase) / 2 + 2 + (nDraw - nBattleBase) % 2;
        SCDataMyAssets m = p.m_kAssets;
        int nMoney = N(r, 2) * nTimes;
        if (a != null)
        {
            if (m.money < nMoney)
            {
                return;
            }
            m.money -= nMoney;
            SCDataSpecialLotterys.Lottery l = Shop(p).m_kSpecial.lotters.FirstOrDefault(x => x.activityid == N(a, 0));
            if (l == null)
            {
                Shop(p).m_kSpecial.lotters.Add(l = new SCDataSpecialLotterys.Lottery { activityid = N(a, 0) });
            }
            l.lottimes += nTimes;
            s.Send(ProtocolType.SC_SPECIALLOTTERY, Shop(p).m_kSpecial);
        }
        else if (bBattle)
        {
            Shop(p).m_nBattleLottery = 0;
        }
        else if (nType == (int)LotteryType.LOTTERY_TYPE_FIRST)
        {
            if (m.lotcardcount < nTimes)
            {
                return;
            }
            m.lotcardcount -= nTimes;
        }
        else if (nType == (int)LotteryType.LOTTERY_TYPE_GOD)
        {
            if (m.godvalue < 100)
            {
                return;
            }
            m.godvalue -= 100;
        }
        else
        {
            bool bSilver = nType == (int)LotteryType.LOTTERY_TYPE_SECOND;
            int nCoins = bSilver ? m.nSilverCoin : m.nGoldCoin;
            if (nCoins >= nTimes)
            {
                if (bSilver)
                {
                    m.nSilverCoin -= nTimes;
                }
                else
                {
                    m.nGoldCoin -= nTimes;
                }
            }
            else if (m.money >= nMoney)
            {
                m.money -= nMoney;
            }
            else
            {
                return;
            }
            m.godvalue += N(r, 3) * nTimes;
        }
        List<string[]> kCards = Table("CSVCard");
        List<string[]> kPool = kCards.Where(x => bBattle ? N(x, 2) <= nMaxQuality : nType == 1 ? N(x, 2) <= 2 : nType == 2 ? N(x, 2) >= 2 : nType == 3 ? N(x, 2) >= 4
            : N(x, 3) == nType - (int)LotteryType.LOTTERY_TYPE_GOD).ToList();
        kPool = kPool.Count > 0 ? kPool : kCards;
        if (kPool.Count == 0)
        {
            return;
        }
        SCLotteryCard kReply = new SCLotteryCard();
        for (int i = 0; i < nTimes; ++i)
        {
            SCDataCards.OneCard c = p.AddCard(N(kPool[m_kShopRandom.Next(kPool.Count)], 0));
            kReply.lieCard.Add(new SingleCard { guid = c.guid, cardID = c.cardID, caredLevel = c.cardLevel });
        }
        if (nTimes > 1)
        {
            Shop(p).m_kUnshown = kReply.lieCard.Select(c => c.cardID).ToList();
            kReply.lieCard.Insert(0, new SingleCard { cardID = kReply.lieCard[0].cardID, caredLevel = 1 });
        }
        else
        {
            for (int i = 0; i < 3; ++i)
            {
                kReply.lieCard.Add(new SingleCard { cardID = N(kPool[m_kShopRandom.Next(kPool.Count)], 0), caredLevel = 1 });
            }
        }
        s.Send(ProtocolType.SC_LOTTERY_CARD, kReply);
        SendCards(s);
    }

    /// <summary>
    /// The report of the level battle handed out: a won level (battle type 2) gives the battle draw of its stars past the
    /// win's first (1 to 4: CLT_Normal_Battle1..4), a won boss-challenge level (7) that of its stage of five levels, the
    /// fifth the stage's boss (CLT_Chalge_Battle/Boss1..3), as the client's panel counts it (UIBattleLottery.GetLotteryType); a lost one
    /// none. Runs before the battle's own handler.
    /// </summary>
    void OnBattleLotteryReport(Session s, BattleInfo r)
    {
        BattleState k = s.m_kPlayer == null ? null : Battles(s.m_kPlayer);
        if (k == null || k.m_kLast == null || r.iparam.Count == 0 || r.iparam[0] != k.m_kLast.iparam[0])
        {
            return;
        }
        int nType = k.m_kLast.battledata.type;
        bool bDraws = r.bWin && (nType == (int)EBattleType.EBT_PVE || nType == (int)EBattleType.EBT_Challenge);
        Shop(s.m_kPlayer).m_nBattleLottery = bDraws ? UIBattleLottery.GetLotteryType(nType == (int)EBattleType.EBT_Challenge, r.iGetStar, k.m_kChallenge.iLevelIndex - 1) : 0;
    }

    /// <summary>
    /// A weapon draw [ELotterWeaponType]: one for a silver key or the CSVLotteryType 1000 row's money, ten for a
    /// gold key or ten times that less a tenth; the weapons (random CSVMagicWeapon rows) are added, then their
    /// guids sent (SC_MWEAPON_LOTTERY); refused (no reply) when unpaid.
    /// </summary>
    void OnWeaponLottery(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        bool bTen = e.intparam.FirstOrDefault() == ms_nWeaponTen;
        List<string[]> kPool = Table("CSVMagicWeapon");
        int nPrice = bTen ? Col("CSVLotteryType", (int)ECardLotteryType.CLT_Weapon, 2) * 9 : Col("CSVLotteryType", (int)ECardLotteryType.CLT_Weapon, 2);
        if (p == null || kPool.Count == 0)
        {
            return;
        }
        SCDataMyAssets m = p.m_kAssets;
        if (bTen ? m.nGoldKey > 0 : m.nSilverKey > 0)
        {
            m.nGoldKey -= bTen ? 1 : 0;
            m.nSilverKey -= bTen ? 0 : 1;
        }
        else if (m.money >= nPrice)
        {
            m.money -= nPrice;
        }
        else
        {
            return;
        }
        GameEvent kStore = new GameEvent();
        kStore.intparam.AddRange(kPool.Select(x => N(x, 0)));
        s.Send(ProtocolType.MG_CG_WEAPONRANDSTORE, kStore);
        SCMagicWeapons kAdd = new SCMagicWeapons();
        for (int i = 0; i < (bTen ? 10 : 1); ++i)
        {
            kAdd.weapons.Add(AddWeapon(p, N(kPool[m_kShopRandom.Next(kPool.Count)], 0)));
        }
        SendWeapons(s, ProtocolType.SC_MWEAPON_ADD, kAdd);
        GameEvent kWon = new GameEvent();
        kWon.intparam.AddRange(kAdd.weapons.Select(w => w.guid));
        s.Send(ProtocolType.SC_MWEAPON_LOTTERY, kWon);
    }

    /// <summary>The recharge-reward cards (CSVShopCard: card, slot, recharge needed): 1 to recharge more, 2 to claim, 3 claimed; nSlot -1 for all.</summary>
    SCRechargeReward RewardCards(PlayerState p, CS_LOTTERY_Type eType, int nSlot)
    {
        ShopState k = Shop(p);
        SCRechargeReward kReply = new SCRechargeReward { rspType = (int)eType };
        foreach (string[] r in Table("CSVShopCard").Where(x => nSlot < 0 || N(x, 1) == nSlot))
        {
            kReply.cards.Add(new SCShopCardData { goodsid = N(r, 1), cardID = N(r, 0), cardLevel = 1, consumeCount = N(r, 2),
                cardStatus = k.m_kClaimed.Contains(N(r, 1)) ? 3 : k.m_nRecharged >= N(r, 2) ? 2 : 1 });
        }
        return kReply;
    }

    /// <summary>Claims the recharge-reward card of a slot [slot] once the recharged total reaches its need.</summary>
    void OnRechargeReward(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        SCRechargeReward kCards = p == null || e.intparam.Count == 0 ? null : RewardCards(p, CS_LOTTERY_Type.CS_LOTTERY_TAKE, e.intparam[0]);
        if (kCards == null || kCards.cards.Count != 1 || kCards.cards[0].cardStatus != 2)
        {
            return;
        }
        Shop(p).m_kClaimed.Add(e.intparam[0]);
        p.AddCard(kCards.cards[0].cardID);
        kCards.cards[0].cardStatus = 3;
        s.Send(ProtocolType.SC_RECHARGE_REWARD, kCards);
        SendCards(s);
    }

    /// <summary>Gives nCount of a reward type (ERewardType) to the player: cards (nParam: the card), card soul, orders, money, free draws, tech power, gear.</summary>
    static void Give(PlayerState p, int nType, int nCount, int nParam)
    {
        SCDataMyAssets m = p.m_kAssets;
        switch ((ERewardType)nType)
        {
            case ERewardType.RT_Card:
                for (int i = 0; i < nCount; ++i)
                {
                    p.AddCard(nParam);
                }
                break;
            case ERewardType.RT_CardSoul: m.cardsoul += nCount; break;
            case ERewardType.RT_Junling: m.nMilitaryOrder += nCount; break;
            case ERewardType.RT_Money: m.money += nCount; break;
            case ERewardType.RT_LotCardCount: m.lotcardcount += nCount; break;
            case ERewardType.RT_TechPower: m.nTechPower += nCount; break;
            case ERewardType.RT_Gear: m.nGear += nCount; break;
        }
    }

    /// <summary>
    /// Buys a CSVShop row [id, the client's goods type] for its money: tech power (type 1, once), orders (2),
    /// card soul (3: the CSVShopFushang row's count), gear (6). Answers BUY_ONE_GOOD [id, goods type], or
    /// [-1, mall] when unpaid, unknown or already bought.
    /// </summary>
    void OnShopBuy(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        string[] r = p == null || e.intparam.Count == 0 ? null : Row("CSVShop", e.intparam[0]);
        if (p == null)
        {
            return;
        }
        ShopState k = Shop(p);
        if (r == null || p.m_kAssets.money < N(r, 3) || k.m_kUsedGoods.Contains(N(r, 0)))
        {
            s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEventType.BUY_ONE_GOOD, -1, ms_nMallGoods));
            return;
        }
        p.m_kAssets.money -= N(r, 3);
        int[] kTypes = { 0, (int)ERewardType.RT_TechPower, (int)ERewardType.RT_Junling, (int)ERewardType.RT_CardSoul, 0, 0, (int)ERewardType.RT_Gear };
        Give(p, N(r, 1) < kTypes.Length ? kTypes[N(r, 1)] : 0, N(r, 1) == 3 ? Col("CSVShopFushang", N(r, 2), 2) : N(r, 2), 0);
        if (N(r, 1) == ms_nTechGoods)
        {
            k.m_kUsedGoods.Add(N(r, 0));
        }
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEventType.BUY_ONE_GOOD, N(r, 0), N(r, 1) == ms_nTechGoods ? ms_nTechGoods : ms_nMallGoods));
    }

    /// <summary>A redeem code [strparam]: REDEEM_GOODS [0] and its money once per player, [-2] used already, [-1] unknown.</summary>
    void OnRedeem(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        string strCode = e.strparam.FirstOrDefault() ?? "";
        int nMoney;
        if (p == null)
        {
            return;
        }
        int nResult = !ms_kRedeemCodes.TryGetValue(strCode, out nMoney) ? -1 : !Shop(p).m_kRedeemed.Add(strCode) ? -2 : 0;
        if (nResult == 0)
        {
            p.m_kAssets.money += nMoney;
            s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEventType.REDEEM_GOODS, nResult));
    }

    /// <summary>An order for a CSVShopMoney row (or 9999): answered with its serial and price; paid only when the client posts it paid.</summary>
    void OnReqBuyGoods(Session s, MemoryStream b)
    {
        CSReqBuyGoods kReq = s.Read<CSReqBuyGoods>(b);
        if (s.m_kPlayer == null || (kReq.iGoodsId != 9999 && Row("CSVShopMoney", kReq.iGoodsId) == null))
        {
            return;
        }
        string strSerial = "order-" + s.m_kPlayer.m_nUid + "-" + m_nNextOrder++;
        m_kOrders[strSerial] = new KeyValuePair<PlayerState, int>(s.m_kPlayer, kReq.iGoodsId);
        s.Send(ProtocolType.MG_CG_RLT_BUY, new SCRltBuyGoods { iGoodsId = kReq.iGoodsId, iPlatformMoney = kReq.iPlatformMoney, strCooOrderSerial = strSerial });
    }

    /// <summary>
    /// A paid order [strparam: serial], once: the row's money and extra money (or its gift package) are credited,
    /// its RMB value counts as recharged (and adds to the recharge activities' counts), a monthly-card row grants
    /// the card of the activity selling it; answered with the assets, the first-recharge event, the recharge marks and BUY_GAMEMONEY [1].
    /// </summary>
    void OnPayOrder(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        KeyValuePair<PlayerState, int> kOrder;
        string strSerial = e.strparam.FirstOrDefault() ?? "";
        if (s.m_kPlayer == null || !m_kOrders.TryGetValue(strSerial, out kOrder) || kOrder.Key != s.m_kPlayer)
        {
            return;
        }
        m_kOrders.Remove(strSerial);
        PlayerState p = s.m_kPlayer;
        string[] r = Row("CSVShopMoney", kOrder.Value);
        if (r != null)
        {
            p.m_kAssets.money += N(r, 1) + N(r, 2);
            Shop(p).m_nRecharged += N(r, 5);
            if (N(r, 15) != 0)
            {
                GivePackage(s, N(r, 15));
            }
            foreach (AccumulationActivityPlayerData a in Activities(p).m_kCounts.kAccumulationActivityAsset)
            {
                a.iCount += N(r, 5);
            }
            foreach (string[] a in Table("CSVActivity").Where(x => N(r, 11) == 1 && N(x, 1) == (int)EActivityType.EAT_LunaCard && N(x, 17) == kOrder.Value))
            {
                GrantLunaCard(p, N(a, 0));
            }
            SendActivityAssets(s, Activities(p));
        }
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        s.Send(ProtocolType.SC_RECHARGE_REWARD, RewardCards(p, CS_LOTTERY_Type.CS_LOTTERY_QUERY, -1));
        s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEvent.EID_FirstRecharge, 1));
        s.Send(ProtocolType.SC_RECHARGE_BACK_ASSET, RechargeBack(p));
        s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEventType.BUY_GAMEMONEY, 1));
    }

    /// <summary>What the store's diamond packs mark: the first-recharge and recharge-back activities (CSVActivity rows of their types) and whether the player has recharged.</summary>
    SCRechargeBackAsset RechargeBack(PlayerState p)
    {
        Func<EActivityType, int> kActivity = e => Table("CSVActivity").Where(x => N(x, 1) == (int)e).Select(x => N(x, 0)).FirstOrDefault();
        return new SCRechargeBackAsset { iFirstActivityID = kActivity(EActivityType.EAT_FirstRechargeBack), bRecharged = Shop(p).m_nRecharged > 0,
            iAcitivityID = kActivity(EActivityType.EAT_NormalRechargeBack) };
    }

    /// <summary>A package's rewards (CSVGiftPackage nRewardType/Count/Param 1..6) and one more bought, sent with the counts.</summary>
    void GivePackage(Session s, int nID)
    {
        string[] r = Row("CSVGiftPackage", nID);
        ShopState k = Shop(s.m_kPlayer);
        for (int i = 0; r != null && i < 6; ++i)
        {
            if (N(r, 14 + i) >= 0)
            {
                string strParam = new string(r[26 + i].Where(char.IsDigit).ToArray());
                Give(s.m_kPlayer, N(r, 14 + i), N(r, 32 + i), strParam.Length > 0 ? int.Parse(strParam) : 0);
            }
        }
        SCGiftPackgeAsset.PackageBuyCount c = k.m_kGifts.buyCount.FirstOrDefault(x => x.nPackageID == nID);
        if (c == null)
        {
            k.m_kGifts.buyCount.Add(c = new SCGiftPackgeAsset.PackageBuyCount { nPackageID = nID });
        }
        c.BoughtCount++;
        s.Send(ProtocolType.SC_MYCARDS, s.m_kPlayer.m_kCards);
        s.Send(ProtocolType.SC_GIFT_PACKAGE, k.m_kGifts);
    }

    /// <summary>
    /// A token package [GiftPackageReq]: bought for its price in money while under its buy limit and its recharge
    /// conditions (type 3: nParam1 1 recharged, 0 not) hold; refused (no reply) otherwise.
    /// </summary>
    void OnGiftPackage(Session s, MemoryStream b)
    {
        GiftPackageReq kReq = s.Read<GiftPackageReq>(b);
        PlayerState p = s.m_kPlayer;
        string[] r = p == null ? null : Row("CSVGiftPackage", kReq.nPackageID);
        if (r == null || N(r, 7) != 0 || p.m_kAssets.money < N(r, 6))
        {
            return;
        }
        ShopState k = Shop(p);
        SCGiftPackgeAsset.PackageBuyCount c = k.m_kGifts.buyCount.FirstOrDefault(x => x.nPackageID == kReq.nPackageID);
        bool bConditions = new[] { N(r, 3), N(r, 4) }.Select(n => Row("CSVGiftPackageCondition", n))
            .All(x => x == null || N(x, 1) != (int)EGPBuyCondition.GPBC_RECHARGE || (k.m_nRecharged > 0) == (N(x, 3) != 0));
        if ((c != null && c.BoughtCount >= N(r, 9)) || !bConditions)
        {
            return;
        }
        p.m_kAssets.money -= N(r, 6);
        GivePackage(s, kReq.nPackageID);
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        s.Send(ProtocolType.CS_GIFT_PACKAGE_RSP, null);
    }
}
