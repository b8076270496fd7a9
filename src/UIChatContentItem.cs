/*
 * Renders one chat message as a bubble row. SetData fills in the name line, the portrait, the
 * message text with an optional inline face icon, and coloured item names. It then sizes the
 * background sprite and the click collider to the wrapped text, and stores the vertical offset the
 * parent panel uses to stack rows. Clicking the bubble opens a tip for the first attached item,
 * and clicking the character button requests the sender's player info; both handlers read the
 * message saved by the last accepted SetData.
 */
using System;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
using sanguoprotocol;

public class UIChatContentItem : MonoBehaviour
{
	public UIChat m_kPanelChat;
	public UILabel m_kLabContent;
	public UISprite m_kSpriteBg;
	private UIPortraitById m_kHead;
	public UILabel m_kLabName;
	public UITexture m_kTexFaceIcon;
	public BoxCollider m_kCollider;
	public GameObject m_kBtnCharInfo;
	public UIChatContentPanel m_kPanelParent;
	private Vector3 vHeadPos = new Vector3(-250f, 0.0f, -2f);
	private ChatMsg m_kMsg = new ChatMsg();
	/// <summary>
	/// Set by SetData to the bubble height plus 40, negated; for example, a height of 90 gives
	/// -130. The panel subtracts GetOffset, so each row sits that far above the one before it.
	/// </summary>
	private float m_fOffsetY = 0.0f;
	private int m_nIndex = 0;
	private int m_nPlayerID = -1;

	private void Start()
	{
		UIEventListener.Get(m_kCollider.gameObject).onClick += OnShowTip;
		UIEventListener.Get(m_kBtnCharInfo).onClick += OnCharInfo;
	}

	private void Update()
	{
	}

	private void SetRankFx(GameObject kGo, bool flag)
	{
		UIPortrait uiPortrait = kGo.GetComponent<UIPortrait>();
		if (uiPortrait == null)
		{
			return;
		}
		uiPortrait.SetTopListFx(flag);
	}

	/// <summary>
	/// Builds the NGUI-markup name line. Type 0 messages get only the bracketed ConstString title.
	/// Other messages get the colour-tagged sender name, a bracketed title looked up from the
	/// zhanli level, and a rank description when the rank type is non-negative and the rank number
	/// is 1 to 10. The portrait's top-list effect is cleared first and switched on only for rank 1
	/// of type 100.
	/// </summary>
	private string SetNameTitle(ChatMsg rInfo)
	{
		string result = string.Empty;
		string text = "[fedc6f]" + rInfo.strSrcName + "[-]";
		string empty = string.Empty;
		string empty2 = string.Empty;
		if (rInfo.iChatType == 0)
		{
			result = "[" + ConstString.UI_Chat_Title01 + "]";
		}
		else
		{
			int zhanliLevel = SYSInfoSystem.Instance().GetZhanliLevel(rInfo.iZhanliLevel);
			CSVZhanliLevel.Item item = CSVZhanliLevel.Instance().GetItem(zhanliLevel);
			if (item != null)
			{
				empty = "[" + item.strTitle + "]";
			}
			SetRankFx(m_kHead.gameObject, false);
			if (rInfo.iRankType >= 0 && rInfo.iRankNum >= 1 && rInfo.iRankNum <= 10)
			{
				empty2 = UTF8String.GetChatRankDesc(rInfo.iRankType, rInfo.iRankNum);
				if (rInfo.iRankType == 100 && rInfo.iRankNum == 1 && m_kHead != null)
				{
					SetRankFx(m_kHead.gameObject, true);
				}
			}
			result = text + empty + empty2;
		}
		return result;
	}

