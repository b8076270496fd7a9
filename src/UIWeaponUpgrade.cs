/*
 * Drives a magic-weapon enhance panel. It shows the current and next-level stat totals, the
 * success rate as digit sprites, and the card soul and blood costs, or a summary once the weapon
 * is at max level. SetWeapon stores the weapon, reads the max level and calls RefreshUI, which
 * caches the costs, rate and level that OnConfirm checks later. OnConfirm validates the request,
 * asks for confirmation when needed, and then OnDoUpgrade sets m_bFlag and sends Enhance. The next
 * SetWeapon call compares the new level with m_nPreLevel to pick the success or failure notice.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWeaponUpgrade: MonoBehaviour {
	
	public GameObject m_kCanUpgradeObj;
	public GameObject m_kMaxlevelObj;
	
	public UILabel m_kLabCurLevel;
	public UILabel m_kLabCurWuli;
	public UILabel m_kLabCurZhili;
	public UILabel m_kLabCurBingli;

	public UILabel m_kLabNextLevel;
	public UILabel m_kLabNextWuli;
	public UILabel m_kLabNextZhili;
	public UILabel m_kLabNextBingli;
	
	public UILabel m_kMaxLevelDesc;
	
	public UILabel m_kNeedCardSoul;
	public UILabel m_kNeedBlood;

	public GameObject m_kBtnConfirm;
	public GameObject m_kBtnHelp;
	
	public UIWeaponOperationNotice m_kOperationNotic;

	//玩家消耗，单位：点数
	private int m_nNeedCardSoul;
	private int m_nNeedBlood;

	private UIMagicWeapon m_kUIWeapon;
	private MagicWeapon m_kWeapon;
	private int m_nMaxLevel;

	/// <summary>
	/// Set just before an enhance request is sent; while true, the next SetWeapon call reports
	/// success or failure, then clears the flag and redraws the panel.
	/// </summary>
	private bool	m_bFlag	= false;
	/// <summary>
	/// Success rate as a whole percent, written by updateRateSprite and put into the confirmation
	/// text. For example, fRate 0.35 is stored as 35.
	/// </summary>
	private int m_nRate;

    //用来记录上一次武器的强化等级，主要用来提示强化属性提升了多少
    private int m_nPreLevel = -1;


	/// <summary>
	/// Rate digit sprites: index 0 is the ones digit, 1 the tens and 2 the hundreds;
	/// updateRateSprite does nothing with fewer than three.
	/// </summary>
	public List<UISprite> m_kSprNumList = new List<UISprite>();

   public GameObject[] m_kCahAttrIcons = new GameObject[MAX_ATTR_COUNT];
   private const int MAX_ATTR_COUNT = 3;
 	
	void Start() {
		UIEventListener.Get(m_kBtnConfirm).onClick += OnConfirm;
		UIEventListener.Get(m_kBtnHelp).onClick += OnHelp;
	}
	
	void OnHelp(GameObject kGo)
	{
		GameObject kHelpUI = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_WeaponUpgrade);
		if (kHelpUI != null) {
			kHelpUI.transform.localPosition += new Vector3(0, 0, -1.0f);
		}
	}
	
	public void SetWeapon(MagicWeapon kWeapon) {
		if (kWeapon == null)
			return;
		m_kWeapon = kWeapon;
		
		// The max enhance level is read from config row 1 for every weapon; if that row is
		// missing, the panel is not refreshed.
		CSVMagicWeaponConf.Item item = CSVMagicWeaponConf.Instance().GetItem(1);
		if (item == null)
			return;
		m_nMaxLevel = item.nEnhancemaxLev;
		
		if (m_bFlag)
		{
            int nEnhanceLev = m_kWeapon.GetEnhanceLev();
            // Success means only that the level rose above the level recorded at the last refresh.
            // With pre 4, a new level of 5 gives type 0; a level of 4 or 3 gives type 1.
            if (nEnhanceLev > m_nPreLevel)
            {
                m_kOperationNotic.SetData(m_kWeapon, 0, m_nPreLevel, nEnhanceLev);              
                AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Weapon, "UIAudio/Weapon/MWEnhanceSuccess", false, 1f, null);
            }
            else
            {
                m_kOperationNotic.SetData(m_kWeapon, 1, m_nPreLevel, nEnhanceLev); 
                AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Weapon, "UIAudio/Weapon/MWEnhanceFail", false, 1f, null);  
                
            }
			// The flag is cleared and the panel redrawn, so the stored level and costs follow the
			// new weapon state.
			m_bFlag = false;
			RefreshUI();
		}
		else
			RefreshUI();
	}
	
	void RefreshUI() {

		// The weapon model is fetched once, reparented under this panel with a fixed scale and
		// position, and reused by later refreshes.
		if (null == m_kUIWeapon) {
			m_kUIWeapon = SYSMagicWeapon.GetUIWeapon();
			m_kUIWeapon.transform.parent = gameObject.transform;
			m_kUIWeapon.transform.localScale = new Vector3(1, 1, 1);
            m_kUIWeapon.transform.localPosition = new Vector3(-155, 115, -1.5f);
		}
		m_kUIWeapon.SetWeapon(m_kWeapon, false);
		m_kUIWeapon.gameObject.SetActive(true);
		
		int nEnhanceLev = m_kWeapon.GetEnhanceLev();
		// Each stat is the base attribute at index 0, 1 or 2 plus the enhance bonus for this
		// weapon type at the current level; index 2 pairs with EHA_EnergyMax.
		int curWuli = m_kWeapon.GetBaseAttr(0) + Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(m_kWeapon.GetWeaponType(), SYSMagicWeapon.EnhanceAttr.EHA_Wuli, nEnhanceLev);
		int curZhili = m_kWeapon.GetBaseAttr(1) + Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(m_kWeapon.GetWeaponType(), SYSMagicWeapon.EnhanceAttr.EHA_Zhili, nEnhanceLev);
		int curBingli = m_kWeapon.GetBaseAttr(2) + Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(m_kWeapon.GetWeaponType(), SYSMagicWeapon.EnhanceAttr.EHA_EnergyMax, nEnhanceLev);

		// At max level, rate 0 shows a single D0 digit, the costs read 0 and confirm is hidden;
		// m_nPreLevel and the cached costs keep their old values.
		if (nEnhanceLev >= m_nMaxLevel) {
			m_kMaxlevelObj.SetActive(true);
			m_kCanUpgradeObj.SetActive(false);
			m_kMaxLevelDesc.text = string.Empty;
			m_kMaxLevelDesc.text += "[ffd700]" + ConstString.BuduiUI_LevelColon + "[-]"
				+ "   " + nEnhanceLev + "\n";
			m_kMaxLevelDesc.text += "[ffd700]" + ConstString.ForceWithColon + "[-]"
				+ "   " + curWuli + "\n";
			m_kMaxLevelDesc.text += "[ffd700]" + ConstString.IntelligenceWithColon + "[-]"
				+ "   " + curZhili + "\n";
			m_kMaxLevelDesc.text += "[ffd700]" + ConstString.StrengthWithColon + "[-]"
				+ "   " + curBingli;

			updateRateSprite(0);

			m_kNeedCardSoul.text = "0";
			m_kNeedBlood.text = "0";
			m_kBtnConfirm.SetActive(false);
			return;
		}
		
		m_kLabCurLevel.text = string.Format(ConstString.UI_Weapon_CurLevel, nEnhanceLev);
		m_kLabCurWuli.text = "[ffd700]" + ConstString.ForceWithColon + "[-]" + curWuli;
		m_kLabCurZhili.text = "[ffd700]" + ConstString.IntelligenceWithColon + "[-]" + curZhili;
		m_kLabCurBingli.text = "[ffd700]" + ConstString.StrengthWithColon + "[-]" + curBingli;
		
		// The next-level stats are computed on a clone so that m_kWeapon's own level is not
		// changed.
		MagicWeapon weapon = m_kWeapon.Clone();
		int nextLevel = nEnhanceLev + 1;
		weapon.SetEnhanceLev(nextLevel);
		int nextWuli = weapon.GetBaseAttr(0) + Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(weapon.GetWeaponType(), SYSMagicWeapon.EnhanceAttr.EHA_Wuli, nextLevel);
		int nextZhili = weapon.GetBaseAttr(1) + Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(weapon.GetWeaponType(), SYSMagicWeapon.EnhanceAttr.EHA_Zhili, nextLevel);
		int nextBingli = weapon.GetBaseAttr(2) + Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(weapon.GetWeaponType(), SYSMagicWeapon.EnhanceAttr.EHA_EnergyMax, nextLevel);
		
		m_kLabNextLevel.text = string.Format(ConstString.UI_Weapon_NextLevel, nextLevel);
		m_kLabNextWuli.text = "" + nextWuli;
		m_kLabNextZhili.text = "" + nextZhili;
		m_kLabNextBingli.text = "" + nextBingli;
		
		// Rate and costs come from the row keyed by the target level. If it is missing, the next
		// stats are already drawn, but the rate, costs, m_nPreLevel and button keep their previous
		// state.
		CSVMagicWeaponEnhance.Item item = CSVMagicWeaponEnhance.Instance().GetItem(nEnhanceLev + 1);
		if (item == null)
		{
			return;
		}
		
		float fRate = item.fRate;
		updateRateSprite(fRate);
		
		m_nNeedCardSoul = item.nCostCardSoul;
		m_nNeedBlood = item.nCostBlood;
		m_kNeedCardSoul.text = "" + m_nNeedCardSoul;
		// Red marks a cost above what the player holds, using the same cached costs that OnConfirm
		// compares.
		m_kNeedCardSoul.color = SYSInfoSystem.Instance().GetCardSoul() < m_nNeedCardSoul ? Color.red : Color.white;
		m_kNeedBlood.text = "" + m_nNeedBlood;
		m_kNeedBlood.color = SYSInfoSystem.Instance().GetBlood() < m_nNeedBlood ? Color.red : Color.white;
		
		//记录上一次操作的武器的等级
		m_nPreLevel = nEnhanceLev;

		m_kBtnConfirm.SetActive(true);
        // The American layout swaps the labelled current stats for icons with bare numbers and
        // moves the labels.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) { 
            foreach (var attr in m_kCahAttrIcons) {
                attr.SetActive(true);
            }

            m_kLabCurWuli.text = "" + curWuli;
            m_kLabCurZhili.text = "" + curZhili;
            m_kLabCurBingli.text = "" + curBingli;

            m_kLabCurWuli.transform.localPosition = new Vector3(-324, -75, -1.0f);
            m_kLabCurZhili.transform.localPosition = new Vector3(-324, -105, -1.0f);
            m_kLabCurBingli.transform.localPosition = new Vector3(-324, -137, -1.0f);
        }
    }

	private void updateRateSprite(float rate) {
		if (m_kSprNumList.Count < 3) {
			return;
		}

		// Convert.ToInt32 rounds to the nearest integer rather than truncating.
		int rateNum = System.Convert.ToInt32(rate * 100);
		m_nRate = rateNum;
		// Any rate of 100 or more draws 100. For example, 1.2 draws 100 while m_nRate keeps 120.
		if (rateNum >= 100) {
			m_kSprNumList[0].spriteName = "D0";
			m_kSprNumList[1].spriteName = "D0";
			m_kSprNumList[2].spriteName = "D1";

			for (int i = 0; i < m_kSprNumList.Count; i++) {
				m_kSprNumList[i].gameObject.SetActive(true);
			}
			return;
		}

		// For 47, sprite 0 gets D7, sprite 1 gets D4 and sprite 2 is hidden.
		if (rateNum >= 10) {
			int num1 = rateNum % 10;
			int num2 = rateNum / 10;
			m_kSprNumList[0].spriteName = "D" + num1;
			m_kSprNumList[1].spriteName = "D" + num2;
				
			m_kSprNumList[0].gameObject.SetActive(true);
			m_kSprNumList[1].gameObject.SetActive(true);
			m_kSprNumList[2].gameObject.SetActive(false);
		} else {
			m_kSprNumList[0].spriteName = "D" + rateNum;
			m_kSprNumList[0].gameObject.SetActive(true);
			m_kSprNumList[1].gameObject.SetActive(false);
			m_kSprNumList[2].gameObject.SetActive(false);
		}
	}
	
	void OnConfirm(GameObject kGo) {
		int nEnhanceLev = m_kWeapon.GetEnhanceLev();
		// Level and resources are checked again at click time, against the costs cached by the
		// last refresh.
		if (nEnhanceLev >= m_nMaxLevel)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Weapon_MaxLevel);
			return;
		}
		
		if (SYSInfoSystem.Instance().GetCardSoul() < m_nNeedCardSoul)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.CardSoulNotEnough);
			return;
		}
		if (SYSInfoSystem.Instance().GetBlood() < m_nNeedBlood)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.BloodNotEnough);
			return;
		}

		int rate = m_nRate;

		CSVMagicWeaponEnhance.Item item = CSVMagicWeaponEnhance.Instance().GetItem(nEnhanceLev + 1);
		if (item == null)
			return;
		
		int levelDown = item.nLevDown;
		// The dialog appears only when the target level's row has a positive nLevDown; in that
		// case the upgrade runs only from the dialog's confirm event.
		if (levelDown > 0)
		{
			string strNotify = string.Format(ConstString.UI_Weapon_UpgradeNotice, rate);
			GameObject askUI = Singleton<UIManager>.Instance().ShowConfirmAskUI(strNotify);
			askUI.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += this.OnDoUpgrade;
			askUI.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += this.OnCloseAskUI;
		}
		else
		{
			OnDoUpgrade();
		}
	}

    private long m_nRecordTime = 0;
	
	private void OnDoUpgrade() {
        //强化过快，禁止强化操作
        long ticks = System.DateTime.Now.Ticks;
        // A request within one second of the previous attempt is refused, and the refusal also
        // restarts the timer, so rapid clicking stays blocked; 0 means no earlier attempt.
        if (m_nRecordTime != 0 && ticks < m_nRecordTime + System.TimeSpan.TicksPerSecond)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_CanNot_ClickFast);
            m_nRecordTime = ticks;
            return;
        }
        else
        {
            m_nRecordTime = ticks;
        }


		// The flag is set before sending so that the SetWeapon call carrying the result reports
		// it.
		SetFlag(true);
		Singleton<SYSMagicWeapon>.Instance().Enhance(m_kWeapon.Guid);
	}
	
	private void OnCloseAskUI() {
		
		Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
	}

	
	public void SetFlag(bool flag)
	{
		m_bFlag = flag;
	}
}
