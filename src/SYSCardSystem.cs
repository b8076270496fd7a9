using System.Collections.Generic;
using sanguoprotocol;
using UnityEngine;

/// <summary>
/// The player's cards (PlayerData's card data) and the card rules: abilities and their bonuses,
/// using states, decompose returns, advance, stones and star advance.
/// </summary>
public class SYSCardSystem : Singleton<SYSCardSystem>
{
    public const int INVALID_GUID = 0;
    public const int MAX_CARD_COUNT = 500;
    const int CARD_DEC_PROMPT_QUALITY = 3;

    /// <summary>Bonuses that come from the card alone.</summary>
    public static List<ECardBonusType> OnlySelfDataAbilityBonusType = new List<ECardBonusType> { ECardBonusType.CBT_Level, ECardBonusType.CBT_Advanced, ECardBonusType.CBT_Stone };
    /// <summary>Every bonus but those of the troop the card leads.</summary>
    public static List<ECardBonusType> ExceptTroopAbilityBonusType = new List<ECardBonusType> { ECardBonusType.CBT_Level, ECardBonusType.CBT_Advanced, ECardBonusType.CBT_Stone, ECardBonusType.CBT_Tech, ECardBonusType.CBT_MagicWeapon };

    private Dictionary<int, Card> m_kCards = new Dictionary<int, Card>();
    private List<int> m_kGuids = new List<int>();
    private int m_nBuiltFlag = -1;
    private Card m_kFakeCard;

