// Stand-in for the native battle module behind LogicDllInterface.
using System;
using System.Collections.Generic;

/// <summary>Deterministic battle: warriors close in, attack by force, cast by intelligence and morale.</summary>
public static class LogicDllInterface
{
    private class W
    {
        public int nSide, nIndex, nSkill, nMili, nCsvid, nPri;
        public float fForce, fIntel, fTroops, fMorale, fX0, fY0, fX, fY, fHP, fMaxHP;
        public bool bDead, bOn, bMoving, bCharged;
        public List<int> kPassives = new List<int>();
        public int Gid { get { return nSide * 5 + nIndex; } }
    }

    private class Act
    {
        public int nWarrior, nType, nValue;
        public float fX, fY;
        public List<(int nSkillIndex, int nTarget, float fValue)> kTargets = new List<(int, int, float)>();
    }

    // Action types as ActioinType numbers them; RM_ bits as EDllRunMode.
    private const int AT_MOVE = 1, AT_ATTACK = 2, AT_SKILLCAST = 3, AT_DEAD = 5, AT_WIN = 7, AT_PK_START = 8, AT_PK_END = 9, AT_IDLE = 11, AT_TIMEOUT = 12;
    private const int RM_AUTO = 4, RM_REPLAY = 8;
    private static List<W>[] ms_kSides = { new List<W>(), new List<W>(), new List<W>() };
    private static List<Act> ms_kActs = new List<Act>();
    private static List<int[]> ms_kQueue = new List<int[]>();
    private static List<int[]>[] ms_kCasts = { new List<int[]>(), new List<int[]>(), new List<int[]>() };
    private static Dictionary<int, float> ms_kNeedMorale = new Dictionary<int, float>();
    private static Dictionary<int, float> ms_kTroopBuff = new Dictionary<int, float>();
    private static object ms_kDamage;
    private static float[] ms_fTech = { 1, 1, 1, 1, 1, 1 };
    private static float[] ms_fMorale = new float[3];
    private static int[] ms_nOpened = { 5, 5, 5 }, ms_nAuto = new int[3], ms_nHits = new int[2], ms_nZhanli = new int[2], ms_nStars = new int[3];
    private static bool[] ms_bHitSet = new bool[2];
    private static int ms_nFps = 4, ms_nBelong, ms_nRunMode, ms_nLimit, ms_nRound, ms_nRedWin, ms_nFinished, ms_nPkRed = -1, ms_nPkBlue;
    private static bool ms_bManual, ms_bDuelChecked;
    private static uint ms_nRand;

    private static float F(object kItem, string strField, float fDefault)
    {
        object v = kItem == null ? null : kItem.GetType().GetField(strField)?.GetValue(kItem);
        float f = v == null ? 0f : Convert.ToSingle(v);
        return f > 0f ? f : fDefault;
    }

    public static void AddDamageParams2(object kItem) { ms_kDamage = kItem; }
    public static void AddSkillDescList2(object kItem) { ms_kNeedMorale[(int)F(kItem, "id", 0)] = F(kItem, "fNeedMoral", 4); }
    public static void AddPassSkills2(object kItem)
    {
        if (F(kItem, "nType", 0) == 12)
        {
            ms_kTroopBuff[(int)F(kItem, "id", 0)] = F(kItem, "fTroopBuffs", 0);
        }
    }
    // Table rows that the stand-in's plain rules do not use.
    public static void AddSkillCondition2(object kItem) { }
    public static void AddPathList2(object kItem) { }
    public static void AddMiliRestraint2(object kItem) { }
    public static void AddSpecialAttack2(object kItem) { }
    public static void AddZhanfa2(object kItem) { }
    public static void AddWeather2(object kItem) { }

    public static void SetFramesPerSecond(int nFps) { ms_nFps = nFps; }
    public static void ClearWarriorDescAPI(int nSide) { ms_kSides[nSide].Clear(); }
    public static void ClearSkillCastInfo() { ms_kQueue.Clear(); }
    public static void SetNeutralBelong(int nSide) { ms_nBelong = nSide; }
    public static void SetOpenedWarriorCount(int nRed, int nBlue) { ms_nOpened[0] = nRed; ms_nOpened[1] = nBlue; }
    public static void SetPlayerManual(int nSide, int nAuto) { ms_nAuto[nSide] = nAuto; }
    public static void SetZhanliLevel(int nSide, int nLevel) { ms_nZhanli[nSide] = nLevel; }
    public static void SetTroopDesc(int nSide, int nLevel, int nZhanli) { ms_nZhanli[nSide] = nLevel; }
    public static void SetRunMode(int nMode) { ms_nRunMode = nMode; }
    public static void SetLimitRound(int nRound) { ms_nLimit = nRound; }
    public static void SetDrumHits(int nSide, int nHits) { ms_nHits[nSide] = nHits; ms_bHitSet[nSide] = true; }
    public static int GetDrumHits(int nSide) { return ms_nHits[nSide]; }
    public static int GetWeatherID() { return 0; }

