/*
 * Shows one level's details and starts either a repeated or a normal battle on it. ShowLevelInfo
 * looks up the level row and sums enemy power from up to five warrior rows. It fills the labels,
 * the stars and up to four drop-weapon icons, and stores the level ID and type that Update and the
 * button handlers reuse. Update calls ShowLevelInfo again whenever the player's repeat-battle
 * count changes, so the count label follows player data. Each battle button checks resources and
 * inventory limits in a fixed order and stops with a notice at the first check that fails.
 */
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

public class UITuituRepeatBattle : MonoBehaviour {

    public UILabel      m_kLevelName;
    public UILabel      m_kLevelZhanli;
    public UILabel      m_kNeedZhanli;
    public UILabel      m_kNeedJunlin;
    public UILabel      m_kDropWeaponInfo;
    public UILabel      m_kLeftBattleCount;
    /// <summary>
    /// One sprite per possible star; ShowLevelInfo toggles the first five by the player's star
    /// count.
    /// </summary>
    public UISprite[]   m_kSprGlodStar = new UISprite[ms_GlodStarCount];
    public GameObject   m_btnClose;
    public GameObject   m_btnHelp;
    public GameObject   m_btnAddBattleCount;
    public GameObject   m_btnRepeatBattle;
    public GameObject   m_btnNormalBattle;

    private int         m_iLevelID = 0;
    private int         m_iType = 0;
    /// <summary>
    /// Repeat-battle count last seen by Update; a change from this value triggers a redraw.
    /// </summary>
    private int         m_iDirtyBattleCount;
    /// <summary>
    /// Price chosen by OnAddBattleCount, kept so OnAddOK can check the player's money once the
    /// dialog is confirmed.
    /// </summary>
    private int         m_iAddNeedMoney;

    public static int   ms_GlodStarCount = 5;
    public static int   ms_MaxWeaponCount = 4;
    private UIMagicWeapon[] m_kWeaponIcon = new UIMagicWeapon[ms_MaxWeaponCount];

    private void Start(){
        UIEventListener.Get( m_btnClose ).onClick += OnClose;
        UIEventListener.Get( m_btnHelp ).onClick += OnHelp;
        UIEventListener.Get( m_btnAddBattleCount ).onClick += OnAddBattleCount;
        UIEventListener.Get( m_btnRepeatBattle ).onClick += OnRepeatBattle;
        UIEventListener.Get( m_btnNormalBattle ).onClick += OnNormalBattle;

        // Creates four hidden drop-weapon icons in a row at x = -185, -51, 83 and 217 (134 apart);
        // ShowLevelInfo shows only the slots that have a drop.
        for( int i = 0; i < ms_MaxWeaponCount; ++i ){
            if( m_kWeaponIcon[i] == null ){
                m_kWeaponIcon[i] = SYSMagicWeapon.GetUIWeaponIcon();
                UIManager.AddChild( gameObject,m_kWeaponIcon[i].gameObject );
                m_kWeaponIcon[i].gameObject.transform.localPosition = new Vector3(-185.0f + i * 134.0f,-77.0f,-15.0f);
                m_kWeaponIcon[i].gameObject.SetActive( false );
            }
        }
    }

    private void Update(){
        // Before any ShowLevelInfo call this redraws with level 0 and type 0, and ShowLevelInfo
        // returns at once if that lookup yields null; the cached count is updated in either case.
        if( m_iDirtyBattleCount != PlayerData.Instance().m_iRepeatBattleCount ){
            ShowLevelInfo( m_iLevelID,m_iType );

            m_iDirtyBattleCount = PlayerData.Instance().m_iRepeatBattleCount;
        }
    }

