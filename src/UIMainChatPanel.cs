/*
 * Shows recent chat messages on the main screen as a stack of pooled rows filtered by chat type.
 * It also opens the full chat window or the filter settings, and cycles a channel button.
 * RefreshUI runs on Start, after a filter change and on each new-message notification. It fetches
 * the messages, rebuilds the row pool if it is too small, fills rows in order, stacks them by each
 * row's measured height, and springs the view to the last filled row. The listener added in Awake
 * is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;
using ProtoBuf;


/// <summary>
/// 主界面聊天公告
/// </summary>
public class UIMainChatPanel : MonoBehaviour
{
	public SpringPanel m_kSpring = null;					// 弹性拖动
	public GameObject m_kBtnChangeChanel = null;
	public UISprite m_kSprChange = null;					// 切换的剩余秒数显示
	public UILabel m_kLabCurChannelName = null;				// 当前频道名
	public UISprite m_kSprCurChannelBg = null;				// 当前频道BG
	public GameObject m_kBtnConfig = null;					// 设置按钮
	public UIChatChannelConfig m_kPanelConfig = null;		// 频道筛选
	public GameObject m_kGrid = null;						// 内容容器
	public GameObject m_kClickPanel = null;					// 聊天内容点击板集
	/// <summary>
	/// These rows are clones of m_kChatItem. They are reused across refreshes and rebuilt only when
	/// fewer than the maximum message count exist.
	/// </summary>
	public List<UIMainChatContentItem> m_kMainChatContentList = new List<UIMainChatContentItem>();
	public UIMainChatContentItem m_kChatItem = null;
	private List<int> m_kFilterList = new List<int>();				// 过滤类型列表
	/// <summary>
	/// This drives only the channel button's label and colors; message filtering uses
	/// m_kFilterList.
	/// </summary>
	private int m_nCurChannel = (int)EChatMsgType.CMT_World;		// 当前频道
	/// <summary>
	/// CMT_Count means no fixed type. Start then allows every type from 0 to CMT_Count - 1, and the
	/// chat window opens on world.
	/// </summary>
	private EChatMsgType m_eDefaultType = EChatMsgType.CMT_Count;

	private int mDefaultMsgLength = 0;
	private int mChatMsgDirtyFlag = PlayerData.Instance().GetDataDirtyFlag( DataTypeIndex.DTI_ChatMsg );
	private List<ChatMessage> kAutoPlayAudioList = new List<ChatMessage>();

	void Awake()
	{
		// Every new-message notification rebuilds the whole list through RefreshUI.
		MessageHelper.AddListener<int>(MessageName.MN_GetNewChatMsg, RefreshUI);
	}
	void Start () 
	{
		if( m_kSprChange != null )
		{
			m_kSprChange.gameObject.SetActive( false );
			m_kSprChange.color = new Color( 1, 1, 1 );
		}

		ELevel n = Game.Instance().GetCurScene ();
		if ( m_eDefaultType != EChatMsgType.CMT_Count ) {
			m_kFilterList.Add( (int)m_eDefaultType );
		} else {
			for ( int i = 0, j = (int)EChatMsgType.CMT_Count; i < j; ++i ) {
				m_kFilterList.Add( i );
			}
		}

		m_kPanelConfig.SetFliter( m_kFilterList );
		RefreshUI( 0 );

		UIEventListener.Get( m_kClickPanel ).onClick += OnShowChatUI;

		if( m_kBtnConfig != null )
		{
			UIEventListener.Get( m_kBtnConfig ).onClick += OnShowConfigUI;
		}

		if( m_kBtnChangeChanel != null )
		{
			// Setting the button state before any click makes it show the starting channel.
			RefreshBtnState();
			UIEventListener.Get( m_kBtnChangeChanel ).onClick += OnChangeChannel;
			UIEventListener.Get( m_kBtnChangeChanel ).onPress += OnChangeChannelPress;
		}
	}

	void OnDestroy()
	{
		MessageHelper.RemoveListener<int>(MessageName.MN_GetNewChatMsg, RefreshUI);
	}

	void Update () 
	{
	}

	// 刷新切频道按钮状态
	private void RefreshBtnState()
	{
		if( m_kLabCurChannelName == null )
		{
			return;
		}
		switch( m_nCurChannel )
		{
		case (int)EChatMsgType.CMT_World:
			{
				m_kLabCurChannelName.text = ConstString.UI_Chat_world;
				m_kSprCurChannelBg.spriteName = "icon_btn_01_Tex";
				m_kSprChange.color = new Color( 88 / 255.0f, 1.0f, 207 / 255.0f );
			}
			break;
		case (int)EChatMsgType.CMT_Group:
			{
				m_kLabCurChannelName.text = ConstString.UI_Chat_Guild;
				m_kSprCurChannelBg.spriteName = "icon_btn_03_Tex";
				m_kSprChange.color = new Color( 88 / 255.0f, 186 / 255.0f, 1.0f );
			}
			break;
		}
	}

	private void RefreshUI( int nId )
	{
		List<ChatMessage> rList = Singleton<SYSChat>.Instance().GetMainChatMsg();
		if( rList == null ) return;

		int nMaxMsgCount = Singleton<SYSChat>.Instance().GetMaxNewMsgCount();

		// The template row stays hidden; only its clones are shown.
		m_kChatItem.gameObject.SetActive( false );
		// 物体数不够按新消息数创建
		if( m_kMainChatContentList == null 
			|| m_kMainChatContentList.Count < nMaxMsgCount )
		{
			// A pool that is too small is cleared and refilled with nMaxMsgCount new clones. If a
			// clone lacks the row component, the method returns with the pool partly filled.
			m_kMainChatContentList.Clear();
			for( int i = 0; i < nMaxMsgCount; i++ )
			{
				GameObject kGo = NGUITools.AddChild( m_kGrid.gameObject, m_kChatItem.gameObject );
				UIMainChatContentItem kPanel = kGo.GetComponent<UIMainChatContentItem>();
				if( kPanel == null )
				{
					return;
				}

				m_kMainChatContentList.Add( kPanel );
			}
		}

		List<ChatMessage> rFilterList = new List<ChatMessage>();

		for( int m = 0; m < rList.Count; m++ )
		{
			// Messages of chat type 0 pass every filter.
			if( m_kFilterList.Contains( rList[m].m_extraInfo.iChatType ) || rList[m].m_extraInfo.iChatType == 0 )
			{
				rFilterList.Add( rList[m] );
			}
		}

		int nShowListMaxId = -1;

		// Rows past the filtered count are hidden. nShowListMaxId ends at the last filled index,
		// or at -1 when nothing matches.
		for( int i = 0; i < m_kMainChatContentList.Count; i++ )
		{
			if( i < rFilterList.Count )
			{
				m_kMainChatContentList[i].SetData( rFilterList[i] );
				nShowListMaxId = i;
			}
			else
			{
				m_kMainChatContentList[i].gameObject.SetActive( false );
			}
		}

		// Row 0 sits at the origin and each later row sits at the previous one plus its own
		// offset. The loop stops at the first hidden row. For example, rows 1 and 2 with offsets
		// 25 and 45 land at y 25 and 70.
		for( int i = 0; i < m_kMainChatContentList.Count; i++ )
		{
			if( m_kMainChatContentList[i].gameObject.activeSelf == false )
			{
				break;
			}

			if( i == 0 )
			{
				m_kMainChatContentList[i].transform.localPosition = Vector3.zero;
			}
			else
			{
				m_kMainChatContentList[i].transform.localPosition = m_kMainChatContentList[i-1].transform.localPosition + m_kMainChatContentList[i].GetOffset();
			}
		}

		// 弹性拖动弹到底
		if( nShowListMaxId >= 0 && nShowListMaxId < m_kMainChatContentList.Count )
		{
			float fY = m_kMainChatContentList[nShowListMaxId].transform.localPosition.y;
			m_kSpring.target.y = -fY;
			m_kSpring.enabled = true;
		}
		else
		{
			m_kSpring.target.y = 0.0f;
			m_kSpring.enabled = true;
		}
	}

	/// <summary>
	/// 显示聊天界面
	/// </summary>
	public void OnShowChatUI( GameObject kGo )
	{
		GameObject kChat = Singleton<UIManager>.Instance().ShowChatUI();
		if( kChat == null )
		{
			return;
		}

		UIChat rChat = kChat.GetComponent<UIChat>();
		if( rChat == null )
		{
			return;
		}

		if ( m_eDefaultType == EChatMsgType.CMT_Count ) {
			rChat.SetDefaultChannel( EChatMsgType.CMT_World, 0 );
		} else {
			rChat.SetDefaultChannel( m_eDefaultType, 0 );
		}
	}

	// 显示设置聊天筛选
	private void OnShowConfigUI( GameObject kGo )
	{
		m_kPanelConfig.gameObject.SetActive( true );
	}

	public void SetFilterList( List<int> kList )
	{
		m_kFilterList = kList;
		// Hiding every row first means a row shows again only if RefreshUI's SetData activates it.
		for( int i = 0; i < m_kMainChatContentList.Count; i++ )
		{
			m_kMainChatContentList[i].gameObject.SetActive( false );
		}
		RefreshUI( 0 );
	}

	// 切换频道
	private void OnChangeChannel( GameObject kGo )
	{
		// A value below world jumps to world; otherwise it advances by one and wraps to world past
		// 3. RefreshBtnState changes the button only for world and guild.
		if( m_nCurChannel < (int)EChatMsgType.CMT_World )
		{
			m_nCurChannel = (int)EChatMsgType.CMT_World;
		}
		else
		{
			m_nCurChannel++;
			if( m_nCurChannel > 3 )
			{
				m_nCurChannel = (int)EChatMsgType.CMT_World;
			}
		}

		RefreshBtnState();
	}

	// 按下切换频道
	private void OnChangeChannelPress( GameObject kGo, bool bPress )
	{
		// m_kSprChange shows only while the button is held down.
		if( bPress )
		{
			m_kSprChange.gameObject.SetActive( true );
		}
		else
		{
			m_kSprChange.gameObject.SetActive( false );
		}
	}
}