    public int GetDirtyFlag()
    {
        return PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Card);
    }

    private void Refresh()
    {
        if (m_nBuiltFlag == GetDirtyFlag())
        {
            return;
        }
        m_nBuiltFlag = GetDirtyFlag();
        m_kCards.Clear();
        m_kGuids.Clear();
        SCDataCards kData = PlayerData.Instance().GetDataObject<SCDataCards>(DataTypeIndex.DTI_Card);
        if (kData == null || kData.cards == null)
        {
            return;
        }
        foreach (SCDataCards.OneCard kOne in kData.cards)
        {
            Card kCard = new Card(kOne.cardID, kOne.cardLevel, kOne.cardAdvLevel);
            kCard.SetStar(kOne.cardStar);
            for (int i = 0; kOne.stones != null && i < kOne.stones.Count && i < 4; i++)
            {
                kCard.SetStone(i, kOne.stones[i]);
            }
            m_kCards[kOne.guid] = kCard;
            m_kGuids.Add(kOne.guid);
        }
    }

    public Card FindOneCard(int nGuid)
    {
        Refresh();
        Card kCard;
        m_kCards.TryGetValue(nGuid, out kCard);
        return kCard;
    }

    public List<int> GetAllCardGuid()
    {
        Refresh();
        return new List<int>(m_kGuids);
    }

    /// <summary>Free cards below the decompose prompt quality: the ones worth decomposing.</summary>
    public List<int> GetAllRichCardGuid()
    {
        List<int> kList = GetAllCardGuid();
        kList.RemoveAll(n => FindOneCard(n).Quality() >= CARD_DEC_PROMPT_QUALITY || CardUsingState(n, false) != ECardUsingState.CUS_Free);
        return kList;
    }

    /// <summary>The first owned card of a table id, else INVALID_GUID.</summary>
    public int GetCardByCSVID(int nCsvId)
    {
        foreach (int nGuid in GetAllCardGuid())
        {
            if (m_kCards[nGuid].GetCsvId() == nCsvId)
            {
                return nGuid;
            }
        }
        return INVALID_GUID;
    }

    public int GetFreeCardCountByCsvID(int nCsvId)
    {
        return GetAllCardGuid().FindAll(n => m_kCards[n].GetCsvId() == nCsvId && CardUsingState(n, false) == ECardUsingState.CUS_Free).Count;
    }

    public bool Collected(int nCsvId)
    {
        return GetCardByCSVID(nCsvId) != INVALID_GUID;
    }

    /// <summary>How many different cards the player holds.</summary>
    public int CollectCount()
    {
        HashSet<int> kIds = new HashSet<int>();
        foreach (int nGuid in GetAllCardGuid())
        {
            kIds.Add(m_kCards[nGuid].GetCsvId());
        }
        return kIds.Count;
    }

    public float GetCardCollectPercent()
    {
        int nAll = CSVCard.Instance().m_kItems.Count;
        return nAll == 0 ? 0f : (float)CollectCount() / nAll;
    }

    /// <summary>Where a card serves: a troop role, resource production, or (bPlan) a saved troop plan.</summary>
    public ECardUsingState CardUsingState(int nGuid, bool bPlan)
    {
        ECardUsingState eState = TroopState(PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops), nGuid);
        if (eState != ECardUsingState.CUS_Free)
        {
            return eState;
        }
        SCResourceProduceAsset kRes = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (kRes != null && nGuid != INVALID_GUID && (kRes.giud1 == nGuid || kRes.giud2 == nGuid || kRes.giud3 == nGuid))
        {
            return ECardUsingState.CUS_ResProduce;
        }
        for (int i = 0; bPlan && i < 3; i++)
        {
            if (TroopState(Singleton<SYSBuduiSystem>.Instance().GetTroopData(i), nGuid) != ECardUsingState.CUS_Free)
            {
                return ECardUsingState.CUS_Plan1 + i;
            }
        }
        return ECardUsingState.CUS_Free;
    }

    private static ECardUsingState TroopState(SCDataTroops kTroops, int nGuid)
    {
        if (kTroops == null || kTroops.troops == null || nGuid == INVALID_GUID)
        {
            return ECardUsingState.CUS_Free;
        }
        foreach (SCDataTroops.OneTroop t in kTroops.troops)
        {
            if (t.commandercardguid == nGuid) return ECardUsingState.CUS_Commander;
            if (t.xianfengcardguid == nGuid) return ECardUsingState.CUS_Xianfeng;
            if (t.junshicardguid == nGuid) return ECardUsingState.CUS_Junshi;
            if (t.fujiangcardguid == nGuid) return ECardUsingState.CUS_Fujiang;
            if (t.shinvcardguid == nGuid) return ECardUsingState.CUS_Shinv;
        }
        return ECardUsingState.CUS_Free;
    }

    public void GetCardAbility(int nGuid, Card kCard, ECardAbility eAbility, out int nValue, List<ECardBonusType> kTypes, int nReserved)
    {
        Dictionary<ECardBonusType, int> kDetail = null;
        GetCardAbility(nGuid, kCard, eAbility, out nValue, kTypes, ref kDetail);
    }

    /// <summary>
    /// A card's force, intelligence, troops or combat strength (twice their sum, as the level, raid and formation screens count
    /// it), by guid or from kCard; kTypes (null for all) names the bonuses counted, and kDetail gets each counted bonus.
    /// </summary>
    public void GetCardAbility(int nGuid, Card kCard, ECardAbility eAbility, out int nValue, List<ECardBonusType> kTypes, ref Dictionary<ECardBonusType, int> kDetail)
    {
        if (kDetail != null)
        {
            kDetail.Clear();
        }
        nValue = 0;
        if (kCard == null)
        {
            kCard = FindOneCard(nGuid);
        }
        if (kCard == null)
        {
            return;
        }
        for (ECardAbility e = ECardAbility.CA_Wuli; e <= ECardAbility.CA_Bingli; e++)
        {
            if (eAbility == e || eAbility == ECardAbility.CA_Zhanli)
            {
                nValue += (eAbility == ECardAbility.CA_Zhanli ? 2 : 1) * Stat(nGuid, kCard, e, kTypes, kDetail);
            }
        }
    }

    /// <summary>
    /// Base from the card table; level adds the style's growth per level; advance and stones add a
    /// percentage (CSVCardAdvanced) of that; a commander gets its retinue's and cooperations' share.
    /// </summary>
    private int Stat(int nGuid, Card kCard, ECardAbility e, List<ECardBonusType> kTypes, Dictionary<ECardBonusType, int> kDetail)
    {
        CSVCard.Item c = CSVCard.Instance().GetItem(kCard.GetCsvId());
        if (c == null)
        {
            return 0;
        }
        int nBase = e == ECardAbility.CA_Wuli ? c.fForce : e == ECardAbility.CA_Zhili ? c.fIntelligence : c.fTroops;
        CSVCardStyleBonus.Item s = CSVCardStyleBonus.Instance().GetItem(c.nStyle);
        int nGrow = s == null ? 0 : e == ECardAbility.CA_Wuli ? s.nWuliBonus : e == ECardAbility.CA_Zhili ? s.nZhiliBonus : s.nBingliBonus;
        int nLevel = nGrow * (kCard.GetLevel() - 1);
        int nOwn = nBase + nLevel;
        CSVCardAdvanced.Item a = CSVCardAdvanced.Instance().GetItem(kCard.GetAdvancedLevel());
        int nAdv = a == null ? 0 : nOwn * a.fDAbility / 100;
        float fStone = 0;
        for (int g = 0; g < 4; g++)
        {
            a = CSVCardAdvanced.Instance().GetItem(kCard.GetStone(g));
            if (a != null && kCard.GetStone(g) > 0 && (g == (int)EGemType.EGT_Red || g == (int)e - 1))
            {
                fStone += nOwn * StoneAbility(a, g) / 100;
            }
        }
        int nRetinue = 0;
        int nCoop = 0;
        SCDataTroops.OneTroop t = nGuid == INVALID_GUID ? null : SYSBuduiSystem.GetOneTroop(nGuid);
        if (t != null)
        {
            nRetinue = (int)SYSBuduiSystem.RetinueBonus(nGuid, e);
            foreach (int n in new int[] { t.xianfengcardguid, t.junshicardguid, t.fujiangcardguid, t.shinvcardguid })
            {
                nCoop += (int)GetCoopBonusByGuid(nGuid, n, e);
            }
        }
        return nBase + Add(kTypes, kDetail, ECardBonusType.CBT_Level, nLevel) + Add(kTypes, kDetail, ECardBonusType.CBT_Advanced, nAdv)
            + Add(kTypes, kDetail, ECardBonusType.CBT_Stone, (int)fStone) + Add(kTypes, kDetail, ECardBonusType.CBT_Retinue, nRetinue)
            + Add(kTypes, kDetail, ECardBonusType.CBT_Coop, nCoop);
    }

    private static int Add(List<ECardBonusType> kTypes, Dictionary<ECardBonusType, int> kDetail, ECardBonusType eType, int n)
    {
        if (kTypes != null && !kTypes.Contains(eType))
        {
            return 0;
        }
        if (kDetail != null)
        {
            int nOld;
            kDetail.TryGetValue(eType, out nOld);
            kDetail[eType] = nOld + n;
        }
        return n;
    }

    /// <summary>A card's own force, intelligence or troops (no troop bonuses).</summary>
    public int SelfStat(Card kCard, ECardAbility e)
    {
        return kCard == null ? 0 : Stat(INVALID_GUID, kCard, e, OnlySelfDataAbilityBonusType, null);
    }

    /// <summary>Percent a stone of this gem gives at the row's level (columns G, B, V, O by gem).</summary>
    public static float StoneAbility(CSVCardAdvanced.Item a, int nGem)
    {
        return nGem == 0 ? a.fGAbility : nGem == 1 ? a.fBAbility : nGem == 2 ? a.fVAbility : a.fOAbility;
    }

    /// <summary>Card soul to raise a stone of this gem to the row's level.</summary>
    public static int StoneUpgradeSoul(CSVCardAdvanced.Item a, int nGem)
    {
        return nGem == 0 ? a.nGCardUpgSoul : nGem == 1 ? a.nBCardUpgSoul : nGem == 2 ? a.nVCardUpgSoul : a.nOCardUpgSoul;
    }

    public int GetStoneCount(int nGem)
    {
        SCDataCards kData = PlayerData.Instance().GetDataObject<SCDataCards>(DataTypeIndex.DTI_Card);
        return kData == null || kData.stones == null || nGem >= kData.stones.Count ? 0 : kData.stones[nGem];
    }

    public float CoopBonusPercent(int nCommanderGuid, int nGuid)
    {
        Card kCommander = FindOneCard(nCommanderGuid);
        Card kCard = FindOneCard(nGuid);
        if (kCommander != null && kCard != null)
        {
            foreach (CoopInfo kInfo in kCommander.GetCoopInfo())
            {
                if (kInfo.nCoopID == kCard.TroopID())
                {
                    return kInfo.fCoopBonus;
                }
            }
        }
        return 0f;
    }

    public string CoopName(int nCommanderGuid, int nGuid)
    {
        Card kCommander = FindOneCard(nCommanderGuid);
        Card kCard = FindOneCard(nGuid);
        if (kCommander != null && kCard != null)
        {
            foreach (CoopInfo kInfo in kCommander.GetCoopInfo())
            {
                if (kInfo.nCoopID == kCard.TroopID())
                {
                    return kInfo.strCoopName;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>What a cooperating retinue card adds to its commander: its own stat times the cooperation bonus.</summary>
    public float GetCoopBonusByGuid(int nCommanderGuid, int nGuid, ECardAbility e)
    {
        return CoopBonusPercent(nCommanderGuid, nGuid) * SelfStat(FindOneCard(nGuid), e);
    }

    /// <summary>Table ids of the cards of a warrior (Card.TroopID).</summary>
    public static List<int> GetCsvIDListByTroopID(int nTroopID)
    {
        List<int> kList = new List<int>();
        foreach (CSVCard.Item c in CSVCard.Instance().m_kItems.Values)
        {
            if ((c.nParentID != 0 ? c.nParentID : c.id) == nTroopID)
            {
                kList.Add(c.id);
            }
        }
        return kList;
    }

    /// <summary>The light effect a portrait shows: the card's star level.</summary>
    public static int LightLevel(Card kCard)
    {
        return kCard == null ? 0 : kCard.GetStar();
    }

    public void Decompose(List<int> kGuids)
    {
        CSCardDecompose kReq = new CSCardDecompose();
        kReq.cardguid = new List<int>(kGuids);
        Game.Instance().GetNetMsgSender().Send(kReq, ProtocolType.CS_CARD_DECOMPOSE);
    }

    /// <summary>A card request (upgrade, advance, stone, star advance) as a game event: its guid, then the rest.</summary>
    public void SendCardRequest(ProtocolType eType, params int[] kParams)
    {
        GameEvent kReq = new GameEvent();
        kReq.intparam = new List<int>(kParams);
        Game.Instance().GetNetMsgSender().Send(kReq, eType);
    }

    /// <summary>Card soul a decompose returns: the quality's fixed soul and the soul spent on levels.</summary>
    public int DecomposeCardSoul(int nGuid)
    {
        Card kCard = FindOneCard(nGuid);
        if (kCard == null)
        {
            return 0;
        }
        CSVFixedCardSoul.Item f = CSVFixedCardSoul.Instance().GetItem(kCard.Quality());
        CSVCardLevel.Item l = CSVCardLevel.Instance().GetItem(kCard.GetLevel());
        return (f == null ? 0 : f.fixedCardSoul) + (l == null ? 0 : IsFuCard(kCard) ? l.nFSTotalCardSoul : l.nTotalCardSoul);
    }

    /// <summary>Blood a decompose returns: the quality's fixed blood, the advance level's and the blood spent on levels.</summary>
    public int DecomposeBlood(int nGuid)
    {
        Card kCard = FindOneCard(nGuid);
        if (kCard == null)
        {
            return 0;
        }
        CSVFixedCardSoul.Item f = CSVFixedCardSoul.Instance().GetItem(kCard.Quality());
        CSVCardAdvanced.Item a = CSVCardAdvanced.Instance().GetItem(kCard.GetAdvancedLevel());
        CSVCardLevel.Item l = CSVCardLevel.Instance().GetItem(kCard.GetLevel());
        return (f == null ? 0 : f.nfixedBlood) + (a == null ? 0 : a.nCardDecBlood) + (l == null || !IsFuCard(kCard) ? 0 : l.nTotalBloodJade);
    }

    /// <summary>Diamond-quality cards level with blood as well as card soul.</summary>
    public static bool IsFuCard(Card kCard)
    {
        return kCard.Quality() == (int)ECardQuality.CQ_Diamond;
    }

    /// <summary>The advance row for the card's quality and current advance level; null when it cannot advance further.</summary>
    public static CSVCardAdvanceLevel.Item GetAdvanceItem(Card kCard)
    {
        foreach (CSVCardAdvanceLevel.Item r in CSVCardAdvanceLevel.Instance().m_kItems.Values)
        {
            if (r.nQuality == kCard.Quality() && r.nStage == kCard.GetAdvancedLevel())
            {
                return r;
            }
        }
        return null;
    }

    public bool CanAdvance(int nGuid)
    {
        Card kCard = FindOneCard(nGuid);
        return kCard != null && GetAdvanceItem(kCard) != null;
    }

    /// <summary>Stones inset in any card the player has (the four-saints lesson sets one in the first troop's card as soon as the stones open).</summary>
    public bool CanInsetStone(int nGuid)
    {
        return FindOneCard(nGuid) != null;
    }

    /// <summary>Star-advance materials of a quality: the cards that have a parent.</summary>
    public List<int> GetAdvStarCardListByQuality(ECardQuality eQuality)
    {
        return CsvIds(c => c.nParentID != 0 && c.nQuality == (int)eQuality);
    }

    /// <summary>Cards of a quality that can be star-advanced: the ones that are some card's parent.</summary>
    public List<int> GetCanAdvStarCardListByQuality(ECardQuality eQuality)
    {
        List<int> kParents = CsvIds(c => c.nParentID != 0).ConvertAll(n => CSVCard.Instance().GetItem(n).nParentID);
        return CsvIds(c => c.nQuality == (int)eQuality && kParents.Contains(c.id));
    }

    public List<int> GetAdvanceCardByParentId(int nParentId)
    {
        return CsvIds(c => c.nParentID == nParentId && nParentId != 0);
    }

    public List<int> GetCardCSVIDByChild(int nParentId, int nChildId)
    {
        return CsvIds(c => c.nParentID == nParentId && nParentId != 0 && c.id != nChildId);
    }

    public List<int> GetAllMeterialCardList()
    {
        return CsvIds(c => c.nParentID != 0);
    }

    private static List<int> CsvIds(System.Predicate<CSVCard.Item> kMatch)
    {
        List<int> kList = new List<int>();
        foreach (CSVCard.Item c in CSVCard.Instance().m_kItems.Values)
        {
            if (kMatch(c))
            {
                kList.Add(c.id);
            }
        }
        kList.Sort();
        return kList;
    }

    public void GetCardAttrs(int nCsvId, List<int> kPassives)
    {
        CSVCard.Item c = CSVCard.Instance().GetItem(nCsvId);
        if (c == null)
        {
            return;
        }
        foreach (int n in new int[] { c.nPassiveSkill1, c.nPassiveSkill2, c.nPassiveSkill3 })
        {
            if (n != 0)
            {
                kPassives.Add(n);
            }
        }
    }

    public string GetPassiveSkillName(int nId)
    {
        CSVPassiveSkill.Item kItem = CSVPassiveSkill.Instance().GetItem(nId);
        return kItem != null ? kItem.strName : string.Empty;
    }

    /// <summary>Passive skill types are numbered by hundreds of their big type.</summary>
    public int GetPassiveSkillBigType(int nType)
    {
        return nType / 100;
    }

    public string GetCardSkillDesc(Card kCard, bool bOwned)
    {
        CSVSkill.Item kItem = kCard == null ? null : CSVSkill.Instance().GetItem(kCard.SkillId());
        return kItem != null ? kItem.strDesc : string.Empty;
    }

    public string GetCardSkillDesc(int nGuid)
    {
        return GetCardSkillDesc(FindOneCard(nGuid), true);
    }

    /// <summary>A card that someone else holds, from its message.</summary>
    public static Card ParseOneCardFromProto(SingleCard kSingle)
    {
        return kSingle == null ? null : new Card(kSingle.cardID, kSingle.caredLevel, kSingle.cardAdvLevel);
    }

    public Card SetFakeCard(SingleCard kSingle)
    {
        m_kFakeCard = ParseOneCardFromProto(kSingle);
        return m_kFakeCard;
    }

    public string GetFakeCardSkillDesc(Card kCard)
    {
        if (kCard == null)
        {
            kCard = m_kFakeCard;
        }
        return GetCardSkillDesc(kCard, false);
    }

    public List<int> GetFakeCardPassiveSkill(Card kCard, MagicWeapon kWeapon)
    {
        List<int> kList = new List<int>();
        if (kCard == null)
        {
            kCard = m_kFakeCard;
        }
        if (kCard != null)
        {
            GetCardAttrs(kCard.GetCsvId(), kList);
        }
        return kList;
    }

    public void ShowCardTip(int nCsvId, bool bCanShow)
    {
        GameObject go = ResourceMgr.LoadUIResources("UI/UI_Card_Tip_Prefab");
        UICardTip kTip = go == null ? null : go.GetComponent<UICardTip>();
        if (kTip != null)
        {
            kTip.SetData(null, new Card(nCsvId, 1, 0), INVALID_GUID, bCanShow, false);
        }
    }
}
