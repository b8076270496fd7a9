/*
 * Shows one chat message as a list row. It fills the label, places an optional face texture,
 * measures the row height for the panel's stacking, and makes an attached card or magic weapon
 * clickable. The owning panel calls SetData and then reads GetOffset to place the row. Both
 * SetData and the click handler decode the first attached item from its serialized bytes, reading
 * type 1 as SingleCard and type 2 as OneMagicWeapon. SetData only recolors that item's name, while
 * a click opens a detail tip.
 */
using System.IO;
using sanguoprotocol;
using ProtoBuf;
using UnityEngine;

public class UIMainChatContentItem : MonoBehaviour
{
	public UIMainChatPanel m_kPanelChat = null;
	public UILabel m_kLabContent = null;
	public UITexture m_kTexFaceIcon = null;
	public BoxCollider m_kCollider = null;
	private ChatMessage m_kInfo = null;
	public float m_fOffsetY = 0f;

	private Vector3 vHeadPos = new Vector3( - 250f, 0f, -2f );

	void Start()
	{
		// SetData disables this collider when a message carries no items and enables it when it
		// does.
		UIEventListener.Get(m_kCollider.gameObject).onClick += OnShowTip;
    }

	public void SetData(ChatMessage rInfo)
	{
		// Clearing the label and icon first means a reused row shows no old text or icon when the
		// new message is null or empty.
		m_kLabContent.text = string.Empty;
		m_kTexFaceIcon.gameObject.SetActive( false );

		m_kInfo = rInfo;
		if( m_kInfo == null ) return;
		if( m_kInfo.m_extraInfo.strContent == string.Empty ) return;

		// 聊天内容表情处理
	    string strMsg = Singleton<SYSChat>.Instance().FormatMsg(m_kInfo.m_extraInfo);
		string strFaceName = Singleton<SYSChat>.Instance().GetFaceNameInMsg( strMsg );

		Vector3 vPos = Vector3.zero;
		string strMsgText = string.Empty;

		// The face is handled only when its name is non-empty and occurs in the formatted text.
		// Otherwise the formatted text is shown as is.
		if( strMsg.IndexOf( strFaceName ) > -1 
			&& strFaceName != string.Empty )
		{
			Singleton<SYSChat>.Instance().GetFacePosByLabel( strMsg, m_kLabContent, out vPos, out strMsgText );
			if( vPos != Vector3.zero )
			{
				// x and y of vPos are scaled by the label's scale. y is negated after subtracting
				// one, and the result is raised by 5 units from the label's position. z is used
				// below as the face's table id.
				m_kTexFaceIcon.transform.localPosition = m_kLabContent.transform.localPosition 
					+ new Vector3(vPos.x * m_kLabContent.transform.localScale.x
					, - ( vPos.y - 1.0f ) * m_kLabContent.transform.localScale.y
					, 0.0f )
					+ new Vector3( 0.0f, 5.0f, 0.0f );


				string strFacePath = string.Empty;
				// An unknown face id leaves the path empty, and the empty path is still passed to
				// the loader.
				CSVChatFace.Item rItem = CSVChatFace.Instance().GetItem( (int)vPos.z );
				if( rItem != null )
				{
					strFacePath = rItem.strPath;
				}
				RenderUtility.LoadUITexture( m_kTexFaceIcon, strFacePath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED ); //加载图片
				m_kTexFaceIcon.gameObject.SetActive( true );
			}
		}
		else
		{
			strMsgText = strMsg;
		}
		m_kLabContent.text = strMsgText;

		// The wrap width is divided by the label's x scale and the printed height is multiplied by
		// its y scale, plus 5 of padding. For example, a printed height of 2 at a y scale of 20
		// gives an offset of 45.
		string strPrintMsgContent = m_kLabContent.font.WrapText( m_kLabContent.text ,
			m_kLabContent.lineWidth / m_kLabContent.transform.localScale.x, 0, true, UIFont.SymbolStyle.None);
		Vector2 vSize = m_kLabContent.font.CalculatePrintedSize( strPrintMsgContent, true, UIFont.SymbolStyle.None );
		m_fOffsetY = 5.0f + vSize.y * m_kLabContent.transform.localScale.y;

		// 带道具、武将信息处理
		if( m_kInfo.m_extraInfo.items == null || m_kInfo.m_extraInfo.items.Count <= 0 )
		{
			m_kCollider.enabled = false;
		}
		else
		{
			string strChatTypeTitle = Singleton<SYSChat>.Instance().GetChatTypeTitleAndNameLength( m_kInfo.m_extraInfo );
			Vector2 vTitleSize = m_kLabContent.font.CalculatePrintedSize( strChatTypeTitle, true, UIFont.SymbolStyle.None );
			// The collider is placed right of the printed width of the title string, scaled like
			// the content, plus a fixed 75.
			m_kCollider.center = new Vector3( 75.0f + vTitleSize.x * m_kLabContent.transform.localScale.x, 0.0f, -1.0f );
			m_kCollider.enabled = true;

			// Only the first attached item is read. If the label holds that item's name in square
			// brackets, the name is wrapped in NGUI color tags.
			int nType = m_kInfo.m_extraInfo.items[0].iType;
            MemoryStream kStream = new MemoryStream(m_kInfo.m_extraInfo.items[0].item);

			switch( nType )
			{
			case 1:
				{
					Card rCard = new Card();
					SingleCard rSingleCard = new SingleCard();
					rSingleCard = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SingleCard)) as SingleCard;
					rCard.SetCsvId( rSingleCard.cardID );
					rCard.SetAdvancedLevel( rSingleCard.cardAdvLevel );
					string strCardName = rCard.Name();
					m_kLabContent.text = m_kLabContent.text.Replace("[" + strCardName + "]","[FF0033][" + strCardName + "][-]" );
					break;
				}
			case 2:
				{
					OneMagicWeapon rOneWeapon = new OneMagicWeapon();
					rOneWeapon = NetReciever.m_kSerializer.Deserialize( kStream, null, typeof(OneMagicWeapon) ) as OneMagicWeapon;
					MagicWeapon rWeapon = Singleton<SYSMagicWeapon>.Instance().ParseWeapon( rOneWeapon );
					rWeapon.SetEnhanceLev( rOneWeapon.enhanceLev );
					string strWeaponName = rWeapon.GetName();
					if( rOneWeapon.enhanceLev > 0 )
					{
						// When the weapon is enhanced, the search looks for the name plus the
						// level, such as [Name+3].
						strWeaponName = strWeaponName + "+" + rOneWeapon.enhanceLev;
					}		
					m_kLabContent.text = m_kLabContent.text.Replace("[" + strWeaponName + "]","[0000FF][" + strWeaponName + "][-]" );
					break;
				}
			}
		}

		// Rows whose message is null or empty return earlier and are not activated here.
		gameObject.SetActive( true );
	}

    private void OnShowTip(GameObject kGo)
	{
		if( m_kInfo.m_extraInfo == null 
			|| m_kInfo.m_extraInfo.items == null
			|| m_kInfo.m_extraInfo.items.Count < 1 )
		{
			return;
		}

		// This decodes the item the same way as SetData. For a card it also sets the level before
		// filling the tip.
		int nType = m_kInfo.m_extraInfo.items[0].iType;
		MemoryStream kStream = new MemoryStream( m_kInfo.m_extraInfo.items[0].item );

		switch( nType )
		{
		case 1:
			{
				SingleCard rSingleCard = new SingleCard();
				rSingleCard = NetReciever.m_kSerializer.Deserialize( kStream, null, typeof(SingleCard) ) as SingleCard;
				// The loaded tip needs both UICardDetail and UICardTip; if either is missing it
				// returns without filling the tip.
				GameObject kGo1 = ResourceMgr.LoadUIResources("UI/UI_Card_Tip_Prefab");
				if( kGo1 == null )
				{
					return;
				}

				UICardDetail rDetail = kGo1.GetComponent<UICardDetail>();
				if( rDetail == null )
				{
					return;
				}

				UICardTip rTip = kGo1.GetComponent<UICardTip>();
				if( rTip == null )
				{
					return;
				}

				kGo1.transform.localPosition = new Vector3( 0.0f, 0.0f, -1.0f );

				Card rCard = new Card();
				rCard.SetCsvId( rSingleCard.cardID );
				rCard.SetAdvancedLevel( rSingleCard.cardAdvLevel );
				rCard.SetLevel( rSingleCard.caredLevel );

				rTip.SetData( rSingleCard, rCard ,0 , false, false );
			}
			break;
		case 2:
			{
				OneMagicWeapon rOneWeapon = new OneMagicWeapon();
				rOneWeapon = NetReciever.m_kSerializer.Deserialize( kStream, null, typeof(OneMagicWeapon) ) as OneMagicWeapon;
				MagicWeapon rWeapon = Singleton<SYSMagicWeapon>.Instance().ParseWeapon( rOneWeapon );

				GameObject kGo2 = Singleton<UIManager>.Instance().ShowTip();
				if( kGo2 == null )
				{
					return;
				}

				kGo2.transform.localPosition = new Vector3( 0.0f, 0.0f, -1.0f );
				UITip rTip = kGo2.GetComponent<UITip>();
				if( rTip == null )
				{
					return;
				}

				rTip.SetWeapon( rWeapon );
			}
			break;
		}		
		
	}

	public Vector3 GetOffset()
	{
		// The panel adds this to the previous row's position when stacking rows.
		return new Vector3( 0.0f, m_fOffsetY, 0.0f );
	}

	public Vector3 GetOneLineOffset()
	{
		// One text line's height is taken as the label's y scale, the same factor SetData applies
		// to the printed height.
		return new Vector3( 0.0f, m_kLabContent.transform.localScale.y, 0.0f );
	}
}