    public void ShowLevelInfo( int iLevelID ,int iType ){
        // An unknown ID returns before the fields are assigned, so the buttons keep acting on the
        // previously shown level.
        CSVLevel.Item pkLevel = CSVLevel.Instance().GetItem( iLevelID );
        if( pkLevel == null ){
            return;
        }

        m_iLevelID = iLevelID;
        m_iType = iType;

        m_kLevelName.text = pkLevel.strSectionName;
        // Each found warrior adds twice its truncated stat sum: force 10.5, intelligence 20.4 and
        // troops 30.3 give (int)61.2 = 61, so 122; a warrior ID with no row adds 0.
        int iZhanli = 0;
        {
            CSVLevelWarriors.Item pkWarrior = CSVLevelWarriors.Instance().GetItem( pkLevel.nWarrior0 );
            if( pkWarrior != null ){
                iZhanli += (int)(pkWarrior.fForce + pkWarrior.fIntelligence + pkWarrior.fTroops )*2;
            }
        }

        {
            CSVLevelWarriors.Item pkWarrior = CSVLevelWarriors.Instance().GetItem( pkLevel.nWarrior1 );
            if( pkWarrior != null ){
                iZhanli += (int)(pkWarrior.fForce + pkWarrior.fIntelligence + pkWarrior.fTroops )*2;
            }
        }

        {
            CSVLevelWarriors.Item pkWarrior = CSVLevelWarriors.Instance().GetItem( pkLevel.nWarrior2 );
            if( pkWarrior != null ){
                iZhanli += (int)(pkWarrior.fForce + pkWarrior.fIntelligence + pkWarrior.fTroops )*2;
            }
        }

        {
            CSVLevelWarriors.Item pkWarrior = CSVLevelWarriors.Instance().GetItem( pkLevel.nWarrior3 );
            if( pkWarrior != null ){
                iZhanli += (int)(pkWarrior.fForce + pkWarrior.fIntelligence + pkWarrior.fTroops )*2;
            }
        }

        {
            CSVLevelWarriors.Item pkWarrior = CSVLevelWarriors.Instance().GetItem( pkLevel.nWarrior4 );
            if( pkWarrior != null ){
                iZhanli += (int)(pkWarrior.fForce + pkWarrior.fIntelligence + pkWarrior.fTroops )*2;
            }
        }
        // The player's value comes from reserved integer slot 0, the same value OnNormalBattle
        // compares against the level's requirement.
        int iPlayerZhanli = PlayerData.Instance().GetReservedInt32Value(0);

        m_kLevelZhanli.text = ConstString.UI_Tuitu_Zhanli + "  [FFFFFF]" + iZhanli.ToString();
        m_kNeedZhanli.text = ConstString.UI_Tuitu_NeedZhanli + "  [FFFFFF]" +  pkLevel.nNeedZhanli.ToString();
        // When the player is below the requirement, the number is redrawn in red using NGUI colour
        // tags, with [-] closing the colour.
        if( iPlayerZhanli < pkLevel.nNeedZhanli ){
            m_kNeedZhanli.text = ConstString.UI_Tuitu_NeedZhanli + "[FF0000]  " + pkLevel.nNeedZhanli.ToString() + "[-]";
        }
        m_kNeedJunlin.text = pkLevel.nNeedMilitaryOrder.ToString();
        m_kDropWeaponInfo.text = pkLevel.strDropWeaponDesc;

        string strCount  = PlayerData.Instance().m_iRepeatBattleCount.ToString();
        m_kLeftBattleCount.text = ConstString.UI_Tuitu_Count + "  [FFFFFF]" + strCount;

        // Stars earned for this section and type; with 3, sprites 0 to 2 are shown and 3 to 4
        // hidden.
        int iStar = PlayerData.Instance().GetLevelStar( pkLevel.nSectionID,iType );
        for( int i = 0; i < 5; ++i ){
            if( i < iStar ){
                m_kSprGlodStar[i].gameObject.SetActive(true);
            }else{
                m_kSprGlodStar[i].gameObject.SetActive(false);
            }
        }

        // Same lazy creation as in Start, so a call made before Start has run still finds icons to
        // fill.
        for( int i = 0; i < ms_MaxWeaponCount; ++i ){
            if( m_kWeaponIcon[i] == null ){
                m_kWeaponIcon[i] = SYSMagicWeapon.GetUIWeaponIcon();
                UIManager.AddChild( gameObject,m_kWeaponIcon[i].gameObject );
                m_kWeaponIcon[i].gameObject.transform.localPosition = new Vector3(-185.0f + i * 134.0f,-77.0f,-15.0f);
                m_kWeaponIcon[i].gameObject.SetActive( false );
            }
        }

        // The switch maps slot i to the level's drop columns 1 to 4; an ID of 0 or less hides that
        // slot.
        for( int i = 0; i < ms_MaxWeaponCount; ++i ){
            int iWeaponCSV = 0;
            switch( i )
            {
                case 0:
                    iWeaponCSV = pkLevel.nDropWeapon1;
                    break;
                case 1:
                    iWeaponCSV = pkLevel.nDropWeapon2;
                    break;
                case 2:
                    iWeaponCSV = pkLevel.nDropWeapon3;
                    break;
                case 3:
                    iWeaponCSV = pkLevel.nDropWeapon4;
                    break;
            }

            if( m_kWeaponIcon[i] == null ){
                continue;
            }
            if( iWeaponCSV > 0 )
            {
                m_kWeaponIcon[i].SetWeaponCsvID( iWeaponCSV );
                m_kWeaponIcon[i].gameObject.SetActive( true );

            }
            else
            {
                m_kWeaponIcon[i].gameObject.SetActive( false );
            }
        }

        // The repeat button is shown only when all five stars are earned.
        m_btnRepeatBattle.gameObject.SetActive( iStar == 5 );

    }

    private void OnClose( GameObject go ){
        gameObject.SetActive(false);
    }

