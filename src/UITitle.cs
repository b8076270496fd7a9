/*
 * Keeps a title bar in sync with player data. Each Update, unless paused, it rewrites the two
 * currency labels when the base-asset dirty flag changes, tracks the Zhanli value read from
 * reserved slot 0 of PlayerData, and counts the label and slider up toward any higher value. Once
 * the count-up has caught up and SYSInfoSystem reports a new level, it swaps the badge sprites and
 * runs a timed level-up effect coroutine. SetTitleType picks the icons and currencies shown in the
 * left and right slots. Awake widens the background on screens wider than 3:2, and Start applies
 * region tweaks, wires the buttons and loads the effect prefab.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 标题生成类
/// </summary>
public class UITitle : MonoBehaviour
{
    public UILabel m_kLabNumL;
    public UILabel m_kLabNumR;

    public UILabel m_kLabMaxZhanli;
    public UILabel m_lblTotalForce;
    public UISlider m_kExpBar;
    public GameObject m_kGetCardBtn;
    public GameObject m_kRetBtnR;
    public GameObject m_kRetBtnL;
    public GameObject m_kFXObj;
    private bool m_bFXShow = false;
    private float m_fClickTime;

    //for角色信息
    public UISprite m_kSprTitle;
    public UISprite m_kSprNum;
    public GameObject m_kBg;
    private int m_iZhanliMin = 0;
    private int m_iZhanliMax = 0;

    public GameObject m_kFXLevelUP;
    private GameObject m_kFXLevelUPPre;
    public UISprite m_kSprNewFXTitle;
    public UISprite m_kSprNewFXNum;

    public UISprite m_kSprOldFXTitle;
    public UISprite m_kSprOldFXNum;

    public UITexture m_kTexIconL;     //左边texicon
    public UITexture m_kTexIconR;     //右边texicon

    private bool m_bPauseUpdate = false;
    private int m_nTitleType = 0;   //标题类型，0公告，1玫瑰，2星梦，3幽城



    /// <summary>
    /// 设置标题类型
    /// </summary>
    /// <param name="nType"></param>
    public void SetTitleType(int nType)
    {
        m_nTitleType = nType;
        // Resetting to -1 makes the next updateAssetInfo see a mismatch with the PlayerData flag
        // and rewrite both labels for the new type's currencies.
        m_nAssetDirtyflag = -1;
        // Any value other than 1 to 3, including 0, takes the default branch, which loads the same
        // pair of icons that Awake loads.
        switch (m_nTitleType)
        {
            case 1:
                RenderUtility.LoadUITexture(m_kTexIconL, "Common/ResouceIcon/Small/icon_small_cardsoul_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexIconR, "Common/ResouceIcon/Small/icon_small_jade_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                break;
            case 2:
                RenderUtility.LoadUITexture(m_kTexIconL, "Common/ResouceIcon/Small/icon_small_cardsoul_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexIconR, "Common/ResouceIcon/Small/icon_small_blood_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                break;
            case 3:
                RenderUtility.LoadUITexture(m_kTexIconL, "Common/ResouceIcon/Small/icon_small_smritireel_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexIconR, "Common/ResouceIcon/Small/icon_small_diamond_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                break;
            default:
                RenderUtility.LoadUITexture(m_kTexIconL, "Common/ResouceIcon/Small/icon_small_cardsoul_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexIconR, "Common/ResouceIcon/Small/icon_small_diamond_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                break;
        }
    }

    public void SetTitleType(System.Enum eType)
    {
        // The enum is converted to its underlying integer, so its members must use the codes 1 to
        // 3 to get those layouts; other values fall to the default branch.
        SetTitleType(System.Convert.ToInt32(eType));
    }

    void Awake()
    {
        m_kGetCardBtn.SetActive(SYSInfoSystem.Instance().IsOpened(8));
        //初始化
        RenderUtility.LoadUITexture(m_kTexIconL, "Common/ResouceIcon/Small/icon_small_cardsoul_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        RenderUtility.LoadUITexture(m_kTexIconR, "Common/ResouceIcon/Small/icon_small_diamond_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        // A height/width ratio above 2/3 means the screen is no wider than 3:2 (4:3 gives 0.75),
        // so the layout stays as built.
        if (((float)Screen.height/(float)Screen.width) > 2.0f/3.0f)
        {
            return;
        }
        float fRatio = (float)Screen.width/(float)Screen.height;
        float fRatio1 = 1.5f;
        // For 16:9, fRatio is about 1.778, fScale about 1.185, the background becomes about 1137.8
        // wide, fOffset is about 177.8, and each return button moves about 88.9 outward.
        float fScale = fRatio /fRatio1;
        Vector3 vecScale = m_kBg.transform.localScale;
        m_kBg.transform.localScale = new Vector3(960 *fScale, vecScale.y, vecScale.z);
        float fOffset = 960 *fScale - 960;
        Vector3 vecPos1 = m_kRetBtnL.transform.localPosition;
        Vector3 vecPos2 = m_kRetBtnR.transform.localPosition;
        // The y and z values are fixed here rather than kept from the original position; only x
        // follows the offset.
        m_kRetBtnL.transform.localPosition = new Vector3(vecPos1.x - fOffset /2, -4.159203f, -0.1f);

        //分辨率变换，美国再次微调控件位置
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kRetBtnR.transform.localPosition = new Vector3(vecPos2.x + fOffset / 2, 0.8925629f, -1f);
        }
        else
        {
            m_kRetBtnR.transform.localPosition = new Vector3(vecPos2.x + fOffset / 2, 0.8925629f, -0.1f);
        }
    }
    void Start()
    {
        //美国调整控件位置
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            // Under CAH_America, Start nudges the icons, bar and labels by fixed amounts. It also
            // gives all four labels one shared colour and an 18-unit scale.
            m_kTexIconL.transform.localScale = new Vector3(45, 45, 1);
            m_kTexIconR.transform.localScale = new Vector3(45, 45, 1);
            m_kGetCardBtn.transform.localPosition = m_kGetCardBtn.transform.localPosition + new Vector3(12f, 0, 0);
            m_kExpBar.transform.localPosition = m_kExpBar.transform.localPosition + new Vector3(10f, 0, 0);
            UIFilledSprite expBar = m_kExpBar.GetComponentInChildren<UIFilledSprite>();
            if (expBar != null)
            {
                expBar.transform.localPosition = expBar.transform.localPosition + new Vector3(1f, -1f, 0);
                expBar.transform.localScale = expBar.transform.localScale + new Vector3(4, 3, 0);
            }
            m_kLabMaxZhanli.transform.localPosition = m_kLabMaxZhanli.transform.localPosition + new Vector3(4f, 0, 0);
            m_lblTotalForce.transform.localPosition = m_lblTotalForce.transform.localPosition + new Vector3(4f, 0, 0);
            m_kTexIconR.transform.localPosition = m_kTexIconR.transform.localPosition + new Vector3(2f, 0, 0);
            m_kLabNumR.transform.localPosition = m_kLabNumR.transform.localPosition + new Vector3(2f, 0, 0);

            m_kLabNumL.color = new Color(234 / 255.0f, 222 / 255.0f, 190 / 255.0f);
            m_kLabNumR.color = new Color(234 / 255.0f, 222 / 255.0f, 190 / 255.0f);
            m_kLabMaxZhanli.color = new Color(234 / 255.0f, 222 / 255.0f, 190 / 255.0f);
            m_lblTotalForce.color = new Color(234 / 255.0f, 222 / 255.0f, 190 / 255.0f);

            m_kLabNumL.transform.localScale = new Vector3(18f, 18f, 1);
            m_kLabNumR.transform.localScale = new Vector3(18f, 18f, 1);
            m_kLabMaxZhanli.transform.localScale = new Vector3(18f, 18f, 1);
            m_lblTotalForce.transform.localScale = new Vector3(18f, 18f, 1);
        }



        // Start runs once per component, so each handler is added once. For OnReturn and
        // OnReturnL, the overload whose signature matches the listener's delegate is the one
        // bound.
        UIEventListener.Get(m_kGetCardBtn).onClick += OnGetCard;
        UIEventListener.Get(m_kRetBtnR).onClick += OnReturn;
        UIEventListener.Get(m_kRetBtnL).onClick += OnReturnL;

        // Unity calls OnEnable before Start, so InitTile's values are overwritten here. The -1
        // makes the first updateZhanliInfo take a fresh snapshot without animating.
        m_iCurShowZhanli = -1;
        m_iTargetShowZhanli = -1;

        m_kFXObj.SetActive(false);
        //前引用升级特效资源
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            // The chosen effect prefab is held by this component and destroyed in OnDestroy
            // together with m_kFXLevelUP.
            m_kFXLevelUPPre = ResourceMgr.LoadUIResources("UI/Fx_FightingForce_Up");
        }
        else
        {
            m_kFXLevelUPPre = ResourceMgr.LoadUIResources("UI/Star_FX_ouline_Prefab");
        }
        m_kFXLevelUP.SetActive(false);
        m_kFXLevelUPPre.SetActive(false);

        // Using the already-known new level as the baseline means no level-up effect plays for the
        // level the player has on startup.
        m_iZhanliLevel = SYSInfoSystem.Instance().m_iNewZhanliLevel;
        //刷新角色信息
        m_kSprTitle.spriteName = GetTileSprText(SYSInfoSystem.Instance().m_iNewZhanliLevel);
        m_kSprNum.spriteName = GetTileLevelSprText(SYSInfoSystem.Instance().m_iNewZhanliLevel);

        //判断是否请求角色信息
        if (SYSInfoSystem.Instance().bFistTimeGetCharInfo == false)
        {
            Singleton<ConfigSystem>.Instance().UpdateLocalCharInfo();
            SYSInfoSystem.Instance().bFistTimeGetCharInfo = true;
        }
    }

    void OnEnable()
    {
        // Each time the bar is shown, the Zhanli value and level are taken as they are, so changes
        // made while hidden appear at once without a count-up or level effect.
        InitTile();
    }

    /// <summary>
    /// 刷新抽卡按钮状态
    /// </summary>
    /// <param name="bActive"></param>
    public void SetGetCardActive(bool bActive)
    {
        m_kGetCardBtn.SetActive(bActive);
    }

    void OnDestroy()
    {
        m_kSprOldFXTitle = null;
        m_kSprOldFXNum = null;
        m_kSprNewFXTitle = null;
        m_kSprNewFXNum = null;
        GameObject.Destroy(m_kFXLevelUP);
        GameObject.Destroy(m_kFXLevelUPPre);
    }

    void Update()
    {
        // Pausing freezes labels, count-up and level checks; a level-up coroutine already running
        // still finishes on its own timer.
        if (m_bPauseUpdate)
            return;

        // Order matters: updateZhanliInfo sets the target and band that updateFX then animates
        // toward in the same frame.
        updateAssetInfo();

        updateZhanliInfo();

        updateFX();

    }

    void InitTile()
    {
        m_iZhanliLevel = SYSInfoSystem.Instance().m_iNewZhanliLevel;
        //战力
        int iZhanliT = PlayerData.Instance().GetReservedInt32Value(0);
        m_iCurShowZhanli = iZhanliT;
        m_iTargetShowZhanli = iZhanliT;

        m_lblTotalForce.text = iZhanliT.ToString();
        m_iZhanliMin = 0;
        m_iZhanliMax = 0;
        // GetNextLevelZhanli fills the band bounds through ref. The slider shows the position
        // inside that band: min 1000, max 2000 and value 1500 give 0.5.
        SYSInfoSystem.Instance().GetNextLevelZhanli(m_iCurShowZhanli, ref m_iZhanliMin, ref m_iZhanliMax);
        // A zero-width band leaves the slider as it was and avoids dividing by zero.
        if (m_iZhanliMax - m_iZhanliMin > 0)
        {
            m_kExpBar.sliderValue = (float)(m_iCurShowZhanli - m_iZhanliMin) / (float)(m_iZhanliMax - m_iZhanliMin);
        }


        //刷新角色信息
        int iCurLevel = SYSInfoSystem.Instance().GetZhanliLevel();
        // A level of zero or below hides both badge sprites, but their names are still assigned
        // below.
        if (iCurLevel <= 0)
        {
            m_kSprTitle.gameObject.SetActive(false);
            m_kSprNum.gameObject.SetActive(false);
        }
        m_kSprTitle.spriteName = GetTileSprText(iCurLevel);
        m_kSprNum.spriteName = GetTileLevelSprText(iCurLevel);




    }

    /// <summary>
    /// 货币更新
    /// </summary>
    private int m_nAssetDirtyflag = -1;
    void updateAssetInfo()
    {
        if (m_nAssetDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets))
        {
            // Under CAH_America the card-soul count goes through FormatMoneyRecursion; elsewhere
            // it is printed as a plain integer. Type 3 shows the smriti reel count on the left
            // without that formatting.
            switch (m_nTitleType)
            {
                case 0:
                    m_kLabNumL.text = (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) ?
                        SYSInfoSystem.Instance().FormatMoneyRecursion(SYSInfoSystem.Instance().GetCardSoul()) : SYSInfoSystem.Instance().GetCardSoul().ToString();
                    m_kLabNumR.text = SYSInfoSystem.Instance().GetMoney().ToString();
                    break;
                case 1:
                    m_kLabNumL.text = (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) ?
                        SYSInfoSystem.Instance().FormatMoneyRecursion(SYSInfoSystem.Instance().GetCardSoul()) : SYSInfoSystem.Instance().GetCardSoul().ToString();
                    m_kLabNumR.text = SYSInfoSystem.Instance().GetJade().ToString();
                    break;
                case 2:
                    m_kLabNumL.text = (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) ?
                        SYSInfoSystem.Instance().FormatMoneyRecursion(SYSInfoSystem.Instance().GetCardSoul()) : SYSInfoSystem.Instance().GetCardSoul().ToString();
                    m_kLabNumR.text = SYSInfoSystem.Instance().GetBlood().ToString();
                    break;
                case 3:
                    m_kLabNumL.text = SYSInfoSystem.Instance().GetSmritiReel().ToString();
                    m_kLabNumR.text = SYSInfoSystem.Instance().GetMoney().ToString();
                    break;
                default:
                    m_kLabNumL.text = (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) ? 
                        SYSInfoSystem.Instance().FormatMoneyRecursion(SYSInfoSystem.Instance().GetCardSoul()) : SYSInfoSystem.Instance().GetCardSoul().ToString();
                    m_kLabNumR.text = SYSInfoSystem.Instance().GetMoney().ToString();
                    break;
            }


            // The flag is read again after the labels are written and becomes the new cached
            // value.
            m_nAssetDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets);
        }
    }

    /// <summary>
    /// 战力
    /// </summary>
    private int m_iCurShowZhanli = -1;
    /// <summary>
    /// The value the count-up in updateFX runs toward.
    /// </summary>
    private int m_iTargetShowZhanli = -1;
    /// <summary>
    /// The value shown on the current frame of the count-up.
    /// </summary>
    private int m_iTmpShowZhanli = -1;
    /// <summary>
    /// Seconds the count-up takes to go from the shown value to the target.
    /// </summary>
    private float m_fShowTime = 2.0f;
    private int m_iZhanliLevel = -1;
    private float m_fVERDANABOffset = -3f;
    /// <summary>
    /// The last raw Zhanli seen, used to spot a change between frames.
    /// </summary>
    private int m_iMaxZhanli = -1;

    void updateZhanliInfo()
    {
        int iZhanli = PlayerData.Instance().GetReservedInt32Value(0);
        // First run after Start: show the current value directly, with no count-up.
        if (m_iCurShowZhanli < 0)
        {
            m_iCurShowZhanli = iZhanli;
            m_iTargetShowZhanli = iZhanli;
            m_lblTotalForce.text = iZhanli.ToString();
            m_iZhanliMin = 0;
            m_iZhanliMax = 0;
            SYSInfoSystem.Instance().GetNextLevelZhanli(m_iCurShowZhanli, ref m_iZhanliMin, ref m_iZhanliMax);
            if (m_iZhanliMax - m_iZhanliMin > 0)
            {
                m_kExpBar.sliderValue = (float)(m_iCurShowZhanli - m_iZhanliMin) / (float)(m_iZhanliMax - m_iZhanliMin);
            }


            //刷新角色信息
            int iCurLevel = SYSInfoSystem.Instance().GetZhanliLevel();
            if (iCurLevel <= 0)
            {
                m_kSprTitle.gameObject.SetActive(false);
                m_kSprNum.gameObject.SetActive(false);
            }
            m_kSprTitle.spriteName = GetTileSprText(iCurLevel);
            m_kSprNum.spriteName = GetTileLevelSprText(iCurLevel);
        }


        if (m_iMaxZhanli != iZhanli)
        {
            m_iMaxZhanli = iZhanli;
            // A value at or below the shown one is recorded but does not change the label. The
            // return also skips the level check for that frame.
            if (iZhanli <= m_iCurShowZhanli)
            {
                return;
            }
            m_iZhanliMin = 0;
            m_iZhanliMax = 0;
            // The band is recomputed for the new target, so the slider during the count-up is
            // measured against the band the target falls in.
            SYSInfoSystem.Instance().GetNextLevelZhanli(iZhanli, ref m_iZhanliMin, ref m_iZhanliMax);
            m_iTargetShowZhanli = iZhanli;
        }

        //先改变等级
        if (m_iCurShowZhanli >= m_iTargetShowZhanli && m_iZhanliLevel != SYSInfoSystem.Instance().m_iNewZhanliLevel)
        {
            m_kSprTitle.spriteName = GetTileSprText(SYSInfoSystem.Instance().m_iUnsureZhanliLevel);
            m_kSprNum.spriteName = GetTileLevelSprText(SYSInfoSystem.Instance().m_iUnsureZhanliLevel);

            m_kSprNewFXTitle.spriteName = GetTileSprText(SYSInfoSystem.Instance().m_iNewZhanliLevel);
            m_kSprNewFXNum.spriteName = GetTileLevelSprText(SYSInfoSystem.Instance().m_iNewZhanliLevel);
            m_kSprOldFXTitle.spriteName = GetTileSprText(m_iZhanliLevel);
            m_kSprOldFXNum.spriteName = GetTileLevelSprText(m_iZhanliLevel);
            bool bActive = true;
            // With no previous level (zero or below), the old-level effect sprites are hidden.
            if (m_iZhanliLevel <= 0)
            {
                bActive = false;
            }
            m_kSprOldFXTitle.gameObject.SetActive(bActive);
            m_kSprOldFXNum.gameObject.SetActive(bActive);
            // The baseline is moved before the coroutine starts, so this branch runs once per
            // level change.
            m_iZhanliLevel = SYSInfoSystem.Instance().m_iNewZhanliLevel;

            StartCoroutine(PlayFX());

            // Invoke looks the method up by its name string, so renaming it requires changing this
            // string too.
            Invoke("UpdateCharInfo", 10f);    
        }
    }

    void OnGetCard(GameObject kGo)
    {
        Singleton<SYSShopSystem>.Instance().ShowStore();
    }

    void OnReturn()
    {
        OnReturn(null);
    }

    void OnReturn(GameObject kGo)
    {
        //广播消息，BackPack执行返回操作
        SendMessageUpwards("OnTitleReturn", SendMessageOptions.DontRequireReceiver);
    }

    void OnReturnL()
    {
        OnReturnL(null);
    }

    void OnReturnL(GameObject kGo)
    {
        //广播消息，BackPack执行返回操作
        SendMessageUpwards("OnTitleReturnL", SendMessageOptions.DontRequireReceiver);
    }

    public void SetRetL(bool bActive)
    {
        m_kRetBtnL.SetActive(bActive);
    }

    void updateFX()
    {
        // The count-up only runs while the shown value is below the target.
        if (m_iCurShowZhanli >= m_iTargetShowZhanli)
            return;
        // The first frame starts the effect and records the starting value; the label is not
        // changed until the next frame.
        if (m_bFXShow == false)
        {
            m_fClickTime = 0;
            m_bFXShow = true;
            m_kFXObj.SetActive(true);
            ResourceMgr.ReplayAnimation(m_kFXObj);
            m_iTmpShowZhanli = m_iCurShowZhanli;
            return;
        }

        m_fClickTime += Time.deltaTime;
        // Linear interpolation from the fixed start value: start 1000, target 3000, 0.5 s into 2.0
        // s gives 1000 + 2000 × 0.25 = 1500.
        m_iTmpShowZhanli = m_iCurShowZhanli + (int)((m_iTargetShowZhanli - m_iCurShowZhanli) * (m_fClickTime / m_fShowTime));
        m_lblTotalForce.text = m_iTmpShowZhanli.ToString();
        // The count-up ends only when the value passes the target, not when it reaches it. The
        // label then snaps to the exact target and the effect is hidden.
        if (m_iTmpShowZhanli > m_iTargetShowZhanli)
        {
            m_lblTotalForce.text = m_iTargetShowZhanli.ToString();
            m_iCurShowZhanli = m_iTargetShowZhanli;
            m_kFXObj.SetActive(false);
            m_bFXShow = false;
            return;
        }

        if (m_iTmpShowZhanli <= m_iZhanliMin && m_iZhanliMin > 0)
        {
            m_kExpBar.sliderValue = (float)m_iTmpShowZhanli / (float)m_iZhanliMin;
        }

        if (m_iTmpShowZhanli > m_iZhanliMin && (m_iZhanliMax - m_iZhanliMin) > 0)
        {
            m_kExpBar.sliderValue = (float)(m_iTmpShowZhanli - m_iZhanliMin) / (float)(m_iZhanliMax - m_iZhanliMin);
        }
    }

    string GetTileSprText(int iLevel)
    {
        string strSprName = string.Empty;
        // Both sprite names come from the CSVZhanliLevel table, keyed by level.
        CSVZhanliLevel.Instance().GetTitleText(iLevel, out strSprName);
        return strSprName;
    }

    string GetTileLevelSprText(int iLevel)
    {
        string strSprName = string.Empty;
        CSVZhanliLevel.Instance().GetTitleNumber(iLevel, out strSprName);
        return strSprName;
    }

    private bool m_bLevelFXPlaying = false;

    /// <summary>
    /// Deactivating the object stops the coroutine before it reaches EndFX. Calling EndFX here
    /// hides the effect and shows the badge again.
    /// </summary>
    void OnDisable()
    {
        if (m_bLevelFXPlaying)
        {
            EndFX();
        }
    }

    IEnumerator PlayFX()
    {
        m_bLevelFXPlaying = true;
        m_kFXLevelUP.SetActive(true);
        m_kFXLevelUPPre.SetActive(true);
        m_kSprTitle.gameObject.SetActive(false);
        m_kSprNum.gameObject.SetActive(false);
        ResourceMgr.ReplayAnimation(m_kFXLevelUPPre);
        // The effect runs for 3.8 seconds of scaled game time before EndFX restores the badge.
        yield return new WaitForSeconds(3.8f);
        EndFX();
    }

    /// <summary>Hides the level-up effect and shows the badge sprites again.</summary>
    void EndFX()
    {
        m_bLevelFXPlaying = false;
        m_kFXLevelUP.SetActive(false);
        m_kFXLevelUPPre.SetActive(false);
        m_kSprTitle.gameObject.SetActive(true);
        m_kSprNum.gameObject.SetActive(true);
    }

    public void Pause(bool pause)
    {
        // Only Update checks this flag, and button handlers keep working while paused.
        m_bPauseUpdate = pause;
    }
}
