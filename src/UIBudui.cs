/*
 * Drives a troop-formation screen with five commander slots in each plan. Commanders show in a
 * swipeable card strip and in portrait buttons, and detail, retinue and weapon panels show the
 * selected commander. Init builds the widgets and opens the plan in use. Update polls dirty
 * counters from PlayerData and SYSBuduiSystem to rebuild through RrefreshUI and RrefreshTroop, and
 * maps the SpringPanel's resting x to a slot so ChangeGuid can pick the selected card. m_nCurPlan
 * is the plan being viewed and m_nUsingPlan the one in effect; retinue, weapon and commander edits
 * are refused while they differ. Changes go out through selection UIs whose callbacks call
 * SYSBuduiSystem or SYSMagicWeapon, and the screen sees the results only through the polling.
 */
using UnityEngine ;
using System .Collections ;
using System .Collections .Generic ;
using System .Text ;
using sanguoprotocol ;

public class UIBudui : MonoBehaviour
{

    /// <summary>
    /// Shown by ChangeGuid when the selected guid is nonzero and hidden when it is zero.
    /// </summary>
    public GameObject m_kObj;
    public GameObject m_kBtnOperation;
    public GameObject m_kBtnDetail;
    public GameObject m_kBtnSuiCong;
    public GameObject m_kBtnWeapon;
    public UITexture m_kTexDetailBg;
    public UITexture m_kTexSuiCongBg;
    public UITexture m_kTexWeaponBg;
    public UILabel m_kLabBtnDetail;
    public UILabel m_kLabBtnSuiCong;
    public UILabel m_kLabBtnWeapon;
    public GameObject m_kBtnChangeWeapon;
    public GameObject m_kBtnDefaultWeaponObj;
    public GameObject m_kBtnWeaponManager;

    public GameObject m_kAnchor;
    public GameObject m_kGrid;
    public SpringPanel m_kSpring;

    public GameObject m_kDefaultUI;

    public UIBuduiSuicong m_kPanelSuiCong;
    public UICardDetail m_kPanelDetail;

    public UIWeaponSelectDetail m_kPanelWeaponDetail;
    public GameObject m_kPanelWeapon;



    /// <summary>
    /// Card widgets for the strip, created in Init: one per unlocked slot (m_nWarriorCountLimit),
    /// parented under m_kGrid and indexed by troop slot.
    /// </summary>
    private List < UIPlayerCard > m_kPlayerCardUIList = new List < UIPlayerCard > ();
    /// <summary>
    /// Holds exactly Max_Budui_Count portraits, one under each warrior select button, at the same
    /// index as the troop slot. The selected one is scaled to 0.85 and the rest to 0.75.
    /// </summary>
    private List < UIPortraitByGuid > m_kCardPortraitList = new List < UIPortraitByGuid > ();

    /// <summary>
    /// Placeholder per slot, made active when an unlocked slot holds no card and inactive
    /// otherwise.
    /// </summary>
    public List < GameObject > m_kDefaultTexList = new List < GameObject > ();

    /// <summary>
    /// Slot buttons. The position of the clicked button in this list becomes the troop index in
    /// ShowCardSelectUI.
    /// </summary>
    public List < GameObject > m_kBtnWarriorSelectList = new List < GameObject > ();
    public List < UISprite > m_kWarriorSpriteList = new List < UISprite > ();

    public GameObject m_kBtnApplyTroop;  

    /// <summary>
    /// Number of portraits Init creates; the loops over the troops array use the same count written
    /// as a literal 5.
    /// </summary>
    private const int Max_Budui_Count = 5;
    /// <summary>
    /// Plan switch buttons. The list position is the plan number, and OnChangeTroop does nothing
    /// unless at least three are present.
    /// </summary>
    public List < GameObject > m_kChangeTroopList = new List<GameObject >();

    /// <summary>
    /// Background textures of the plan buttons, matched to m_kChangeTroopList by index in
    /// RefreshBtnState.
    /// </summary>
    public List < UITexture > m_kBtnPlanBgList = new List < UITexture > ();

    /// <summary>
    /// Guid of the selected commander card; 0 means an empty slot or no selection.
    /// </summary>
    private int m_nGuid = 0;
    /// <summary>
    /// Commander guid per slot of the viewed plan. RrefreshTroop fills it with either zero entries
    /// (no troop data) or exactly five, zeros included, so index i always matches slot i.
    /// </summary>
    private List<int> m_nGuidList = new List<int>();
    /// <summary>
    /// Last troops dirty counter seen. Field initialisers run when the component is created, so
    /// this reads PlayerData before Start.
    /// </summary>
    private int m_nCardDirtyflag  = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
    /// <summary>
    /// Last magic weapon dirty counter seen; a change triggers a full rebuild in Update.
    /// </summary>
    private int m_nDecFlag        = PlayerData.Instance().GetDataDirtyFlag (DataTypeIndex.DTI_MagicWeapon);
    /// <summary>
    /// Number of unlocked slots, read once in Init from PlayerData.GetIndexLimitValue(0); slots at
    /// or past it are drawn as locked.
    /// </summary>
    private int m_nWarriorCountLimit = 0;
    /// <summary>
    /// Slot picked in ShowCardSelectUI and read later by OnCardSelectUIOK, so the two calls share
    /// it across the select dialog's lifetime.
    /// </summary>
    private int m_nIndex = 0;
    /// <summary>
    /// Last plan dirty counter seen from SYSBuduiSystem.
    /// </summary>
    private int m_nPlanDrity = Singleton < SYSBuduiSystem >.Instance().GetDirty();
    /// <summary>
    /// Plan being viewed. It stays -1 until Init and changes only in Init and OnChangeTroop.
    /// </summary>
    private int m_nCurPlan = -1;
    /// <summary>
    /// Plan in effect. Init takes it from SYSBuduiSystem, and Update sets it to m_nCurPlan whenever
    /// the plan dirty counter changes.
    /// </summary>
    private int m_nUsingPlan = -1;
	/// <summary>
	/// Set by Init. OnApplyTroop opens skill config when it is 0 and closes the screen otherwise.
	/// </summary>
	private int m_nEnterFlag = 0;
    /// <summary>
    /// Subtracted from a plan button's local position to place the in-use icon; for example, a
    /// button at (100,0,0) puts the icon at (85,0,-5).
    /// </summary>
    private Vector3 vIconOffset = new Vector3 (15f , 0f ,5f );
    public GameObject m_kIconUsingPlan;

