/*
 * Shows one troop type's tech summary card: its title texture, name and level, whether the
 * soldier-upgrade button appears, three attribute bonus bars, a five-segment restraint bar, a
 * five-segment special-attack bar and an overall completion percentage. SetMilitype must set the
 * type before anything is drawn, because every table lookup and data index uses it. Update polls
 * the tech data's dirty flag and calls refreshUI only when the flag changes. refreshUI rebuilds
 * the whole card by comparing the player's upgrade paths with the full paths from TechSystem. The
 * three buttons pass the type to the owning UITechNew or open the matching help page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UITechOverviewItem : MonoBehaviour {
    /// <summary>
    /// Owning panel that receives the upgrade and detail requests for this card's troop type.
    /// </summary>
    public UITechNew m_kRoot;

    public UnityEngine.GameObject m_kSoldierUpgradeBtn;
    public UnityEngine.GameObject m_kBtnHelp;

    public UITexture m_kTopSprite;
    public UILabel m_kName;
    public UILabel m_kLevel;
    public UnityEngine.GameObject m_kWuliBonusProgressRoot;
    public UnityEngine.GameObject m_kZhiliBonusProgressRoot;
    public UnityEngine.GameObject m_kBingliBonusProgressRoot;
    public UILabel m_kWuliBonus;
    public UILabel m_kZhiliBonus;
    public UILabel m_kBingliBonus;
    public UnityEngine.GameObject m_kWuliProgressCell;
    public UnityEngine.GameObject m_kZhiliProgressCell;
    public UnityEngine.GameObject m_kBingliProgressCell;
    /// <summary>
    /// Five segments of the special-attack bar, written by index 0 to 4 on each refresh.
    /// </summary>
    public UISprite[] m_kSpAtkSpr = new UISprite[5];
    public UILabel m_kSpAtkDesc;
    EMiliType m_eMilitype;
    /// <summary>
    /// Five segments of the restraint bar, written by index 0 to 4 on each refresh.
    /// </summary>
    public UISprite[] m_kRestraintSpr = new UISprite[5];
    /// <summary>
    /// Indexed by the troop type's enum value, so the entry order must follow EMiliType.
    /// </summary>
    private static string[] TopTexName = new string[]{
        "Icon_qiang_Tex", "Icon_gong_Tex", "Icon_qi_Tex"
    };
    /// <summary>
    /// Horizontal step between progress cells: cell i sits at its row's start x plus i times this
    /// value.
    /// </summary>
    private static float ProgressPos = 7;
    /// <summary>
    /// Number of cells a bar gets when its current bonus equals the largest full total of the three
    /// attributes.
    /// </summary>
    private static int FullProgressCellCount = 21;

    // 各兵种的克制目标
    private static EMiliType[] ResTarget = new EMiliType[]{
        EMiliType.MT_QiBing, EMiliType.MT_QiangBing, EMiliType.MT_GongBing
    };
    EMiliType m_eRestraintTarget;

    public UILabel m_kResDesc;

    /// <summary>
    /// Start position of the first cell in the Wuli, Zhili and Bingli bar rows, in that order.
    /// </summary>
    private static Vector3[] ProgressCellInitPos = new Vector3[]{
        new Vector3(2.5f, -0.9138f, 2),
        new Vector3(2.5f, -2.4771f, 2),
        new Vector3(2.5f, -4.0317f, 2),
    };

    public UnityEngine.GameObject m_kEnterBtn;
    /// <summary>
    /// Attribute icons that are shown only in the American-region layout.
    /// </summary>
    public UnityEngine.GameObject[] m_kCahAttrIcons = new UnityEngine.GameObject[3];
    /// <summary>
    /// Objects moved to x = -34 in the American-region layout.
    /// </summary>
    public UnityEngine.GameObject[] m_kCahUpgradeProgress = new UnityEngine.GameObject[2];
    public UILabel m_kFinishDesc;

    /// <summary>
    /// Listeners are attached here, so the three button objects must be assigned before the card
    /// starts.
    /// </summary>
    void Start () {
        UIEventListener.Get(m_kSoldierUpgradeBtn).onClick += OnSoldierUpg;
        UIEventListener.Get(m_kEnterBtn).onClick += OnEnterTechDetail;
        UIEventListener.Get(m_kBtnHelp).onClick += OnHelp;
	}

    /// <summary>
    /// Must run before the first refresh, because it sets the index used for the title texture,
    /// name, level data and help page, and it also sets the restraint target.
    /// </summary>
    public void SetMilitype(EMiliType eMilitype)
    {
        m_eMilitype = eMilitype;
        m_eRestraintTarget = ResTarget[(int)eMilitype];
    }

    /// <summary>
    /// Last tech dirty flag seen; it starts at 0, so the first refresh happens on the first frame
    /// the player data's flag differs from 0.
    /// </summary>
    private int m_nDirtyflag;
    /// <summary>
    /// Polling the flag each frame keeps the card in step with tech data changed elsewhere, without
    /// rebuilding the card every frame.
    /// </summary>
    void Update()
    {
        if(m_nDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Tech))
        {
            m_nDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Tech);
            refreshUI();
        }
    }

    /// <summary>
    /// Rebuilds every part of the card from the player's tech data; ClearBonusCell runs before new
    /// cells are added, so repeated refreshes do not stack bars.
    /// </summary>
    private void refreshUI()
    {
        // 顶部属性
        RenderUtility.LoadUITexture(m_kTopSprite, "UI/Tech/" + TopTexName[(int)m_eMilitype], RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
        m_kTopSprite.MakePixelPerfect();
        m_kName.text = UTF8String.ms_StrMiliName[(int)m_eMilitype];
        // The level comes from the tech data object's soldires entry at the type's enum value.
        m_kLevel.text = "lv." + PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataSoldiresTech>(DataTypeIndex.DTI_Tech).soldires[(int)m_eMilitype].level.ToString();

        // 兵种升级按钮
        // 计算按钮是否应该显示
        bool bUpg = true;
        // The button shows only when TechSystem has a next soldier item and each of the TECH_COUNT
        // tech items for this type is at level 4 or higher. The first item below 4 hides the
        // button and ends the scan.
        if(TechSystem.GetNextSoldierItem(m_eMilitype) == null)
        {
            bUpg = false;
        }
        else
        {
            // 检查该兵科是否某项科技需要升级
            for(int i = 0; i < SoldierTechDef.TECH_COUNT; ++ i)
            {
                if(PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataSoldiresTech>(DataTypeIndex.DTI_Tech).soldires[(int)m_eMilitype].itemsLevel[i] < 4)
                {
                    bUpg = false;
                    break;
                }
            }
        }
        // SetActive follows bUpg on every refresh, so the button hides again once the conditions
        // stop holding.
        m_kSoldierUpgradeBtn.SetActive(bUpg);


        // 计算进度条
        ClearBonusCell();

        // Player paths hold the steps already reached and full paths hold every step. The current
        // sums below come from the player paths and the limits from the full paths, with soldier
        // and tech items added together per attribute.
        List<CSVSoldier.Item> pathSoldier = TechSystem.GetPlayerSoldierUpgradePath(m_eMilitype);
        List<CSVSoldier.Item> fullPathSoldier = TechSystem.GetFullSoldierUpgradePath(m_eMilitype);
        List<CSVTechLevel.Item> pathTech = TechSystem.GetPlayerTechUpgradePath(m_eMilitype);
        List<CSVTechLevel.Item> fullPathTech = TechSystem.GetFullTechUpgradePath(m_eMilitype);

        float fWuliBonus = 0;
        float fWuliBonusFull = 0;
        float fZhiliBonus = 0;
        float fZhiliBonusFull = 0;
        float fBingliBonus = 0;
        float fBingliBonusFull = 0;

        foreach(CSVSoldier.Item soldierItem in pathSoldier)
        {
            fWuliBonus += soldierItem.fWuliBonus;
            fZhiliBonus += soldierItem.fZhiliBonus;
            fBingliBonus += soldierItem.fBingliBonus;
        }
        foreach(CSVTechLevel.Item techItem in pathTech)
        {
            fWuliBonus += techItem.fWuliBonus;
            fZhiliBonus += techItem.fZhiliBonus;
            fBingliBonus += techItem.fBingliBonus;
        }
        foreach(CSVSoldier.Item soldierItem in fullPathSoldier)
        {
            fWuliBonusFull += soldierItem.fWuliBonus;
            fZhiliBonusFull += soldierItem.fZhiliBonus;
            fBingliBonusFull += soldierItem.fBingliBonus;
        }
        foreach(CSVTechLevel.Item techItem in fullPathTech)
        {
            fWuliBonusFull += techItem.fWuliBonus;
            fZhiliBonusFull += techItem.fZhiliBonus;
            fBingliBonusFull += techItem.fBingliBonus;
        }

        // 刷新界面
        // 武/智/兵 当前/以及加成极限
        m_kWuliBonus.text = "[ffffff]" + ConstString.Force + "[-]" + string.Format(ConstString.BonusTextFormat, Mathf.CeilToInt(fWuliBonus * 100));
        // Like the line above, each label turns the summed fraction into a percentage rounded up,
        // so 0.123 shows as 13.
        m_kZhiliBonus.text = "[ffffff]" + ConstString.Intelligence + "[-]" + string.Format(ConstString.BonusTextFormat, Mathf.CeilToInt(fZhiliBonus * 100));
        m_kBingliBonus.text = "[ffffff]" + ConstString.Bingli + "[-]" + string.Format(ConstString.BonusTextFormat, Mathf.CeilToInt(fBingliBonus * 100));
        // All three bars share one scale, the largest of the three full totals, so only the
        // attribute with that largest limit can reach all 21 cells.
        float fMax = 0;
        if(fWuliBonusFull > fMax)
        {
            fMax = fWuliBonusFull;
        }
        if(fZhiliBonusFull > fMax)
        {
            fMax = fZhiliBonusFull;
        }
        if(fBingliBonusFull > fMax)
        {
            fMax = fBingliBonusFull;
        }
        // Cell counts are truncated: a current bonus of 0.5 with fMax 1.0 gives 21 × 0.5 = 10.5,
        // which becomes 10 cells.
        int count = (int)(FullProgressCellCount * fWuliBonus / fMax);
        int count2 = (int)(FullProgressCellCount * fZhiliBonus / fMax);
        int count3 = (int)(FullProgressCellCount * fBingliBonus / fMax);
        // Each cell is an activated clone of the row's template, placed 7 units right of the
        // previous one: cell 0 sits at x 2.5 and cell 10 at x 72.5, all with the same fixed scale.
        for(int i = 0; i < count; ++ i)
        {
            GameObject kItem = NGUITools.AddChild(m_kWuliBonusProgressRoot, m_kWuliProgressCell);
            kItem.SetActive(true);
            kItem.name = "Item";
            kItem.transform.localPosition = new Vector3(ProgressCellInitPos[0].x + i * ProgressPos, ProgressCellInitPos[0].y, ProgressCellInitPos[0].z);
            kItem.transform.localScale = new Vector3(9, 21, 1);
        }
        for(int i = 0; i < count2; ++ i)
        {
            GameObject kItem = NGUITools.AddChild(m_kZhiliBonusProgressRoot, m_kZhiliProgressCell);
            kItem.SetActive(true);
            kItem.name = "Item";
            kItem.transform.localPosition = new Vector3(ProgressCellInitPos[1].x + i * ProgressPos, ProgressCellInitPos[1].y, ProgressCellInitPos[1].z);
            kItem.transform.localScale = new Vector3(9, 21, 1);
        }
        for(int i = 0; i < count3; ++ i)
        {
            GameObject kItem = NGUITools.AddChild(m_kBingliBonusProgressRoot, m_kBingliProgressCell);
            kItem.SetActive(true);
            kItem.name = "Item";
            kItem.transform.localPosition = new Vector3(ProgressCellInitPos[2].x + i * ProgressPos, ProgressCellInitPos[2].y, ProgressCellInitPos[2].z);
            kItem.transform.localScale = new Vector3(9, 21, 1);
        }

        // 类型克制
        float fResBonus = 0;
        // The restraint sum counts only tech items whose restraint type equals this card's target;
        // soldier items add nothing here.
        foreach(CSVTechLevel.Item techItem in pathTech)
        {
            if(techItem.nResMiliType == (int)m_eRestraintTarget)
            {
                fResBonus += techItem.fResBonus;
            }
        }
        // The label shows the target type's name and the current restraint bonus as a rounded
        // percentage.
        m_kResDesc.text = "[FFFFFF]" + string.Format(ConstString.ResDecTextFormat,
                                                     UTF8String.ms_StrMiliName[(int)m_eRestraintTarget]) + "[-]" + 
                                                     string.Format(ConstString.BonusTextFormat, Convert.ToInt32(fResBonus * 100));
        float fResFull = 0;
        foreach(CSVTechLevel.Item techItem in fullPathTech)
        {
            if(techItem.nResMiliType == (int)m_eRestraintTarget)
            {
                fResFull += techItem.fResBonus;
            }
        }
        // Convert.ToInt32 rounds to the nearest integer with ties to even, unlike the CeilToInt
        // used for the attribute labels. A ratio of 0.5 gives 2.5 and lights 2 segments; a ratio
        // of 0.3 gives 1.5 and also lights 2.
        int ii = Convert.ToInt32((fResBonus / fResFull) * 5);
        // The first ii segments get the filled sprite and the rest get the empty one, so all five
        // are rewritten on every refresh.
        for(int i = 0; i < ii; ++ i)
        {
            m_kRestraintSpr[i].spriteName = "bar1";
        }
        for(int i = ii; i < 5; ++ i)
        {
            m_kRestraintSpr[i].spriteName = "bar2";
        }

        // 特技
        m_kSpAtkDesc.text = "[ffffff]" + UTF8String.TechFirstDesc[(int)m_eMilitype] + "[-]";
        // Stays 0 for any type not matched below, which leaves all five special-attack segments
        // empty.
        int ii2 = 0;

        // 谁有特技
        if(m_eMilitype == EMiliType.MT_QiangBing)
        {
            float fSpAtkBonus = 0;
            float fSpAtkMax = 0;
            foreach(CSVSoldier.Item soldierItem in pathSoldier)
            {
                if(soldierItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkBonus += soldierItem.fSpAtkBonus;
                }
            }
            foreach(CSVTechLevel.Item techItem in pathTech)
            {
                if(techItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkBonus += techItem.fSpAtkBonus;
                }
            }
            foreach(CSVSoldier.Item soldierItem in fullPathSoldier)
            {
                if(soldierItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkMax += soldierItem.fSpAtkBonus;
                }
            }
            foreach(CSVTechLevel.Item techItem in fullPathTech)
            {
                if(techItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkMax += techItem.fSpAtkBonus;
                }
            }
            m_kSpAtkDesc.text += string.Format(ConstString.BonusTextFormat, Convert.ToInt32(fSpAtkBonus * 100));
            ii2 = Convert.ToInt32((fSpAtkBonus / fSpAtkMax) * 5);
        }
        else if(m_eMilitype == EMiliType.MT_GongBing)
        {
            float fSpAtkBonus = 0;
            float fSpAtkMax = 0;
            foreach(CSVSoldier.Item soldierItem in pathSoldier)
            {
                if(soldierItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkBonus += soldierItem.fSpAtkBonus;
                }
            }
            foreach(CSVTechLevel.Item techItem in pathTech)
            {
                if(techItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkBonus += techItem.fSpAtkBonus;
                }
            }
            foreach(CSVSoldier.Item soldierItem in fullPathSoldier)
            {
                if(soldierItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkMax += soldierItem.fSpAtkBonus;
                }
            }
            foreach(CSVTechLevel.Item techItem in fullPathTech)
            {
                if(techItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkMax += techItem.fSpAtkBonus;
                }
            }
            m_kSpAtkDesc.text += string.Format(ConstString.BonusTextFormat, Convert.ToInt32(fSpAtkBonus * 100));
            ii2 = Convert.ToInt32((fSpAtkBonus / fSpAtkMax) * 5);
        }
        else if(m_eMilitype == EMiliType.MT_QiBing)
        {
            float fSpAtkBonus = 0;
            float fSpAtkMax = 0;
            foreach(CSVSoldier.Item soldierItem in pathSoldier)
            {
                if(soldierItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkBonus += soldierItem.fSpAtkBonus;
                }
            }
            foreach(CSVTechLevel.Item techItem in pathTech)
            {
                if(techItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkBonus += techItem.fSpAtkBonus;
                }
            }
            foreach(CSVSoldier.Item soldierItem in fullPathSoldier)
            {
                if(soldierItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkMax += soldierItem.fSpAtkBonus;
                }
            }
            foreach(CSVTechLevel.Item techItem in fullPathTech)
            {
                if(techItem.nSpAtkType == TechSystem.MiliSpAtkType[(int)m_eMilitype])
                {
                    fSpAtkMax += techItem.fSpAtkBonus;
                }
            }
            m_kSpAtkDesc.text += string.Format(ConstString.BonusTextFormat, Convert.ToInt32(fSpAtkBonus * 100));
            ii2 = Convert.ToInt32((fSpAtkBonus / fSpAtkMax) * 5);
        }
       
        // An exception here, such as an index past the five segments, is logged together with the
        // troop type, and the refresh then continues to the completion text.
        try
        {
            for(int i = 0; i < ii2; ++ i)
            {
                m_kSpAtkSpr[i].spriteName = "bar1";
            }
            for(int i = ii2; i < 5; ++ i)
            {
                m_kSpAtkSpr[i].spriteName = "bar2";
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError(e.Message);
            Debug.LogError("mili: " + m_eMilitype);
        }

        // 加成完成度
        float fFinish = (fWuliBonus + fZhiliBonus + fBingliBonus) / (fWuliBonusFull + fZhiliBonusFull + fBingliBonusFull);
        // Completion is the sum of the three current bonuses over the sum of the three limits,
        // rounded up as a percentage: 0.6 out of 1.2 shows 50.
        m_kFinishDesc.text = "[FFFFFF]" + ConstString.TechPercent + "[-]" + string.Format(ConstString.FinishDescFormat, Mathf.CeilToInt(fFinish * 100).ToString());

        // The American-region layout replaces the formatted labels written above with bare numbers
        // beside icons, and it moves and resizes the labels, bar roots and level. Every position
        // is absolute, so refreshing again produces the same layout.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            // 加成属性Icon
            foreach(GameObject kItem in m_kCahAttrIcons)
            {
                kItem.SetActive(true);
            }
            // 文字
            m_kWuliBonus.text = Mathf.CeilToInt(fWuliBonus * 100).ToString();
            m_kZhiliBonus.text =Mathf.CeilToInt(fZhiliBonus * 100).ToString();
            m_kBingliBonus.text = Mathf.CeilToInt(fBingliBonus * 100).ToString();
            m_kWuliBonus.color = Color.white;
            m_kZhiliBonus.color = Color.white;
            m_kBingliBonus.color = Color.white;
            m_kWuliBonus.transform.localPosition = new Vector3(-8, 84, -4);
            m_kZhiliBonus.transform.localPosition = new Vector3(-8, 47, -4);
            m_kBingliBonus.transform.localPosition = new Vector3(-8, 12, -4);
            m_kWuliBonus.transform.localScale = new Vector3(18, 18, 1);
            m_kZhiliBonus.transform.localScale = new Vector3(18, 18, 1);
            m_kBingliBonus.transform.localScale = new Vector3(18, 18, 1);
            // 加成进度条
            m_kWuliBonusProgressRoot.transform.localPosition = new Vector3(46,
                m_kWuliBonusProgressRoot.transform.localPosition.y, m_kWuliBonusProgressRoot.transform.localPosition.z);
            m_kZhiliBonusProgressRoot.transform.localPosition = new Vector3(46, 
                m_kZhiliBonusProgressRoot.transform.localPosition.y, m_kZhiliBonusProgressRoot.transform.localPosition.z);
            m_kBingliBonusProgressRoot.transform.localPosition = new Vector3(46,
                m_kBingliBonusProgressRoot.transform.localPosition.y, m_kBingliBonusProgressRoot.transform.localPosition.z);
            foreach(GameObject kItem in m_kCahUpgradeProgress)
            {
                kItem.transform.localPosition = new Vector3(-34,
                    kItem.transform.localPosition.y, kItem.transform.localPosition.z);
            }

            m_kLevel.transform.localPosition = new Vector3(-500, 226, -2);
        }
    }

    /// <summary>
    /// Destroy takes effect only after the current frame, so childCount stays stable during each
    /// loop. DetachChildren then unparents the dying cells at once, so the cells refreshUI adds in
    /// the same frame are the root's only children.
    /// </summary>
    private void ClearBonusCell()
    {
        for(int i = 0; i < m_kWuliBonusProgressRoot.transform.childCount; ++ i)
        {
            Transform t = m_kWuliBonusProgressRoot.transform.GetChild(i);
            Destroy(t.gameObject);
        }
        m_kWuliBonusProgressRoot.transform.DetachChildren();
        for(int i = 0; i < m_kZhiliBonusProgressRoot.transform.childCount; ++ i)
        {
            Transform t = m_kZhiliBonusProgressRoot.transform.GetChild(i);
            Destroy(t.gameObject);
        }
        m_kZhiliBonusProgressRoot.transform.DetachChildren();
        for(int i = 0; i < m_kBingliBonusProgressRoot.transform.childCount; ++ i)
        {
            Transform t = m_kBingliBonusProgressRoot.transform.GetChild(i);
            Destroy(t.gameObject);
        }
        m_kBingliBonusProgressRoot.transform.DetachChildren();
    }

    /// <summary>
    /// Button handlers pass this card's troop type to the owning panel.
    /// </summary>
    void OnSoldierUpg(GameObject kGo)
    {
        m_kRoot.OnEnterSoldierUpgrade(m_eMilitype);
    }

    void OnEnterTechDetail(GameObject kGo)
    {
        m_kRoot.OnEnterDetail(m_eMilitype);
    }

    /// <summary>
    /// Each of the three types opens its own help page; any other type does nothing.
    /// </summary>
    void OnHelp(GameObject go)
    {
        if(m_eMilitype == EMiliType.MT_QiangBing)
        {
            Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_TechiqueQiang);
        }
        else if(m_eMilitype == EMiliType.MT_GongBing)
        {
            Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_TechiqueGong);
        }
        else if(m_eMilitype == EMiliType.MT_QiBing)
        {
            Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_TechiqueQi);
        }
    }
}
