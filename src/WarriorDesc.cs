/*
 * Plain record describing one warrior to spawn: military type, model prefab names, HP, spawn
 * point, zhanfa, CSV and skill IDs, power, advancement level, level and the matching-weapon flag.
 * The constructor only copies its arguments into public fields. BattleWarriors passes the revised
 * troop count as fHP and zero for power and level. The model getters return the same prefab name
 * for every military type, including types not listed.
 */
using UnityEngine;

public class WarriorDesc {

    public WarriorDesc(EMiliType eMiliType, string strCommanderModel,string strUnitModel,float fHP,Vector3 kSpawPoint,int nzhanfa,int csvid ,int skillID,float fPower,int nAdvLevel,int nLevel, bool hasMatchWeapon)
    {
        m_eMiliType = eMiliType;
        m_strCommanderModel = strCommanderModel;
        m_strUnitModel = strUnitModel;
        m_fHP = fHP;
        m_kSpawnPoint = kSpawPoint;
        m_nZhanfa = nzhanfa;
        m_csvid = csvid;
        m_nSkillID = skillID;
        m_fPower = fPower;
        m_nAdvLevel = nAdvLevel;
        m_nLevel = nLevel;
        m_bHasMatchWeapon = hasMatchWeapon;
    }

    public int m_nZhanfa;
    public string m_strCommanderModel;
    public float m_fHP;
    public Vector3 m_kSpawnPoint;
    public EMiliType m_eMiliType;
    public int m_csvid;
    public int m_nSkillID;
    public float m_fPower;
    public int m_nAdvLevel;
    public int m_nLevel;
    public bool m_bHasMatchWeapon;
    public string m_strUnitModel;

    /// <summary>
    /// All three listed types and the default case return the same prefab name.
    /// </summary>
    public static string GetBossModel(EMiliType eType)
    {
        switch(eType)
        {
            case EMiliType.MT_GongBing:
                return "BattleModelPrefab";
            case EMiliType.MT_QiangBing:
            return "BattleModelPrefab";
            case EMiliType.MT_QiBing:
            return "BattleModelPrefab";
        }

        return "BattleModelPrefab";
    }

    /// <summary>
    /// Same as GetBossModel: every type yields the one prefab name.
    /// </summary>
    public static string GetSoldireModel(EMiliType eType)
    {
        switch (eType)
        {
            case EMiliType.MT_GongBing:
                return "BattleModelPrefab";
            case EMiliType.MT_QiangBing:
                return "BattleModelPrefab";
            case EMiliType.MT_QiBing:
                return "BattleModelPrefab";
        }
        return "BattleModelPrefab";
    }
}