    public UILabel m_kLabBtnApply;
    public UILabel m_kLabBtnOperation;

    public UILabel m_kLabApply;
    //cs紫色背景框
    public UISprite [] m_kSprBorder = new UISprite [4];

    public GameObject m_kGuide_Drag;

    /// <summary>
    /// Armed by GuideBuduiSwitchCard step 3 and cleared once the strip rests on slot 1.
    /// </summary>
    private bool m_bGuideDragFinished = false;

    // Use this for initialization
    void Start ()
    {
        // The drag hint starts hidden; only the guide step makes it visible.
        m_kGuide_Drag.SetActive (false);
        // For the American-region language, the four border sprites are hidden and the five button
        // labels get fixed colours.
        if (Singleton < SdkInterface >.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            for (int i = 0 ; i < 4 ; i++)
            {
                m_kSprBorder [i].gameObject.SetActive (false);
            }
            m_kLabBtnOperation.color = new Color ( 0.13725491f  , 0.03529412f , 0f );
            m_kLabBtnApply.color = new Color ( 0.13725491f  , 0.03529412f , 0f );
            m_kLabBtnWeapon.color = new Color ( 0.91764706f  , 0.87058824f , 0.74509805f );
            m_kLabBtnSuiCong.color = new Color ( 0.91764706f  , 0.87058824f  ,0.74509805f );
            m_kLabBtnDetail.color = new Color ( 0.91764706f  , 0.87058824f  ,0.74509805f );
        }
        // All five tab and action buttons share OnButtonClick, which branches on the sender
        // object.
        UIEventListener . Get (m_kBtnDetail ).onClick += OnButtonClick ;
        UIEventListener . Get (m_kBtnSuiCong ).onClick += OnButtonClick ;
        
        UIEventListener . Get (m_kBtnWeapon ).onClick += OnButtonClick ; 
        UIEventListener . Get (m_kBtnOperation ).onClick += OnButtonClick ;
        UIEventListener . Get (m_kBtnWeaponManager ).onClick += OnButtonClick ;

        for (int i = 0 ; i < m_kBtnWarriorSelectList . Count ; i ++ )
        {
            // Every slot button opens the card picker; the clicked object tells which slot it is.
            UIEventListener . Get (m_kBtnWarriorSelectList [ i ] ).onClick += ShowCardSelectUI ;
        }

        // The change-weapon button and the empty-weapon placeholder both open the same weapon
        // picker.
        UIEventListener . Get (m_kBtnChangeWeapon ).onClick += OnChangeWeapon ;
        
        UIEventListener . Get (m_kBtnDefaultWeaponObj ).onClick += OnChangeWeapon ;

        UIEventListener . Get (m_kBtnApplyTroop ).onClick += OnApplyTroop ;

        for (int i= 0 ; i < m_kChangeTroopList.Count ; i ++)
        {
            UIEventListener . Get (m_kChangeTroopList [ i ] ).onClick += OnChangeTroop ;
        }

       
        // Weapon and operation buttons are hidden unless SYSInfoSystem reports feature ids 21 and
        // 6 open.
        InitBtnState ();
    }

    void InitBtnState()
    {
        m_kBtnWeapon.SetActive(SYSInfoSystem.Instance().IsOpened(21));
        m_kBtnOperation.SetActive(SYSInfoSystem.Instance().IsOpened(6));
    }

