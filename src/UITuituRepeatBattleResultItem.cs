/*
 * Shows one run of a repeated battle: a numbered title, the card obtained and up to four dropped
 * weapons with their passive skill names, or a placeholder when no weapon was parsed. Start
 * creates four hidden weapon icons at fixed slots and wires the four buttons. SetData, called by
 * the result list, clears the row and fills it again. Pressing or clicking a slot button opens the
 * shared tip for that slot's weapon, and releasing destroys the tip.
 */
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

public class UITuituRepeatBattleResultItem : MonoBehaviour {

    public UILabel           m_kTitle;
    public UITexture         m_kNoWeapon;
    public UILabel[]         m_kWeaponSkillName = new UILabel[ms_iMaxWeaponCount];
    public UITexture[]       m_kWeaponLabBG = new UITexture[ms_iMaxWeaponCount];
    public GameObject        m_kTip; //特效图标的专属tips，只能显示其中一个

    private int                     m_iIndex = 0;
    
    private Vector3                 m_kCardPositon = new Vector3(-134,34,-2);
    private Vector3                 m_kCardScale = new Vector3(0.64f,0.64f,1.0f);
    UIRemoteCard            m_kCard = new UIRemoteCard();

    /// <summary>
    /// Icon slots in a 2×2 grid: columns x = 60 and 196, rows y = 122 and -24.
    /// </summary>
    private Vector3[]               m_kWeaponLocation = 
    {
        new Vector3( 60,122,-1 ),
        new Vector3( 196,122,-1 ),
        new Vector3( 60,-24,-1 ),
        new Vector3( 196,-24,-1 ),
    };
    public static int               ms_iMaxWeaponCount = 4;
    private UIMagicWeapon[]         m_kWeaponIcon = new UIMagicWeapon[ms_iMaxWeaponCount];
    /// <summary>
    /// Parsed weapons kept per slot so ShowTip can describe the one under the pressed button.
    /// </summary>
    private MagicWeapon[]           m_kWeaponData = new MagicWeapon[ms_iMaxWeaponCount];
    public GameObject[]             m_kBtnClick = new GameObject[ms_iMaxWeaponCount];
    
    private void Start(){
        // All four buttons share one handler; ShowTip finds the slot by comparing the sender with
        // m_kBtnClick.
        UIEventListener.Get( m_kBtnClick[0] ).onPress += OnPress;
        UIEventListener.Get( m_kBtnClick[1] ).onPress += OnPress;
        UIEventListener.Get( m_kBtnClick[2] ).onPress += OnPress;
        UIEventListener.Get( m_kBtnClick[3] ).onPress += OnPress;
        UIEventListener.Get( m_kBtnClick[0] ).onClick += OnClick;
        UIEventListener.Get( m_kBtnClick[1] ).onClick += OnClick;
        UIEventListener.Get( m_kBtnClick[2] ).onClick += OnClick;
        UIEventListener.Get( m_kBtnClick[3] ).onClick += OnClick;

        for( int i = 0; i < ms_iMaxWeaponCount; ++i ){
            if( m_kWeaponIcon[i] == null ){
                m_kWeaponIcon[i] = SYSMagicWeapon.GetUIWeaponIcon();
                UIManager.AddChild( gameObject,m_kWeaponIcon[i].gameObject );
                m_kWeaponIcon[i].gameObject.transform.localPosition = m_kWeaponLocation[i];
                m_kWeaponIcon[i].gameObject.SetActive( false );
            }
        }
        m_kNoWeapon.gameObject.SetActive( false );
    }

