// Stands in for the game's server: the card requests (level up, advance, stones, star advance, decompose) and the troops' power, from the card tables shipped in Bundles/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    // The game event that ends the client's wait after a decompose (UICardBrowse), with value 1.
    const int ms_nDecomposeEvent = 7;

    /// <summary>Called at the end of RegisterHandlers.</summary>
    void RegisterCardHandlers()
    {
        Register(ProtocolType.CS_CARD_UPGRADE, OnCardUpgrade);
        Register(ProtocolType.CS_CARD_ADVANCED, OnCardAdvance);
        Register(ProtocolType.CS_CARDSTONE_UPGRADE, OnCardStone);
        Register(ProtocolType.CS_CARD_ADVSTAR_REQUEST, OnCardAdvStar);
        Register(ProtocolType.CS_CARD_DECOMPOSE, OnCardDecompose);
    }

    // A column of a table row by id; 0 when the row is missing.
    static int Col(string strTable, int nId, int nCol)
    {
        string[] r = Table(strTable).FirstOrDefault(x => N(x, 0) == nId);
        return r == null ? 0 : N(r, nCol);
    }

    static bool HasRow(string strTable, int nId)
    {
        return Table(strTable).Any(x => N(x, 0) == nId);
    }

    static SCDataCards.OneCard Card(PlayerState p, int nGuid)
    {
        return p == null ? null : p.m_kCards.cards.FirstOrDefault(c => c.guid == nGuid);
    }

    static bool IsFuCard(SCDataCards.OneCard c)
    {
        return Col("CSVCard", c.cardID, 2) == (int)ECardQuality.CQ_Diamond;
    }

    /// <summary>Free: in no troop role and not producing resources.</summary>
    static bool IsFree(PlayerState p, int nGuid)
    {
        SCResourceProduceAsset r = p.m_kRes;
        return !p.m_kTroops.troops.Any(t => t.commandercardguid == nGuid || t.xianfengcardguid == nGuid || t.junshicardguid == nGuid
            || t.fujiangcardguid == nGuid || t.shinvcardguid == nGuid) && r.giud1 != nGuid && r.giud2 != nGuid && r.giud3 != nGuid;
    }

    /// <summary>
    /// The player's power, as the client counts it (SYSBuduiSystem.GetTotalBattleWarriorZhanli): per troop leader, twice its force,
    /// intelligence and troops, each its base and level growth (CSVCardStyleBonus), the advance and stone percents (CSVCardAdvanced) of
    /// that, and the share (CSVCommanderSuicongBonus) of the retinue card in that stat's role.
    /// </summary>
    public int Power(PlayerState p)
    {
        int nPower = 0;
        foreach (SCDataTroops.OneTroop t in p.m_kTroops.troops)
        {
            SCDataCards.OneCard c = t.commandercardguid == 0 ? null : Card(p, t.commandercardguid);
            int[] kRetinue = { t.xianfengcardguid, t.junshicardguid, t.fujiangcardguid };
            for (int e = 0; c != null && e < 3; ++e)
            {
                SCDataCards.OneCard r = kRetinue[e] == 0 ? null : Card(p, kRetinue[e]);
                nPower += OwnStat(c, e) + (r == null ? 0 : (int)(OwnStat(r, e) * F(Row("CSVCommanderSuicongBonus", Col("CSVCard", r.cardID, 2)) ?? new string[0], 1)));
            }
        }
        return 2 * nPower;
    }

    /// <summary>A card's force (0), intelligence (1) or troops (2) with its level, advance and stones (the red one in each).</summary>
    static int OwnStat(SCDataCards.OneCard c, int e)
    {
        int nOwn = Col("CSVCard", c.cardID, 9 + e) + Col("CSVCardStyleBonus", Col("CSVCard", c.cardID, 6), 2 + e) * (c.cardLevel - 1);
        float fStone = 0;
        for (int g = 0; g < c.stones.Count && g < 4; ++g)
        {
            string[] a = c.stones[g] > 0 && (g == (int)EGemType.EGT_Red || g == e) ? Row("CSVCardAdvanced", c.stones[g]) : null;
            fStone += a == null ? 0 : nOwn * F(a, new[] { 10, 8, 6, 4 }[g]) / 100;
        }
        return nOwn + nOwn * Col("CSVCardAdvanced", c.cardAdvLevel, 1) / 100 + (int)fStone;
    }

    void SendCards(Session s)
    {
        s.Send(ProtocolType.SC_MYCARDS, s.m_kPlayer.m_kCards);
        s.Send(ProtocolType.SC_DATA_MYASSETS, s.m_kPlayer.m_kAssets);
    }

    /// <summary>One level for the next CSVCardLevel row's card soul (and blood for diamond cards).</summary>
    void OnCardUpgrade(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        SCDataCards.OneCard c = e.intparam.Count < 1 ? null : Card(p, e.intparam[0]);
        if (c == null || !HasRow("CSVCardLevel", c.cardLevel + 1))
        {
            return;
        }
        bool bFu = IsFuCard(c);
        int nSoul = Col("CSVCardLevel", c.cardLevel + 1, bFu ? 3 : 1);
        int nBlood = bFu ? Col("CSVCardLevel", c.cardLevel + 1, 5) : 0;
        if (p.m_kAssets.cardsoul < nSoul || p.m_kAssets.nBlood < nBlood)
        {
            return;
        }
        p.m_kAssets.cardsoul -= nSoul;
        p.m_kAssets.nBlood -= nBlood;
        c.cardLevel++;
        SendCards(s);
    }

    /// <summary>The CSVCardAdvanceLevel row of the card's quality and advance level: its level, jade and soul for its final advance level.</summary>
    void OnCardAdvance(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        SCDataCards.OneCard c = e.intparam.Count < 1 ? null : Card(p, e.intparam[0]);
        string[] r = c == null ? null : Table("CSVCardAdvanceLevel").FirstOrDefault(x => N(x, 1) == Col("CSVCard", c.cardID, 2) && N(x, 3) == c.cardAdvLevel);
        if (r == null || c.cardLevel < N(r, 2) || p.m_kAssets.nJade < N(r, 6) || p.m_kAssets.cardsoul < N(r, 7))
        {
            return;
        }
        p.m_kAssets.nJade -= N(r, 6);
        p.m_kAssets.cardsoul -= N(r, 7);
        c.cardAdvLevel = N(r, 5);
        SendCards(s);
    }

    /// <summary>Raises one stone slot (intparam: guid, gem) up to its top level: one stone of the kind and the CSVCardAdvanced row's soul.</summary>
    void OnCardStone(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        SCDataCards.OneCard c = e.intparam.Count < 2 ? null : Card(p, e.intparam[0]);
        int nGem = e.intparam.Count < 2 ? -1 : e.intparam[1];
        if (c == null || nGem < 0 || nGem > (int)EGemType.EGT_Red)
        {
            return;
        }
        while (c.stones.Count <= nGem)
        {
            c.stones.Add(0);
        }
        while (p.m_kCards.stones.Count <= nGem)
        {
            p.m_kCards.stones.Add(0);
        }
        int nLevel = c.stones[nGem] + 1;
        int nSoul = Col("CSVCardAdvanced", nLevel, new int[] { 9, 7, 5, 2 }[nGem]);
        if (nLevel > (int)EStoneDesc.SD_MaxLevel || !HasRow("CSVCardAdvanced", nLevel)
            || p.m_kCards.stones[nGem] < 1 || p.m_kAssets.cardsoul < nSoul)
        {
            return;
        }
        p.m_kCards.stones[nGem]--;
        p.m_kAssets.cardsoul -= nSoul;
        c.stones[nGem] = nLevel;
        SendCards(s);
    }

    /// <summary>One star (intparam: the card, then one free card of each card whose parent it is), taking those cards.</summary>
    void OnCardAdvStar(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        SCDataCards.OneCard c = e.intparam.Count < 1 ? null : Card(p, e.intparam[0]);
        if (c == null)
        {
            return;
        }
        List<int> kNeed = Table("CSVCard").Where(x => N(x, 8) == c.cardID).Select(x => N(x, 0)).OrderBy(n => n).ToList();
        List<SCDataCards.OneCard> kGive = e.intparam.Skip(1).Distinct().Select(n => Card(p, n)).ToList();
        if (kNeed.Count == 0 || kGive.Any(x => x == null || x == c || !IsFree(p, x.guid))
            || !kGive.Select(x => x.cardID).OrderBy(n => n).SequenceEqual(kNeed))
        {
            return;
        }
        p.m_kCards.cards.RemoveAll(kGive.Contains);
        c.cardStar++;
        SendCards(s);
    }

    /// <summary>Removes the free cards and credits their soul (with the guild tech's percent) and blood, as SYSCardSystem counts them.</summary>
    void OnCardDecompose(Session s, MemoryStream b)
    {
        CSCardDecompose kReq = s.Read<CSCardDecompose>(b);
        PlayerState p = s.m_kPlayer;
        if (p == null)
        {
            return;
        }
        int nSoul = 0;
        int nBlood = 0;
        foreach (SCDataCards.OneCard c in kReq.cardguid.Distinct().Select(n => Card(p, n)).Where(c => c != null && IsFree(p, c.guid)).ToList())
        {
            int nQuality = Col("CSVCard", c.cardID, 2);
            bool bFu = IsFuCard(c);
            nSoul += Col("CSVFixedCardSoul", nQuality, 1) + Col("CSVCardLevel", c.cardLevel, bFu ? 4 : 2);
            nBlood += Col("CSVFixedCardSoul", nQuality, 2) + Col("CSVCardAdvanced", c.cardAdvLevel, 3) + (bFu ? Col("CSVCardLevel", c.cardLevel, 6) : 0);
            p.m_kCards.cards.Remove(c);
        }
        int nGuildLevel = GuildOf(p.m_nUid) == null ? 0 : (int)GuildOf(p.m_nUid).m_kInfo.level;
        p.m_kAssets.cardsoul += nSoul + (nGuildLevel == 0 ? 0 : nSoul * Col("CSVGuildTech", nGuildLevel, 3) / 100);
        p.m_kAssets.nBlood += nBlood;
        SendCards(s);
        GameEvent kDone = new GameEvent();
        kDone.eventtype = ms_nDecomposeEvent;
        kDone.intparam.Add(1);
        s.Send(ProtocolType.SC_GAME_EVENT, kDone);
    }
}
