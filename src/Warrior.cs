/*
 * Represents one troop on the battlefield: a commander unit plus soldier units that share one
 * pooled HP value, built over several frames by a coroutine. The constructor starts _Initialize,
 * which creates the units, formation, effects and audio and subscribes to fade and battle-frame
 * messages; IsInitialized becomes true only at its end, so callers must wait for it. Each tick,
 * Update drives every unit, the group effect and the skill-range circle. Damage and healing change
 * the pooled HP, and SomeBodyDeath turns lost HP into soldiers to kill from the end of the unit
 * list. Damage and cure records are stamped with the current frame and flagged dirty by
 * OnMSGFrameChange, and ReleaseResource destroys every spawned object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Warrior
    : MiliBase
{
    public enum eGroupAction
    {
        GA_IDLE = 0,
        GA_MOVE,
        GA_HAND2HAND_ATTACK,
        GA_GONGBING_SHEJI,
        GA_TUJI,
        GA_YINGJI,
        GA_WIN,
        GA_SUFFER_TUJI,
        GA_QIANGJIAN,
        GA_GUANSHE,
    }

    /// <summary>
    /// All units of the troop. The commander is added first, so it sits at index 0; the formation
    /// and reverse death order both rely on that.
    /// </summary>
    List<Unit> m_lsUnits = new List<Unit>();
    /// <summary>
    /// Also stored in m_lsUnits[0]. On the neutral side it is the only unit and is hidden.
    /// </summary>
    Unit m_kCommander;
    Formation m_kFormation;
    /// <summary>
    /// Holds the pooled HP, the initial HP used for percentages, and the per-type damage and cure
    /// records read by the frame handler.
    /// </summary>
    WarriorData m_kData = new WarriorData();
    WarriorList m_kMiliInfo;
    AttackTargetMgr m_kAttackMgr;
    SoldireAudio m_kSoldireAudio;

    /// <summary>
    /// frame index
    /// </summary>
    int m_nCurFrame;
    /// <summary>
    /// Pooled HP divided by living units, set by CaculateHpPerSoldire. SomeBodyDeath divides by it
    /// to work out how many units should still be alive.
    /// </summary>
    float m_fHPPerSoldire;
    public int m_nCsvID;
    bool m_bHasMatchWeapon;
    /// <summary>
    /// warrior is dead
    /// </summary>
    public bool m_bWarriorDead;
    
    /// <summary>
    /// group effect
    /// </summary>
    GameObject m_kGroupEffect;
    /// <summary>
    /// Cached transform of m_kGroupEffect, moved each Update in front of the commander. It stays
    /// null when no group effect was loaded.
    /// </summary>
    Transform m_kGroupTransform;

    /// <summary>
    /// The four effect pairs below are loaded inactive by loadEffect for particular troop types and
    /// are shown by PlayAttackEffect. Types that do not load a pair leave it null, and
    /// PlayAttackEffect then does nothing for it.
    /// </summary>
    GameObject m_kYingjiEffect;
    Transform m_kYingjiEffectTrans;
    GameObject m_kTujiEffect;
    Transform m_kTujiEffectTrans;
    GameObject m_kQiangjiEffect;
    Transform m_kQiangjiEffectTrans;
    GameObject m_kGuansheEffect;
    Transform m_kGuansheEffectTrans;

    /// <summary>
    /// Instantiated once per troop and kept under the commander by Update. Its own y height is
    /// kept.
    /// </summary>
    GameObject m_kSkillRangeCircleObj;
    SkillTargetCircle _skillTargetCircle;

    /// <summary>
    /// Read by updateEffect to show the group effect only while moving. SetAction also uses it to
    /// pick a sound.
    /// </summary>
    eGroupAction m_eCurrentAction = eGroupAction.GA_IDLE;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="kDef">加载所需的信息</param>
    /// <param name="bIsPlayer">是否是由玩家操控的</param>
    /// <param name="kMiliInfo">自己的兵信息</param>
    /// <param name="eMySide">所属阵营</param>
    public Warrior( WarriorDesc kDef, bool bIsPlayer, WarriorList kMiliInfo, ESide eMySide, int nIndex )
        : base(eMySide, nIndex)
    {
        IsInitialized = false;
        // Loading is spread across frames by running on the Game instance's coroutine runner. The
        // object exists right away, but its units, formation and effects appear later.
        Game.Instance().StartCoroutine(_Initialize(kDef, bIsPlayer, kMiliInfo, eMySide, nIndex));
    }

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Each yield return null hands control back for one frame, so creating many soldiers does not
    /// stall a single frame. Order matters: m_kData is filled before SetMaterial reads the troop
    /// type, the commander is added before SetFormation reads its position, and the units exist
    /// before CaculateHpPerSoldire counts them.
    /// </summary>
    IEnumerator _Initialize(WarriorDesc kDef, bool bIsPlayer, WarriorList kMiliInfo, ESide eMySide, int nIndex)
    {
        int nUnitIndex = 0;
        m_kMiliInfo = kMiliInfo;
        m_kAttackMgr = new AttackTargetMgr(this);

        yield return null;

        m_kSkillRangeCircleObj = ResourceMgr.SyncLoadResource("Battlefield/skillCirclePrefab");
        m_kSkillRangeCircleObj.SetActive(false);
        _skillTargetCircle = m_kSkillRangeCircleObj.GetComponent<SkillTargetCircle>();

        yield return null;

        m_kData.m_fHP = kDef.m_fHP;
        m_kData.m_fHPInit = kDef.m_fHP;
        m_kData.m_eMiliType = kDef.m_eMiliType;
        m_kData.m_eZhanfa = (EZhanfa)kDef.m_nZhanfa;
        m_kData.m_nSkillId = kDef.m_nSkillID;

        m_kData.m_strName = CSVUtility.GetWarriorName(kDef.m_csvid);
        m_kData.m_strBigIcon = CSVUtility.GetWarriorBitIcon(kDef.m_csvid);
        m_kData.m_nAdvLevel = kDef.m_nAdvLevel;
        m_kData.m_nLevel = kDef.m_nLevel;

        m_bHasMatchWeapon = kDef.m_bHasMatchWeapon;
        m_nCsvID = kDef.m_csvid;

        //创建指挥官
        GameObject kCommanderObj = ResourceMgr.SyncLoadResource(kDef.m_strCommanderModel);
        // Every spawned model is parented under the battlefield's shared soldier root.
        kCommanderObj.transform.parent = Game.Instance().GetBattlefield().m_kSoldrieRoot.transform;
        kCommanderObj.GetComponent<BattleWarriorModel>().SetMilitype(kDef.m_eMiliType);
        SetMaterial(kCommanderObj, m_eMySide);

        // Arrow colour is shared by the commander and every soldier. ZF_Gong_Putong gives red
        // whatever the weapon. Other troops get AC_Super with a matching weapon and blue without
        // one.
        BattlefieldArrowPool.eArrowColor eArrowClr = BattlefieldArrowPool.eArrowColor.AC_RED;
        if (m_kData.m_eZhanfa == EZhanfa.ZF_Gong_Putong)
            eArrowClr = BattlefieldArrowPool.eArrowColor.AC_RED;
        else if (m_bHasMatchWeapon)
            eArrowClr = BattlefieldArrowPool.eArrowColor.AC_Super;
        else
            eArrowClr = BattlefieldArrowPool.eArrowColor.AC_BLUE;

        // The commander takes unit index 0, and nUnitIndex keeps counting for the soldiers.
        BOSS kCommanderUnit = new BOSS(kCommanderObj, this, nUnitIndex++, kDef.m_eMiliType);
        kCommanderObj.transform.position = kDef.m_kSpawnPoint;
        AddUnit(kCommanderUnit, true);
        // The target position is set to the spawn point so the commander does not start moving
        // toward a stale target.
        kCommanderUnit.SetTargetPos(kDef.m_kSpawnPoint);

        // 这段代码在一些情况下报空。故加上判断。
        if (kCommanderUnit.m_kAE != null)
        {
            kCommanderUnit.m_kAE.m_eClr = eArrowClr;
        }

        yield return null;

        // A neutral troop stops here with only its commander, so it gets no formation, HP share,
        // effects, audio or message listeners.
        if (m_eMySide != ESide.SIDE_Neutral)
        {
            int nSoldires = 0;
            if (m_kData.m_eMiliType == EMiliType.MT_QiBing)
            {
                nSoldires = SanguoDef.MAX_SOLDIRE_QIBING;
            }
            else if (m_kData.m_eMiliType == EMiliType.MT_GongBing)
            {
                nSoldires = SanguoDef.MAX_SOLDIRE_GONGBING;
            }
            else
            {
                nSoldires = SanguoDef.MAX_SOLDIRE_QIANGBING;
            }
            // Low quality keeps a quarter of the type's maximum, rounded. If the maximum were 40,
            // Low would give 10 units, commander included.
            if(Singleton<QualityManager>.Instance().CurrentQualityLevel == QualityLevel.Medium)
            {                
                nSoldires = Mathf.RoundToInt(nSoldires);
            }
            else if(Singleton<QualityManager>.Instance().CurrentQualityLevel == QualityLevel.Low)
            {
                nSoldires = Mathf.RoundToInt(nSoldires * 0.25f);
            }

            // The loop runs nSoldires - 1 times because the commander fills one slot. Total units
            // equal nSoldires, which is also the size handed to the formation.
            for (int i = 0; i < nSoldires - 1; ++i)
            {
                GameObject kSoldire = ResourceMgr.SyncLoadResource(kDef.m_strUnitModel);
                kSoldire.transform.parent = Game.Instance().GetBattlefield().m_kSoldrieRoot.transform;
                SetMaterial(kSoldire, m_eMySide);
                // A random animation speed between 0.8 and 1.2 keeps the soldiers from moving in
                // lockstep.
                kSoldire.GetComponent<MeshAnimation>().SetSpeedScale(Random.Range(0.8f, 1.2f));
                kSoldire.GetComponent<BattleWarriorModel>().SetMilitype(kDef.m_eMiliType);
                NPC kUnit = new NPC(kSoldire, this, nUnitIndex++, kDef.m_eMiliType);
                if (kUnit.m_kAE != null)
                {
                    kUnit.m_kAE.m_eClr = eArrowClr;
                }
                kSoldire.transform.position = kDef.m_kSpawnPoint;
                AddUnit(kUnit, false);
                // One soldier per frame.
                yield return null;
            }

            // The formation is built around the commander's current position, facing
            // Vector3.forward.
            SetFormation(nSoldires);
            // Every unit is alive at this point, so the share is initial HP divided by the unit
            // count.
            CaculateHpPerSoldire();

            loadEffect();

            yield return null;

            loadSoldireAudio();

            yield return null;

            // These listeners are registered only for non-neutral troops. The finalizer removes
            // them.
            MessageHelper.AddListener<FadeBlackCtrl.FadeOP>(MessageName.MN_ObjectFadeBlack, OnMSGObjectFadeBlack);
            MessageHelper.AddListener<int>(MessageName.MN_BattleFrameChanged, OnMSGFrameChange);
        }

        //以便表明当前这个Warrior加载完了
        IsInitialized = true;
    }

    /// <summary>
    /// Runs when the garbage collector finalizes the object, not at a fixed moment.
    /// </summary>
    ~Warrior()
    {
        Debug.Log("warrior " + m_nIndex + " is destructed");
        MessageHelper.RemoveListener<FadeBlackCtrl.FadeOP>(MessageName.MN_ObjectFadeBlack, OnMSGObjectFadeBlack);
        MessageHelper.RemoveListener<int>(MessageName.MN_BattleFrameChanged, OnMSGFrameChange);
    }

    /// <summary>
    /// setter of force(武力)
    /// </summary>
    /// <param name="fForce"></param>
    public void SetForce(float fForce)
    {
        m_kData.m_fForce = fForce;
    }

    public void SetIntel(float fIntel)
    {
        m_kData.m_fIntel = fIntel;
    }

    public void SetSpeed(float fSpeed)
    {
        m_kData.m_fSpeed = fSpeed;
    }

    /// <summary>
    /// Only GA_GONGBING_SHEJI, GA_HAND2HAND_ATTACK and GA_MOVE play a sound. Every action is still
    /// stored for updateEffect.
    /// </summary>
    public void SetAction(eGroupAction eAction)
    {
        m_eCurrentAction = eAction;
        if (eAction == eGroupAction.GA_GONGBING_SHEJI)
        {
            m_kSoldireAudio.PlaySound(SoldireAudio.AudioType.AT_BOW);
        }
        else if (eAction == eGroupAction.GA_HAND2HAND_ATTACK)
        {
            m_kSoldireAudio.PlaySound(SoldireAudio.AudioType.AT_SPEAR_FIGHTING);
        }
        else if (eAction == eGroupAction.GA_MOVE)
        {
            m_kSoldireAudio.PlaySound(SoldireAudio.AudioType.AT_CAVALRY_MOVE);
        }
    }

    public eGroupAction GetAction()
    {
        return m_eCurrentAction;
    }

    void loadSoldireAudio()
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return;
        }
        GameObject kAudioSrc = ResourceMgr.SyncLoadResource("SoldireAudioPrefab");
        m_kSoldireAudio = kAudioSrc.GetComponent<SoldireAudio>();
    }

    /// <summary>
    /// Picks the formation type from the troop type. A type other than the three listed leaves
    /// m_kFormation unset.
    /// </summary>
    void SetFormation(int nSoldires)
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return;
        }
        if (m_kData.m_eMiliType == EMiliType.MT_QiangBing)
        {
            m_kFormation = new Formation(Formation.eFormationType.FT_QIANG, m_kCommander.GetPos(), Vector3.forward, nSoldires);
        }
        else if (m_kData.m_eMiliType == EMiliType.MT_GongBing)
        {
            m_kFormation = new Formation(Formation.eFormationType.FT_GONG, m_kCommander.GetPos(), Vector3.forward, nSoldires);
        }
        else if (m_kData.m_eMiliType == EMiliType.MT_QiBing)
        {
            m_kFormation = new Formation(Formation.eFormationType.FT_QI, m_kCommander.GetPos(), Vector3.forward, nSoldires);
        }
    }

    /// <summary>
    /// Troops whose zhanfa is one of the three Putong values get no effects at all. updateEffect
    /// leaves them early for the same reason. Archers get only the guanshe effect and no group
    /// effect.
    /// </summary>
    void loadEffect()
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return;
        }
        if (m_kData.m_eZhanfa == EZhanfa.ZF_Gong_Putong || m_kData.m_eZhanfa == EZhanfa.ZF_Qiang_Putong
            || m_kData.m_eZhanfa == EZhanfa.ZF_Qi_Putong)
        {
            return;
        }

        // For lancers and cavalry, the group effect prefab depends on whether the troop has its
        // matching weapon.
        if (m_kData.m_eMiliType == EMiliType.MT_QiangBing)
        {
            if (m_bHasMatchWeapon)
            {
                m_kGroupEffect = ResourceMgr.SyncLoadResource("Battlefield/SkillFxSting_Prefab");
            }
            else
            {
                m_kGroupEffect = ResourceMgr.SyncLoadResource("Effect/Battle/fx_qiangtou");
            }
            m_kGroupTransform = m_kGroupEffect.transform;
            m_kYingjiEffect = ResourceMgr.SyncLoadResource("Effect/Battle/fx_yingji_zi");
            m_kYingjiEffect.SetActive(false);
            m_kYingjiEffectTrans = m_kYingjiEffect.transform;
            m_kQiangjiEffect = ResourceMgr.SyncLoadResource("Effect/Battle/fx_qiangji_zi");
            m_kQiangjiEffect.SetActive(false);
            m_kQiangjiEffectTrans = m_kQiangjiEffect.transform;
        }
        else if (m_kData.m_eMiliType == EMiliType.MT_QiBing)
        {
            if (m_bHasMatchWeapon)
            {
                m_kGroupEffect = ResourceMgr.SyncLoadResource("Battlefield/SkillFxToHit_Prefab");
            }
            else
            {
                m_kGroupEffect = ResourceMgr.SyncLoadResource("Effect/Battle/fx_qibing_qiangtou");
            }
            m_kGroupTransform = m_kGroupEffect.transform;
            m_kTujiEffect = ResourceMgr.SyncLoadResource("Effect/Battle/fx_tuji_zi");
            m_kTujiEffect.SetActive(false);
            m_kTujiEffectTrans = m_kTujiEffect.transform;
        }
        else if (m_kData.m_eMiliType == EMiliType.MT_GongBing)
        {
            m_kGuansheEffect = ResourceMgr.SyncLoadResource("Effect/Battle/fx_guanshe_zi");
            m_kGuansheEffect.SetActive(false);
            m_kGuansheEffectTrans = m_kGuansheEffect.transform;
        }
    }

    /// <summary>
    /// Chooses a skin texture named "soldiers_" plus red or blue plus a level, and applies it to
    /// every renderer under the object.
    /// </summary>
    void SetMaterial(GameObject kObj, ESide eMySide)
    {
        if (eMySide == ESide.SIDE_Neutral)
        {
            return;
        }
        sanguoprotocol.TechRestraint tech = null;
        // The red side, and either side in PVE, reads tech from the battle's attack data.
        // Otherwise it reads from the defence data.
        if (m_eMySide == ESide.SIDE_Red || Singleton<SYSBattleSystem>.Instance().IsPVEBattle())
            tech = Singleton<SYSBattleSystem>.Instance().m_kBattleData.attack.tech;
        else
            tech = Singleton<SYSBattleSystem>.Instance().m_kBattleData.defence.tech;

        int level = 0;
        float fAdvTotal = 0.0f;
        float fDis = 0.0f;
        switch (m_kData.m_eMiliType)
        {
            case EMiliType.MT_QiBing:
                level = tech.QiLevel;
                break;
            case EMiliType.MT_QiangBing:
                level = tech.QiangLevel;
                break;
            case EMiliType.MT_GongBing:
                level = tech.GongLevel;
                break;
        }
        // With no tech level for the type, the level is rebuilt from the type's ratio minus 1. The
        // code walks CSVTechLevel entries for this type in the dictionary's enumeration order,
        // summing fResBonus until the sum approximately equals that value.
        if (level <= 0)
        {
            switch (m_kData.m_eMiliType)
            {
                case EMiliType.MT_QiBing:
                    fDis = tech.fQiToGong - 1.0f;
                    break;
                case EMiliType.MT_QiangBing:
                    fDis = tech.fQiangToQi - 1.0f;
                    break;
                case EMiliType.MT_GongBing:
                    fDis = tech.fGongToQiang - 1.0f;
                    break;
            }
            foreach (var v in CSVTechLevel.Instance().m_kItems)
            {
                // Entry keys encode the type in the thousands and the level in the hundreds. Key
                // 2300 gives 2300 / 1000 - 1 = 1 for the type and (2300 % 1000) / 100 = 3 for the
                // level.
                if ((int)m_kData.m_eMiliType == (v.Key / 1000 - 1))
                {
                    fAdvTotal += v.Value.fResBonus;
                    if (Mathf.Approximately(fAdvTotal, fDis))
                    {
                        level = (v.Key % 1000) / 100;
                        break;
                    }
                }
            }

        }
        string strSkin = "soldiers_";
        // Levels of 5 or more are capped at 5 for the CAH_America language and at 4 otherwise.
        // Levels of 0 or below become 1, so the texture suffix is always between 1 and 5.
        if (level >= 5)
        {
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                level = 5;
            }
            else
            {
                level = 4;
            }
        }
        if (level <= 0)
        {
            level = 1;
        }

        if (eMySide == ESide.SIDE_Red)
        {
            strSkin += "red_" + level;
        }
        else
        {
            strSkin += "blue_" + level;
        }

        Renderer[] akRenderer = kObj.GetComponentsInChildren<Renderer>();
        foreach (Renderer kRenderer in akRenderer)
        {
            // The same texture is loaded for each renderer. A missing texture only logs an error
            // and leaves the renderer's texture unchanged.
            Texture2D kTex = (Texture2D)Resources.Load(strSkin);
            if (kTex != null)
            {
                // Reading Renderer.material gives this renderer its own material instance, so the
                // change does not touch other objects using the shared material.
                kRenderer.material.mainTexture = kTex;
            }
            else
            {
                Debug.LogError("can't find texture '" + strSkin + "'");
            }
        }
    }

    /// <summary>
    /// Only blue objects are changed. Any renderer whose texture name contains "red" gets the
    /// texture with every "red" replaced by "blue", and renderers without a texture are skipped.
    /// </summary>
    void ChageMaterial(GameObject kObj, ESide eMySide)
    {
        if (eMySide == ESide.SIDE_Blue)
        {
            Renderer[] akRenderer = kObj.GetComponentsInChildren<Renderer>();

            foreach (Renderer kRenderer in akRenderer)
            {
                if (kRenderer.material.mainTexture == null)
                {
                    continue;
                }
                string str = kRenderer.material.mainTexture.name;
                if (str.Contains("red"))
                {
                    str = str.Replace("red", "blue");
                    Texture2D kTex = (Texture2D)Resources.Load(str);
                    if (kTex != null)
                    {
                        kRenderer.material.mainTexture = kTex;
                    }
                    else
                    {
                        Debug.LogError("can't find texture '" + str + "'");
                    }
                }

            }
        }
    }

    /// <summary>
    /// play attack effect
    /// </summary>
    /// <param name="eDmg"></param>
    public void PlayAttackEffect(EDamageType eDmg)
    {
        // The effect appears 2 units above the commander and is turned to face along the main
        // camera's forward direction.
        Vector3 kCommanderPos = m_kCommander.GetPos();
        kCommanderPos.y += 2f;
        GameObject kTargetObj = null;
        Transform kTargetObjTrans = null;
        switch (eDmg)
        {
            case EDamageType.DT_Qiangjian:
                kTargetObj = m_kQiangjiEffect;
                kTargetObjTrans = m_kQiangjiEffectTrans;
                break;
            case EDamageType.DT_Yingji:
                kTargetObj = m_kYingjiEffect;
                kTargetObjTrans = m_kYingjiEffectTrans;    
                break;
            case EDamageType.DT_Guanchuansheji:
                kTargetObj = m_kGuansheEffect;
                kTargetObjTrans = m_kGuansheEffectTrans;
                break;
            case EDamageType.DT_Tuji:
                kTargetObj = m_kTujiEffect;
                kTargetObjTrans = m_kTujiEffectTrans;
                break;
        }

        // Damage types outside the four cases, and effects this troop type never loaded, leave the
        // transform null, so nothing is shown.
        if(kTargetObjTrans != null)
        {
            kTargetObjTrans.position = kCommanderPos;
            Quaternion kRotation = Quaternion.FromToRotation(Vector3.forward, Camera.main.transform.forward);
            kTargetObjTrans.rotation = kRotation;
            kTargetObj.SetActive(true);
            // The effect is only activated here and is never deactivated in this method, so
            // ReplayAnimation restarts it on each hit.
            ResourceMgr.ReplayAnimation(kTargetObj);
        }
    }

    void updateEffect()
    {
        if (m_kData.m_eZhanfa == EZhanfa.ZF_Gong_Putong || m_kData.m_eZhanfa == EZhanfa.ZF_Qiang_Putong
            || m_kData.m_eZhanfa == EZhanfa.ZF_Qi_Putong)
        {
            return;
        }
        // Once the commander dies, the group effect is switched off and no longer follows it.
        if (m_kCommander != null && m_kCommander.GetDeath())
        {
            if (m_kGroupEffect != null && m_kGroupEffect.activeSelf)
            {
                m_kGroupEffect.SetActive(false);
            }
            return;
        }

        if (m_kCommander != null && m_kData.m_eMiliType == EMiliType.MT_QiangBing)
        {
            if (m_eCurrentAction == eGroupAction.GA_MOVE)
            {
                if (!m_kGroupEffect.activeSelf)
                {
                    m_kGroupEffect.SetActive(true);
                }
            }
            else
            {
                if (m_kGroupEffect.activeSelf)
                {
                    m_kGroupEffect.SetActive(false);
                }
            }

            // The effect sits 3 units ahead of the commander along its facing and shares its
            // rotation.
            m_kGroupTransform.position = m_kCommander.GetPos() + m_kCommander.GetTransform().forward * 3f;
            m_kGroupTransform.rotation = m_kCommander.GetTransform().rotation;
        }
        else if (m_kCommander != null && m_kData.m_eMiliType == EMiliType.MT_QiBing)
        {
            if (m_eCurrentAction == eGroupAction.GA_MOVE)
            {
                if (!m_kGroupEffect.activeSelf)
                {
                    m_kGroupEffect.SetActive(true);
                }
            }
            else
            {
                if (m_kGroupEffect.activeSelf)
                {
                    m_kGroupEffect.SetActive(false);
                }
            }
            m_kGroupTransform.position = m_kCommander.GetPos() + m_kCommander.GetTransform().forward * 3f;
            m_kGroupTransform.rotation = m_kCommander.GetTransform().rotation;
        }
    }

    void updateForce()
    {

    }

    /// <summary>
    /// On a neutral troop, only the commander is kept. Soldiers passed in are dropped.
    /// </summary>
    void AddUnit(Unit kUnit, bool bIsCommander)
    {
        if (m_eMySide == ESide.SIDE_Neutral && !bIsCommander)
        {
            return;
        }
        //info
        m_lsUnits.Add(kUnit);
        if (bIsCommander)
        {
            m_kCommander = kUnit;
            if (m_eMySide == ESide.SIDE_Neutral)
            {
                m_kCommander.Hide();    
            }
        }
    }

    /// <summary>
    /// Commander go to next pos
    /// </summary>
    /// <param name="kNewPos">pos</param>
    /// <param name="fTime">time(second)</param>
    public void CommanderGoto(Vector3 kNewPos, float fTime)
    {
        m_kCommander.SetTargetPos(kNewPos);
        // Velocity is displacement divided by time: 10 units away with fTime 2 gives 5 units per
        // second. fTime must be greater than zero for a finite velocity.
        Vector3 kVel = (kNewPos - m_kCommander.GetPos()) / fTime;
        m_kCommander.SetVel(kVel);
        // 移动动作转到Unit的update中设置
    }

    void CaculateHpPerSoldire()
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return;
        }
        float fCurHP = m_kData.m_fHP;
        // HP per soldier is the current HP spread over every living unit, commander included. With 1000
        // HP and 10 units that is 100 each. HpChangeIncrease calls this again, so after healing,
        // each remaining unit carries a larger share.
        int nAlive = GetAliveCount();
        if (nAlive > 0)
        {
            m_fHPPerSoldire = fCurHP / nAlive;
        }
    }

    public int GetUnitCount()
    {
        return m_lsUnits.Count;
    }

    /// <summary>
    /// Neutral troops return null. Otherwise nIndex must be within 0 to GetUnitCount() - 1.
    /// </summary>
    public Unit GetUnitAt(int nIndex)
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return null;
        }
        return m_lsUnits[nIndex];
    }

    /// <summary>
    /// Units update first, then effects, so the group effect follows the commander's new position.
    /// Only the red side reports its commander position to the path arrow.
    /// </summary>
    public void Update( float fDelta)
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return;
        }
        foreach (Unit kUnit in m_lsUnits)
        {
            kUnit.Update(fDelta);
        }
        updateEffect();
        updateBuffFx();
        if (m_eMySide == ESide.SIDE_Red && Game.Instance().GetBattlefield().GetPathArrow() != null)
        {
            Game.Instance().GetBattlefield().GetPathArrow().UpdateTroopPosition(m_nIndex, m_kCommander.GetPos());
        }
        Vector3 v = GetCommander().GetPos();
        // The circle follows the commander horizontally but keeps its own height.
        v.y = m_kSkillRangeCircleObj.transform.position.y;
        m_kSkillRangeCircleObj.transform.position = v;
    }

    public Unit GetCommander()
    {
        return m_kCommander;
    }

    /// <summary>
    /// The formation is moved to the commander's position and direction. Each soldier i then
    /// targets formation slot i, and index 0 is skipped because that unit is the commander.
    /// </summary>
    public void UpdateFormationPosition()
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return;
        }
        m_kFormation.SetCammanderPosAndDir(m_kCommander.GetPos(), m_kCommander.GetDir());

        for (int i = 1; i < m_lsUnits.Count; ++i)
        {
            m_lsUnits[i].SetTargetPos(m_kFormation.GetPosG(i));
        }
    }

    /// <summary>
    /// Searches upward from nStart and returns the first living unit, or null if none remain.
    /// </summary>
    public Unit FindFirstAliveUnit(int nStart)
    {
        for (int i = nStart; i < m_lsUnits.Count; i++)
        {
            if (!m_lsUnits[i].GetDeath())
            {
                return m_lsUnits[i];
            }
        }
        return null;
    }

    /// <summary>
    /// find first alive unit
    /// descending order
    /// </summary>
    /// <param name="nStart"></param>
    /// <returns></returns>
    public Unit FindFirstAliveUnitReverse(int nStart)
    {
        if (m_eMySide == ESide.SIDE_Neutral)
        {
            return null;
        }
        // nStart must be below the unit count. The search runs down to index 0, so the commander
        // is reached last.
        for (int i = nStart; i >= 0; i--)
        {
            if (!m_lsUnits[i].GetDeath())
            {
                return m_lsUnits[i];
            }
        }
        return null;
    }


    public WarriorList GetMilitary()
    {
        return m_kMiliInfo;
    }

    /// <summary>
    /// hp decrease, like damage
    /// </summary>
    /// <param name="fChange">damage num</param>
    public void HpChangeDecrese(float fChange, EDamageType eType, bool bOnce)
    {
        // Positive and negative inputs are both treated as damage, so HP always drops by the
        // absolute value. HP is not clamped and can fall below zero.
        if (fChange > 0f)
        {
            fChange = -fChange;
        }
        m_kData.m_fHP += fChange;
        // Deaths are worked out before the damage display record is updated. The per-soldier share
        // is not recalculated here, so each further loss removes units at the same rate.
        SomeBodyDeath(fChange);

        float fDamage = Mathf.Abs(fChange);
        ESkillUIEffectType eShowType = CSVUtility.GetDamageNumShowType(eType);
        // Damage is added into the record for its display type. The start frame is stamped only
        // when the record is idle, so repeated hits within a window add up.
        WarriorData.DamageData kDmgData = m_kData.GetDamageData(eShowType, bOnce);
        if (kDmgData != null)
        {
            kDmgData.fDamage += fDamage;
            if (kDmgData.nStartFrame <= 0)
            {
                kDmgData.nStartFrame = m_nCurFrame;
            }
            // A zero-damage hit moves the start frame one frame later. For a continuous record,
            // that delays its one-second window by one frame.
            if (Mathf.Approximately(0f, fDamage))
            {
                kDmgData.nStartFrame++;
            }
        }
    }

    /// <summary>
    /// hp increase, like cure
    /// </summary>
    /// <param name="fChange"></param>
    public void HpChangeIncrease(float fChange, bool bOnce)
    {
        // A negative value is logged and its sign flipped, so healing always raises HP.
        if (fChange < 0f)
        {
            Debug.LogError("HpChageIncrease can't accept a nagtive value ");
            fChange = -fChange;
        }
        m_kData.m_fHP += fChange;
        WarriorData.CureData kCureData = m_kData.GetCureData(bOnce);
        if (kCureData != null)
        {
            kCureData.fCure += fChange;
            if (kCureData.nStartFrame <= 0)
            {
                kCureData.nStartFrame = m_nCurFrame;
            }
        }

        // Healing recalculates the share from the new HP and the current living count.
        CaculateHpPerSoldire();
    }
    /// <summary>
    /// some unit will dead
    /// </summary>
    /// <param name="fDecrase"></param>
    void SomeBodyDeath(float fDecrase)
    {
        // Gives the number of units the remaining HP should support. With 100 HP per unit, 10
        // alive and HP falling to 750, ceil(7.5) = 8, so 2 units are killed.
        int nCurKillCount = Mathf.Max(0, Mathf.CeilToInt(m_kData.m_fHP / m_fHPPerSoldire));
        int nCount = this.GetAliveCount() - nCurKillCount;
        // Healing above the living count would give a negative count, which is clamped to zero so
        // no one is revived.
        if (nCount < 0)
        {
            nCount = 0;
        }
        setDeath(nCount);
    }

    /// <summary>
    /// set long distance attack target
    /// </summary>
    /// <param name="kTarget"></param>
    public void SetLongDistanceAttackTarget(Vector3 kTarget)
    {
        // Each living archer aims at the target with a random offset of up to 2 units on x and 2.5
        // on z, which spreads the volley.
        foreach (Unit kUnit in m_lsUnits)
        {
            if (kUnit.GetDeath())
            {
                continue;
            }
            if (kUnit.m_kAE != null)
            {
                Vector3 kError = new Vector3(Random.Range(-2f, 2f), 0f, Random.Range(-2.5f, 2.5f));
                kUnit.m_kAE.m_kArrowTarget = kTarget + kError;
            }
            else
            {
                Debug.LogError("m_kAE == null");
            }
        }
    }

    /// <summary>
    /// count how much alive units are there
    /// </summary>
    /// <returns></returns>
    int GetAliveCount()
    {
        int nCount = 0;
        foreach (Unit kUnit in m_lsUnits)
        {
            if (!kUnit.GetDeath())
            {
                nCount++;
            }
        }
        return nCount;
    }

    /// <summary>
    /// set some units to death
    /// descending order
    /// </summary>
    /// <param name="nCount">how much units to set death</param>
    void setDeath(int nCount)
    {
        // Walks the list from the end and kills the last living units first, so the commander at
        // index 0 falls last. Each death is broadcast with the troop's global index and the unit
        // index.
        int nCurCount = nCount;
        for (int i = (m_lsUnits.Count - 1); i >= 0; i--)
        {
            if (nCurCount == 0)
            {
                break;
            }
            if (!m_lsUnits[i].GetDeath())
            {
                m_lsUnits[i].SetDeath();
                MessageHelper.Broadcast<int, int>(MessageName.MN_SoldireDead, m_nGlobalIndex, i);
                nCurCount--;
            }
        }
    }

    /// <summary>
    /// set all units died
    /// </summary>
    public void SetAllDeath()
    {
        if (m_kGroupEffect != null)
        {            
            showFx(false);
        }
        Game.Instance().GetBattlefield().GetSkillBuffFxManager().RemoveWarriorSkillBuff(m_nGlobalIndex);
        Game.Instance().GetBattlefield().GetPassiveSkillFxManager().RemovePassiveSkillFx(m_nGlobalIndex);
        Game.Instance().GetBattlefield().GetUIHPMgr().SetNotInUse(m_nGlobalIndex);
        m_bWarriorDead = true;
    }

    public void Pause()
    {
        foreach (Unit kUnit in m_lsUnits)
        {
            kUnit.Pause();
        }
    }

    public void Resume()
    {
        foreach (Unit kUnit in m_lsUnits)
        {
            kUnit.Resume();
        }
    }

    public void Idle()
    {
        foreach (Unit kUnit in m_lsUnits)
        {
            kUnit.Idle();
        }
    }

    /// <summary>
    /// update buff fx status
    /// </summary>
    void updateBuffFx()
    {
        
    }

    public AttackTargetMgr GetAttackTargetMgr()
    {
        return m_kAttackMgr;
    }

    /// <summary>
    /// Particle emitters are started or stopped along with the object's active state, so a hidden
    /// effect does not keep emitting.
    /// </summary>
    void showFx(bool bShow)
    {
        if (m_kGroupEffect == null)
        {
            return;
        }
        if (bShow)
        {
            ResourceMgr.StartParticleEmitters(m_kGroupEffect);
            m_kGroupEffect.SetActive(true);
        }
        else
        {
            ResourceMgr.StopParticleEmitters(m_kGroupEffect);
            m_kGroupEffect.SetActive(false);
        }
    }

    /**
     * call when battle is over
     */
    public void SetWin()
    {
        // 不在这里设置动作了（要根据是否连续击杀计算动作）
    }

    /// <summary>
    /// unit suffered tuji
    /// </summary>
    /// <param name="kTujiDir"></param>
    public void SetSufferTuji(Vector3 kTujiDir)
    {
        foreach (Unit kUnit in m_lsUnits)
        {
            // 不在这里设置动作了。
            kUnit.SetSufferTuji(true);
            kUnit.SetSufferTujiDir(kTujiDir);
        }
    }

    public void SetSufferYingji()
    {
        foreach (Unit kUnit in m_lsUnits)
        {
            // 不在这里设置动作了
            kUnit.SetSufferYingji(true);
        }
    }

    /// <summary>
    /// is ctrl recieve msg
    /// </summary>
    /// <param name="bRecv"></param>
    public void SetRecvFadeMSG(bool bRecv)
    {
        foreach (Unit kUnit in m_lsUnits)
        {
            if (kUnit.m_kFadeBlackCtrl != null)
            {
                kUnit.m_kFadeBlackCtrl.SetRecieveMSG(bRecv);
            }
        }
    }

    /// <summary>
    /// Hides the group effect while the screen fades to black and shows it again when the fade
    /// returns to normal. Other fade operations are ignored.
    /// </summary>
    void OnMSGObjectFadeBlack(FadeBlackCtrl.FadeOP eFadeOp)
    {
        if (eFadeOp == FadeBlackCtrl.FadeOP.FS_DARK_TO_BLACK)
        {
            showFx(false);
        }
        else if (eFadeOp == FadeBlackCtrl.FadeOP.FS_DARK_TO_NORMAL)
        {
            showFx(true);
        }
    }

    /// <summary>
    /// when frame is changed
    /// change damage or cure status
    /// </summary>
    /// <param name="nCurFrame"></param>
    void OnMSGFrameChange(int nCurFrame)
    {
        m_nCurFrame = nCurFrame;
        foreach (ESkillUIEffectType eType in System.Enum.GetValues(typeof(ESkillUIEffectType)))
        {
            // 持续掉血。只有持续攻击，计算帧数
            foreach (WarriorData.DamageData kDmgData in m_kData.m_DamageData[eType])
            {
                if (kDmgData.nStartFrame <= 0)
                {
                    continue;
                }
                if (kDmgData.bOnce == false)
                {
                    if (m_nCurFrame - kDmgData.nStartFrame >= Singleton<SYSBattleSystem>.Instance().m_nFramesPerSecond)
                    {
                        kDmgData.nDirty++;
                        kDmgData.nStartFrame = -1;
                    }
                }
                else
                {
                    // A one-off damage record is flagged dirty on every frame while it holds
                    // non-zero damage. Its start frame is not reset here.
                    if (!Mathf.Approximately(0f, kDmgData.fDamage))
                    {
                        kDmgData.nDirty++;
                    }
                }
            }
        }
        // HP恢复 (持续回血，它和暴击没有关系，立即回血效果可以和暴击叠加)
        foreach (WarriorData.CureData kCureData in m_kData.m_CureData)
        {
            if (kCureData.nStartFrame <= 0)
            {
                continue;
            }

            if (kCureData.bOnce == false)
            {
                if (m_nCurFrame - kCureData.nStartFrame >= Singleton<SYSBattleSystem>.Instance().m_nFramesPerSecond)
                {
                    kCureData.nDirty++;
                    kCureData.nStartFrame = -1;
                }
            }
            else
            {
                // A one-off cure record is flagged dirty once and reset to idle on the next frame.
                kCureData.nDirty++;
                kCureData.nStartFrame = -1;
            }
        }
    }

    /// <summary>
    /// set fade black type
    /// </summary>
    /// <param name="eType"></param>
    public void SetFadeType(FadeBlackCtrl.FadeOP eType)
    {
        foreach (Unit kUnit in m_lsUnits)
        {
            if (kUnit.m_kFadeBlackCtrl != null)
            {
                kUnit.m_kFadeBlackCtrl.SetFadeOp(eType);
            }
        }
    }

    public void SetSkillRangeCircle(bool show)
    {
        SetSkillRangeCircle( show, SkillTargetCircle.Color.UNKNOWN);
    }
    /// <summary>
    /// The colour is applied only when the circle is being shown. The one-argument overload passes
    /// UNKNOWN.
    /// </summary>
    public void SetSkillRangeCircle(bool show, SkillTargetCircle.Color color)
    {
        if ( show && _skillTargetCircle != null )
            _skillTargetCircle.SetColor(color);

        m_kSkillRangeCircleObj.SetActive(show);
    }

    public string GetName()
    {
        return m_kData.m_strName;
    }
    public string GetCardTexture()
    {
        return m_kData.m_strBigIcon;
    }
    public int GetSkillID()
    {
        return m_kData.m_nSkillId;
    }

    public float GetHP()
    {
        return m_kData.m_fHP;
    }

    public float GetForce()
    {
        return m_kData.m_fForce;
    }

    public float GetIntel()
    {
        return m_kData.m_fIntel;
    }

    public Vector3 GetPos()
    {
        return m_kCommander.GetPos();
    }

    /// <summary>
    /// get cur hp percent
    /// </summary>
    /// <returns></returns>
    public float GetHPPercent()
    {
        // Current HP over initial HP: 750 of 1000 gives 0.75. The value can go below zero because
        // damage does not clamp HP.
        return m_kData.m_fHP / m_kData.m_fHPInit;
    }

    public WarriorData GetData()
    {
        return m_kData;
    }

    public int GetCSVID()
    {
        return m_nCsvID;
    }

    /// <summary>
    /// Destroys every object this troop spawned and clears its references. After this, GetPos,
    /// Update and the formation calls have no commander to use.
    /// </summary>
    public void ReleaseResource()
    {
        Object.Destroy(m_kSkillRangeCircleObj);
        m_kSkillRangeCircleObj = null;

        if (m_kSoldireAudio != null)
        {
            Object.Destroy(m_kSoldireAudio.gameObject);
            m_kSoldireAudio = null;
        }
        else
        {
            m_kSoldireAudio = null;
        }
        // Unit models are destroyed before the list is cleared, because once it is cleared the
        // models can no longer be reached.
        for (int i = 0; i < m_lsUnits.Count; ++i)
        {
            Object.Destroy(m_lsUnits[i].GetGameObject());
        }
        m_lsUnits.Clear();
        m_kCommander = null;

        Object.Destroy(m_kGroupEffect);
        m_kGroupEffect = null;
        m_kGroupTransform = null;

        Object.Destroy(m_kYingjiEffect);
        m_kYingjiEffect = null;
        m_kYingjiEffectTrans = null;

        Object.Destroy(m_kTujiEffect);
        m_kTujiEffect = null;
        m_kTujiEffectTrans = null;

        Object.Destroy(m_kQiangjiEffect);
        m_kQiangjiEffect = null;
        m_kQiangjiEffectTrans = null;

        Object.Destroy(m_kGuansheEffect);
        m_kGuansheEffect = null;
        m_kGuansheEffectTrans = null;

        Object.Destroy(m_kSkillRangeCircleObj);
        m_kSkillRangeCircleObj = null;
        _skillTargetCircle = null;
    }
}