    public static void AddTechRestraint(int nSide, float fQiangToQi, float fQiToGong, float fGongToQiang)
    {
        ms_fTech[nSide * 3] = fQiangToQi;
        ms_fTech[nSide * 3 + 1] = fQiToGong;
        ms_fTech[nSide * 3 + 2] = fGongToQiang;
    }

    public static void AddSkillCastInfo(int nSide, int nCastFrame, int nCasterGID) { ms_kQueue.Add(new[] { nSide, nCastFrame, nCasterGID }); }

    public static void AddWarriorDescAPI(int nSide, float fForce, float fIntelligence, float fTroops, float fMorale, int nSkillID, int nMiliType, int nZhanfa, float fStartPosX, float fStartPosY, int nNation, int nCsvid, int nLevel, int nSkillPriority, int nGender)
    {
        ms_kSides[nSide].Add(new W { nSide = nSide, nIndex = ms_kSides[nSide].Count, nSkill = nSkillID, nMili = nMiliType, nCsvid = nCsvid, nPri = nSkillPriority, fForce = fForce, fIntel = fIntelligence, fTroops = fTroops, fMorale = fMorale, fX0 = fStartPosX, fY0 = fStartPosY });
    }

    public static void AddWarriorPassives(int nSide, int nIndex, int nPassiveSkill) { ms_kSides[nSide][nIndex].kPassives.Add(nPassiveSkill); }

    /// <summary>Starts the battle from the added warriors; the seed makes every run of it the same.</summary>
    public static void Fight(int nRandNum, bool bManual)
    {
        ms_nRand = (uint)nRandNum;
        ms_bManual = bManual;
        ms_nRound = ms_nFinished = ms_nRedWin = 0;
        ms_nPkRed = -1;
        ms_bDuelChecked = false;
        ms_kActs.Clear();
        Array.Clear(ms_nHits, 0, 2);
        Array.Clear(ms_nStars, 0, 3);
        Array.Clear(ms_fMorale, 0, 3);
        for (int s = 0; s < 3; s++)
        {
            ms_kCasts[s].Clear();
            foreach (W w in ms_kSides[s])
            {
                float fBuff = 0f;
                foreach (int nPassive in w.kPassives)
                {
                    if (ms_kTroopBuff.TryGetValue(nPassive, out fBuff))
                    {
                        break;
                    }
                }
                w.fHP = w.fMaxHP = w.fTroops * F(ms_kDamage, "fHPTroopsCoef", 1) * (1 + fBuff);
                w.fX = w.fX0;
                w.fY = w.fY0;
                w.bDead = !(w.fHP > 0);
                w.bMoving = w.bCharged = false;
                // The neutral side (a friend's warrior, a hidden commander in the client) stays off the field and only casts when asked.
                w.bOn = s < 2 && w.nIndex < ms_nOpened[s];
                ms_fMorale[s] = Math.Min(12f, ms_fMorale[s] + w.fMorale);
            }
        }
    }

    /// <summary>Resolves one round; nRedCaster is the red (or friend) warrior the player asked to cast, or -1.</summary>
    public static void GoNextRound(int nRedCaster)
    {
        ms_kActs.Clear();
        if (ms_nFinished == 1)
        {
            return;
        }
        if (ms_nPkRed >= 0)
        {
            if (ms_bHitSet[0] && ms_bHitSet[1])
            {
                EndDuel();
            }
            return;
        }
        ms_nRound++;
        for (int s = 0; s < 3; s++)
        {
            ms_fMorale[s] = Math.Min(12f, ms_fMorale[s] + F(ms_kDamage, "fMoralIncrease", 1) / ms_nFps);
        }
        if ((ms_nRunMode & RM_REPLAY) != 0)
        {
            foreach (int[] q in ms_kQueue)
            {
                if (q[1] == ms_nRound)
                {
                    Cast(Find(q[2]));
                }
            }
        }
        else
        {
            Cast(Find(nRedCaster));
            if (ms_nAuto[0] == 1 || (ms_nRunMode & RM_AUTO) != 0 || !ms_bManual)
            {
                AutoCast(0);
            }
            AutoCast(1);
        }
        for (int k = 0; k < 3; k++)
        {
            foreach (W w in ms_kSides[k == 2 ? 2 : (k + ms_nRound) % 2])
            {
                if (w.bOn && !w.bDead && ms_nPkRed < 0)
                {
                    Step(w);
                }
            }
        }
        if (ms_nPkRed < 0)
        {
            CheckEnd();
        }
    }