    public void SetData( RepeatBattleResult rResult ){
         // Every slot's label, background and icon are hidden first, so a row refilled with a new
         // result shows nothing from the previous one.
         m_kNoWeapon.gameObject.SetActive( false );
         for( int i = 0; i < ms_iMaxWeaponCount; ++i )
         {
             if(m_kWeaponSkillName[i])
             m_kWeaponSkillName[i].gameObject.SetActive(false);
             if(m_kWeaponLabBG[i])
             m_kWeaponLabBG[i].gameObject.SetActive(false);
             if (m_kWeaponIcon[i]) 
             m_kWeaponIcon[i].gameObject.SetActive(false);
         }

        m_iIndex = rResult.index;     
        Card kCard = new Card( rResult.iCardID , 1,0 );

        // The card view is created once and then only refreshed with each new card.
        if( m_kCard == null ){
            m_kCard = UICardFactory.GetUIRemoteCard();
            UIManager.AddChild( gameObject,m_kCard.gameObject );
            m_kCard.gameObject.transform.localPosition = m_kCardPositon;
            m_kCard.gameObject.transform.localScale = m_kCardScale;
            m_kCard.gameObject.SetActive( true );
        }
        m_kCard.SetReomoteCard( kCard );

        // The run index is zero-based, so index 0 shows as run 1.
        m_kTitle.text = string.Format( ConstString.UI_TuituRepeatBattleResultItem_Index,m_iIndex + 1 );

        int iOK = 0;
        for( int i = 0; i < ms_iMaxWeaponCount; ++i ){
            if( m_kWeaponIcon[i] == null ){
                continue;
            }
            if( rResult.Weapon != null )
            {
                // Skips slots past the end of the weapon list, null entries and weapons that fail
                // to parse; only shown weapons add to iOK.
                if(i < rResult.Weapon.Count && rResult.Weapon[i] != null)
                {
                    MagicWeapon kWeapon = Singleton<SYSMagicWeapon>.Instance().ParseWeapon( rResult.Weapon[i] );
                    if( kWeapon == null )
                        continue;
                    
                    m_kWeaponData[i] = kWeapon;
                    m_kWeaponIcon[i].SetWeapon( kWeapon, false );
                    // The icon is marked selected when the weapon's guid is 0.
                    m_kWeaponIcon[i].SetSelected(rResult.Weapon[i].guid == 0);
                    m_kWeaponIcon[i].gameObject.SetActive( true );
                    iOK++;
                    if(m_kWeaponSkillName[i])
                    {
                        m_kWeaponSkillName[i].text = kWeapon.GetPassiveSkillName();
                        m_kWeaponSkillName[i].gameObject.SetActive(true);
                    }
                    // The name label is shown even when the skill name is empty, but its
                    // background only when the name is non-empty.
                    if(m_kWeaponLabBG[i] && kWeapon.GetPassiveSkillName() != string.Empty)
                       m_kWeaponLabBG[i].gameObject.SetActive(true);
                }
            }
        }

        if( iOK <= 0 ){
            m_kNoWeapon.gameObject.SetActive( true );
        }
    }

    private void OnPress( GameObject go ,bool flag){
        // A release while a tip is open destroys it; any other press event goes on to ShowTip.
        if( !flag && m_kTip != null) {
            Destroy( m_kTip );
            return;
        }
        ShowTip( go );
    }

	private void ShowTip(GameObject go){
		// The tip is created once per open and placed at one of two offsets, depending on whether
		// the button's local x is below 100.
		if( m_kTip == null){
			m_kTip = Singleton<UIManager>.Instance().ShowTip();
            if(go.transform.localPosition.x < 100.0f)
                m_kTip.transform.localPosition = new Vector3(-0.6f,-0.2f,-1.0f);
            else
                m_kTip.transform.localPosition = new Vector3(-0.2f,-0.2f,-1.0f);
        }
        int index = -1;
        // An unmatched sender leaves the index at -1 and nothing is shown.
        for( int i = 0; i < ms_iMaxWeaponCount; ++i )
        {
             if(go == m_kBtnClick[i])
                index = i;
        }
        if(index < 0)
            return;
        MagicWeapon kWeapon = m_kWeaponData[index];
        if( kWeapon == null ){
            return;
        }
        // SetData hides slots that got no weapon this time, so this check keeps weapon data left
        // over from an earlier result out of the tip.
        if( !m_kWeaponIcon[index].gameObject.activeSelf ){
            return;
        }
        List<string> kList = Singleton<SYSMagicWeapon>.Instance().GetWeaponTipDesc( kWeapon );
        UITip kTip = m_kTip.GetComponent<UITip>();
        if( kTip == null ){
            return;
        }
        kTip.SetWeapon( kWeapon );
	}

    private void OnClick( GameObject go ){
        ShowTip( go );
    }
}
