/*
 * Shows one friend in the chat friend picker with name, zhanli title and portrait. Clicking the
 * talk button opens a private channel using the id and name stored by SetData.
 */
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

public class UIChatFriendItem : MonoBehaviour
{
	public UILabel m_kNameLabel;
	public UILabel m_kZhanliLabel;
	public UITexture m_kTexCharType;
	public GameObject m_kBtnTalk;
	public GameObject m_kFriendPanel;
	public UIChat m_kPanelChat;
	private int m_nFriendId = 0;
	private string m_strFriendName;

	private UIPortraitById kCard;

	public void Start()
	{
		UIEventListener.Get(m_kBtnTalk).onClick += OnTalk;
	}

	public void SetData(FriendData rInfo)
	{
		// Null data, an empty name or a zero id leaves the item showing what it held before.
		if (rInfo == null || rInfo.strName == string.Empty || rInfo.iPlayerID == 0)
		{
			return;
		}
		m_nFriendId = rInfo.iPlayerID;
		m_strFriendName = rInfo.strName;
		m_kNameLabel.text = m_strFriendName;
		m_kZhanliLabel.text = SYSInfoSystem.Instance().GetZhanliTitle(rInfo.iZhanli);
		if (kCard == null)
		{
			kCard = UICardFactory.GetUIPortraitById();
			kCard.transform.parent = base.gameObject.transform;
			kCard.transform.localScale = new Vector3(1f, 1f, 1f);
			kCard.transform.localPosition = new Vector3(-180f, 1f, -2f);
			kCard.gameObject.SetActive(true);
		}
		kCard.SetId(rInfo.iCardID);
		// The top-list effect is switched on for rank 1 of type 100 and off otherwise, so a reused
		// item does not keep it.
		UIPortrait component = kCard.GetComponent<UIPortrait>();
		if (rInfo.iRankType >= 0 && rInfo.iRankType == 100 && rInfo.iRankNum == 1)
		{
			if (component == null)
			{
				// A missing UIPortrait ends SetData here, before the char-type texture is loaded.
				return;
			}
			component.SetTopListFx(true);
		}
		else if (component != null)
		{
			component.SetTopListFx(false);
		}
		CSVCard.Item item = CSVCard.Instance().GetItem(rInfo.iCardID);
		if (item != null)
		{
			string charBigTexName = SYSInfoSystem.Instance().GetCharBigTexName(rInfo.iCharType);
			RenderUtility.LoadUITexture(m_kTexCharType, charBigTexName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
			m_kTexCharType.gameObject.SetActive(false);
		}
	}

	public void OnTalk(GameObject kGo)
	{
		// Opens channel type 5, keyed by the friend's id and named after the friend, empty and
		// marked read, then hides the friend panel.
		ChatRecords newChannelInfo = new ChatRecords
		{
			channelType = 5,
			channelID = m_nFriendId,
			msgList = new List<ChatMessage>(),
			beRead = true,
			channelName = m_strFriendName
		};
		m_kPanelChat.AddChannel(newChannelInfo, false);
		m_kFriendPanel.SetActive(false);
	}
}