    private void OnHelp( GameObject go ){
        GameObject ui = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_RepeatBattle);
        if( ui != null ){
            ui.transform.localPosition += new Vector3(0,0,-1);
        }
    }

    private void OnAddBattleCount( GameObject go ){
        // The fallback offer is the table row with the highest price; an empty table leaves price
        // 0 and count 10.
        int iNeedMoney = 0;
        int iCount = 10;
        Dictionary<int,CSVRepeatBattleBusiness.Item> kBusiness = CSVRepeatBattleBusiness.Instance().m_kItems;
        if( kBusiness == null )
            return;
        foreach(var kItem in kBusiness){
            CSVRepeatBattleBusiness.Item kBItem = kItem.Value;
            if( kBItem.nNeedMoney > iNeedMoney ){
                iNeedMoney = kBItem.nNeedMoney;
                iCount = kBItem.nGetCount;
            }
        }
        int iNowNeedMoney = iNeedMoney;
        int iNowCount = iCount;
        // The row keyed by the player's purchase count wins over the fallback; for example, if
        // rows cost 10, 20 and 50 and none matches, the 50-price row's count is offered.
        CSVRepeatBattleBusiness.Item kB = CSVRepeatBattleBusiness.Instance().GetItem( PlayerData.Instance().m_iRepeatBattleBuyNum );
        if( kB != null ){
            iNowNeedMoney = kB.nNeedMoney;
            iNowCount = kB.nGetCount;
        }

        m_iAddNeedMoney = iNowNeedMoney;

        string strContext = string.Format(ConstString.RepeatBattleAddCount, iNowNeedMoney, iNowCount );
        // The confirm dialog shows the price and count; cancelling changes nothing.
        Singleton<UIManager>.Instance().ShowConfirmAskUI( strContext,OnAddOK,OnAddCancel );
    }

    private void OnAddCancel(){
    }

    private void OnAddOK(){
        // Money is checked only at confirm time against the stored price, and event 106 is sent
        // only when it suffices.
        if( SYSInfoSystem.Instance().GetMoney() < m_iAddNeedMoney ){
            SYSInfoSystem.Instance().AddUIMessageNotice( ConstString.MoneyNotEnough );
            return;
        }
        Singleton<SYSEventSystem>.Instance().SendGameEvent(106, 0);
    }

    private void OnRepeatBattle( GameObject go ){
        CSVLevel.Item pkLevelInfo = CSVLevel.Instance().GetItem( m_iLevelID );
        if( pkLevelInfo == null ){
            return;
        }

        // Checks run in order: at least 5 repeat counts, then the military order for five runs (a
        // level needing 6 needs 30), then card and weapon capacity; any failure returns before the
        // event is sent.
        if( PlayerData.Instance().m_iRepeatBattleCount < 5 ){
            SYSInfoSystem.Instance().AddUIMessageNotice( string.Format( ConstString.RepeatBattleCountNotEnough,5 ) );
            return;
        }

        if( SYSInfoSystem.Instance().GetMilitaryOrder() < pkLevelInfo.nNeedMilitaryOrder * 5 ){
            SYSInfoSystem.Instance().AddUIMessageNotice( ConstString.MilitaryOrdersNotEnough );
            return;
        }

        // The caps here (495 cards, 80 weapons) are lower than those in OnNormalBattle (500 and
        // 96).
        if( Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count >= 495 ){
            Singleton<UIManager>.Instance().ShowMessageUI( ConstString.CardCopiesFull );
            return;
        }

        if( Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Count >= 80 ){
            SYSInfoSystem.Instance().AddUIMessageNotice( string.Format( ConstString.RepeatBattleWeaponFull,80 ) );
            return;
        }

        // Sends event 104 with the level ID, then hides this panel.
        Singleton<SYSEventSystem>.Instance().SendGameEvent(104, m_iLevelID);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// A normal battle skips the repeat-count and star checks; it requires enough player power,
    /// records the selected level and opens ShowBuzhenUI while this panel stays open.
    /// </summary>
    private void OnNormalBattle( GameObject go ){
        CSVLevel.Item pkLevelInfo = CSVLevel.Instance().GetItem( m_iLevelID );
        if( pkLevelInfo == null ){
            return;
        }
        int iPlayerZhanli = PlayerData.Instance().GetReservedInt32Value(0);
        if( iPlayerZhanli < pkLevelInfo.nNeedZhanli ){
            SYSInfoSystem.Instance().AddUIMessageNotice( string.Format( ConstString.LevelLimit,pkLevelInfo.nNeedZhanli ) );
            return;
        }

        if( SYSInfoSystem.Instance().GetMilitaryOrder() < pkLevelInfo.nNeedMilitaryOrder ){
            SYSInfoSystem.Instance().AddUIMessageNotice( ConstString.MilitaryOrdersNotEnough );
            return;
        }

        if( Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count >= 500 ){
            Singleton<UIManager>.Instance().ShowMessageUI( ConstString.CardCopiesFull );
            return;
        }

        if( Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Count >= 96 ){
            SYSInfoSystem.Instance().AddUIMessageNotice( string.Format( ConstString.WeaponFull,96 ) );
            return;
        }

        Singleton<GameGlobalData>.Instance().SetSelectedLevel( m_iLevelID );

        Singleton<UIManager>.Instance().ShowBuzhenUI( m_iLevelID );
    }
}