	public void SetData(ChatMessage rInfo, int nIndex)
	{
		m_kTexFaceIcon.gameObject.SetActive(false);
		m_kLabContent.text = string.Empty;
		// Messages with empty content are skipped unless they are type 0. A skipped call keeps the
		// row's earlier data and active state, but the face icon and the content label have
		// already been cleared.
		if (rInfo != null && (!(rInfo.m_extraInfo.strContent == string.Empty) || rInfo.m_extraInfo.iChatType == 0))
		{
			m_kMsg = rInfo.m_extraInfo;
			m_nIndex = nIndex;
			m_nPlayerID = (int)rInfo.m_extraInfo.iSrcID;
			if (m_kHead == null)
			{
				m_kHead = UICardFactory.GetUIPortraitById();
				m_kHead.transform.parent = base.gameObject.transform;
				m_kHead.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				m_kHead.transform.localPosition = vHeadPos;
			}
			m_kLabName.text = SetNameTitle(m_kMsg);
			if (SYSServerSystem.Instance().BeConnectLan)
			{
				m_kLabName.text = rInfo.m_extraInfo.iSrcID + SetNameTitle(m_kMsg);
			}
			if (rInfo.m_extraInfo.iChatType == 0)
			{
				// Type 0 messages show a fake card built from the GM section of the ini config. A
				// missing HeadPath gives an empty path and a missing HeadQuilty gives quality 4; a
				// HeadQuilty value that is not a number makes int.Parse throw.
				if (!Singleton<UT_IniConfigSystem>.Instance().Get("GM", "HeadPath", out string pValue))
				{
					pValue = string.Empty;
				}
				int quality;
				if (!Singleton<UT_IniConfigSystem>.Instance().Get("GM", "HeadQuilty", out string pValue2))
				{
					quality = 4;
				}
				else
				{
					quality = int.Parse(pValue2);
				}
				m_kHead.SetFakeCard(quality, pValue);
			}
			else
			{
				m_kHead.SetId(m_kMsg.iHeadCardID);
			}
			string content = m_kMsg.strContent;
			string faceNameInMsg = Singleton<SYSChat>.Instance().GetFaceNameInMsg(content);
			Vector3 point = Vector3.zero;
			string content2 = string.Empty;
			// GetFacePosByLabel runs only when the face name is non-empty and occurs in the
			// content. It supplies the text to display in content2, the face's label-space
			// position in point.x and point.y, and its CSVChatFace id in point.z; a zero point
			// leaves the icon hidden.
			if (content.IndexOf(faceNameInMsg) > -1 && faceNameInMsg != string.Empty)
			{
				Singleton<SYSChat>.Instance().GetFacePosByLabel(content, m_kLabContent, out point, out content2);
				if (point != Vector3.zero)
				{
					// The point is scaled by the label's scale, and its y is reduced by 1 and
					// negated, then the result is raised by 2. For example, point (10, 3) at scale
					// 20 puts the icon at (200, -38) from the label.
					m_kTexFaceIcon.transform.localPosition = m_kLabContent.transform.localPosition + new Vector3(point.x * m_kLabContent.transform.localScale.x, (0f - (point.y - 1f)) * m_kLabContent.transform.localScale.y, 0f) + new Vector3(0f, 2f, 0f);
					string text = string.Empty;
					CSVChatFace.Item item = CSVChatFace.Instance().GetItem((int)point.z);
					if (item != null)
					{
						text = item.strPath;
					}
					RenderUtility.LoadUITexture(m_kTexFaceIcon, text, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
					m_kTexFaceIcon.gameObject.SetActive(true);
				}
			}
			else
			{
				content2 = content;
			}
			m_kLabContent.text = content2;
			// Wrapping uses the line width divided by the x scale, which is the unscaled width, so
			// the printed size below is multiplied back by the scale.
			string text2 = m_kLabContent.font.WrapText(m_kLabContent.text, (float)m_kLabContent.lineWidth / m_kLabContent.transform.localScale.x, 0, true, UIFont.SymbolStyle.None);
			Vector2 vector = m_kLabContent.font.CalculatePrintedSize(text2, false, UIFont.SymbolStyle.None);
			// Example at scale 20: a printed width of 10 gives 40 + 200 = 240, while a width of 20
			// gives 440, which is clamped to 370.
			float num = 40f + vector.x * m_kLabContent.transform.localScale.x;
			if (num > 370.0)
			{
				num = 370f;
			}
			// Height is 50 plus (printed height - 1) times the x scale, so a printed height of 3
			// at scale 20 gives 90.
			m_kSpriteBg.transform.localScale = new Vector3(num, 50f + (vector.y - 1f) * m_kLabContent.transform.localScale.x, 1f);
			// Only the first attached item is read. Type 1 is deserialized as a card and type 2 as
			// a magic weapon, and every bracketed occurrence of the item's name in the label is
			// wrapped in a colour tag. Any other type leaves the text unchanged.
			if (m_kMsg.items != null && m_kMsg.items.Count > 0)
			{
				int iType = m_kMsg.items[0].iType;
				MemoryStream source = new MemoryStream(m_kMsg.items[0].item);
				switch (iType)
				{
				case 1:
				{
					Card card = new Card();
					SingleCard singleCard = new SingleCard();
					singleCard = NetReciever.m_kSerializer.Deserialize(source, null, typeof(SingleCard)) as SingleCard;
					card.SetCsvId(singleCard.cardID);
					card.SetAdvancedLevel(singleCard.cardAdvLevel);
					string strCardName = card.Name();
					m_kLabContent.text = m_kLabContent.text.Replace("[" + strCardName + "]", "[FF0033][" + strCardName + "][-]");
					break;
				}
				case 2:
				{
					OneMagicWeapon oneMagicWeapon = new OneMagicWeapon();
					oneMagicWeapon = (NetReciever.m_kSerializer.Deserialize(source, null, typeof(OneMagicWeapon)) as OneMagicWeapon);
					MagicWeapon magicWeapon = Singleton<SYSMagicWeapon>.Instance().ParseWeapon(oneMagicWeapon);
					magicWeapon.SetEnhanceLev((int)oneMagicWeapon.enhanceLev);
					string text3 = magicWeapon.GetName();
					// An enhanced weapon is matched as name+level, such as name+3, so the
					// recolouring applies only when the text carries the same suffix.
					if (oneMagicWeapon.enhanceLev > 0)
					{
						text3 = text3 + "+" + oneMagicWeapon.enhanceLev;
					}
					m_kLabContent.text = m_kLabContent.text.Replace("[" + text3 + "]", "[0000FF][" + text3 + "][-]");
					break;
				}
				}
			}
			// The collider is centred half the bubble's width to the right of the sprite's
			// position and half its height below it, and is sized to the sprite's scale.
			m_kCollider.center = new Vector3(m_kSpriteBg.transform.localPosition.x + m_kSpriteBg.transform.localScale.x / 2f, m_kSpriteBg.transform.localPosition.y - m_kSpriteBg.transform.localScale.y / 2f, -1f);
			m_kCollider.size = new Vector3(m_kSpriteBg.transform.localScale.x, m_kSpriteBg.transform.localScale.y, 1f);
			if (rInfo.m_extraInfo.iSrcID != PlayerData.Instance().GetPlayerID())
			{
				m_kSpriteBg.spriteName = "chat_bg_1";
			}
			else
			{
				m_kSpriteBg.spriteName = "chat_bg_2";
			}
			m_fOffsetY = 0f - (m_kSpriteBg.transform.localScale.y + 40f);
			base.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Returns when there is no attached item. Type 1 loads the card tip prefab and fills its
	/// UICardTip with a Card built from the id, advance level and level. Type 2 takes the tip from
	/// UIManager and gives it the parsed weapon. Both place the tip at the chat panel's position,
	/// one unit nearer in z. A failed load or a missing component ends the handler before the tip
	/// is filled.
	/// </summary>
	private void OnShowTip(GameObject kGo)
	{
		if (m_kMsg == null || m_kMsg.items == null || m_kMsg.items.Count < 1)
		{
			return;
		}
		int iType = m_kMsg.items[0].iType;
		MemoryStream memoryStream = new MemoryStream(m_kMsg.items[0].item);
		switch (iType)
		{
		case 1:
		{
			SingleCard singleCard = new SingleCard();
			singleCard = (NetReciever.m_kSerializer.Deserialize(memoryStream, null, typeof(SingleCard)) as SingleCard);
			GameObject gameObject = ResourceMgr.LoadUIResources("UI/UI_Card_Tip_Prefab");
			if (gameObject == null)
			{
				break;
			}
			UICardDetail component = gameObject.GetComponent<UICardDetail>();
			if (component == null)
			{
				break;
			}
			UICardTip component2 = gameObject.GetComponent<UICardTip>();
			if (component2 == null)
			{
				break;
			}
			gameObject.transform.localPosition = m_kPanelChat.gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
			Card card = new Card();
			card.SetCsvId(singleCard.cardID);
			card.SetAdvancedLevel(singleCard.cardAdvLevel);
			card.SetLevel(singleCard.caredLevel);
			component2.SetData(singleCard, card, 0, false, false);
			break;
		}
		case 2:
		{
			OneMagicWeapon oneMagicWeapon = new OneMagicWeapon();
			oneMagicWeapon = (NetReciever.m_kSerializer.Deserialize(memoryStream, null, typeof(OneMagicWeapon)) as OneMagicWeapon);
			MagicWeapon magicWeapon = Singleton<SYSMagicWeapon>.Instance().ParseWeapon(oneMagicWeapon);
			GameObject gameObject2 = Singleton<UIManager>.Instance().ShowTip();
			if (gameObject2 == null)
			{
				break;
			}
			gameObject2.transform.localPosition = m_kPanelChat.transform.localPosition + new Vector3(0f, 0f, -1f);
			UITip component3 = gameObject2.GetComponent<UITip>();
			if (component3 != null)
			{
				component3.SetWeapon(magicWeapon);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Returns for the local player's own messages and for chat types 0, 3 and 4. Otherwise it
	/// targets the sender, requests their info, calls DisableScreenWaitForMsg and shows the info
	/// view. If the detail panel exists, it shows background 0 when CheckFriend returns an empty
	/// string and background 1 otherwise.
	/// </summary>
	private void OnCharInfo(GameObject kGo)
	{
		if (m_kMsg.iSrcID == PlayerData.Instance().GetPlayerID())
		{
			return;
		}
		switch (m_kMsg.iChatType)
		{
		case 0:
		case 3:
		case 4:
			return;
		}
		m_kPanelParent.m_kUIGlobalPlayerInfo.SetTargetPlayerId((uint)m_nPlayerID);
		Singleton<SysGlobalPlayerInfoSystem>.Instance().ReqGetPlayerInfoByID((uint)m_nPlayerID);
		Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(6, 0.1f, 2f);
		m_kPanelParent.m_kUIGlobalPlayerInfo.gameObject.SetActive(true);
		if (m_kPanelParent.m_kUIGlobalPlayerInfo.m_kPlayerDetail != null)
		{
			m_kPanelParent.m_kUIGlobalPlayerInfo.m_kPlayerDetail.Setdata(m_nPlayerID, true);
			bool flag = Singleton<SYSFriendSystem>.Instance().CheckFriend(m_nPlayerID) == string.Empty;
			m_kPanelParent.m_kUIGlobalPlayerInfo.m_kPlayerDetail.m_kBackGround_Add[0].SetActive(flag);
			m_kPanelParent.m_kUIGlobalPlayerInfo.m_kPlayerDetail.m_kBackGround_Add[1].SetActive(!flag);
		}
	}

	public Vector3 GetOffset()
	{
		return new Vector3(0f, m_fOffsetY, 0f);
	}
}
