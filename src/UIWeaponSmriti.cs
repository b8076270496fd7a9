/*
 * Drives a two-slot panel where the player picks a right weapon from the full list and then a left
 * weapon from a list filtered by the right weapon's enhance level. SYSMagicWeapon predicts the
 * enhance levels both weapons would end with, and a looping animation switches the stat labels
 * between current and predicted values. RefreshUI is the hub: selection callbacks, OnDisable and a
 * delayed Invoke all call it to rebuild names, icons, stats and cost. OnConfirm checks both
 * selections and the player's reels and money, opens a confirm dialog and sends the request.
 * Update then watches the magic-weapon dirty flag to play the success effect and reset the left
 * slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWeaponSmriti : MonoBehaviour
{
	public GameObject m_kBtnAddWeaponL;
	public GameObject m_kBtnAddWeaponR;
	public GameObject m_kBtnAddWeaponLBg;
	public GameObject m_kBtnAddWeaponRBg;
	public GameObject m_kBtnConfirm;
	public GameObject m_kBtnHelp;
	public GameObject m_kObjLabelL;
	public GameObject m_kObjLabelR;
	public GameObject m_kSuccessFx;
	public UITexture m_kTexConfirmBG;
	public UILabel m_kLabConfirmText;
	public UILabel m_kLabWeaponNameL;
	public UILabel m_kLabWeaponNameR;
	public UILabel m_kLabSmritiNum;
	public UILabel m_kLabDiamondNum;
	public UILabel m_kLabUsingState;
	public UILabel m_kLabLevelL;
	public UILabel m_kLabWuliL;
	public UILabel m_kLabZhiliL;
	public UILabel m_kLabBingliL;
	public UILabel m_kLabZhanliL;
	public UILabel m_kLabLevelR;
	public UILabel m_kLabWuliR;
	public UILabel m_kLabZhiliR;
	public UILabel m_kLabBingliR;
	public UILabel m_kLabZhanliR;
	public UIWidgetAlphaCtrl m_kWidgetL;
	public UIWidgetAlphaCtrl m_kWidgetR;
	
	private UIMagicWeapon m_kWeaponIconL;
	private UIMagicWeapon m_kWeaponIconR;
	private int m_nWeaponGuidL;
	private int m_nWeaponGuidR;
	
	private int m_nSmritiReelNum;
	private int m_nDiamondNum;
	private int m_nNeedSmritiLevel;
	
	private MagicWeapon m_kLCurWeapon;
	private MagicWeapon m_kLNextWeapon;
	private MagicWeapon m_kLNextTmpWeapon;
	
	private MagicWeapon m_kRCurWeapon;
	private MagicWeapon m_kRNextWeapon;
	private MagicWeapon m_kRNextTmpWeapon;
	
	/// <summary>
	/// Snapshot of the magic-weapon dirty flag, taken when the component is created; Update
	/// compares against it to detect that weapon data changed (for example after a confirmed
	/// request) and then stores the new value.
	/// </summary>
	private int m_nDirtyResult = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_MagicWeapon);
	
	void Start()
	{
		// Icons are created only once, parented under their add buttons at 1.2 scale, and kept
		// hidden until a weapon is chosen.
		if(m_kWeaponIconL == null)
		{
			m_kWeaponIconL = SYSMagicWeapon.GetUIWeaponIcon();
			m_kWeaponIconL.transform.parent = m_kBtnAddWeaponL.transform;
			m_kWeaponIconL.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			m_kWeaponIconL.transform.localPosition = new Vector3(10f, 0f, -5f);
		}
		m_kWeaponIconL.gameObject.SetActive(false);
		
		if(m_kWeaponIconR == null)
		{
			m_kWeaponIconR = SYSMagicWeapon.GetUIWeaponIcon();
			m_kWeaponIconR.transform.parent = m_kBtnAddWeaponR.transform;
			m_kWeaponIconR.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			m_kWeaponIconR.transform.localPosition = new Vector3(10f, 0f, -5f);
		}
		m_kWeaponIconR.gameObject.SetActive(false);
		
		UIEventListener.Get(m_kBtnAddWeaponL).onClick += OnAddWeaponL;
		UIEventListener.Get(m_kBtnAddWeaponR).onClick += OnAddWeaponR;
		UIEventListener.Get(m_kBtnConfirm).onClick += OnConfirm;
		UIEventListener.Get(m_kBtnHelp).onClick += OnHelp;
		
		// The confirm button starts dimmed at 0.7 alpha; RefreshCost raises it to 1 only when both
		// costs are affordable.
		m_kTexConfirmBG.alpha = 0.7f;
		m_kLabConfirmText.alpha = 0.7f;
	}
	
	void Update()
	{
		// Any change in the flag counts, whatever caused it: the left selection is cleared, the
		// effect is restarted (off then on so it replays), and RefreshUI runs 1.5 seconds later.
		int nResult = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_MagicWeapon);
		if(nResult != m_nDirtyResult)
		{
			m_nWeaponGuidL = SYSMagicWeapon.INVALID_GUID;
			m_kSuccessFx.SetActive(false);
			m_kSuccessFx.SetActive(true);
			AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Smriti, "UIAudio/Smriti01", false);
			
			m_nDirtyResult = nResult;
			Invoke("RefreshUI", 1.5f);
		}
		
		// The rest of Update loops the comparison animation: each time a state passes 90% of its
		// length, ShowDesc flips the labels between current and predicted values and the animation
		// restarts, so the display alternates once per cycle.
		if(!gameObject.animation.isPlaying)
		{
			return;
		}
		
		foreach (AnimationState state in this.gameObject.GetComponent<Animation>())
		{
			if(state.normalizedTime >= 0.9f)
			{
				gameObject.animation.Stop();
				ShowDesc();
				gameObject.animation.Play();
			}
		}
	}
	
	private void OnAddWeaponL(GameObject kGo)
	{
		// The left list depends on the right weapon's enhance level, so a right weapon must be
		// chosen first.
		if(m_nWeaponGuidR == SYSMagicWeapon.INVALID_GUID)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Smriti_SelectWeaponRFirst);
			return;
		}
		MagicWeapon kWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_nWeaponGuidR);
		
		MagicWeaponFilterController filter = new MagicWeaponFilterController();
		// Builds the filter from the right weapon's enhance level plus one; for a right weapon at
		// +4 the filter gets 5, and the notice text shows 4.
		filter.AddFilter(new MagicWeaponEnhanceLevFilter(kWeapon.GetEnhanceLev() + 1), true);
		
		List<MagicWeapon> kListWeapon = new List<MagicWeapon>();
		kListWeapon.AddRange(Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Values);
		filter.Run(kListWeapon);
		
		MagicWeaponSort sorter = new MagicWeaponSort();
		sorter.Sort(kListWeapon);
		
		GameObject kUIObj = Singleton<UIManager>.Instance().ShowSelectWeaponUI();
		if(kUIObj == null)
			return;
		
		UIWeaponList kCompent = kUIObj.GetComponent<UIWeaponList>();
		kCompent.SetWeaponList(kListWeapon, string.Format(ConstString.UI_WeaponSmritiNotice, kWeapon.GetEnhanceLev()));
		kCompent.gameObject.SetActive(true);
		// The handler is added each time the list opens; only the first id of the returned
		// selection is used.
		kCompent.m_eventOnWeaponSelect += onSelectWeaponLOK;
	}
	
	private void onSelectWeaponLOK(List<int> nWeaponList)
	{
		// Expects the list to hold at least one id.
		m_nWeaponGuidL = nWeaponList[0];
		RefreshUI();
	}
	
	/// <summary>
	/// The right slot gets every weapon the player owns, passed through an empty filter controller
	/// and sorted.
	/// </summary>
	private void OnAddWeaponR(GameObject kGo)
	{
		MagicWeaponFilterController filter = new MagicWeaponFilterController();
		
		List<MagicWeapon> kListWeapon = new List<MagicWeapon>();
		kListWeapon.AddRange(Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Values);
		filter.Run(kListWeapon);
		
		MagicWeaponSort sorter = new MagicWeaponSort();
		sorter.Sort(kListWeapon);
		
		GameObject kUIObj = Singleton<UIManager>.Instance().ShowSelectWeaponUI();
		if(kUIObj == null)
			return;
		
		UIWeaponList kCompent = kUIObj.GetComponent<UIWeaponList>();
		kCompent.SetWeaponList(kListWeapon, string.Empty);
		kCompent.gameObject.SetActive(true);
		kCompent.m_eventOnWeaponSelect += onSelectWeaponROK;
	}
	
	private void onSelectWeaponROK(List<int> nWeaponList)
	{
		m_nWeaponGuidR = nWeaponList[0];
		// Changing the right weapon clears the left one, because the left candidates were filtered
		// by the old right weapon's level.
		m_nWeaponGuidL = SYSMagicWeapon.INVALID_GUID;
		RefreshUI();
	}
	
	/// <summary>
	/// Rebuilds the whole panel from the two guids. Each chosen side shows its plain stats and
	/// stops the animation. Only when both are chosen is the animation restarted with the predicted
	/// comparison. The cost always comes from the left weapon's enhance level, or 0 when the left
	/// slot is empty.
	/// </summary>
	private void RefreshUI()
	{
		string strNameL = ConstString.UI_Smriti_SelectWeaponL;
		string strNameR = ConstString.UI_Smriti_SelectWeaponR;
		m_kObjLabelL.SetActive(false);
		m_kObjLabelR.SetActive(false);
		// Reset so an empty left slot prices the operation at level 0.
		m_nNeedSmritiLevel = 0;
		
		if(m_nWeaponGuidL != SYSMagicWeapon.INVALID_GUID)
		{
			MagicWeapon kWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_nWeaponGuidL);
			strNameL = kWeapon.GetName();
			if(kWeapon.GetEnhanceLev() > 0)
			{
				strNameL += " + " + kWeapon.GetEnhanceLev();
			}
			GetWeaponDesc(kWeapon, m_kLabLevelL, m_kLabWuliL, m_kLabZhiliL, m_kLabBingliL, m_kLabZhanliL);
			m_kWidgetL.m_fAlpha = 1f;
			m_kLabUsingState.text = string.Empty;
			
			// Stops the comparison loop; it is restarted below only when both slots are filled.
			gameObject.animation.Stop();
			m_kWeaponIconL.SetWeapon(kWeapon);
			m_kWeaponIconL.gameObject.SetActive(true);
			m_kObjLabelL.SetActive(true);
			m_nNeedSmritiLevel = kWeapon.GetEnhanceLev();
		}
		
		if(m_nWeaponGuidR != SYSMagicWeapon.INVALID_GUID)
		{
			MagicWeapon kWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_nWeaponGuidR);
			strNameR = kWeapon.GetName();
			if(kWeapon.GetEnhanceLev() > 0)
			{
				strNameR += " + " + kWeapon.GetEnhanceLev();
			}
			GetWeaponDesc(kWeapon, m_kLabLevelR, m_kLabWuliR, m_kLabZhiliR, m_kLabBingliR, m_kLabZhanliR);
			m_kWidgetR.m_fAlpha = 1f;
			m_kLabUsingState.text = string.Empty;
			
			gameObject.animation.Stop();
			m_kWeaponIconR.SetWeapon(kWeapon);
			m_kWeaponIconR.gameObject.SetActive(true);
			m_kObjLabelR.SetActive(true);
		}
			
		if(m_nWeaponGuidL != SYSMagicWeapon.INVALID_GUID
		   && m_nWeaponGuidR != SYSMagicWeapon.INVALID_GUID)
		{
			m_kObjLabelL.SetActive(true);
			m_kObjLabelR.SetActive(true);
			m_kLabUsingState.gameObject.SetActive(true);
			m_kLCurWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_nWeaponGuidL);
			m_kRCurWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_nWeaponGuidR);
			
			// Predictions go into clones so the live weapon objects keep their real enhance
			// levels.
			m_kLNextWeapon = m_kLCurWeapon.Clone();
			m_kRNextWeapon = m_kRCurWeapon.Clone();
			
			int nNextLevL = 0;
			int nNextLevR = 0;
			// The right weapon is passed first, while the outputs come back left then right; the
			// clones receive the levels in that output order.
			Singleton<SYSMagicWeapon>.Instance().MagicWeaponSmriti(m_kRCurWeapon, 
				m_kLCurWeapon, out nNextLevL, out nNextLevR);
			
			m_kLNextWeapon.SetEnhanceLev(nNextLevL);
			m_kRNextWeapon.SetEnhanceLev(nNextLevR);
			
			// Labels are cleared before ShowDesc fills them with either the predicted or the
			// current values.
			ClearText();
			ShowDesc();
			gameObject.animation.Play();
			m_nNeedSmritiLevel = m_kLCurWeapon.GetEnhanceLev();
		}
		else
		{
			m_kLabUsingState.gameObject.SetActive(false);
		}
		
		// The empty-slot backgrounds show only for slots with no weapon.
		m_kBtnAddWeaponLBg.SetActive(m_nWeaponGuidL == SYSMagicWeapon.INVALID_GUID);
		m_kBtnAddWeaponRBg.SetActive(m_nWeaponGuidR == SYSMagicWeapon.INVALID_GUID);
		
		if(m_nWeaponGuidL != SYSMagicWeapon.INVALID_GUID)
		{
			m_kWeaponIconL.SetWeapon(m_nWeaponGuidL);
		}
		m_kWeaponIconL.gameObject.SetActive(m_nWeaponGuidL != SYSMagicWeapon.INVALID_GUID);
		if(m_nWeaponGuidR != SYSMagicWeapon.INVALID_GUID)
		{
			m_kWeaponIconR.SetWeapon(m_nWeaponGuidR);
		}
		m_kWeaponIconR.gameObject.SetActive(m_nWeaponGuidR != SYSMagicWeapon.INVALID_GUID);
			
		m_kLabWeaponNameL.text = strNameL;
		m_kLabWeaponNameR.text = strNameR;
		// Recomputed last, so the cost matches the left level just set.
		RefreshCost(m_nNeedSmritiLevel);
	}
	
	private void ClearText()
	{
		m_kLabUsingState.text = string.Empty;
		m_kLabLevelL.text = string.Empty;
		m_kLabWuliL.text = string.Empty;
		m_kLabZhiliL.text = string.Empty;
		m_kLabBingliL.text = string.Empty;
		m_kLabZhanliL.text = string.Empty;
		m_kLabLevelR.text = string.Empty;
		m_kLabWuliR.text = string.Empty;
		m_kLabZhiliR.text = string.Empty;
		m_kLabBingliR.text = string.Empty;
		m_kLabZhanliR.text = string.Empty;
	}
	
	/// <summary>
	/// Toggles each side between predicted and current stats. When the temporary field is null it
	/// takes the predicted clone and the comparison is coloured; otherwise it is set back to null
	/// and the plain current values show. These fields are not reset by RefreshUI, so the phase
	/// continues from the last toggle. Only the left side also sets the use/not-use state text.
	/// </summary>
	private void ShowDesc()
	{
		//using
		if(m_kLNextTmpWeapon == null)
		{
			m_kLabUsingState.text = ConstString.UI_Smriti_Use;
			m_kLNextTmpWeapon = m_kLNextWeapon;
		}
		else
		{
			m_kLabUsingState.text = ConstString.UI_Smriti_NotUse;
			m_kLNextTmpWeapon = null;
		}
		GetWeaponDescCompare(m_kLCurWeapon, m_kLNextTmpWeapon,
			m_kLabLevelL, m_kLabWuliL, m_kLabZhiliL, m_kLabBingliL, m_kLabZhanliL);
		
		//unusing
		if(m_kRNextTmpWeapon == null)
		{
			m_kRNextTmpWeapon = m_kRNextWeapon;
		}
		else
		{
			m_kRNextTmpWeapon = null;
		}
		
		GetWeaponDescCompare(m_kRCurWeapon, m_kRNextTmpWeapon,
			m_kLabLevelR, m_kLabWuliR, m_kLabZhiliR, m_kLabBingliR, m_kLabZhanliR);
	}
	
	/// <summary>
	/// Recomputes the cost colours each time the panel is shown, against the player's balances at
	/// that moment.
	/// </summary>
	private void OnEnable()
	{
		RefreshCost(m_nNeedSmritiLevel);
	}
	
	/// <summary>
	/// Asks SYSMagicWeapon for the reel and diamond cost of the given level and caches both for
	/// OnConfirm. Each amount is tagged white when affordable and red when not, using NGUI colour
	/// tags. For example, a cost of 3 reels with 2 owned shows "[FF0000]3" and keeps the confirm
	/// button at 0.7 alpha.
	/// </summary>
	private void RefreshCost(int nLevel)
	{
		m_nSmritiReelNum = 0;
		m_nDiamondNum = 0;
		Singleton<SYSMagicWeapon>.Instance().GetWeaponSmritiCost(nLevel, 
			out m_nSmritiReelNum, out m_nDiamondNum);
		
		bool bSmriti = false;
		bool bDiamond = false;
		
		m_kLabDiamondNum.text = m_nDiamondNum.ToString();
		if(SYSInfoSystem.Instance().GetSmritiReel() >= m_nSmritiReelNum)
		{
			bSmriti = true;
			m_kLabSmritiNum.text = "[FFFFFF]" + m_nSmritiReelNum;
		}
		else
		{
			m_kLabSmritiNum.text = "[FF0000]" + m_nSmritiReelNum;
		}
		
		if(SYSInfoSystem.Instance().GetMoney() >= m_nDiamondNum)
		{
			bDiamond = true;
			m_kLabDiamondNum.text = "[FFFFFF]" + m_nDiamondNum;
		}
		else
		{
			m_kLabDiamondNum.text = "[FF0000]" + m_nDiamondNum;
		}
		
		// True only when both resources cover the cost.
		if(bSmriti && bDiamond == true)
		{
			m_kTexConfirmBG.alpha = 1f;
			m_kLabConfirmText.alpha = 1f;
		}
		else
		{
			m_kTexConfirmBG.alpha = 0.7f;
			m_kLabConfirmText.alpha = 0.7f;
		}
	}
	
	/// <summary>
	/// Each stat is the weapon's base attribute at index 0–2 plus the enhancement bonus for its
	/// type at attribute id 1–3 (the ids are one higher than the base indexes). Zhanli is the sum
	/// of the three; for example 120 + 80 + 50 gives 250.
	/// </summary>
	private void GetWeaponDesc(MagicWeapon weapon, UILabel level, UILabel wuli, 
			UILabel zhili, UILabel bingli, UILabel zhanli)
	{
		int nEnhanceLev = weapon.GetEnhanceLev();
		level.text = nEnhanceLev.ToString();
		int nAttrWuli = weapon.GetBaseAttr(0) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weapon.GetWeaponType(), 1, nEnhanceLev);
		int nAttrZhili = weapon.GetBaseAttr(1) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weapon.GetWeaponType(), 2, nEnhanceLev);
		int nAttrBingli = weapon.GetBaseAttr(2) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weapon.GetWeaponType(), 3, nEnhanceLev);
		int nAttrZhanli = nAttrWuli + nAttrZhili + nAttrBingli;
		
		wuli.text = nAttrWuli.ToString();
		zhili.text = nAttrZhili.ToString();
		bingli.text = nAttrBingli.ToString();
		zhanli.text = nAttrZhanli.ToString();
	}
	
	/// <summary>
	/// Computes current and next stats the same way as GetWeaponDesc and labels the next values.
	/// Values lower than current are red, higher ones green ([66FF00]), and equal ones uncoloured;
	/// [-] closes each colour tag.
	/// </summary>
	private void GetWeaponDescCompare(MagicWeapon weaponCur, MagicWeapon weaponNext, UILabel level, 
	                           UILabel wuli, UILabel zhili, UILabel bingli, UILabel zhanli)
	{
		//当前现有魔武数据计算
		int nCurEnhanceLev = weaponCur.GetEnhanceLev();
		int nCurAttrWuli = weaponCur.GetBaseAttr(0) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weaponCur.GetWeaponType(), 1, nCurEnhanceLev);
		int nCurAttrZhili = weaponCur.GetBaseAttr(1) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weaponCur.GetWeaponType(), 2, nCurEnhanceLev);
		int nCurAttrBingli = weaponCur.GetBaseAttr(2) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weaponCur.GetWeaponType(), 3, nCurEnhanceLev);
		int nCurAttrZhanli = nCurAttrWuli + nCurAttrZhili + nCurAttrBingli;
		
		// With no next weapon (the "not use" phase of ShowDesc), the current stats are shown
		// without colour.
		if(weaponNext == null)
		{
			GetWeaponDesc(weaponCur, level, wuli, zhili, bingli, zhanli);
			return;
		}
		
		//预计生成魔武数据计算
		int nNextEnhanceLev = weaponNext.GetEnhanceLev();
		int nNextAttrWuli = weaponNext.GetBaseAttr(0) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weaponNext.GetWeaponType(), 1, nNextEnhanceLev);
		int nNextAttrZhili = weaponNext.GetBaseAttr(1) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weaponNext.GetWeaponType(), 2, nNextEnhanceLev);
		int nNextAttrBingli = weaponNext.GetBaseAttr(2) + 
			Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(
				weaponNext.GetWeaponType(), 3, nNextEnhanceLev);
		int nNextAttrZhanli = nNextAttrWuli + nNextAttrZhili + nNextAttrBingli;
		
		if(nCurEnhanceLev > nNextEnhanceLev)
		{
			level.text = "[FF0000]" + nNextEnhanceLev + "[-]";
		}
		else if(nCurEnhanceLev == nNextEnhanceLev)
		{
			level.text = nNextEnhanceLev.ToString();
		}
		else
		{
			level.text = "[66FF00]" + nNextEnhanceLev + "[-]";
		}
		
		if(nCurAttrWuli > nNextAttrWuli)
		{
			wuli.text = "[FF0000]" + nNextAttrWuli + "[-]";
		}
		else if(nCurAttrWuli == nNextAttrWuli)
		{
			wuli.text = nNextAttrWuli.ToString();
		}
		else
		{
			wuli.text = "[66FF00]" + nNextAttrWuli + "[-]";
		}
		
		if(nCurAttrZhili > nNextAttrZhili)
		{
			zhili.text = "[FF0000]" + nNextAttrZhili + "[-]";
		}
		else if(nCurAttrZhili == nNextAttrZhili)
		{
			zhili.text = nNextAttrZhili.ToString();
		}
		else
		{
			zhili.text = "[66FF00]" + nNextAttrZhili + "[-]";
		}
		
		if(nCurAttrBingli > nNextAttrBingli)
		{
			bingli.text = "[FF0000]" + nNextAttrBingli + "[-]";
		}
		else if(nCurAttrBingli == nNextAttrBingli)
		{
			bingli.text = nNextAttrBingli.ToString();
		}
		else
		{
			bingli.text = "[66FF00]" + nNextAttrBingli + "[-]";
		}
		
		if(nCurAttrZhanli > nNextAttrZhanli)
		{
			zhanli.text = "[FF0000]" + nNextAttrZhanli + "[-]";
		}
		else if(nCurAttrZhanli == nNextAttrZhanli)
		{
			zhanli.text = nNextAttrZhanli.ToString();
		}
		else
		{
			zhanli.text = "[66FF00]" + nNextAttrZhanli + "[-]";
		}
	}
	
	/// <summary>
	/// Checks run in order: right selection, left selection, reels, then money. The costs compared
	/// are those cached by the last RefreshCost.
	/// </summary>
	private void OnConfirm(GameObject kGo)
	{
		if(m_nWeaponGuidR == SYSMagicWeapon.INVALID_GUID)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Smriti_SelectWeaponRFirst);
			return;
		}
		if(m_nWeaponGuidL == SYSMagicWeapon.INVALID_GUID)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Smriti_SelectWeaponLFirst);
			return;
		}
		if(m_nSmritiReelNum > SYSInfoSystem.Instance().GetSmritiReel())
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.Smriti_SmritiReelNotEnough);
			return;
		}
		if(m_nDiamondNum > SYSInfoSystem.Instance().GetMoney())
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.Smriti_DiamondNotEnough);
			return;
		}
		GameObject kUIObj = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Smirit_Confirm);
		// The actual request is sent only from the dialog's confirm event.
		kUIObj.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += onSmritiConfirm;
		kUIObj.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += onSmritiCancel;
	}
	
	private void onSmritiConfirm()
	{
		// Sends both guids to SYSMagicWeapon; the panel reacts later through the dirty flag
		// checked in Update.
		Singleton<SYSMagicWeapon>.Instance().OnReqSmritiWeapon(m_nWeaponGuidL, m_nWeaponGuidR);
	}
	
	private void onSmritiCancel()
	{
		
	}
	
	private void OnHelp(GameObject kGo)
	{
		Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_WeaponSmriti);
	}
	
	void OnDisable()
	{
		// Clears both selections so the panel reopens empty, and refreshes the labels and cost for
		// that empty state.
		m_nWeaponGuidR = SYSCardSystem.INVALID_GUID;
		m_nWeaponGuidL = SYSCardSystem.INVALID_GUID;
		RefreshUI();
	}
}