    private static int Team(W w) { return w.nSide == 2 ? ms_nBelong : w.nSide; }
    private static float Dist(W a, W b) { return (float)Math.Sqrt((a.fX - b.fX) * (a.fX - b.fX) + (a.fY - b.fY) * (a.fY - b.fY)); }
    private static float Need(int nSkill) { return ms_kNeedMorale.TryGetValue(nSkill, out float f) ? f : 4f; }

    private static float Rnd()
    {
        uint z = ms_nRand += 0x9E3779B9u;
        z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
        z = (z ^ (z >> 13)) * 0xC2B2AE35u;
        return ((z ^ (z >> 16)) >> 8) / 16777216f;
    }

    private static W Find(int nGid)
    {
        List<W> k = nGid >= 0 && nGid < 15 ? ms_kSides[nGid / 5] : null;
        return k != null && nGid % 5 < k.Count ? k[nGid % 5] : null;
    }

    private static W Nearest(W w)
    {
        W kBest = null;
        foreach (List<W> k in ms_kSides)
        {
            foreach (W e in k)
            {
                if (e.bOn && !e.bDead && Team(e) != Team(w) && (kBest == null || Dist(w, e) < Dist(w, kBest)))
                {
                    kBest = e;
                }
            }
        }
        return kBest;
    }

    private static List<W> Targets(W w, W kCenter)
    {
        List<W> kRet = new List<W>();
        foreach (List<W> k in ms_kSides)
        {
            foreach (W e in k)
            {
                if (e.bOn && !e.bDead && Team(e) != Team(w) && Dist(e, kCenter) <= F(ms_kDamage, "fSkillRadius", 20))
                {
                    kRet.Add(e);
                }
            }
        }
        return kRet;
    }

    private static Act Add(int nWarrior, int nType, int nValue, float fX, float fY)
    {
        Act a = new Act { nWarrior = nWarrior, nType = nType, nValue = nValue, fX = fX, fY = fY };
        ms_kActs.Add(a);
        return a;
    }

    private static float Damage(W a, W d, float fBase)
    {
        return Math.Max(1f, (float)Math.Round(fBase * a.fMaxHP * (0.5f + 0.5f * a.fHP / a.fMaxHP) * (0.9f + 0.2f * Rnd())));
    }

    private static void Hurt(W d, float fDamage, int nSkill)
    {
        d.fHP -= fDamage;
        if (d.fHP > 0 || d.bDead)
        {
            return;
        }
        d.fHP = 0;
        d.bDead = true;
        Add(d.Gid, AT_DEAD, nSkill, d.fX, d.fY);
    }

    private static void Cast(W w)
    {
        float fNeed = w == null || w.nSide == 2 ? 0f : Need(w.nSkill);
        W kCenter = w == null || w.bDead || (!w.bOn && w.nSide != 2) || w.nSkill == 0 || ms_fMorale[w.nSide] < fNeed ? null : Nearest(w);
        if (kCenter == null)
        {
            return;
        }
        ms_fMorale[w.nSide] -= fNeed;
        ms_kCasts[w.nSide].Add(new[] { ms_nRound, w.Gid });
        Act kCast = Add(w.Gid, AT_SKILLCAST, w.nSkill, w.fX, w.fY);
        Act kHit = Add(w.Gid, AT_ATTACK, 151, w.fX, w.fY);
        List<W> kTargets = Targets(w, kCenter);
        foreach (W e in kTargets)
        {
            float fDamage = Damage(w, e, 0.4f * w.fIntel / (w.fIntel + e.fIntel + 1f));
            kCast.kTargets.Add((0, e.Gid, fDamage));
            kHit.kTargets.Add((0, e.Gid, fDamage));
        }
        for (int i = 0; i < kTargets.Count; i++)
        {
            Hurt(kTargets[i], kHit.kTargets[i].fValue, w.nSkill);
        }
    }

    private static void AutoCast(int nSide)
    {
        W kBest = null;
        foreach (W w in ms_kSides[nSide])
        {
            if (w.bOn && !w.bDead && w.nSkill != 0 && ms_fMorale[nSide] >= Need(w.nSkill) && (kBest == null || w.nPri > kBest.nPri))
            {
                kBest = w;
            }
        }
        Cast(kBest);
    }

