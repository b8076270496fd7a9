/*
 * Lists the player's online friends so a chat can be started with one. SetData checks the friend
 * data, grows the item pool, requests fresh friend info and shows the panel. Update polls the
 * friend-asset dirty flag, and when it changes, RefreshUI fills the items from the current friend
 * list.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using sanguoprotocol;

public class UIChatFriendSelectPanel : MonoBehaviour
{
	public UIChat m_kUIChat;

	public GameObject m_kGrid;

	public GameObject m_kFriendItem;

	public GameObject m_kClose;

	private FriendAesst kFriendAesst;

	private List<UIChatFriendItem> kList = new List<UIChatFriendItem>();

	private int Max_Friend_Count;

	/// <summary>
	/// Read at construction, so only a change after that point triggers a refresh.
	/// </summary>
	private int m_nDataDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_FriendAsset);

	private void Start()
	{
		UIEventListener.Get(m_kClose).onClick += OnClose;
	}

	public void SetData()
	{
		kFriendAesst = PlayerData.Instance().GetDataObject<FriendAesst>(DataTypeIndex.DTI_FriendAsset);
		if (kFriendAesst == null || kFriendAesst.kFriendAesst == null)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Chat_Error01);
			return;
		}
		m_kFriendItem.SetActive(false);
		// The pool grows to the friend count each time the panel is opened. RefreshUI is capped at
		// Max_Friend_Count.
		if (kList.Count < kFriendAesst.kFriendAesst.Count)
		{
			Max_Friend_Count = kFriendAesst.kFriendAesst.Count;
			for (int i = kList.Count; i < Max_Friend_Count; i++)
			{
				GameObject gameObject = NGUITools.AddChild(m_kGrid.gameObject, m_kFriendItem);
				kList.Add(gameObject.GetComponent<UIChatFriendItem>());
			}
		}
		Singleton<SYSFriendSystem>.Instance().ReqFriendInfo((int)PlayerData.Instance().GetPlayerID());
		base.gameObject.SetActive(true);
	}

	private void Update()
	{
		int dataDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_FriendAsset);
		if (m_nDataDirtyflag != dataDirtyFlag)
		{
			m_nDataDirtyflag = dataDirtyFlag;
			RefreshUI();
		}
	}

	private void RefreshUI()
	{
		foreach (UIChatFriendItem kItem in kList)
		{
			kItem.gameObject.SetActive(false);
		}
		kFriendAesst = PlayerData.Instance().GetDataObject<FriendAesst>(DataTypeIndex.DTI_FriendAsset);
		if (kFriendAesst != null && kFriendAesst.kFriendAesst != null)
		{
			// Each friend keeps its list index, so an offline friend leaves a hidden item in its
			// slot. Nothing is shown while Max_Friend_Count is still 0, before SetData has set it.
			for (int i = 0; i < Max_Friend_Count && i < kFriendAesst.kFriendAesst.Count; i++)
			{
				if (kFriendAesst.kFriendAesst[i].bOnLine > 0)
				{
					kList[i].SetData(kFriendAesst.kFriendAesst[i]);
					kList[i].gameObject.SetActive(true);
				}
			}
			// Tells the NGUI grid to lay out its children again.
			m_kGrid.GetComponent<UIGrid>().repositionNow = true;
		}
	}

	private void OnClose(GameObject kGo)
	{
		base.gameObject.SetActive(false);
	}
}
