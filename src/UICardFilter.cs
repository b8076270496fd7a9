/*
 * Multi-select filter panel with four groups of toggle buttons (quality, military type, advance
 * level, common), plus a check-all toggle, a close button and a confirm button. Awake hooks every
 * button. Each group handler finds the clicked button's index by reference, adds or removes that
 * value in the group's list, and swaps its sprite between ButtonChoose_Tex and ButtonNot_Tex.
 * Confirm hands the lists to a Lua function when one is set, otherwise sends them up the
 * hierarchy, and then hides the panel, which keeps the selections for the next time it is shown.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

public class UICardFilter : MonoBehaviour {
	/// <summary>
	/// Same value as the literal 14 that OnCheckAll compares the combined selection count against.
	/// </summary>
	private const int Max_Filter_Count = 14;

	/// <summary>
	/// Quality buttons, paired by index with m_kQualityFilterSprite; button i is stored as value i
	/// + 1 in m_kQualityList, while the other groups store i itself.
	/// </summary>
	public List<GameObject> m_kQualityFilter = new List<GameObject>();

	public List<UISprite> m_kQualityFilterSprite = new List<UISprite>();

	public List<GameObject> m_kMiliTypeFilter = new List<GameObject>();

	public List<UISprite> m_kMiliTypeSprite = new List<UISprite>();

	public List<GameObject> m_kAdvFilter = new List<GameObject>();

	public List<UISprite> m_kAdvSprite = new List<UISprite>();

	public List<GameObject> m_kCommonFilter = new List<GameObject>();

	public List<UISprite> m_kCommonSprite = new List<UISprite>();

	public UnityEngine.GameObject m_kConfirm;

	public UnityEngine.GameObject m_kCheckAll;

	public UISprite m_kCheckAllSprite;

	public UnityEngine.GameObject m_kClose;

	/// <summary>
	/// Selected values per group, in click order; only the group handlers and OnCheckAll change
	/// these lists.
	/// </summary>
	private List<int> m_kQualityList = new List<int>();

	private List<int> m_kMiliTypeList = new List<int>();

	private List<int> m_kAdvList = new List<int>();

	private List<int> m_kCommonList = new List<int>();

	/// <summary>
	/// OnConfirm takes the Lua path only when both this table and m_listenerLuaFunction are set;
	/// the table is passed as the first argument.
	/// </summary>
	public LuaTable m_listenerLuaTable;

	public LuaFunction m_listenerLuaFunction;

	/// <summary>
	/// Handlers are added with +=, so this must run once per instance. Each sprite list has to be
	/// at least as long as its button list, because handlers index it with the button's index.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < this.m_kQualityFilter.Count; i++)
		{
			UIEventListener.Get(this.m_kQualityFilter[i]).onClick += new UIEventListener.VoidDelegate(this.OnCheckQuality);
		}
		for (int j = 0; j < this.m_kMiliTypeFilter.Count; j++)
		{
			UIEventListener.Get(this.m_kMiliTypeFilter[j]).onClick += new UIEventListener.VoidDelegate(this.OnCheckMiliTypeType);
		}
		for (int k = 0; k < this.m_kAdvFilter.Count; k++)
		{
			UIEventListener.Get(this.m_kAdvFilter[k]).onClick += new UIEventListener.VoidDelegate(this.OnCheckAdvLevel);
		}
		for (int l = 0; l < this.m_kCommonFilter.Count; l++)
		{
			UIEventListener.Get(this.m_kCommonFilter[l]).onClick += new UIEventListener.VoidDelegate(this.OnCheckCommonLevel);
		}
		UIEventListener.Get(this.m_kConfirm).onClick += new UIEventListener.VoidDelegate(this.OnConfirm);
		UIEventListener.Get(this.m_kCheckAll).onClick += new UIEventListener.VoidDelegate(this.OnCheckAll);
		UIEventListener.Get(this.m_kClose).onClick += new UIEventListener.VoidDelegate(this.OnClose);
	}

	/// <summary>
	/// The loop does not stop at the first match. Unchecking a button also turns the check-all
	/// sprite off, but checking never turns it on, even when this completes every group.
	/// </summary>
	private void OnCheckQuality(GameObject kGo)
	{
		for (int i = 0; i < this.m_kQualityFilter.Count; i++)
		{
			if (kGo == this.m_kQualityFilter[i])
			{
				if (this.m_kQualityList.Contains(i + 1))
				{
					this.m_kQualityList.Remove(i + 1);
					this.m_kQualityFilterSprite[i].spriteName = "ButtonNot_Tex";
					this.SetCheckAll(false);
				}
				else
				{
					this.m_kQualityList.Add(i + 1);
					this.m_kQualityFilterSprite[i].spriteName = "ButtonChoose_Tex";
				}
			}
		}
	}

	private void OnCheckMiliTypeType(GameObject kGo)
	{
		for (int i = 0; i < this.m_kMiliTypeFilter.Count; i++)
		{
			if (kGo == this.m_kMiliTypeFilter[i])
			{
				if (this.m_kMiliTypeList.Contains(i))
				{
					this.m_kMiliTypeList.Remove(i);
					this.m_kMiliTypeSprite[i].spriteName = "ButtonNot_Tex";
					this.SetCheckAll(false);
				}
				else
				{
					this.m_kMiliTypeList.Add(i);
					this.m_kMiliTypeSprite[i].spriteName = "ButtonChoose_Tex";
				}
			}
		}
	}

	private void OnCheckAdvLevel(GameObject kGo)
	{
		for (int i = 0; i < this.m_kAdvFilter.Count; i++)
		{
			if (kGo == this.m_kAdvFilter[i])
			{
				if (this.m_kAdvList.Contains(i))
				{
					this.m_kAdvList.Remove(i);
					this.m_kAdvSprite[i].spriteName = "ButtonNot_Tex";
					this.SetCheckAll(false);
				}
				else
				{
					this.m_kAdvList.Add(i);
					this.m_kAdvSprite[i].spriteName = "ButtonChoose_Tex";
				}
			}
		}
	}

	private void OnCheckCommonLevel(GameObject kGo)
	{
		for (int i = 0; i < this.m_kCommonFilter.Count; i++)
		{
			if (kGo == this.m_kCommonFilter[i])
			{
				if (this.m_kCommonList.Contains(i))
				{
					this.m_kCommonList.Remove(i);
					this.m_kCommonSprite[i].spriteName = "ButtonNot_Tex";
					this.SetCheckAll(false);
				}
				else
				{
					this.m_kCommonList.Add(i);
					this.m_kCommonSprite[i].spriteName = "ButtonChoose_Tex";
				}
			}
		}
	}

	/// <summary>
	/// Only changes the check-all sprite; the selection lists are untouched.
	/// </summary>
	private void SetCheckAll(bool bAll)
	{
		this.m_kCheckAllSprite.spriteName = ((!bAll) ? "ButtonNot_Tex" : "ButtonChoose_Tex");
	}

	/// <summary>
	/// Chooses by total selection count: 1 to 13 selects everything, exactly 14 clears everything,
	/// and 0 or more than 14 also selects everything. For example, with 3 buttons selected the
	/// first branch fills all lists, and pressing again with all 14 selected clears them.
	/// </summary>
	private void OnCheckAll(GameObject kGo)
	{
		int num = (this.m_kQualityList != null) ? this.m_kQualityList.Count : 0;
		int num2 = (this.m_kMiliTypeList != null) ? this.m_kMiliTypeList.Count : 0;
		int num3 = (this.m_kAdvList != null) ? this.m_kAdvList.Count : 0;
		int num4 = (this.m_kCommonList != null) ? this.m_kCommonList.Count : 0;
		int num5 = num + num2 + num3 + num4;
		if (num5 > 0 && num5 < 14)
		{
			// Values are added only when missing, so the lists never hold duplicates; quality
			// again uses index + 1.
			for (int i = 0; i < this.m_kQualityFilter.Count; i++)
			{
				this.m_kQualityFilterSprite[i].spriteName = "ButtonChoose_Tex";
				if (!this.m_kQualityList.Contains(i + 1))
				{
					this.m_kQualityList.Add(i + 1);
				}
			}
			for (int j = 0; j < this.m_kMiliTypeFilter.Count; j++)
			{
				this.m_kMiliTypeSprite[j].spriteName = "ButtonChoose_Tex";
				if (!this.m_kMiliTypeList.Contains(j))
				{
					this.m_kMiliTypeList.Add(j);
				}
			}
			for (int k = 0; k < this.m_kAdvFilter.Count; k++)
			{
				this.m_kAdvSprite[k].spriteName = "ButtonChoose_Tex";
				if (!this.m_kAdvList.Contains(k))
				{
					this.m_kAdvList.Add(k);
				}
			}
			for (int l = 0; l < this.m_kCommonFilter.Count; l++)
			{
				this.m_kCommonSprite[l].spriteName = "ButtonChoose_Tex";
				if (!this.m_kCommonList.Contains(l))
				{
					this.m_kCommonList.Add(l);
				}
			}
			this.SetCheckAll(true);
		}
		else if (num5 == 14)
		{
			// Clear is repeated on every pass; a group with no buttons is left as it was.
			for (int m = 0; m < this.m_kQualityFilter.Count; m++)
			{
				this.m_kQualityFilterSprite[m].spriteName = "ButtonNot_Tex";
				this.m_kQualityList.Clear();
			}
			for (int n = 0; n < this.m_kMiliTypeFilter.Count; n++)
			{
				this.m_kMiliTypeSprite[n].spriteName = "ButtonNot_Tex";
				this.m_kMiliTypeList.Clear();
			}
			for (int num6 = 0; num6 < this.m_kAdvFilter.Count; num6++)
			{
				this.m_kAdvSprite[num6].spriteName = "ButtonNot_Tex";
				this.m_kAdvList.Clear();
			}
			for (int num7 = 0; num7 < this.m_kCommonFilter.Count; num7++)
			{
				this.m_kCommonSprite[num7].spriteName = "ButtonNot_Tex";
				this.m_kCommonList.Clear();
			}
			this.SetCheckAll(false);
		}
		else
		{
			for (int num8 = 0; num8 < this.m_kQualityFilter.Count; num8++)
			{
				this.m_kQualityFilterSprite[num8].spriteName = "ButtonChoose_Tex";
				if (!this.m_kQualityList.Contains(num8 + 1))
				{
					this.m_kQualityList.Add(num8 + 1);
				}
			}
			for (int num9 = 0; num9 < this.m_kMiliTypeFilter.Count; num9++)
			{
				this.m_kMiliTypeSprite[num9].spriteName = "ButtonChoose_Tex";
				if (!this.m_kMiliTypeList.Contains(num9))
				{
					this.m_kMiliTypeList.Add(num9);
				}
			}
			for (int num10 = 0; num10 < this.m_kAdvFilter.Count; num10++)
			{
				this.m_kAdvSprite[num10].spriteName = "ButtonChoose_Tex";
				if (!this.m_kAdvList.Contains(num10))
				{
					this.m_kAdvList.Add(num10);
				}
			}
			for (int num11 = 0; num11 < this.m_kCommonFilter.Count; num11++)
			{
				this.m_kCommonSprite[num11].spriteName = "ButtonChoose_Tex";
				if (!this.m_kCommonList.Contains(num11))
				{
					this.m_kCommonList.Add(num11);
				}
			}
			this.SetCheckAll(true);
		}
	}

	/// <summary>
	/// Deactivates rather than destroys, so the lists and sprites keep their state.
	/// </summary>
	private void OnClose(GameObject kGo)
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The Lua call receives the table and the quality, military type and advance lists; the common
	/// list is sent only on the SendMessageUpwards path.
	/// </summary>
	private void OnConfirm(GameObject kGo)
	{
		if (this.m_listenerLuaTable != null && this.m_listenerLuaFunction != null)
		{
			this.m_listenerLuaFunction.Call(new object[]
			{
				this.m_listenerLuaTable,
				this.m_kQualityList,
				this.m_kMiliTypeList,
				this.m_kAdvList
			});
		}
		else
		{
			// SendMessageUpwards calls the named method on this object and its ancestors with the
			// list object itself, so a receiver that keeps it sees later toggles.
			base.SendMessageUpwards("SetQualityFilterList", this.m_kQualityList);
			base.SendMessageUpwards("SetMiliTypeFilterList", this.m_kMiliTypeList);
			base.SendMessageUpwards("SetAdvLevelFilterList", this.m_kAdvList);
			base.SendMessageUpwards("SetCommonFilterList", this.m_kCommonList);
		}
		// Runs after either path, so receivers get the lists before the panel is hidden.
		this.OnClose(base.gameObject);
	}
}