    void OnEnable()
    {
        
        // Reloads the detail panel for the current selection each time the object becomes active.
        // Before Init has run, m_nGuid is still 0.
        m_kPanelDetail.SetCardData(Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid), m_nGuid, null);
        
    }

    public void OnChangeWeapon(GameObject kGo )
    {

        OnSelectWeapon();
    }

    void Update()
    {
        // The counters are compared for inequality, not order, so any change (a wrap-around too)
        // triggers a rebuild.
        int nDirty = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
        if (m_nCardDirtyflag != nDirty)
        {
            m_nCardDirtyflag = nDirty;
            RrefreshUI();
        }
        int nDecDirty = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_MagicWeapon);

        if (m_nDecFlag != nDecDirty)
        {
            m_nDecFlag = nDecDirty;
            RrefreshUI();
        }
         // A change in the plan counter is taken to mean the viewed plan is now in use, so
         // m_nUsingPlan takes m_nCurPlan before the UI and button states are redrawn.
         int nPlan = Singleton < SYSBuduiSystem >.Instance().GetDirty();
         if ( m_nPlanDrity !=  nPlan )
         {
                m_nUsingPlan = m_nCurPlan;
                m_nPlanDrity = nPlan ;
 
                RrefreshUI();
                RefreshBtnState();
         }

        // Slot stops are 305 units apart: target x 0, -305, -610, -915 and -1220 are slots 0 to 4.
        // The cast truncates toward zero, so -305.9 still counts as slot 1, while any other value
        // selects nothing. ChangeGuid runs every frame at a stop but returns at once when the guid
        // is unchanged.
        if ((int)m_kSpring.target.x == 0)
        {
            // m_nGuidList is either empty or holds five guids, so returning on empty is enough
            // before indexing.
            if(m_nGuidList.Count<1)
            {
                return ;
            }
            ChangeGuid (m_nGuidList [ 0 ]);
        }
        else if((int)m_kSpring.target.x == -305)
        {
            if(m_nGuidList.Count<1)
            {
                return ;
            }
            ChangeGuid (m_nGuidList [ 1 ]);
            
            // Reaching slot 1 while the drag guide is armed ends the guide.
            if (m_bGuideDragFinished)
            {
                FinishGuideDrag();
            }
        }
        else if((int)m_kSpring.target.x == -610)
        {
            if(m_nGuidList.Count<1)
            {
                return ;
            }
            ChangeGuid (m_nGuidList [ 2 ]);
        }
        else if((int)m_kSpring.target.x == -915)
        {
            if(m_nGuidList.Count<1)
            {
                return ;
            }
            ChangeGuid (m_nGuidList [ 3 ]);
        }
        else if((int)m_kSpring.target.x == -1220)
        {
            if(m_nGuidList.Count<1)
            {
                return ;
            }
            ChangeGuid (m_nGuidList [ 4 ]);
        }
    }
    /// <summary>
    /// / 改变武将位置
    /// </summary>
    /// <param name="nGuid"></param>
    private void ChangeGuid(int nGuid)
    {
        // Same guid: nothing to do. This keeps the per-frame calls from Update from reloading
        // panels.
        if (m_nGuid == nGuid)
        {
            return;
        }
        else
        {
            m_nGuid = nGuid;

            // Zero guid means the slot is empty, so only m_kObj is hidden and the panels keep
            // their previous contents.
            if (m_nGuid != 0)
            {
                m_kPanelSuiCong.SetGuid(m_nGuid);
                m_kPanelDetail.SetCardData(Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid), m_nGuid, null);

                // When no troop is found for the guid, the weapon panel and placeholder are left
                // as they were.
                sanguoprotocol.SCDataTroops.OneTroop kOneTroop = SYSBuduiSystem.GetOneTroop(m_nGuid);
                
                if (kOneTroop != null)
                {
                    
                    // A troop with no weapon shows the default weapon button instead of the detail
                    // panel.
                    MagicWeapon kWeapon = Singleton <SYSMagicWeapon >.Instance ().GetMagicWeapon ( kOneTroop .magicweaponguid );

                    if (kWeapon != null )
                    { 
                        m_kPanelWeaponDetail.SetData(kWeapon , false);
                        m_kPanelWeaponDetail.gameObject.SetActive (true);
                        m_kBtnDefaultWeaponObj.gameObject.SetActive (false );
                    }
                    else
                    {
                        m_kPanelWeaponDetail.gameObject.SetActive (false);
                        m_kBtnDefaultWeaponObj.gameObject.SetActive (true );
                    }
                }

                m_kObj.gameObject.SetActive(true );
            }
            else
            {
                m_kObj . gameObject.SetActive(false );
            }

            // The portrait scaling below needs both lists filled, which happens only after
            // RrefreshTroop has seen troop data.
            if(m_nGuidList == null || m_nGuidList.Count < 1 ||
               m_kCardPortraitList == null || m_kCardPortraitList.Count < 1)
            {
                return ;		
            }
            
            // Portraits and guid list both hold five entries here, so index i is the same slot in
            // each; the selected slot grows to 0.85.
            for(int i = 0; i < m_kCardPortraitList.Count; ++i)
            {			
                if (m_nGuid == m_nGuidList[i])
                {
                    m_kCardPortraitList[i].gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);		
                }
                else
                {
                    m_kCardPortraitList[i].gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);		
                }
            }
        }
    }

	/// <summary>
	/// 按钮点击响应
	/// </summary>
	/// <param name="kGo"></param>
	public void OnButtonClick(GameObject kGo)
	{
        // Every button handled here needs a selected commander, so an empty selection shows a
        // notice and stops.
        if (m_nGuid == SYSCardSystem.INVALID_GUID)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_BUDUI_NotSelect);
            return;
        }

        // The detail tab can be opened in any plan. The active tab gets the Button02 texture and
        // the other two get Button03.
        if (kGo == m_kBtnDetail)
        {
            m_kPanelDetail.gameObject.SetActive(true);
            m_kPanelSuiCong.gameObject.SetActive(false);
            m_kPanelWeapon.gameObject.SetActive(false);

            RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

        }
        else if (kGo == m_kBtnSuiCong)
        {
            // Retinue edits apply only to the plan in use, so viewing another plan shows a notice.
            if (m_nCurPlan != m_nUsingPlan)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Budui_NotUsingPlan);
                return;
            }
            m_kPanelSuiCong.gameObject.SetActive(true);
            m_kPanelDetail.gameObject.SetActive(false);
            m_kPanelWeapon . gameObject .SetActive (false );

            RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        }
        else if( kGo == m_kBtnWeapon )
        {
            // Weapons are likewise locked unless the viewed plan is the one in use.
            if (m_nCurPlan != m_nUsingPlan)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Budui_NotUsingPlan);
                return;
            }
            m_kPanelWeapon.gameObject .SetActive (true );
            m_kPanelDetail.gameObject.SetActive(false );
            m_kPanelSuiCong.gameObject.SetActive(false );

            RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        }
        else if (kGo == m_kBtnOperation)
		{
            // Opens the full-screen card operation UI for the selected card; if ShowUI returns
            // null, nothing more happens.
            GameObject kUI    = Singleton <UIManager >.Instance ().ShowUI (FULLSCREENUI.UI_Card_Operation);
           
            if( kUI ==null )
            {
                return  ;
            }
       
            kUI .GetComponent < UICardOperation>().SetData (m_nGuid ); 
            
            
        }
        else if (kGo == m_kBtnWeaponManager)
        {
          
            // Opens the weapon operation screen only when the selected commander's troop carries a
            // weapon that SYSMagicWeapon can resolve; a troop with no weapon shows a notice
            // instead.
            sanguoprotocol.SCDataTroops.OneTroop kOneTroop = SYSBuduiSystem.GetOneTroop(m_nGuid);
            
            if (kOneTroop != null)
            {
                MagicWeapon kWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(kOneTroop.magicweaponguid);
                if (kWeapon != null)
                {
                    GameObject kGame = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Weapon_Operation);

                    UIWeaponOperation kSelectWeapon = kGame.GetComponent<UIWeaponOperation>();
                    kSelectWeapon.SetWeapon ( kWeapon );
                }
                else
                { 
                     SYSInfoSystem.Instance().AddUIMessageNotice(ConstString .UI_Budui_NoWeapon );             
                }
            }
        }
	}

    public void OnSelectWeapon()
    {

        // Builds the weapon picker list for the selected card. Nothing opens if the card or its
        // CSV row is missing.
        Card kCard = Singleton <SYSCardSystem >.Instance ().FindOneCard ( m_nGuid ) ;

        if ( kCard == null )
        {
            return ;
        }

        CSVCard.Item kCSVCard = CSVCard.Instance().GetItem(kCard.GetCsvId() );

        if( kCSVCard == null )
        {
            return  ;
        }

        MagicWeaponFilterController kController = new MagicWeaponFilterController();
        
        // Type filter built from the card's allowed weapon types, added with the flag true.
        MagicWeaponTypeFilter kTypeFilter = new MagicWeaponTypeFilter(kCSVCard.arrWeaponType);
       
        kController.AddFilter(kTypeFilter, true);

        // Finds the troop commanded by this card and adds a guid filter for the weapon it already
        // carries, registered with false. The troops object is re-read on each pass.
        for (int i = 0; i < 5 ; ++i)
        {
            SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
            if (m_nGuid == kTroops.troops[i].commandercardguid && kTroops.troops[i].magicweaponguid != 0)
            {
                MagicWeaponGuidFilter kGuidFilter = new MagicWeaponGuidFilter(kTroops.troops[i].magicweaponguid);
                kController.AddFilter(kGuidFilter, false);
                break;
            }  
        }

        List<MagicWeapon> optimalWeaponList = new List<MagicWeapon>();

        // Every owned weapon is filtered in place by the controller, then sorted by
        // MagicWeaponSort.
        optimalWeaponList.AddRange(Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Values);

        kController.Run(optimalWeaponList);

        MagicWeaponSort kSorter = new MagicWeaponSort();

        kSorter.Sort(optimalWeaponList, false);

        // When the card already has a weapon, a MagicWeapon(0,0,0) entry goes first. A pick with
        // value 0 reaches SendEquWeaponRequest as an unequip.
        if( Singleton<SYSMagicWeapon>.Instance().GetCardEquipedWeapon(m_nGuid) != 0)
        {
            optimalWeaponList.Insert(0, new MagicWeapon(0, 0, 0)); 
        }

        GameObject kUI = Singleton<UIManager>.Instance().ShowSelectWeaponUI();
        if (null == kUI)
        {
            return;
        }
        UIWeaponList kAssist = kUI.GetComponent<UIWeaponList>();
        kAssist.SetWeaponList(optimalWeaponList, string.Empty );
        kAssist.gameObject.SetActive(true);
        // The callback is added each time the picker opens.
        kAssist.m_eventOnWeaponSelect += new OnListItemSelect(onSelectWeaponOK);
 
    }

    /// <summary>
    /// Uses only the first pick and sends it for the troop whose commander is the selected card; if
    /// no troop matches, nothing is sent.
    /// </summary>
    private void onSelectWeaponOK(List<int> nCardList)
    {
        if (nCardList.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < 5; ++i)
        {
            SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
            if (m_nGuid == kTroops.troops[i].commandercardguid)
            {
                SendEquWeaponRequest(i, nCardList[0]);
                break;
            }
        }
        
    }
    /// <summary>
    /// nIndex is the troop slot and nGuid the weapon. Zero unequips that slot. A nonzero guid must
    /// resolve to a weapon and must not already sit on any of the five troops, or a notice is shown
    /// and nothing is sent.
    /// </summary>
    public void SendEquWeaponRequest(int nIndex ,int  nGuid )
    {

        if (nGuid != 0 )
        {            
            MagicWeapon kWeapon = Singleton< SYSMagicWeapon >.Instance().GetMagicWeapon(nGuid);
            if (kWeapon == null)
            {
                return;
            }
            for (int i = 0; i < 5; ++i)
            {
                SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
                if (nGuid == kTroops.troops[i].magicweaponguid)
                {
                    SYSInfoSystem.Instance().AddUIMessageNotice(ConstString .UI_Weapon_IsEquip );
                    return;
                }
            }

            
            Singleton<SYSMagicWeapon>.Instance().EquipWeapon(nIndex, nGuid);


        }
        else
        {
            Singleton<SYSMagicWeapon>.Instance().DequipWeapon(nIndex);
        }

    }
    /// <summary>
    /// 1、初始化界面结构
    /// 
    /// </summary>
	public void Init(int nTyp = 0)
	{
		// Stored for OnApplyTroop, which uses it to decide between opening skill config and
		// closing.
		m_nEnterFlag = nTyp;
        // 把标题栏放到这里
        GameObject kTitle = UIManager.GetTitleUI();

        // The shared title bar is re-parented under this screen's anchor and placed at a fixed
        // local position.
        UIManager.AddChild(m_kAnchor, kTitle);

        kTitle.transform.localPosition = new Vector3(0f, 285.2761f, -21f);

        m_nWarriorCountLimit = PlayerData.Instance().GetIndexLimitValue (0 ); 
          
        
        // One strip card per unlocked slot, each starting at scale 0.75 and local z -6.
        for (int i = 0; i < m_nWarriorCountLimit; ++i)
        {
            m_kPlayerCardUIList.Add(UICardFactory.GetUIPlayerCard());
                    
            UIManager.AddChild(m_kGrid, m_kPlayerCardUIList[i].gameObject);
            
            // 设置位置
            m_kPlayerCardUIList[i].gameObject.transform.localPosition = new Vector3(0.0f, 0f, -6f);
            
            m_kPlayerCardUIList[i].gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            m_kPlayerCardUIList[i].gameObject.SetActive(true);

        }
        // Asks the UIGrid to lay out the new children again.
        m_kGrid.GetComponent<UIGrid >().repositionNow = true;
       
        // Five portraits are created whatever the unlock limit; the first starts at 0.85 to match
        // slot 0 being the first candidate selection.
        bool firstFound = true;
        
        for (int i = 0; i < Max_Budui_Count; ++i)
        {
            UIPortraitByGuid kPortrait = UICardFactory.GetUIPortraitByGuid();

            m_kCardPortraitList.Add (kPortrait);

            UIManager.AddChild(m_kBtnWarriorSelectList[i], kPortrait.gameObject);

            // 设置位置
            kPortrait.gameObject.transform.localPosition = new Vector3(0f, 0f, -0.5f);

            if (firstFound)
            {
                kPortrait.gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);

                firstFound = false;
            }
            else
            {
                kPortrait.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            }

            kPortrait.gameObject.SetActive(true);
        }

        // The screen opens on the plan in use, and the viewed plan is written to the static
        // SYSBuduiSystem.m_nQueryPlan, which is set again wherever m_nCurPlan changes.
        m_nUsingPlan = Singleton<SYSBuduiSystem>.Instance().GetUsingPlan();        
        m_nCurPlan = m_nUsingPlan;
        SYSBuduiSystem.m_nQueryPlan = m_nCurPlan;
        
        RefreshBtnState();

        // Selects the first troop whose commander resolves to a card. If slots 0 and 1 are empty
        // and slot 2 holds a card, slot 2 is selected; if none does, m_nGuid keeps the last slot's
        // guid.
        for (int i = 0; i < 5; ++i)
        {
            SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
                
            m_nGuid = kTroops.troops[i].commandercardguid;

            Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid );

            if( kCard != null )
            {
                m_kPlayerCardUIList[i].SetCardGuid(m_nGuid , true );
                
                m_kDefaultTexList[i].gameObject.SetActive(false);         
    
                break;
            }                
        }
        // Opening always starts on the detail tab.
        m_kPanelDetail.gameObject.SetActive(true);
        m_kPanelSuiCong.gameObject.SetActive(false);
        m_kPanelWeapon.gameObject.SetActive(false);

        RrefreshUI();
	}

    /// <summary>
    /// 刷新界面  
    /// </summary>
	private void RrefreshUI()
	{
        // All portraits are hidden first; RrefreshTroop shows again only the slots that hold a
        // card.
        for (int i = 0; i < m_kCardPortraitList.Count; ++i)
        {
            m_kCardPortraitList[i].gameObject.SetActive(false);						
        }

        // Draws the viewed plan, not necessarily the one in use.
        RrefreshTroop(Singleton<SYSBuduiSystem>.Instance().GetTroopData(m_nCurPlan));
        
	}

	private void OnTitleReturn()
	{

        Singleton<UIManager>.Instance().CloseUI (FULLSCREENUI.UI_BUDUI );
	}

    private void ShowCardSelectUI(GameObject kGo)
    {
        // Commanders can be changed only on the plan in use. If the clicked object is in no slot,
        // m_nIndex keeps its last value.
        if ( m_nCurPlan != m_nUsingPlan)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice( ConstString.UI_Budui_NotUsingPlan );
            return;
        }
        for (int i = 0; i < m_kBtnWarriorSelectList.Count; ++i)
        {
            if (kGo == m_kBtnWarriorSelectList[i])
            {
                m_nIndex = i;
                break;
            }
        }

        // Slots at or past the unlock limit are locked.
        if ( m_nIndex >= PlayerData.Instance().GetIndexLimitValue(0))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice( ConstString.UI_Budui_NotOpen );

            return  ;
        }
        
        // The picker keeps cards whose state is free or resource-producing and removes cards whose
        // TroopID equals that of any current commander in the troops data.
        CardFilterController kFilterController = new CardFilterController();

        CardUsingFilter kUsingFilter = new CardUsingFilter(CardUsingFilter.USING_FILTER_TYPE.UFT_KEEP, true);        
        kUsingFilter.AddUsingState(ECardUsingState.CUS_Free);
        kUsingFilter.AddUsingState(ECardUsingState.CUS_ResProduce);
        
        CardTroopIDFilter kTroopIDFilter = new CardTroopIDFilter(CardTroopIDFilter.TROOP_ID_FILTER_TYPE.TIFT_REMOVE);

        for (int i = 0; i < 5; ++i)
        {            
            SCDataTroops.OneTroop kOneTroop = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops[i];
          
            if (kOneTroop.commandercardguid == SYSCardSystem.INVALID_GUID)
            {
                continue;
            }      
            Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(kOneTroop.commandercardguid);
            if (kCard == null)
            {
                continue ;
            }

            kTroopIDFilter.AddTroopID(kCard.TroopID());
        }

        kFilterController.AddFilter( kTroopIDFilter);
        
        kFilterController.AddFilter(kUsingFilter);
        
        CardSorter kSorter = new CardSorter();
        CardQualityComparer kQualityComparer = new CardQualityComparer(CardQualityComparer.QUALITY_SORT_TYPE.QST_BIG_IN_FRONT);

        CardLevelComparer kLevelComparer = new CardLevelComparer (CardLevelComparer.LEVEL_SORT_TYPE.LST_BIG_IN_FRONT );
        CardIdComparer kIdComparer = new CardIdComparer(CardIdComparer.ID_SORT_TYPE.IST_SML_IN_FRONT);

		CardAbilityComparer kAbilityComp = new CardAbilityComparer(ECardAbility.CA_Zhanli, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT, 0);
        
        // Comparers are added in this order: quality descending, Zhanli ability descending, level
        // descending, id ascending.
        kSorter.AddComparer(kQualityComparer);
		kSorter.AddComparer(kAbilityComp);
		kSorter.AddComparer(kLevelComparer);
        kSorter.AddComparer(kIdComparer);

        CardListGenerator cardListGenerator = new CardListGenerator();

        cardListGenerator.SetFitlerController(kFilterController);
        cardListGenerator .SetSorter (kSorter );

        GameObject kUI    = Singleton <UIManager >.Instance ().ShowSelectCardUI ();
           
        if( kUI ==null )
        {
            return  ;
        }

        UICardSelect kCardSelect		= kUI.GetComponent<UICardSelect>() as UICardSelect;


        // OK goes to OnCardSelectUIOK; cancel is handled by an empty method.
        kCardSelect.m_eventOnCardSelect += OnCardSelectUIOK;
        kCardSelect.m_eventOnCardSelectCancel += OnCardSelectUICancel;
        // Single-selection mode; the generator supplies the filtered and sorted cards.
        kCardSelect.SetParams(cardListGenerator, ESelectMode.SM_Single, ESelectSortType.SST_None, true, null );
        
    }

    private void OnCardSelectUICancel(List<int> selectCardList)
    {
        
    }
    private void OnCardSelectUIOK(List<int> nCardList)
    {
        // Only the first picked guid is used; an empty pick is ignored.
        if (nCardList.Count < 1)
        {
            return;
        }

        // Guid 0 clears the slot, which is skipped when the slot is already empty.
        if (nCardList[0] == 0)
        {
            if (PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops[m_nIndex].commandercardguid == 0 )
            {
                return;
            }
        }
        // Sends the new chief for the slot saved by ShowCardSelectUI; the screen updates when the
        // troops dirty counter changes.
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(m_nIndex, ETroopRoles.TR_Chief, nCardList[0]);
    }
    public void GuideBuduiSelect(int step)
    {
        // Step 1 acts as a press on slot 1's button; other steps do nothing.
        switch(step) 
        {
            case 1:
            {	
                ShowCardSelectUI(m_kBtnWarriorSelectList[1]);
               break;    
            }
            default:
               {
                   break;
               }

        }
    }
   
    private void OnChangeTroop( GameObject kGo)
    { 
        // Plan buttons 0 to 2 are indexed below, so fewer than three ends the handler.
        if (m_kChangeTroopList .Count < 3)
        {
            return ;
        }

        int nCurZhanLi = SYSInfoSystem.Instance().GetZhanliLevel();

        // Plan 0 has no power check. Each switch redraws the plan, resets to the detail tab and
        // updates button states. m_nGuid is not changed, so the panels keep the old selection
        // until Update, at a strip stop, finds a different guid there.
        if (kGo == m_kChangeTroopList[ 0 ] )
        {

             m_nCurPlan = 0 ;
            SYSBuduiSystem.m_nQueryPlan = m_nCurPlan;

                sanguoprotocol.SCDataTroops kTroopData = Singleton<SYSBuduiSystem>.Instance().GetTroopData(0);
                
                RrefreshTroop(kTroopData);

                m_kPanelDetail.gameObject.SetActive(true);
                m_kPanelSuiCong.gameObject.SetActive(false);
                m_kPanelWeapon.gameObject.SetActive(false);

                RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
             
                RefreshBtnState();
            
         }
         else if (kGo == m_kChangeTroopList[ 1 ] )
         {

            // Plan 1 is locked while the player's Zhanli level is below the plan's nonzero limit.
            // For example, limit 4 and level 3 block it, and the notice shows plan number 2 with
            // item 4's nZhanliLimit; a limit of 0 never blocks.
            if (nCurZhanLi < Singleton < SYSBuduiSystem >.Instance().GetLimitZhanli ( 1 ) 
                && Singleton < SYSBuduiSystem >.Instance().GetLimitZhanli ( 1 ) > 0 )
            {
                CSVZhanliLevel.Item zhanliLvl = CSVZhanliLevel.Instance().GetItem(  Singleton < SYSBuduiSystem >.Instance().GetLimitZhanli( 1 ));
                if (zhanliLvl == null)
                {
                    return;
                }
                int nZhanli = zhanliLvl.nZhanliLimit;

                string str = string.Format( ConstString.UI_Budui_TroopLimit, 2, nZhanli);
                SYSInfoSystem.Instance().AddUIMessageNotice(str);
                return;
            }
                m_nCurPlan = 1;
                SYSBuduiSystem.m_nQueryPlan = m_nCurPlan;

                sanguoprotocol.SCDataTroops kTroopData = Singleton<SYSBuduiSystem>.Instance().GetTroopData(1);
                RrefreshTroop(kTroopData);

                m_kPanelDetail.gameObject.SetActive(true);
                m_kPanelSuiCong.gameObject.SetActive(false);
                m_kPanelWeapon.gameObject.SetActive(false);

                RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RefreshBtnState();
             
         }
         else if (kGo == m_kChangeTroopList[2])
         {


             // Same check for plan 2, shown to the player as plan 3.
             if (nCurZhanLi < Singleton<SYSBuduiSystem>.Instance().GetLimitZhanli(2) && Singleton<SYSBuduiSystem>.Instance().GetLimitZhanli(2) > 0)
             {
                 CSVZhanliLevel.Item zhanliLvl = CSVZhanliLevel.Instance().GetItem(Singleton<SYSBuduiSystem>.Instance().GetLimitZhanli(2));
                 if (zhanliLvl == null)
                 {
                     return;
                 }
                 int nZhanli = zhanliLvl.nZhanliLimit;

                 string str = string.Format(ConstString.UI_Budui_TroopLimit, 3, nZhanli);
                 SYSInfoSystem.Instance().AddUIMessageNotice(str);
                 return;
             }

                m_nCurPlan = 2;
                SYSBuduiSystem.m_nQueryPlan = m_nCurPlan;

                sanguoprotocol.SCDataTroops kTroopData = Singleton<SYSBuduiSystem>.Instance().GetTroopData(2);
                RrefreshTroop(kTroopData);

                m_kPanelDetail.gameObject.SetActive(true);
                m_kPanelSuiCong.gameObject.SetActive(false);
                m_kPanelWeapon.gameObject.SetActive(false);

                RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                RefreshBtnState();
         }

         SYSBuduiSystem.m_nQueryPlan = m_nCurPlan;


    }

    /// <summary>
    /// / 刷新部阵界面
    /// </summary>
    private void RrefreshTroop( sanguoprotocol.SCDataTroops kTroopData)
    {
        m_nGuidList.Clear();

        for (int i = 0; i < 5 ; ++i)
        {
                        
            // Without troop data, unlocked slots show the add sprite and placeholder with the
            // strip card shrunk to 0.1, locked slots show none, and no guids are recorded.
            if (kTroopData == null)
            {
                if (i >= m_nWarriorCountLimit)
                {
                    m_kWarriorSpriteList[i].spriteName = "none";
                    m_kDefaultTexList [ i ] .gameObject .SetActive (false );
                }
                else
                {
                    m_kWarriorSpriteList[i].spriteName = "add";
                    
                    m_kCardPortraitList[i].gameObject.SetActive(false);
                    m_kPlayerCardUIList[i].gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                    m_kWarriorSpriteList[i].gameObject.SetActive(true);
                    
                    m_kDefaultTexList [ i ] .gameObject .SetActive (true);
                }
                continue;
            }
            
            int nGuid = kTroopData.troops[i].commandercardguid;

            // The guid is recorded even when 0, so list positions stay equal to slot numbers.
            m_nGuidList.Add(kTroopData.troops[i].commandercardguid);	
            Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);

            if (kCard != null )
            {
                m_kCardPortraitList[i].SetGuid(nGuid);
                m_kCardPortraitList[i].gameObject.SetActive(true);

                m_kWarriorSpriteList[i].gameObject.SetActive(false);

                // The card is switched off while its guid is set, then restored to the normal 0.75
                // scale and switched on.
                m_kPlayerCardUIList[i].gameObject.SetActive(false);
                m_kPlayerCardUIList[i].SetCardGuid(nGuid, true);              
                m_kPlayerCardUIList[i].gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                m_kPlayerCardUIList[i].gameObject.SetActive(true);
                m_kDefaultTexList [ i ] .gameObject .SetActive (false );                            
            }
            else
            {
                // A slot with no card is drawn the same way as in the no-data case: locked or add.
                if (i >= m_nWarriorCountLimit)
                {
                    m_kWarriorSpriteList[i].spriteName = "none";
                    m_kDefaultTexList [ i ] .gameObject .SetActive (false );
                }
                else
                {
                    m_kWarriorSpriteList[i].spriteName = "add";                
                    m_kCardPortraitList[i].gameObject.SetActive(false);
                                   
                    m_kPlayerCardUIList[i].gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                    
                    m_kWarriorSpriteList[i].gameObject.SetActive(true);

                    m_kDefaultTexList [ i ] .gameObject .SetActive (true);
                }
            }

        }
        // After the loop the panels reload for the unchanged m_nGuid, which may come from another
        // plan if the view changed.
        m_kPanelSuiCong.SetGuid( m_nGuid);
        m_kPanelDetail.SetCardData(Singleton <SYSCardSystem>.Instance().FindOneCard ( m_nGuid ), m_nGuid, null);

        sanguoprotocol.SCDataTroops.OneTroop kOneTroop = SYSBuduiSystem.GetOneTroop(m_nGuid);

        if (kOneTroop != null)
        {
            MagicWeapon kWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(kOneTroop.magicweaponguid);

            if (kWeapon != null)
            {
                m_kPanelWeaponDetail.SetData(kWeapon, false);
                m_kPanelWeaponDetail.gameObject.SetActive(true);
                m_kBtnDefaultWeaponObj.gameObject.SetActive(false);
            }
            else
            {
                m_kPanelWeaponDetail.gameObject.SetActive(false);
                m_kBtnDefaultWeaponObj.gameObject.SetActive(true);
            }
        }
    }
	
    private void OnApplyTroop( GameObject kGo)
    {
        // Viewing another plan: ask to make it the plan in use. The prompt shows m_nCurPlan + 1,
        // so plan 0 reads as 1.
        if (m_nUsingPlan != m_nCurPlan)
        {
            GameObject kUI = Singleton<UIManager>.Instance().ShowConfirmAskUI ( string.Format(ConstString.UI_Budui_ChangePlan_Confirm, m_nCurPlan + 1) );            

            kUI.GetComponent<UIMessageBoxConfirm >().m_eventOnConfirm += OnConfimChangePlan;

            kUI.GetComponent<UIMessageBoxConfirm >().m_eventOnCancel += OnCloseAskUI;

        }
        else
        {
			// On the plan in use, Apply opens skill config when entered with flag 0 and closes the
			// screen otherwise.
			if(m_nEnterFlag == 0){
                Singleton<UIManager>.Instance().ShowBuzhenSkillConfig();
			}else{
            	Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_BUDUI);
			}
        }
    }

    private void OnConfimChangePlan()
    {
        // Requests the switch and springs the strip back to slot 0. m_nUsingPlan updates only when
        // Update sees the plan dirty counter change.
        Singleton<SYSBuduiSystem>.Instance().OnReqChangePlan(m_nCurPlan);

        m_kSpring.target.x = 0;
        m_kSpring.enabled = true ;
    }
    private void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI ();
        return ;
    }
    private void RefreshBtnState()
    {

        // Every plan button is reset to the icon_button01 texture first, so only the viewed plan
        // gets icon_button02 below.
        for (int i = 0; i < m_kBtnPlanBgList.Count ; ++i )
        {
            RenderUtility.LoadUITexture(m_kBtnPlanBgList[i], "Common/Button/icon_button01_tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

        }

        for (int i = 0; i < m_kChangeTroopList.Count; ++i)
        {
            if (m_nUsingPlan == i)
            {
                // The in-use icon moves beside the button of the plan in use, offset by
                // vIconOffset.
                m_kIconUsingPlan.gameObject.transform.localPosition = m_kChangeTroopList[i].transform.localPosition - vIconOffset; 
            }
            if (m_nCurPlan == i)
            {
                RenderUtility.LoadUITexture(m_kBtnPlanBgList[i], "Common/Button/icon_button02_tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            }
        }


        // Viewing a non-active plan gives the retinue and weapon tabs the Button04 texture, wraps
        // their labels in an NGUI colour tag, and changes the Apply label text.
        if (m_nUsingPlan != m_nCurPlan )
        {
            RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button04_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button04_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

            m_kLabBtnDetail.color = Color.yellow;
            m_kLabBtnSuiCong.text = "[AAAAAA]" + ConstString.BuduiUI_Retinue+"[-]";
            m_kLabBtnWeapon.text = "[AAAAAA]" + ConstString.UI_Weapon+ "[-]";
            m_kLabApply.text = ConstString.UI_Budui_Using ; 
        }
        else
        {
            RenderUtility.LoadUITexture(m_kTexDetailBg, "Common/Button/Button02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexSuiCongBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kTexWeaponBg, "Common/Button/Button03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

            m_kLabBtnDetail.color = Color.yellow;
            m_kLabBtnSuiCong.text = ConstString.BuduiUI_Retinue;
            m_kLabBtnWeapon.text = ConstString.UI_Weapon;
            m_kLabApply.text = ConstString.UI_Budui_BuZhen ; 
        }
    }

    public bool IsFirstCardExist()
    {
        // Looks at the first troop in PlayerData's troops data, not the viewed plan, and returns
        // true only if its commander guid resolves to a card.
        SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
           
        int nGuid = kTroops.troops[0].commandercardguid;
        
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);

        if (kCard != null)
        {
            return true;
        }
        else
        {
            return false;
        }                 
    }

    public void GuideUpgrade(int step)
    {
        // Step 1 acts as a press on the operation button, so it still needs a selected commander.
        switch (step)
        {
            case 1:
                {
                    OnButtonClick(m_kBtnOperation);
                    break;
                }
            default:
                {
                    break;
                }

        }
    }

    public void GuideBuduiSwitchCard(int step)
    {
        // Step 3 arms the drag guide and shows its hint; it is cleared when the strip rests on
        // slot 1.
        switch (step)
        {
            case 3:
                {
                    m_bGuideDragFinished = true;
                    if(m_kGuide_Drag != null)
                    {
                        m_kGuide_Drag.SetActive(true);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Called from Update once the strip has been dragged to slot 1 while the guide is armed.
    /// </summary>
    private void FinishGuideDrag()
    {
        m_bGuideDragFinished = false;
        m_kGuide_Drag.SetActive(false);
    }
}
