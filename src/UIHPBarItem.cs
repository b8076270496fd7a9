/*
 * Drives one floating bar per warrior. Each frame Update finds the warrior by m_nGlobalIndex and
 * hides the bar if there is none; otherwise it refreshes the name, background, force number, HP
 * sprite units and screen position. The nested DamageNumLogic keeps a ring of ten cloned labels
 * and turns changes in the warrior's data into animated pop-up labels: damage, cures, force and
 * intelligence changes, and parries. It spots changes by comparing its own per-kind counters with
 * counters held in WarriorData. SetGlobalIndex must run before Start, because Start builds the
 * DamageNumLogic and picks the troop sprite from that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHPBarItem : MonoBehaviour
{
    /// <summary>
    /// Pop-up label pool for one warrior. The owning bar overwrites its clip fields in _init, so
    /// the owner's clips are the ones played.
    /// </summary>
    [Serializable]
    public class DamageNumLogic
    {
        public enum AnimType
        {
            AT_DAMAGE_NORMAL,
            AT_DAMAGE_SPECIAL,
            AT_DAMAGE_SKILL,
            AT_CURE_SKILL,
            AT_COUNT,
        }
        /// <summary>
        /// 动画Clip
        /// </summary>
        [Header("动画Clip By Order. Index = AnimType:普通攻击;特殊攻击;技能攻击;bout开始恢复")]
        [SerializeField]
        public AnimationClip[] m_kAnimClips = new AnimationClip[(int)AnimType.AT_COUNT];
        [SerializeField]
        public AnimationClip m_kAnimClipCure;
        [SerializeField]
        public AnimationClip m_kAnimClipStrengthen;
        [SerializeField]
        public AnimationClip m_kAnimClipWeaken;

        // 飘字标签数
        public const int ms_MaxDamageLabelCount = 10;

        // 重击初始位置数
        private const int ms_maxInitPos = 5;
        
        // 标签
        [SerializeField]
        public UIAtlasTypography[] m_kDmgLabels = new UIAtlasTypography[ms_MaxDamageLabelCount];
        // 对应的Object
        private GameObject[] m_kDmgLabelObjs = new GameObject[ms_MaxDamageLabelCount];

        // 下一个可用标签下标
        private int m_nFreeLabelIndex = 0;
        
        // 伤害脏标数据
        private Dictionary<ESkillUIEffectType, int> m_SingleDamageDirtyFlag = new Dictionary<ESkillUIEffectType, int>();
        /// <summary>
        /// Last seen dirty counter per effect type, split by whether a damage entry is one-shot
        /// (bOnce) or repeating. An entry is shown only when its counter differs from the stored
        /// one.
        /// </summary>
        private Dictionary<ESkillUIEffectType, int> m_MultiDamageDirtyFlag = new Dictionary<ESkillUIEffectType, int>();
        
        // 治疗脏标数据
        private int[] m_arrCureDirtyFlag = new int[2];       // 目前也整合在伤害里 只用两位
        /// <summary>
        /// Unlike damage, there is one counter for all one-shot cures and one for all repeating
        /// cures, not one per type.
        /// </summary>
        private int m_SingleCureDirtyFlag = 0;
        private int m_MultiCureDirtyFlag = 0;

        // 增减BUFF脏标数据
        private int m_nBuffNum = 0;
        /// <summary>
        /// Last seen force and intelligence change counters, compared with the counters in
        /// WarriorData.
        /// </summary>
        private int m_nForceChangeDirtyFlag = 0;
        private int m_nIntelligenceChangeDirtyFlag = 0;

        /// <summary>
        /// Upward offset for labels taken after a force or intelligence label within the same
        /// Update; see _getFreeLabel.
        /// </summary>
        private float m_fBuffInterval = 50; // 伤害加成、智力、统率等随着攻击伤害字向下移动的偏移值

        // 对应的武将全局ID
        private int m_nWarriorGID;

        // 重击初始位置
        private Vector3[] m_kSpecialAttackInitPos = new Vector3[ms_maxInitPos];
        // 重击位置下标
        private int m_nCurPosIndex = 0;

        /// <summary>
        /// Clones the label template first, which destroys it, then seeds every enum value with
        /// counter 0. A data counter that is still 0 is therefore treated as already shown.
        /// </summary>
        public DamageNumLogic(GameObject kLabelItem,int nGID)
        {
            _cloneItems(kLabelItem);
            
            m_nWarriorGID = nGID;

            // 伤害
            foreach(ESkillUIEffectType eT in Enum.GetValues(typeof(ESkillUIEffectType)))
            {
                m_SingleDamageDirtyFlag.Add(eT, 0);
                m_MultiDamageDirtyFlag.Add(eT, 0);
            }

            _initPos();
        }

        // 重击飘字初始位置
        private void _initPos()
        {
            m_kSpecialAttackInitPos[0] = new Vector3(0, 0, 0);
            m_kSpecialAttackInitPos[1] = new Vector3(-16, 0, 0);
            m_kSpecialAttackInitPos[2] = new Vector3(16, 0, 0);
            m_kSpecialAttackInitPos[3] = new Vector3(-16, 12, 0);
            m_kSpecialAttackInitPos[4] = new Vector3(16, 12, 0);
        }

        // 获得重击飘字初始位置
        private Vector3 _getSpecialAttackPos()
        {
            // Advances before reading, so the first call returns slot 1 (-16,0,0) and calls then
            // cycle 1,2,3,4,0.
            ++m_nCurPosIndex;
            m_nCurPosIndex %= ms_maxInitPos;

            return m_kSpecialAttackInitPos[m_nCurPosIndex];
        }

        public void Pause()
        {

        }

        /// <summary>
        /// Restarts the current clip on all ten label objects, hidden ones included; LogicShow
        /// calls this when the bar is shown again.
        /// </summary>
        public void Resume()
        {
            foreach(GameObject kDmgLabelObj in m_kDmgLabelObjs)
            {
                ResourceMgr.ReplayAnimation(kDmgLabelObj);
            }
        }

        /// <summary>
        /// Order matters. Damage and cure labels are taken before force and intelligence labels,
        /// and m_nBuffNum, which those two raise, is cleared only at the end. Only labels taken
        /// later in the same call, such as an intelligence label after a force label or the parry
        /// label, get the raised offset.
        /// </summary>
        public void Update()
        {
            Warrior kW = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nWarriorGID);
            if(kW == null)
                return;

            _updateDamage(kW);
            _updateSkillCure(kW);
            _updateForceChage(kW);
            _updateIntelligenceChange(kW);

            WarriorData data = kW.GetData();
            // m_bChidun is cleared after showing, so each time the flag is set it yields one
            // "Parry" label.
            if(data.m_bChidun)
            {
                _showChidun();
                data.m_bChidun = false;
            }
            if (m_nBuffNum != 0)
            {
                m_nBuffNum = 0;
            }
        }

        // 获得可用标签
        private UIAtlasTypography _getFreeLabel(bool bNeedChangePos)
        {
            // Takes the current slot and advances the cursor modulo ten: with the cursor at 9,
            // slot 9 is returned and the cursor wraps to 0.
            int nIndex = m_nFreeLabelIndex;
            ++m_nFreeLabelIndex;
            m_nFreeLabelIndex %= ms_MaxDamageLabelCount;

            UIAtlasTypography label = m_kDmgLabels[nIndex];

            // Position priority is a special-attack slot first, then the buff offset (0, 50, 0) if
            // a force or intelligence label was already shown in this Update, otherwise the
            // origin.
            if(bNeedChangePos == true)
            {
                m_kDmgLabelObjs[nIndex].transform.localPosition = _getSpecialAttackPos();
            }
            else if (m_nBuffNum != 0)
            {
                m_kDmgLabelObjs[nIndex].transform.localPosition = new UnityEngine.Vector3(0, m_fBuffInterval, 0);
            }
            else
            {
                m_kDmgLabelObjs[nIndex].transform.localPosition = Vector3.zero;
            }

            // The clone root and the label child are activated separately; _cloneItems deactivated
            // only the root.
            m_kDmgLabelObjs[nIndex].SetActive(true);

            if(label.gameObject.activeSelf == false)
            {
                label.gameObject.SetActive(true);
            }

            return label;
        }


        private void _cloneItems(GameObject kLabelItemObj)
        {

            for (int i = 0; i < ms_MaxDamageLabelCount; i++)
            {
                // Each copy is parented to the template's parent, so the pool sits beside the
                // template. The template is destroyed after the loop, and Unity defers that until
                // the end of the frame.
                GameObject go = NGUITools.AddChild(kLabelItemObj.transform.parent.gameObject, kLabelItemObj);

                m_kDmgLabelObjs[i] = go;
                m_kDmgLabels[i] = go.GetComponentInChildren<UIAtlasTypography>();

                m_kDmgLabelObjs[i].SetActive(false);

                go.transform.localScale = new Vector3(1, 1, 1);

            }

            UnityEngine.Object.Destroy(kLabelItemObj);
        }


        private void _updateDamage(Warrior kW)
        {
            // Per-type totals for this call, indexed by the enum's int value. Every value other
            // than SUI_Count must therefore be below SUI_Count.
            bool[] newFlags = new bool[(int)ESkillUIEffectType.SUI_Count];
            float[] damages = new float[(int)ESkillUIEffectType.SUI_Count];

            if(kW == null)
            {
                return;
            }

            WarriorData data = kW.GetData();

            foreach(ESkillUIEffectType eType in Enum.GetValues(typeof(ESkillUIEffectType)))
            {
                if(eType == ESkillUIEffectType.SUI_Count)
                {
                    continue;
                }

                // Direct dictionary index, so m_DamageData must hold a list for every type except
                // SUI_Count, or a KeyNotFoundException is thrown.
                List<WarriorData.DamageData> kListCurTardat = data.m_DamageData[eType];
                foreach(WarriorData.DamageData kDamage in kListCurTardat)
                {

                    // Entries already consumed have fDamage set to 0 below, so later calls skip
                    // them.
                    if(Mathf.Approximately(kDamage.fDamage, 0.0f))
                    {
                        continue;
                    }

                    // 判断可用
                    bool bOK = false;
                    if(kDamage.bOnce == true)
                    {
                        // The stored counter is keyed by the entry's own eType, while the totals
                        // use the list key eType.
                        if(kDamage.nDirty != m_SingleDamageDirtyFlag[kDamage.eType])
                        {
                            bOK = true;
                            m_SingleDamageDirtyFlag[kDamage.eType] = kDamage.nDirty;
                        }
                    }
                    else
                    {
                        if(kDamage.nDirty != m_MultiDamageDirtyFlag[kDamage.eType])
                        {
                            bOK = true;
                            m_MultiDamageDirtyFlag[kDamage.eType] = kDamage.nDirty;
                            
                        }
                    }

                    if(bOK == false)
                        continue;

                    // Several new entries of one type in a call are summed into one label. Zeroing
                    // fDamage marks the entry as consumed.
                    damages[(int)eType] += kDamage.fDamage;
                    kDamage.fDamage = 0;
                    newFlags[(int)eType] = true;

                }

            }
            for (int i = 0; i < damages.Length; i++)
            {
                //增加伤害浮动
                if (i == 0) damages[i] *= UnityEngine.Random.Range(1f, 1.1f);
                if(newFlags[i])
                {
                    // A crit shows only for slot 0 and only when that slot has new damage.
                    // m_bCritDamage is cleared then, so it stays set until the next slot-0 label.
                    if(data.m_bCritDamage && i == 0)
                    {
                        _showCritDmg(Mathf.RoundToInt(damages[i]));
                        data.m_bCritDamage = false;
                    }
                    else
                    {
                        _showDmg((ESkillUIEffectType)i, Mathf.RoundToInt(damages[i]), false);
                    }
                }
            }
        }

        // 伤害标签动画类型
        private int _getAnimType(ESkillUIEffectType eType)
        {
            if(eType == ESkillUIEffectType.SUI_NoramlAttack)
            {
                return (int)AnimType.AT_DAMAGE_NORMAL;
            }
            else if(eType == ESkillUIEffectType.SUI_SpecialAttack)
            {
                return (int)AnimType.AT_DAMAGE_SPECIAL;
            }
            else if(eType == ESkillUIEffectType.SUI_Skill)
            {
                return (int)AnimType.AT_DAMAGE_SKILL;
            }
            else if(eType == ESkillUIEffectType.SUI_Other)
            {
                return (int)AnimType.AT_CURE_SKILL;
            }

            return (int)AnimType.AT_DAMAGE_NORMAL;
        }
        private void _playAnim(UILabel kLabel, AnimationClip kClip)
        {
            // Registers the clip on the label's Animation under its own name, makes it the default
            // clip, then restarts playback through ResourceMgr.
            kLabel.animation.AddClip(kClip, kClip.name);
            kLabel.animation.clip = kClip;
            ResourceMgr.ReplayAnimation(kLabel.gameObject);
        }
        private void _playAnim(UIAtlasTypography kLabel, AnimationClip kClip)
        {
            kLabel.animation.AddClip(kClip, kClip.name);
            kLabel.animation.clip = kClip;
            ResourceMgr.ReplayAnimation(kLabel.gameObject);
        }

        // 闪避标签
        private void _showChidun()
        {
            // Parry uses the cure clip and white, and like every label here it takes the next pool
            // slot.
            UIAtlasTypography kLabel = _getFreeLabel(false);
            List<string> DamageList = new List<string>();
            DamageList.Add("Parry");

            kLabel.Show(DamageList, 0);
            _playAnim(kLabel, m_kAnimClipCure);

            _setColor(kLabel, Color.white);
        }

        // 暴击伤害标签
        private void _showCritDmg(int nDamage)
        {
            UIAtlasTypography label = _getFreeLabel(false);
            List<string> DamageList = new List<string>();
            DamageList.Add("Crit");
            // Digits become sprite names after the "Crit" sprite: 257 gives Crit, Num2, Num5,
            // Num7.
            foreach (char c in nDamage.ToString())
            {
                DamageList.Add("Num" + c);
            }
            label.Show(DamageList, 0);
            // Always uses the normal-attack clip and yellow.
            int nAnimType = _getAnimType(ESkillUIEffectType.SUI_NoramlAttack);

            _playAnim(label, m_kAnimClips[nAnimType]);

            _setColor(label, Color.yellow);
        }
        // 伤害标签
        private void _showDmg(ESkillUIEffectType eType, int nDamage, bool bSpecialDmg)
        {
            // bSpecialDmg chooses one of the five special positions instead of the origin or the
            // buff offset.
            UIAtlasTypography kLabel = _getFreeLabel(bSpecialDmg);

            List<string> DamageList = new List<string>();
            foreach(char c in nDamage.ToString())
            {
                DamageList.Add("Num" + c);
            }
            kLabel.Show(DamageList, 0);

            int nAnimType = _getAnimType(eType);
            _playAnim(kLabel, m_kAnimClips[nAnimType]);

            // Colour depends on the type and on the warrior's side, set through the
            // UIAtlasTypography overload.
            _setDmgColor(eType, kLabel);
        }

        // 治疗标签
        private void _showCure(int nCure)
        {
            UIAtlasTypography kLabel = _getFreeLabel(false);

            List<string> DamageList = new List<string>();
            foreach (char c in nCure.ToString())
            {
                DamageList.Add("Num" + c);
            }
            kLabel.Show(DamageList, 0);

            _playAnim(kLabel, m_kAnimClipCure);

            _setColor(kLabel, Color.green);
        }

        // 显示武力增减
        private void _showForceChange(int nChange)
        {
            // The sign picks the sprites, colour and clip. A negative change gets "Sub" and the
            // weaken clip; zero or positive gets "Add" and the strengthen clip. For example, 12
            // gives Force, Add, Num1, Num2.
            UIAtlasTypography kLabel = _getFreeLabel(false);

            List<string> spriteName = new List<string>();

            Color textColor;
            AnimationClip clip;
            if(nChange < 0)
            {
                spriteName.Add("Force");
                spriteName.Add("Sub");
                textColor = new Color(0.404f, 0.0039f, 0.404f, 1f);
                clip = m_kAnimClipWeaken;
            }
            else
            {
                spriteName.Add("Force");
                spriteName.Add("Add");
                textColor = new Color(1f, 0.6f, 0.0039f, 1f);
                clip = m_kAnimClipStrengthen;
            }

            foreach (char c in nChange.ToString())
            {
                spriteName.Add("Num" + c);
            }

            kLabel.Show(spriteName, 0);
            _playAnim(kLabel, clip);

            _setColor(kLabel, textColor);

            // Counted so that later labels in the same Update are lifted by m_fBuffInterval.
            m_nBuffNum ++;
        }

        // 显示智力增减
        private void _showIntelligenceChange(int nChange)
        {
            // Same layout as _showForceChange but with an "Intelligence" sprite first: 3 gives
            // Intelligence, Add, Num3.
            UIAtlasTypography kLabel = _getFreeLabel(false);

            List<string> spriteName = new List<string>();
            spriteName.Add("Intelligence");

            Color textColor;
            AnimationClip clip;
            if (nChange < 0)
            {
                spriteName.Add("Sub");

                textColor = new Color(0.404f, 0.0039f, 0.404f, 1f);
                clip = m_kAnimClipWeaken;
            }
            else
            {
                spriteName.Add("Add");

                textColor = new Color(1f, 0.6f, 0.0039f, 1f);
                clip = m_kAnimClipStrengthen;
            }

            foreach (char c in nChange.ToString())
            {
                spriteName.Add("Num" + c);
            }
            kLabel.Show(spriteName, 0);

            _playAnim(kLabel, clip);
            _setColor(kLabel, textColor);

            m_nBuffNum++;
        }

        // 伤害标签颜色
        private void _setDmgColor(ESkillUIEffectType eT, UILabel kLabel)
        {
            // Normal attacks are red for a red-side warrior and white otherwise; every other type
            // is yellow. The side comes from SanguoDef.GetSide on the stored global id.
            Color clr = Color.white;

            if(eT == ESkillUIEffectType.SUI_NoramlAttack)
            {
                if(SanguoDef.GetSide(m_nWarriorGID) == ESide.S_Red)
                {
                    clr = Color.red;
                }
                else
                {
                    clr = Color.white;
                }
            }
            else
            {
                clr = Color.yellow;
            }

            _setColor(kLabel, clr);
        }
        /// <summary>
        /// Same colour rule as the UILabel overload, but sets the colour on the typography
        /// component directly instead of through NGUIColorWrapper.
        /// </summary>
        private void _setDmgColor(ESkillUIEffectType eT, UIAtlasTypography kLabel)
        {
            Color clr = Color.white;

            if (eT == ESkillUIEffectType.SUI_NoramlAttack)
            {
                if (SanguoDef.GetSide(m_nWarriorGID) == ESide.S_Red)
                {
                    clr = Color.red;
                }
                else
                {
                    clr = Color.white;
                }
            }
            else
            {
                clr = Color.yellow;
            }

            kLabel.SetColor(clr);
        }

        // 设置颜色
        private void _setColor(UILabel kLabel,Color clr)
        {
            // The colour goes through an NGUIColorWrapper on the label or its children. Without
            // one, an error is logged and the colour stays unchanged.
            NGUIColorWrapper kWrapper = kLabel.GetComponentInChildren<NGUIColorWrapper>();
            if(kWrapper == null)
            {
                Debug.LogError("cant find NGUIColorWrapper");
                return;
            }

            kWrapper.SetColor(clr);
        }
        private void _setColor(UIAtlasTypography kLabel, Color clr)
        {
            kLabel.SetColor(clr);
        }

        // 更新技能治疗
        private void _updateSkillCure(Warrior kW)
        {
            WarriorData data = kW.GetData();
            // Each new cure entry gets its own label rather than a summed one, and fCure is zeroed
            // after showing. Because each kind shares one counter, two one-shot entries with the
            // same nDirty in one pass show only the first.
            if(data.m_CureData != null)
            {
                foreach(WarriorData.CureData kCure in data.m_CureData)
                {
                    if(kCure.bOnce == true)  // 瞬间治疗
                    {
                        if(kCure.nDirty != m_SingleCureDirtyFlag)
                        {
                            _showCure(Mathf.RoundToInt(kCure.fCure));
                            kCure.fCure = 0;
                            m_SingleCureDirtyFlag = kCure.nDirty;
                        }
                    }
                    else            // 不是一次性 治疗
                    {
                        if(kCure.nDirty != m_MultiCureDirtyFlag)
                        {
                            _showCure(Mathf.RoundToInt(kCure.fCure));
                            kCure.fCure = 0;
                            m_MultiCureDirtyFlag = kCure.nDirty;
                        }
                    }
                }
            }
        }

        // 更新武力变化
        private void _updateForceChage(Warrior kW)
        {
            WarriorData data = kW.GetData();
            bool bIsPausing = Game.Instance().GetBattlefield().m_bFightingIsPausing;

            // During a pause the stored counter is not updated, so a change that arrives then
            // still differs afterwards. It is shown on the first Update after the pause, using the
            // value current at that moment.
            if(m_nForceChangeDirtyFlag != data.m_nForceChangeDirtyFlag  && bIsPausing == false)
            {
                _showForceChange(Mathf.RoundToInt(data.m_fForceChange));
                m_nForceChangeDirtyFlag = data.m_nForceChangeDirtyFlag;
            }
        }

        // 更新智力变化
        private void _updateIntelligenceChange(Warrior kW)
        {
            WarriorData data = kW.GetData();
            bool bIsPausing = Game.Instance().GetBattlefield().m_bFightingIsPausing;
            // Same pause rule as for force changes.
            if(m_nIntelligenceChangeDirtyFlag != data.m_nIntelligenceChangeDirtyFlag && bIsPausing == false)
            {
                _showIntelligenceChange(Mathf.RoundToInt(data.m_fIntelligenceChange));
                m_nIntelligenceChangeDirtyFlag = data.m_nIntelligenceChangeDirtyFlag;
            }
        }

        // get damage num show type
        private ESkillUIEffectType GetDamageNumShowType(EDamageType eType)
        {
            // Groups damage types into four display types. Unlisted types fall to SUI_Other, which
            // _getAnimType maps to the cure clip index.
            switch(eType)
            {
                // normal attack
                case EDamageType.DT_Hand2Hand:
                case EDamageType.DT_Sheji:
                    return ESkillUIEffectType.SUI_NoramlAttack;
                // spectial attack
                case EDamageType.DT_Tuji:
                case EDamageType.DT_Yingji:
                case EDamageType.DT_Qiangjian:
                case EDamageType.DT_Guanchuansheji:
                    return ESkillUIEffectType.SUI_SpecialAttack;
                // skill attack
                case EDamageType.DT_Skill:
                case EDamageType.DT_Fire:
                case EDamageType.DT_Lighting:
                case EDamageType.DT_Ice:
                case EDamageType.DT_Poison:
                case EDamageType.DT_ForceSkill:
                    return ESkillUIEffectType.SUI_Skill;                
                default:
                    return ESkillUIEffectType.SUI_Other;
            }
        }
    }

    /// <summary>
    /// Chooses the target-flag sprite in ShowSkillTargetFlag.
    /// </summary>
    public enum COLOR
    {
        RED,
        GREEN,
    }

    /// <summary>
    /// Number of HP sprite units; LogicShow also checks the global index against it.
    /// </summary>
    private const int ms_nBloodSpriteUnits = 10;

    // 动画Clip
    [Header("动画Clip By Order. Index = AnimType:普通攻击;特殊攻击;技能攻击;bout开始恢复")]
    [SerializeField]
    public AnimationClip[] m_kAnimClips = new AnimationClip[(int)DamageNumLogic.AnimType.AT_COUNT];
    /// <summary>
    /// Copied into the DamageNumLogic in _init.
    /// </summary>
    [SerializeField]
    public AnimationClip m_kAnimClipCure;
    [SerializeField]
    public AnimationClip m_kAnimClipStrengthen;
    [SerializeField]
    public AnimationClip m_kAnimClipWeaken;
    
    /// <summary>
    /// 名字
    /// </summary>
    [Header("名字")]
    public UILabel m_kName;

    /// <summary>
    /// 武力
    /// </summary>
    [Header("武力")]
    public UILabel m_kLabelWuli;

    /// <summary>
    /// 血条
    /// </summary>
    [Header("血条")]
    public UISprite[] m_kBloodArray = new UISprite[ms_nBloodSpriteUnits];

    /// <summary>
    /// 背景
    /// </summary>
    [Header("背景")]
    public UISprite m_kBackGround;
    [Header("技能选择目标特效")]
    public UISprite m_kSkillTargetFlag;

    // 伤害飘字
    [Header("飘字")]
    public UnityEngine.GameObject m_kLabelDmgNumParent;

    // 大小兵种
    [Header("大小兵种")]
    public UISprite m_kSpriteMiliType;

    // 设伸的贴图
    [Header("设伸的贴图")]
    public UnityEngine.GameObject m_kTextureSheShen;

    /// <summary>
    /// Warrior global id, set by the manager before Start; the manager also uses it as this bar's
    /// array index.
    /// </summary>
    int                     m_nGlobalIndex;
    /// <summary>
    /// _updatePosition checks both flags. LogicHide clears m_bLogicShow and LogicShow sets it
    /// again.
    /// </summary>
    bool                    m_bInUse       = true;
    bool                    m_bLogicShow   = true;
    /// <summary>
    /// Empty until the first Update caches the warrior's name; _updateName relies on this to run
    /// its setup once.
    /// </summary>
    string                  m_strName      = string.Empty;
    // plane.5 面
    UnityEngine.Renderer[]  m_kRenderers;

    // DamageLogic
    DamageNumLogic m_kDamageLogic;

    /// <summary>
    /// For CAH_America, the name, force, troop icon, target flag and background get fixed
    /// alternative positions, keeping their z, and the background is rescaled. Renderers are cached
    /// afterwards for _show, then _init builds the damage pool.
    /// </summary>
    void Start()
    {        
        if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kName.gameObject.transform.localPosition =  new Vector3(-0.2981679f, 92.91891f, m_kName.gameObject.transform.localPosition.z);
            m_kName.lineWidth = 0;  

            m_kLabelWuli.gameObject.transform.localPosition =  new Vector3(-0.6789151f, 106.0813f, m_kLabelWuli.gameObject.transform.localPosition.z);
            
            m_kSpriteMiliType.gameObject.transform.localPosition = new Vector3(-26f, 106f, m_kSpriteMiliType.gameObject.transform.localPosition.z);

            m_kSkillTargetFlag.gameObject.transform.localPosition = new Vector3(11.94707f, 154.3453f, m_kSkillTargetFlag.gameObject.transform.localPosition.z);
            
            m_kBackGround.gameObject.transform.localPosition = new Vector3(76.97834f, 49.2315f, m_kBackGround.gameObject.transform.localPosition.z);
            m_kBackGround.gameObject.transform.localScale = new Vector3(186, 170, 1);
        }
        
        
        m_kTextureSheShen.SetActive(false);
        m_kSkillTargetFlag.gameObject.SetActive(false);
        m_kRenderers = gameObject.GetComponentsInChildren<UnityEngine.Renderer>();

        _init();
    }

    /// <summary>
    /// Deactivating the object when the warrior is missing also stops this Update, because Unity
    /// does not call Update on inactive objects. The bar stays hidden until LogicShow or
    /// SetInUse(true) activates it again.
    /// </summary>
    void Update()
    {
        Warrior kW = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nGlobalIndex);
        if(kW == null)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        // Update runs only while the object is active, so "in use" is reasserted here each frame.
        m_bInUse = true;
        _updateName(kW);
        _updateHP(kW);
        _updateForce(kW);

        _updatePosition(kW);

        m_kDamageLogic.Update();        
    }

    private void _init()
    {
        // The constructor destroys m_kLabelDmgNumParent after cloning it, so _init must run only
        // once.
        m_kDamageLogic = new DamageNumLogic(m_kLabelDmgNumParent,m_nGlobalIndex);
        m_kDamageLogic.m_kAnimClips = m_kAnimClips;
        m_kDamageLogic.m_kAnimClipCure = m_kAnimClipCure;
        m_kDamageLogic.m_kAnimClipStrengthen = m_kAnimClipStrengthen;
        m_kDamageLogic.m_kAnimClipWeaken = m_kAnimClipWeaken;

        _setMiliType();
    }

    // 设置兵种类型
    private void _setMiliType()
    {
        // Runs once, from _init.
        Warrior kW = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nGlobalIndex);
        if(kW != null)
        {
            // Types other than these three keep the sprite already set on the object.
            switch(kW.GetData().m_eMiliType)
            {
                case EMiliType.MT_GongBing:
                    m_kSpriteMiliType.spriteName = "gong";
                    break;
                case EMiliType.MT_QiangBing:
                    m_kSpriteMiliType.spriteName = "qiang";
                    break;
                case EMiliType.MT_QiBing:
                    m_kSpriteMiliType.spriteName = "qi";
                    break;
            }

            float fAdd = 0;
            CSVPassiveSkill.Item kPassSkillItem = Singleton<SYSBattleSystem>.Instance().GetCardPassiveItemByCSVID(kW.GetSide(), kW.GetCSVID(), EPassiveSkill.ES_XiongShi);
            if(kPassSkillItem != null)
            {
                fAdd = kPassSkillItem.fTroopBuffs;
            }

            // A passive bonus shrinks the share of plain HP units and turns the rest into shield
            // sprites. fAdd 0.25 gives fPercent 0.8 and nTotalCount 8, so units 8 and 9 become
            // "sheild_1"; fAdd 0 changes none.
            float fPercent = 1.0f / (1.0f + fAdd);
            int nTotalCount = (int)(ms_nBloodSpriteUnits * fPercent);
            for(int i=nTotalCount; i<ms_nBloodSpriteUnits; ++i)
            {
                m_kBloodArray[i].spriteName = "sheild_1";
            }
        }
    }

    private void _updateHP(Warrior kW)
    {
        _setHP(kW.GetHPPercent());
    }

    // 设置血条
    private void _setHP(float fPercent)
    {
        // Shows the first round(fPercent × 10) units and hides the rest: 0.47 shows 5 units, and 0
        // hides all.
        int nActiveCount = UnityEngine.Mathf.RoundToInt(fPercent * ms_nBloodSpriteUnits);
        for (int i = 0; i < ms_nBloodSpriteUnits; ++i)
        {
            if (i < nActiveCount)
            {
                m_kBloodArray[i].gameObject.SetActive(true);
            }
            else
            {
                m_kBloodArray[i].gameObject.SetActive(false);
            }
        }
    }


    //设置姓名
    private void _updateName(Warrior kW)
    {
        // The body runs only until a non-empty name is cached; the background for the warrior's
        // side is set at the same time.
        if (string.IsNullOrEmpty(m_strName))
        {
            m_strName = kW.GetName();
            if (SanguoDef.GetSide(m_nGlobalIndex) == ESide.S_Red)
            {
                m_kBackGround.spriteName = "bg_red";
            }
            else
            {
                m_kBackGround.spriteName = "bg_blue";
            }
        }
    }

    // 设置武力
    private void _updateForce(Warrior kW)
    {
        //武力值取整
        int nAtt = UnityEngine.Mathf.RoundToInt(kW.GetForce());
        // Text is rewritten every frame. For CAH_America the name is wrapped in NGUI colour
        // markup.
        if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kName.text = m_strName;  
            m_kName.text = "[130900]" + m_kName.text + "[-]";     

            m_kLabelWuli.text = UTF8String.FormatHPBarString(nAtt);
        }
        else
        {
            m_kName.text = m_strName;           
            m_kLabelWuli.text = UTF8String.FormatHPBarString(nAtt);
        }
    }

    /// <summary>
    /// Shows or hides at once. While false, LogicHide and LogicShow do nothing.
    /// </summary>
    public void SetInUse(bool bInUse)
    {
        m_bInUse = bInUse;
        gameObject.SetActive(bInUse);
    }

    public void SetGlobalIndex(int nGlobalIndex)
    {
        m_nGlobalIndex = nGlobalIndex;
    }

    public void LogicHide()
    {
        if(m_bInUse)
        {
            gameObject.SetActive(false);
            m_bLogicShow = false;
        }
    }

    public void LogicShow()
    {
        // Bars with global index 10 or more are never shown this way. This path needs Start to
        // have run, because m_kDamageLogic is created there.
        if (m_nGlobalIndex >= ms_nBloodSpriteUnits)
        {
            return;
        }

        if(m_bInUse)
        {
            gameObject.SetActive(true);
            m_kDamageLogic.Resume();
            m_bLogicShow = true;
        }
    }

    // 根据武将位置 设置血条位置
    private void _updatePosition(Warrior kW)
    {
        Vector3 pos = kW.GetPos();

        if (null == Camera.main)
            return;

        if (!m_bInUse)
            return;

        if (!m_bLogicShow)
            return;

        // 头顶
        pos.y += 4.5f;

        // WorldToScreenPoint gives pixels from the bottom-left, with z as depth in front of the
        // camera. Subtracting half the screen size moves the origin to the centre, e.g. (960, 540)
        // on 1920×1080 becomes (0, 0); integer division drops a half pixel on odd sizes.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        screenPos.y -= UnityEngine.Screen.height / 2;
        screenPos.x -= UnityEngine.Screen.width / 2;

        // Only points in front of the camera and closer than 150 units are shown. Out of range,
        // the renderers are turned off instead of deactivating the object, so Update keeps running
        // and the bar reappears once back in range.
        if (screenPos.z > 0 && screenPos.z < 150)
        {
            _show(true);

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            // x and y are replaced by the screen offsets, z keeps the world position's value, and
            // the result is written as the local position.
            Vector3 pointInWP = gameObject.transform.position;
            pointInWP.x = screenPos.x;
            pointInWP.y = screenPos.y;

            // make the position of NGUI object compatible with Unity3d engine
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                // Gives each bar its own z from its global index.
                pointInWP.z = m_nGlobalIndex * 1;
            }

            gameObject.transform.localPosition = pointInWP;
        }
        else
        {
            _show(false);
        }
    }

    // 显示技能作用目标范围
    public void ShowSkillTargetFlag(bool bShow, COLOR eClr)
    {
        // The flag object is toggled either way; the sprite changes only when shown.
        m_kSkillTargetFlag.gameObject.SetActive(bShow);
        if(bShow)
        {
            m_kSkillTargetFlag.spriteName = eClr == COLOR.RED ? "red" : "green";
        }
    }

    private void _show(bool bShow)
    {
        // Uses the renderers cached in Start, so renderers added later are not affected.
        foreach (UnityEngine.Renderer r in m_kRenderers)
        {
            r.enabled = bShow;
        }
    }
}
