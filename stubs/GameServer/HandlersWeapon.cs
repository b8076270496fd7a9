// Stands in for the game's server: the player's magic weapons (list, enhance, smriti, fuse, equip) from the CSVMagicWeapon* rows shipped in Bundles/, and the weapons a won level battle drops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    public readonly Dictionary<int, List<OneMagicWeapon>> m_kWeaponStates = new Dictionary<int, List<OneMagicWeapon>>();
    readonly Random m_kWeaponRandom = new Random();

    /// <summary>Called at the end of RegisterHandlers, after RegisterBattleHandlers (whose enter-game and battle-report handlers still run).</summary>
    void RegisterWeaponHandlers()
    {
        Handler kOnReport;
        m_kHandlers.TryGetValue((int)ProtocolType.CS_REAL_BATTLE_INFO, out kOnReport);
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                s.Send(ProtocolType.SC_MWEAPON_SYNC_WEAPON, new SCMagicWeapons { weapons = Weapons(s.m_kPlayer) });
            }
        });
        Register(ProtocolType.CS_REAL_BATTLE_INFO, (s, b) =>
        {
            BattleInfo kReport = s.Read<BattleInfo>(b);
            BattleState k = s.m_kPlayer == null ? null : Battles(s.m_kPlayer);
            bool bDrop = k != null && k.m_kLast != null && kReport.bWin && kReport.iparam.Count > 0 && kReport.iparam[0] == k.m_kLast.iparam[0]
                && k.m_kLast.battledata.type == (int)EBattleType.EBT_PVE;
            b.Position = 0;
            kOnReport?.Invoke(s, b);
            string[] kLevel = bDrop ? Row("CSVLevel", kReport.iparam[0]) : null;
            if (kLevel != null)
            {
                SendDrops(s, Enumerable.Range(14, 4).Select(i => N(kLevel, i)).Where(n => n != 0));
            }
        });
        Register(ProtocolType.CS_MWEAPON_ENHANCE, OnWeaponEnhance);
        Register(ProtocolType.CS_MWEAPON_SMRITI, OnWeaponSmriti);
        Register(ProtocolType.CS_MWEAPON_UPGRADE, OnWeaponFuse);
        Register(ProtocolType.CS_TROOPS_MWEAPON_EUIP, OnWeaponEquip);
    }

    public List<OneMagicWeapon> Weapons(PlayerState p)
    {
        return StateOf(m_kWeaponStates, p);
    }

    OneMagicWeapon Weapon(PlayerState p, int nGuid)
    {
        return p == null || nGuid == 0 ? null : Weapons(p).FirstOrDefault(w => w.guid == nGuid);
    }

    /// <summary>
    /// A new weapon of a CSVMagicWeapon row: base attributes rolled between half and all of its CSVMagicWeaponAttr
    /// maxima ("force|intelligence|troops"), ultra skills picked from the bag (level 1 passive skills with ids from
    /// the bag id on, below bag + 100) with their start experience; null for an unknown row.
    /// </summary>
    public OneMagicWeapon AddWeapon(PlayerState p, int nCsvID)
    {
        string[] r = Row("CSVMagicWeapon", nCsvID);
        if (r == null)
        {
            return null;
        }
        List<OneMagicWeapon> kList = Weapons(p);
        OneMagicWeapon w = new OneMagicWeapon { guid = kList.Count == 0 ? 1 : kList.Max(x => x.guid) + 1, csvid = nCsvID };
        string[] a = Row("CSVMagicWeaponAttr", N(r, 4)) ?? new string[6];
        foreach (string s in (a[1] ?? "").Split('|'))
        {
            int nMax;
            int.TryParse(s, out nMax);
            w.baseAttr.Add(m_kWeaponRandom.Next(nMax / 2, nMax + 1));
        }
        int nBag = N(a, 2);
        List<string[]> kBag = Table("CSVPassiveSkill").Where(x => N(x, 4) == 1 && N(x, 0) >= nBag && N(x, 0) < nBag + 100).ToList();
        for (int i = 0; i < N(a, 3) && kBag.Count > 0; ++i)
        {
            string[] s = kBag[m_kWeaponRandom.Next(kBag.Count)];
            kBag.Remove(s);
            w.ultraAttr.Add(N(s, 0));
            w.ultraExp.Add(N(s, 5) != 0 ? N(a, 5) : N(a, 4));
        }
        kList.Add(w);
        return w;
    }

    /// <summary>Adds the dropped weapons, then names them in the battle reward (SC_MWEAPON_BATTLE_REWARD).</summary>
    void SendDrops(Session kSession, IEnumerable<int> kCsvIDs)
    {
        SCMagicWeapons kAdd = new SCMagicWeapons();
        kAdd.weapons.AddRange(kCsvIDs.Select(n => AddWeapon(kSession.m_kPlayer, n)).Where(w => w != null));
        if (kAdd.weapons.Count == 0)
        {
            return;
        }
        kSession.Send(ProtocolType.SC_MWEAPON_ADD, kAdd);
        GameEvent e = new GameEvent();
        e.intparam.AddRange(kAdd.weapons.Select(w => w.guid));
        kSession.Send(ProtocolType.SC_MWEAPON_BATTLE_REWARD, e);
    }

    void SendWeapons(Session kSession, ProtocolType eType, SCMagicWeapons kMsg)
    {
        kSession.Send(ProtocolType.SC_DATA_MYASSETS, kSession.m_kPlayer.m_kAssets);
        kSession.Send(eType, kMsg);
    }

    /// <summary>
    /// Enhance (guid): the next CSVMagicWeaponEnhance row's card soul and blood are taken; at its rate the level
    /// rises by one, else falls by its level drop. Refused (no reply) at the CSVMagicWeaponConf cap or without the cost.
    /// </summary>
    void OnWeaponEnhance(Session kSession, MemoryStream kBody)
    {
        GameEvent e = kSession.Read<GameEvent>(kBody);
        PlayerState p = kSession.m_kPlayer;
        OneMagicWeapon w = Weapon(p, e.intparam.FirstOrDefault());
        string[] r = w == null ? null : Row("CSVMagicWeaponEnhance", w.enhanceLev + 1);
        if (r == null || w.enhanceLev >= Col("CSVMagicWeaponConf", 1, 9) || p.m_kAssets.cardsoul < N(r, 7) || p.m_kAssets.nBlood < N(r, 8))
        {
            return;
        }
        p.m_kAssets.cardsoul -= N(r, 7);
        p.m_kAssets.nBlood -= N(r, 8);
        w.enhanceLev = m_kWeaponRandom.NextDouble() < F(r, 9) ? w.enhanceLev + 1 : Math.Max(0, w.enhanceLev - N(r, 10));
        SendWeapons(kSession, ProtocolType.SC_MWEAPON_ENHANCE, new SCMagicWeapons { weapons = { w } });
    }

    /// <summary>Smriti (used guid, other guid): the two swap enhance levels for the used one's levels in reels and diamonds.</summary>
    void OnWeaponSmriti(Session kSession, MemoryStream kBody)
    {
        GameEvent e = kSession.Read<GameEvent>(kBody);
        PlayerState p = kSession.m_kPlayer;
        OneMagicWeapon l = e.intparam.Count < 2 ? null : Weapon(p, e.intparam[0]), r = l == null ? null : Weapon(p, e.intparam[1]);
        if (r == null || l == r || p.m_kAssets.nSmritiReel < l.enhanceLev * SYSMagicWeapon.SMRITI_REEL_PER_LEV
            || p.m_kAssets.money < l.enhanceLev * SYSMagicWeapon.SMRITI_DIAMOND_PER_LEV)
        {
            return;
        }
        p.m_kAssets.nSmritiReel -= l.enhanceLev * SYSMagicWeapon.SMRITI_REEL_PER_LEV;
        p.m_kAssets.money -= l.enhanceLev * SYSMagicWeapon.SMRITI_DIAMOND_PER_LEV;
        int n = l.enhanceLev;
        l.enhanceLev = r.enhanceLev;
        r.enhanceLev = n;
        SendWeapons(kSession, ProtocolType.SC_MWEAPON_SMRITI, new SCMagicWeapons { weapons = { l, r } });
    }

    /// <summary>
    /// Fuse (guid, material guid): the material, if free, is used up; each ultra skill gains the CSVMagicWeaponConf
    /// experience of its quality for that quality's card soul.
    /// </summary>
    void OnWeaponFuse(Session kSession, MemoryStream kBody)
    {
        GameEvent e = kSession.Read<GameEvent>(kBody);
        PlayerState p = kSession.m_kPlayer;
        OneMagicWeapon w = e.intparam.Count < 2 ? null : Weapon(p, e.intparam[0]), m = w == null ? null : Weapon(p, e.intparam[1]);
        string[] c = Row("CSVMagicWeaponConf", 1);
        if (m == null || m == w || c == null || p.m_kTroops.troops.Any(t => t.magicweaponguid == m.guid))
        {
            return;
        }
        int nQuality = Col("CSVMagicWeapon", m.csvid, 2);
        Func<int, int> kAt = nCol => N(c[nCol].Split('|'), nQuality);
        if (p.m_kAssets.cardsoul < kAt(2))
        {
            return;
        }
        p.m_kAssets.cardsoul -= kAt(2);
        for (int i = 0; i < w.ultraExp.Count; ++i)
        {
            w.ultraExp[i] += kAt(1);
        }
        Weapons(p).Remove(m);
        SendWeapons(kSession, ProtocolType.SC_MWEAPON_UPGRADE, new SCMagicWeapons { weapons = { w }, delguids = { m.guid } });
    }

    /// <summary>Equip (troop slot, guid; 0 removes): refused for a weapon another troop has.</summary>
    void OnWeaponEquip(Session kSession, MemoryStream kBody)
    {
        GameEvent e = kSession.Read<GameEvent>(kBody);
        PlayerState p = kSession.m_kPlayer;
        int nIndex = e.intparam.Count < 2 ? -1 : e.intparam[0], nGuid = nIndex < 0 ? 0 : e.intparam[1];
        if (p == null || nIndex < 0 || nIndex >= p.m_kTroops.troops.Count || (nGuid != 0 && (Weapon(p, nGuid) == null || p.m_kTroops.troops.Any(t => t.magicweaponguid == nGuid))))
        {
            return;
        }
        p.m_kTroops.troops[nIndex].magicweaponguid = nGuid;
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
    }
}
