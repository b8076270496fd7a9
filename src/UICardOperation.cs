/*
 * Operation screen for a single owned card, identified by guid. Awake creates a hidden big-card
 * view under m_kAnchor, and SetData must come after it. SetData looks the card up, attaches the
 * title bar, shows that view, sets which tab buttons are visible and fills the detail, upgrade,
 * advance and stone panels. Buttons 0 to 3 switch between those panels and move the chosen tab's
 * highlight, icon and label; button 4 opens a separate advance-star screen. The Guide methods
 * press a tab from code, and the skill setters store tooltip strings for the Show methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICardOperation : MonoBehaviour {
	/// <summary>
	/// Slot order the code uses as literal indices into m_kButton and m_kPanel: 0 detail, 1
	/// upgrade, 2 advance, 3 stone, 4 advance-star.
	/// </summary>
	private enum EButtonType {
		EBT_Detail,
		EBT_Upgrade,
		EBT_Advance,
		EBT_Stone,
		EBT_AdvStar
	}

	/// <summary>
	/// Matches the 0 to 3 index range accepted by SetPassiveSkillList and ShowPassiveSkillTips.
	/// </summary>
	private const int MAX_PASSIVESKILL_COUNT = 4;

	/// <summary>
	/// Counts of m_kCahHideoff and m_KDragItem entries that Start adjusts for the CAH_America
	/// language.
	/// </summary>
	private const int CAH_HIDEOFF_COUNT = 3;

	private const int CAH_DRAGITEM_COUNT = 8;

	public UnityEngine.GameObject m_kAnchor;

	/// <summary>
	/// Sized from the static All_Button_Count declared below; static initializers run before any
	/// instance exists, so both arrays get 5 slots.
	/// </summary>
	public UnityEngine.GameObject[] m_kButton = new UnityEngine.GameObject[All_Button_Count];

	public UnityEngine.GameObject[] m_kPanel = new UnityEngine.GameObject[All_Button_Count];

	public UnityEngine.GameObject m_kBigCardShow;

	public UITexture m_kBigCardTex;

	public UITexture m_kBigCardBg;

	public UILabel m_kLabTips;

	public UnityEngine.GameObject[] m_kCahHideoff = new UnityEngine.GameObject[3];

	public UnityEngine.GameObject[] m_KDragItem = new UnityEngine.GameObject[8];

	/// <summary>
	/// Tab highlight, icon and label objects indexed like the tabs; RefreshButton resets indices 0
	/// to 3, so each list needs at least four entries.
	/// </summary>
	public List<UnityEngine.GameObject> kHighLightList = new List<UnityEngine.GameObject>();

	public List<UnityEngine.GameObject> kIconList = new List<UnityEngine.GameObject>();

	public List<UnityEngine.GameObject> kLabList = new List<UnityEngine.GameObject>();

	/// <summary>
	/// Checked and default positions differ only in z: a selected tab's icon and label move from
	/// -0.6 and -0.8 to -2 and -3.
	/// </summary>
	private UnityEngine.Vector3 vIconCheckedPos = new UnityEngine.Vector3(0f, 0f, -2f);

	private UnityEngine.Vector3 vLabCheckedPos = new UnityEngine.Vector3(0f, -20f, -3f);

	private UnityEngine.Vector3 vIconDefaultPos = new UnityEngine.Vector3(0f, 0f, -0.6f);

	private UnityEngine.Vector3 vLabDefaultPos = new UnityEngine.Vector3(0f, -20f, -0.8f);

	private UIPlayerCard m_kBigCard;

	private Card m_kCard;

	/// <summary>
	/// Stays INVALID_GUID until SetData stores the guid it was given, even if the lookup then
	/// fails.
	/// </summary>
	private int m_nGuid = SYSCardSystem.INVALID_GUID;

	private string m_strSkillList;

	/// <summary>
	/// Filled in call order and never cleared.
	/// </summary>
	private List<string> m_strPassiveSkillList = new List<string>();

	private static int All_Button_Count = 5;

	public void SetSkillList(string strDesc)
	{
		this.m_strSkillList = strDesc;
	}

	/// <summary>
	/// nIndex only gates the call to 0 to 3 and does not choose the slot: adding with indexes 2
	/// then 0 stores the strings at positions 0 and 1.
	/// </summary>
	public void SetPassiveSkillList(string strDescList, int nIndex)
	{
		if (nIndex < 0 || nIndex > 3)
		{
			return;
		}
		this.m_strPassiveSkillList.Add(strDescList);
	}

	/// <summary>
	/// Runs before SetData can use m_kBigCard. Local position and scale are set after reparenting
	/// because assigning transform.parent keeps the world transform.
	/// </summary>
	private void Awake()
	{
		this.m_kBigCard = UICardFactory.GetUIPlayerCard();
		this.m_kBigCard.transform.parent = this.m_kAnchor.transform;
		this.m_kBigCard.gameObject.transform.localPosition = new UnityEngine.Vector3(-265f, -5f, -1f);
		this.m_kBigCard.gameObject.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		this.m_kBigCard.gameObject.SetActive(false);
	}

	private void Start()
	{
		// For the CAH_America language the three hide-off objects are hidden and all eight drag
		// items shift 10 units left.
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			for (int i = 0; i < 3; i++)
			{
				this.m_kCahHideoff[i].SetActive(false);
			}
			for (int j = 0; j < 8; j++)
			{
				this.m_KDragItem[j].transform.localPosition -= new UnityEngine.Vector3(10f, 0f, 0f);
			}
		}
		for (int k = 0; k < UICardOperation.All_Button_Count; k++)
		{
			UIEventListener.Get(this.m_kButton[k]).onClick += new UIEventListener.VoidDelegate(this.OnClickBtn);
		}
		UIEventListener.Get(this.m_kBigCardShow).onClick += new UIEventListener.VoidDelegate(this.OnShowBigCard);
		UIEventListener.Get(this.m_kBigCardTex.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnHideBigCard);
	}

	/// <summary>
	/// On an unknown guid this shows a notice, destroys the object and returns before anything that
	/// needs m_kCard. Quality 5 gets the Fu title type; any other quality gets the normal one.
	/// </summary>
	public void SetData(int nGuid)
	{
		this.m_nGuid = nGuid;
		this.m_kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
		if (this.m_kCard == null)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice("Error Card!");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		UnityEngine.GameObject titleUI = UIManager.GetTitleUI();
		UIManager.AddChild(this.m_kAnchor, titleUI);
		titleUI.transform.localPosition = new UnityEngine.Vector3(0f, 285.2761f, -11f);
		if (this.m_kCard.Quality() == 5)
		{
			titleUI.GetComponent<UITitle>().SetTitleType(ETitleType.TT_Common_FuCard);
		}
		else
		{
			titleUI.GetComponent<UITitle>().SetTitleType(ETitleType.TT_Common_NormalCard);
		}
		this.RefreshCard();
		this.m_kBigCard.gameObject.SetActive(true);
		this.UpdateButtonState();
		this.InitUI();
	}

	public void RefreshCard()
	{
		this.m_kBigCard.SetCardGuid(this.m_nGuid, true);
	}

	private void OnTitleReturn()
	{
		Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Card_Operation);
	}

	private void UpdateButtonState()
	{
		UnityEngine.Color color = new UnityEngine.Color(1f, 1f, 1f);
		UnityEngine.Color color2 = new UnityEngine.Color(0.7f, 0.7f, 0.7f);
		// Buttons 1 to 3 follow module availability; button 0 is never touched here.
		this.m_kButton[1].SetActive(SYSInfoSystem.Instance().IsOpened(EModules.EM_Card_Levelup));
		this.m_kButton[2].SetActive(SYSInfoSystem.Instance().IsOpened(EModules.EM_Card_Advance));
		this.m_kButton[3].SetActive(SYSInfoSystem.Instance().IsOpened(EModules.EM_Card_Stone));
		List<int> canAdvStarCardListByQuality = Singleton<SYSCardSystem>.Instance().GetCanAdvStarCardListByQuality((ECardQuality)this.m_kCard.Quality());
		// Advance-star shows only when the card's CSV id is in the list for its quality and the
		// module is open.
		if (canAdvStarCardListByQuality.Contains(this.m_kCard.GetCsvId()) && SYSInfoSystem.Instance().IsOpened(EModules.EM_Card_AdvStar))
		{
			this.m_kButton[4].SetActive(true);
		}
		else
		{
			this.m_kButton[4].SetActive(false);
		}
	}

	private void ChangePanelState()
	{
		this.m_kPanel[0].SetActive(false);
		this.m_kPanel[1].SetActive(false);
		this.m_kPanel[2].SetActive(false);
		this.m_kPanel[3].SetActive(false);
		this.m_kPanel[4].SetActive(false);
	}

	/// <summary>
	/// Fills panels in order and returns at the first panel missing its component, which leaves
	/// later panels unfilled and skips the final reset that shows only the detail panel. Panel 4 is
	/// not filled here.
	/// </summary>
	private void InitUI()
	{
		UICardDetail component = this.m_kPanel[0].GetComponent<UICardDetail>();
		if (component == null)
		{
			return;
		}
		component.SetCardData(Singleton<SYSCardSystem>.Instance().FindOneCard(this.m_nGuid), this.m_nGuid, null);
		UICardUpgrade component2 = this.m_kPanel[1].GetComponent<UICardUpgrade>();
		if (component2 == null)
		{
			return;
		}
		component2.SetCardData(this.m_nGuid);
		UICardAdvance component3 = this.m_kPanel[2].GetComponent<UICardAdvance>();
		if (component3 == null)
		{
			return;
		}
		component3.SetCardData(this.m_nGuid);
		UICardStone component4 = this.m_kPanel[3].GetComponent<UICardStone>();
		if (component4 == null)
		{
			return;
		}
		component4.SetCardData(this.m_nGuid);
		this.ChangePanelState();
		this.m_kPanel[0].gameObject.SetActive(true);
	}

	private void OnClickBtn(UnityEngine.GameObject kGo)
	{
		if (kGo == this.m_kButton[0])
		{
			// Tabs 0 to 3 ignore a click on the tab already shown; the detail tab reloads the card
			// data every time it is opened.
			if (this.m_kPanel[0].gameObject.activeSelf)
			{
				return;
			}
			this.HideAllPanel();
			this.RefreshButton();
			this.m_kPanel[0].gameObject.SetActive(true);
			this.kHighLightList[0].gameObject.SetActive(true);
			this.kIconList[0].gameObject.transform.localPosition = this.vIconCheckedPos;
			this.kLabList[0].gameObject.transform.localPosition = this.vLabCheckedPos;
			UICardDetail component = this.m_kPanel[0].GetComponent<UICardDetail>();
			if (component == null)
			{
				return;
			}
			component.SetCardData(Singleton<SYSCardSystem>.Instance().FindOneCard(this.m_nGuid), this.m_nGuid, null);
		}
		else if (kGo == this.m_kButton[1])
		{
			if (this.m_kPanel[1].gameObject.activeSelf)
			{
				return;
			}
			this.HideAllPanel();
			this.RefreshButton();
			this.m_kPanel[1].gameObject.SetActive(true);
			this.kHighLightList[1].gameObject.SetActive(true);
			this.kIconList[1].gameObject.transform.localPosition = this.vIconCheckedPos;
			this.kLabList[1].gameObject.transform.localPosition = this.vLabCheckedPos;
		}
		else if (kGo == this.m_kButton[2])
		{
			if (this.m_kPanel[2].gameObject.activeSelf)
			{
				return;
			}
			// An eligibility failure for advance or stone only shows a notice and leaves the
			// current tab in place.
			if (!Singleton<SYSCardSystem>.Instance().CanAdvance(this.m_nGuid))
			{
				SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Card_CanNotAdvance);
				return;
			}
			this.HideAllPanel();
			this.RefreshButton();
			this.m_kPanel[2].gameObject.SetActive(true);
			this.kHighLightList[2].gameObject.SetActive(true);
			this.kIconList[2].gameObject.transform.localPosition = this.vIconCheckedPos;
			this.kLabList[2].gameObject.transform.localPosition = this.vLabCheckedPos;
		}
		else if (kGo == this.m_kButton[3])
		{
			if (this.m_kPanel[3].gameObject.activeSelf)
			{
				return;
			}
			if (!Singleton<SYSCardSystem>.Instance().CanInsetStone(this.m_nGuid))
			{
				SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_CARD_STONELIMIT);
				return;
			}
			this.RefreshButton();
			this.HideAllPanel();
			this.m_kPanel[3].gameObject.SetActive(true);
			this.kHighLightList[3].gameObject.SetActive(true);
			this.kIconList[3].gameObject.transform.localPosition = this.vIconCheckedPos;
			this.kLabList[3].gameObject.transform.localPosition = this.vLabCheckedPos;
		}
		else if (kGo == this.m_kButton[4])
		{
			// Button 4 leaves panels and highlights untouched and passes a copy of the parent id's
			// advance card list to the new screen.
			UnityEngine.GameObject gameObject = Singleton<UIManager>.Instance().ShowAdvStarUI();
			UIBuduiShengxing component2 = gameObject.GetComponent<UIBuduiShengxing>();
			List<int> list = new List<int>();
			List<int> advanceCardByParentId = Singleton<SYSCardSystem>.Instance().GetAdvanceCardByParentId(this.m_kCard.GetCsvId());
			for (int i = 0; i < advanceCardByParentId.Count; i++)
			{
				list.Add(advanceCardByParentId[i]);
			}
			component2.SetParam(list);
		}
	}

	private void RefreshButton()
	{
		// Stops at All_Button_Count - 1, so only indices 0 to 3 are reset.
		for (int i = 0; i < UICardOperation.All_Button_Count - 1; i++)
		{
			this.kHighLightList[i].gameObject.SetActive(false);
			this.kIconList[i].gameObject.transform.localPosition = this.vIconDefaultPos;
			this.kLabList[i].gameObject.transform.localPosition = this.vLabDefaultPos;
		}
	}

	private void OnShowBigCard(UnityEngine.GameObject kGo)
	{
		string texturePath = string.Empty;
		CSVCard.Item item = CSVCard.Instance().GetItem(this.m_kCard.GetCsvId());
		// Without a CSV row for the card, nothing is shown.
		if (item == null)
		{
			return;
		}
		texturePath = item.strCard;
		RenderUtility.LoadUITexture(this.m_kBigCardTex, texturePath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		this.m_kBigCardTex.gameObject.SetActive(true);
		this.m_kBigCardTex.GetComponent<PanelFade>().SetTextureAlpha(true);
		this.m_kBigCardBg.gameObject.SetActive(true);
	}

	private void OnHideBigCard(UnityEngine.GameObject kGo)
	{
		// The texture object stays active and is faded by PanelFade; only the background is
		// deactivated.
		this.m_kBigCardTex.GetComponent<PanelFade>().SetTextureAlpha(false);
		this.m_kBigCardBg.gameObject.SetActive(false);
	}

	public void ShowSkillTips()
	{
		// Shows whatever SetSkillList last stored, or null if it was never called.
		this.m_kLabTips.text = this.m_strSkillList;
	}

	public void ShowPassiveSkillTips(int nIndex)
	{
		if (nIndex < 0 || nIndex > 3)
		{
			return;
		}
		// Requires at least nIndex + 1 strings added through SetPassiveSkillList.
		this.m_kLabTips.text = this.m_strPassiveSkillList[nIndex];
	}

	private void HideAllPanel()
	{
		for (int i = 0; i < this.m_kPanel.Length; i++)
		{
			this.m_kPanel[i].SetActive(false);
		}
	}

	/// <summary>
	/// Only step 2 acts, pressing the advance tab through OnClickBtn with the same checks as a real
	/// click; GuideSiShengShi and GuideUpgrade do the same for the stone and upgrade tabs.
	/// </summary>
	public void GuideAdvance(int step)
	{
		int num = step;
		if (num != 2)
		{
		}
		else
		{
			this.OnClickBtn(this.m_kButton[2]);
		}
	}

	public void GuideSiShengShi(int step)
	{
		int num = step;
		if (num != 2)
		{
		}
		else
		{
			this.OnClickBtn(this.m_kButton[3]);
		}
	}

	public void GuideUpgrade(int step)
	{
		int num = step;
		if (num != 2)
		{
		}
		else
		{
			this.OnClickBtn(this.m_kButton[1]);
		}
	}
}