    private static void Step(W w)
    {
        W e = Nearest(w);
        if (e == null)
        {
            return;
        }
        float fRange = w.nMili == 1 ? F(ms_kDamage, "fArcherShootRadius", 30) : w.nMili == 0 ? F(ms_kDamage, "fQiangjianRadius", 8) : F(ms_kDamage, "fHand2HandRadius", 5);
        float fDist = Dist(w, e);
        if (fDist > fRange)
        {
            float fStep = Math.Min(fDist - fRange, (w.nMili == 2 ? 12f : w.nMili == 1 ? 6f : 8f) / ms_nFps);
            w.fX += (e.fX - w.fX) / fDist * fStep;
            w.fY += (e.fY - w.fY) / fDist * fStep;
            w.bMoving = true;
            Add(w.Gid, AT_MOVE, 0, w.fX, w.fY);
            return;
        }
        if (w.bMoving)
        {
            w.bMoving = false;
            Add(w.Gid, AT_IDLE, 0, w.fX, w.fY);
        }
        if ((ms_nRound + w.Gid) % ms_nFps != 0)
        {
            return;
        }
        // The first close fight between red and blue in a player's battle turns into a duel.
        if (!ms_bDuelChecked && (ms_bManual || (ms_nRunMode & RM_REPLAY) != 0) && w.nMili != 1 && w.nSide + e.nSide == 1)
        {
            ms_bDuelChecked = true;
            ms_nPkRed = w.nSide == 0 ? w.Gid : e.Gid;
            ms_nPkBlue = w.nSide == 0 ? e.Gid : w.Gid;
            ms_bHitSet[0] = ms_bHitSet[1] = false;
            Add(ms_nPkRed, AT_PK_START, ms_nPkBlue, w.fX, w.fY);
            return;
        }
        // Damage types as EDamageType: spear 6, archer shot 7, cavalry charge 4 then hand to hand 3.
        int nType = w.nMili == 1 ? 7 : w.nMili == 0 ? 6 : w.bCharged ? 3 : 4;
        w.bCharged = true;
        int nTech = w.nMili == 0 && e.nMili == 2 ? 0 : w.nMili == 2 && e.nMili == 1 ? 1 : w.nMili == 1 && e.nMili == 0 ? 2 : -1;
        float fDamage = Damage(w, e, 0.2f * w.fForce / (w.fForce + e.fForce + 1f) * (nTech < 0 ? 1f : ms_fTech[Team(w) * 3 + nTech]));
        Add(w.Gid, AT_ATTACK, nType, w.fX, w.fY).kTargets.Add((0, e.Gid, fDamage));
        Hurt(e, fDamage, 0);
    }

    private static void EndDuel()
    {
        bool bRedWins = ms_nHits[0] >= ms_nHits[1];
        W kWin = Find(bRedWins ? ms_nPkRed : ms_nPkBlue), kLose = Find(bRedWins ? ms_nPkBlue : ms_nPkRed);
        float fHi = Math.Max(1, Math.Max(ms_nHits[0], ms_nHits[1])), fLo = Math.Min(ms_nHits[0], ms_nHits[1]);
        float fDamage = (float)Math.Round(kLose.fMaxHP * (0.2f + 0.6f * (fHi - fLo) / fHi));
        // The value is PkResult: 0 killed, 1 damaged.
        Add(kWin.Gid, AT_PK_END, fDamage >= kLose.fHP ? 0 : 1, kWin.fX, kWin.fY);
        ms_nPkRed = -1;
        Add(kWin.Gid, AT_ATTACK, 3, kWin.fX, kWin.fY).kTargets.Add((0, kLose.Gid, fDamage));
        Hurt(kLose, fDamage, 0);
        CheckEnd();
    }

