/*
 * Builds and holds the armies of a battle. The constructor starts a coroutine on Game.Instance().
 * For each of the three sides, that coroutine turns the battle system's warrior list into a
 * MilitaryDesc, wraps it in a WarriorList stored in the slot numbered by the side, and waits until
 * the list reports itself initialized; it then shows path arrows and sets IsInitialized. Callers
 * must poll IsInitialized before using the other methods, which read the slots directly.
 * BattleWeatherManager, in the same file, polls the logic layer's weather ID each frame and plays
 * weather only when it changes.
 */
using sanguoprotocol;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleWarriors
{
    /// <summary>
    /// Returns at once with IsInitialized false; loading runs as a coroutine, so the object is not
    /// usable until that flag turns true.
    /// </summary>
    public BattleWarriors()
    {
        IsInitialized = false;
        Game.Instance().StartCoroutine(_Initialize());
    }
    
    public bool IsInitialized
    {
        get;
        private set;
    }
    
    private IEnumerator _Initialize()
    {
        // Troops must be fully loaded before path arrows are shown, and IsInitialized is set only
        // after both, so pollers never see a half-built army.
        yield return Game.Instance().StartCoroutine(_LoadTroops());
        this.initPathArrow(ESide.SIDE_Red);
        IsInitialized = true;
    }

    private IEnumerator _LoadTroops()
    {
        // Steps through the side values 0, 1 and 2 by casting the loop counter to ESide.
        for (int i = 0; i < 3; ++i)
        {
            MilitaryDesc kDef = this._LoadWarriors((ESide)i);
            WarriorList kWarriorList = this._LoadSide((ESide)i, kDef);
            // A side with no warrior data gives a null list and is skipped without waiting;
            // otherwise the coroutine yields one frame at a time until the list finishes its own
            // setup.
            while (kWarriorList != null && kWarriorList.IsInitialized == false)
                yield return kWarriorList;
        }
    }

    /// <summary>
    /// Converts the battle system's protocol warrior entries for one side into a MilitaryDesc in
    /// the same order. It returns null when the battle system has no list for the side, and an
    /// empty MilitaryDesc when the list is empty.
    /// </summary>
    private MilitaryDesc _LoadWarriors(ESide eSide)
    {
        List<sanguoprotocol.WarriorDesc> kWarriorDescs = SYSBattleSystem.Instance().GetBattleWarrior(eSide);
        
        if (kWarriorDescs == null)
            return null;

        MilitaryDesc kMilitaryDef = new MilitaryDesc();
        for (int i = 0; i < kWarriorDescs.Count; ++i )
        {
            // The protocol's 2D start position maps to the ground plane: fStartPosX becomes x,
            // fStartPosY becomes z, and y is 0.
            Vector3 vSpawnPoint = new Vector3(kWarriorDescs[i].fStartPosX, 0, kWarriorDescs[i].fStartPosY);

            float nTroopsOffset;

            // If the troop coefficient cannot be read, the warrior is logged and left out, so
            // later warriors shift down one index in the MilitaryDesc.
            if (!CSVDamageFormula.Instance().GetHPTroopsCoef(0, out nTroopsOffset))
            {

                Debug.LogError("something wrong!");
                continue;
            }

            float fPassiveBonus = 0;
            if (kWarriorDescs[i].passiveskills != null && kWarriorDescs[i].passiveskills.Count != 0)
            {
                // Only the first passive skill whose row has nType 12 counts; skill IDs with no
                // table row are ignored, and without a match the bonus stays 0.
                foreach (int nSkillID in kWarriorDescs[i].passiveskills)
                {
                    CSVPassiveSkill.Item kSkillInfo = CSVPassiveSkill.Instance().GetItem(nSkillID);
                    if (kSkillInfo != null)
                    {
                        if (kSkillInfo.nType == 12)
                        {
                            fPassiveBonus = kSkillInfo.fTroopBuffs;
                            break;
                        }
                    }
                }
            }

            // Example: coefficient 1.2, bonus 0.25 and 1000 troops give 1.2 × 1.25 = 1.5, so the
            // revised troops are 1500.
            nTroopsOffset *= (1 + fPassiveBonus);
            float fRevisedTroops = kWarriorDescs[i].nTroops * nTroopsOffset;

            // The revised troop count is passed as the WarriorDesc's HP argument; power and level
            // are passed as 0.
            WarriorDesc kDef = new WarriorDesc((EMiliType)kWarriorDescs[i].nMiliType, WarriorDesc.GetBossModel((EMiliType)kWarriorDescs[i].nMiliType),
                WarriorDesc.GetSoldireModel((EMiliType)kWarriorDescs[i].nMiliType), fRevisedTroops,
                vSpawnPoint, kWarriorDescs[i].nZhanfa, kWarriorDescs[i].csvid, kWarriorDescs[i].nSkillID, 
                0, kWarriorDescs[i].nAdvLevel, 0, kWarriorDescs[i].hasMatchWeapon);

            kMilitaryDef.AddGroupDef(kDef);
        }

        return kMilitaryDef;
    }

    /// <summary>
    /// A null description yields a null list, which _LoadTroops treats as an absent side.
    /// </summary>
    private WarriorList _LoadSide(ESide side, MilitaryDesc kDef)
    {
        if (kDef == null)
            return null;

        WarriorList kWarriorList = new WarriorList(kDef, side);
        // AddMilitaryInfo keeps the first list stored for a side; the new list is returned whether
        // or not it was stored.
        AddMilitaryInfo(kWarriorList, side);

        return kWarriorList;
    }
    ////////////////////////////////////////////////////////////////////////////
    private void initPathArrow(ESide eSide)
    {
        List<sanguoprotocol.WarriorDesc> kWarrior;
        if (eSide == ESide.SIDE_Red)
        {
            kWarrior = SYSBattleSystem.Instance().GetBattleWarrior(eSide);
        }
        else
        {
            kWarrior = SYSBattleSystem.Instance().GetBattleWarrior(eSide);
        }

        if (kWarrior == null)
            return;

        // Arrow slots are numbered by the warrior's position in the battle system's list, and each
        // arrow's path ID is derived from the warrior's military type and zhanfa.
        for (int i = 0; i < kWarrior.Count; ++i)
        {
            Vector3 vSpawnPoint = new Vector3(kWarrior[i].fStartPosX, 0, kWarrior[i].fStartPosY);
            int nPathID = SYSBuduiSystem.GetPathID(kWarrior[i].nMiliType, kWarrior[i].nZhanfa);
            Game.Instance().GetBattlefield().GetPathArrow().ShowArrow(i, vSpawnPoint, nPathID);
        }
    }

    /// <summary>
    /// Only slots 0 and 1 are paused or resumed; the neutral slot 2 keeps running.
    /// </summary>
    public void Pause()
    {
        m_arrMilitaryInfo[0].Pause();
        m_arrMilitaryInfo[1].Pause();
    }

    public void Resume()
    {
        m_arrMilitaryInfo[0].Resume();
        m_arrMilitaryInfo[1].Resume();
    }

    /// <summary>
    /// Skips empty slots 0 and 1; slot 2 is never updated here.
    /// </summary>
    public void UpdateFSM( float fDelta)
    {
        if (m_arrMilitaryInfo[0] != null)
        {
            m_arrMilitaryInfo[0].Update(fDelta);
        }
        if (m_arrMilitaryInfo[1] != null)
        {
            m_arrMilitaryInfo[1].Update(fDelta);
        }
    }

    /// <summary>
    /// Global IDs pack side and index: 0–4 map to slot 0, 5–9 to slot 1 and 10–14 to slot 2,
    /// matching the offsets MiliBase assigns. For example, ID 7 returns slot 1's warrior at index
    /// 2. IDs of 15 or more give null.
    /// </summary>
    public Warrior GetWarriorByGlobalID(int nIndex)
    {
        if (nIndex < 5)
        {
            return m_arrMilitaryInfo[0].GetWarriorAt(nIndex);
        }
        else if (nIndex < 10)
        {
            return m_arrMilitaryInfo[1].GetWarriorAt(nIndex - 5);
        }
        else if (nIndex < 15)
        {
            if (m_arrMilitaryInfo[2] == null)
                return null;
            return m_arrMilitaryInfo[2].GetWarriorAt(nIndex - 10);
        }
        return null;
    }

    public Warrior GetWarriorByIndex( int nIndex, ESide side)
    {
        if (side == ESide.SIDE_Red)
        {
            return m_arrMilitaryInfo[0].GetWarriorAt(nIndex);
        }
        else if (side == ESide.SIDE_Blue)
        {
            return m_arrMilitaryInfo[1].GetWarriorAt(nIndex);
        }
        else if (side == ESide.SIDE_Neutral)
        {
            return m_arrMilitaryInfo[2].GetWarriorAt(nIndex);
        }

        return null;
    }

    /// <summary>
    /// Alternates slots 0 and 1: side value 0 gives slot 1, and side value 1 gives slot 0 ((1 + 1)
    /// % 2 = 0).
    /// </summary>
    public WarriorList GetEnemyMilitary(ESide eMySide)
    {
        int nEnemyIndex = ((int)eMySide+1) % 2;
        return m_arrMilitaryInfo[nEnemyIndex];
    }
    
    public WarriorList GetMilitary(ESide eMySide)
    {
        return m_arrMilitaryInfo[(int)eMySide];
    }

    /// <summary>
    /// Stores the list only when the side's slot is still empty and reports whether it did; a
    /// second list for the same side is rejected.
    /// </summary>
    public bool AddMilitaryInfo(WarriorList kInfo, ESide eSide)
    {
        int nIndex = (int)eSide;
        if (m_arrMilitaryInfo[nIndex] == null)
        {
            m_arrMilitaryInfo[nIndex] = kInfo;
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Reads slot 0 only and returns a vector whose x is the largest x of any living commander,
    /// with y and z left at 0. If no commander is alive, x stays float.MinValue.
    /// </summary>
    public Vector3 GetForwardLiveWarriorPosition()
    {
        WarriorList kInfo = m_arrMilitaryInfo[0];
        Vector3 vRet = new Vector3(float.MinValue, 0, 0);
        for (int i = 0, nCount = kInfo.GetWarriorCount(); i < nCount; ++i)
        {
            Warrior kWarrior = kInfo.GetWarriorAt(i);
            Unit kUnit = kWarrior.GetCommander();
            if (kUnit.GetDeath())
                continue;

            Vector3 vPos = kUnit.GetPos();
            if (vPos.x > vRet.x)
                vRet.x = vPos.x;
        }

        return vRet;
    }

    /// <summary>
    /// Blue commanders' positions come first, then red; warriors whose commander is dead are left
    /// out.
    /// </summary>
    public List<Vector3> GetLiveWarriorPositions()
    {
        List<Vector3> kRet = new List<Vector3>();
        _GatherLiveWarriorPositionsAtSide(ESide.SIDE_Blue, ref kRet);
        _GatherLiveWarriorPositionsAtSide(ESide.SIDE_Red, ref kRet);
        
        return kRet;
    }

    private void _GatherLiveWarriorPositionsAtSide(ESide side, ref List<Vector3> positions)
    {
        for (int i = 0, nCount = m_arrMilitaryInfo[(int)side].GetWarriorCount(); i < nCount; ++i)
        {
            Warrior kWarrior = m_arrMilitaryInfo[(int)side].GetWarriorAt(i);
            Unit kUnit = kWarrior.GetCommander();
            if (kUnit.GetDeath())
                continue;
            positions.Add(kUnit.GetPos());
        }
    }

    public void SetAllRecvFadeMSG(ESide eSide, bool bRecv)
    {
        WarriorList kInfo = m_arrMilitaryInfo[(int)eSide];
        for (int i = 0; i < kInfo.GetWarriorCount(); ++i)
        {
            Warrior kWarrior = kInfo.GetWarriorAt(i);
            kWarrior.SetRecvFadeMSG(bRecv);
        }
    }

    /// <summary>
    /// Resolves the warrior through GetWarriorByGlobalID, so the ID must fall in a filled slot's
    /// range.
    /// </summary>
    public void SetRecvFadeMSG(int nGID, bool bRecv)
    {
        Warrior kWarrior = GetWarriorByGlobalID(nGID);
        kWarrior.SetRecvFadeMSG(bRecv);
    }

    public void SetFadeType(int nGID, FadeBlackCtrl.FadeOP eType)
    {
        Warrior kWarrior = GetWarriorByGlobalID(nGID);
        kWarrior.SetFadeType(eType);
    }

    //====================================================
    // 战法攻击范围测试接口
    public void ClearSkillCircle(ESide side)
    {
        m_arrMilitaryInfo[(int)side].ClearAllSkillCircle();
    }

    public void SetSkillCircle(ESide side, int nIndex, SkillTargetCircle.Color eClr)
    {
        m_arrMilitaryInfo[(int)side].SetSkillCircle(nIndex, eClr);
    }
    //====================================================

    // 设置军队士气
    public void SetMorale(ESide side, float fMorale)
    {
        m_arrMilitaryInfo[(int)side].m_fMorale = fMorale;
    }

    // 获取军队士气
    public float GetMorale(ESide side)
    {
        return m_arrMilitaryInfo[(int)side].m_fMorale;
    }

    public void RelaseResource()
    {
        // Empty slots, such as a side that had no warrior data, are skipped.
        foreach(WarriorList kWarrior in m_arrMilitaryInfo)
        {
	        if(kWarrior!= null)
	        {
		        kWarrior.ReleaseResource();
	        }
        }
    }
	
    /// <summary>
    /// Three slots, indexed by the integer value of ESide.
    /// </summary>
    WarriorList[] m_arrMilitaryInfo = new WarriorList[3];
}


/// <summary>
/// 战斗天气控制
/// </summary>
public class BattleWeatherManager : MonoBehaviour
{

    public BattleWeatherManager() 
    { 
    }

    void Start()
    {
    }

    /// <summary>
    /// Polls the weather ID every frame and acts only when it differs from the one last applied. ID
    /// 0 clears the weather.
    /// </summary>
    void Update()
    {
        int weatherId = LogicDllInterface.GetWeatherID();
        if (weatherId == m_nWeatherID) return;

        if (weatherId == 0)
        {
            Game.Instance().GetBattlefield().WeatherMgr.Play(WeatherManager.WeatherType.None, string.Empty);
        }
        else if(weatherId != m_nWeatherID)
        {
            CSVBattleWeather.Item weatherItem = CSVBattleWeather.Instance().GetItem(weatherId);

            if (weatherItem != null)
            {
                string strAudio = string.Empty;
                // Scans every weather audio row without stopping, so if several rows share the
                // weather's type and level, the last one enumerated supplies the audio.
                var itr = CSVWeatherAudio.Instance().m_kItems.GetEnumerator();
                while (itr.MoveNext())
                {
                    var item = itr.Current;
                    CSVWeatherAudio.Item audioInfo = item.Value;
                    if (weatherItem.nType == audioInfo.nType && weatherItem.nLevel == audioInfo.nLevel)
                    {
                        strAudio = audioInfo.strAudio;
                    }
                }
                Game.Instance().GetBattlefield().WeatherMgr.Play((WeatherManager.WeatherType)weatherItem.nType, strAudio);
            }
        }

        // Recorded even when no weather row exists for the ID, so a missing row is not looked up
        // again on later frames.
        m_nWeatherID = weatherId;
    }

    /// <summary>
    /// Starts at 0, so an ID of 0 on the first frames causes no call to WeatherMgr.
    /// </summary>
    private int m_nWeatherID = 0;
}