    private static bool Alive(int nTeam)
    {
        foreach (List<W> k in ms_kSides)
        {
            foreach (W w in k)
            {
                if (w.bOn && !w.bDead && Team(w) == nTeam)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>Ends on a wiped-out side, or at the round limit with blue holding; stars go to the winner.</summary>
    private static void CheckEnd()
    {
        bool bRed = Alive(0), bBlue = Alive(1);
        if (bRed && bBlue && !(ms_nLimit > 0 && ms_nRound >= ms_nLimit))
        {
            return;
        }
        int nWin = bRed && !bBlue ? 0 : 1;
        if (bRed && bBlue)
        {
            Add(-1, AT_TIMEOUT, ms_nRound, 0, 0);
        }
        ms_nFinished = 1;
        ms_nRedWin = nWin == 0 ? 1 : 0;
        float fHP = 0f, fMax = 0f;
        foreach (List<W> k in ms_kSides)
        {
            foreach (W w in k)
            {
                if (w.bOn && !w.bDead && Team(w) == nWin)
                {
                    Add(w.Gid, AT_WIN, 0, w.fX, w.fY);
                }
                if (w.bOn && w.nSide == nWin)
                {
                    fHP += w.fHP;
                    fMax += w.fMaxHP;
                }
            }
        }
        int nLevelGap = ms_nZhanli[nWin] - ms_nZhanli[1 - nWin];
        ms_nStars[nWin] = 1 + (fHP * 3 >= fMax * 2 ? 2 : fHP * 3 >= fMax ? 1 : 0) + (nLevelGap <= 0 ? 2 : nLevelGap == 1 ? 1 : 0);
        if (ms_nBelong == nWin)
        {
            ms_nStars[2] = ms_nStars[nWin];
        }
    }

    public static int GetCurResolvedRound() { return ms_nRound; }
    public static int GetBattleFinished() { return ms_nFinished; }
    public static int GetRedSideWin() { return ms_nRedWin; }
    public static void GetBattleStars(ref int nRed, ref int nBlue, ref int nNeutral)
    {
        nRed = ms_nStars[0];
        nBlue = ms_nStars[1];
        nNeutral = ms_nStars[2];
    }

    public static int GetWarriorCount(int nSide) { return ms_kSides[nSide].Count; }
    public static float GetHP(int nSide, int nIndex) { return ms_kSides[nSide][nIndex].fHP; }
    public static float GetForce(int nSide, int nIndex) { return ms_kSides[nSide][nIndex].fForce; }
    public static float GetIntelligence(int nSide, int nIndex) { return ms_kSides[nSide][nIndex].fIntel; }
    public static float GetMorale(int nSide) { return ms_fMorale[nSide]; }

    /// <summary>False when the slot is empty; nFlag is 1 when the warrior takes part (its slot is open).</summary>
    public static bool GetWarriorState(int nSide, int nIndex, ref bool bDead, ref int nCsvid, ref int nFlag)
    {
        W w = nIndex < ms_kSides[nSide].Count ? ms_kSides[nSide][nIndex] : null;
        if (w == null)
        {
            return false;
        }
        bDead = w.bDead;
        nCsvid = w.nCsvid;
        nFlag = w.bOn ? 1 : 0;
        return true;
    }

    public static int GetSkillCastCount(int nSide) { return ms_kCasts[nSide].Count; }
    public static void GetSkillCastItem(int nSide, int i, ref int nCastFrame, ref int nCasterGID)
    {
        nCastFrame = ms_kCasts[nSide][i][0];
        nCasterGID = ms_kCasts[nSide][i][1];
    }

    public static int GetActionCount() { return ms_kActs.Count; }
    public static void GetActionBaseInfo(int i, ref int nWarriorID, ref int nType, ref int nValue)
    {
        nWarriorID = ms_kActs[i].nWarrior;
        nType = ms_kActs[i].nType;
        nValue = ms_kActs[i].nValue;
    }

    /// <summary>Position on the ground (x, and y meaning the world's z), in the caller's number type.</summary>
    public static void GetActionPosInfo<T>(int i, ref T x, ref T y)
    {
        x = (T)Convert.ChangeType(ms_kActs[i].fX, typeof(T));
        y = (T)Convert.ChangeType(ms_kActs[i].fY, typeof(T));
    }

    public static int GetActionTargetsCount(int i) { return ms_kActs[i].kTargets.Count; }
    public static void GetActionTarget(int i, int t, ref int nSkillIndex, ref int nTargetID, ref float fValue)
    {
        (nSkillIndex, nTargetID, fValue) = ms_kActs[i].kTargets[t];
    }

    /// <summary>Whom the red warrior's skill part would hit now: side, slot mask, centre id (-1 none), 1 if friendly.</summary>
    public static void GetRedSideSkillTagets(int nCaster, int nSkillIndex, ref int nSide, ref int nMask, ref int nCenter, ref int nPositive)
    {
        W w = Find(nCaster);
        W c = w == null || w.bDead || w.nSkill == 0 || nSkillIndex != 0 ? null : Nearest(w);
        nSide = c == null ? 0 : c.nSide;
        nMask = 0;
        nCenter = c == null ? -1 : c.Gid;
        nPositive = 0;
        if (c != null)
        {
            foreach (W e in Targets(w, c))
            {
                nMask |= e.nSide == c.nSide ? 1 << e.nIndex : 0;
            }
        }
    }
}
