/*
 * Fills a scrollable card detail panel for one card and stacks its sections vertically.
 * SetCardData stores the card, an optional guid and an optional protocol SingleCard, and moves
 * every section to the attribute block's y. It then runs the update methods, which fill text,
 * icons and visibility. UpdatePosition runs last and pushes each section down by the heights of
 * the visible sections above it. The guid and SingleCard pick the data source: the card system for
 * an owned card, the SingleCard through a fake card, or the CSV tables alone. Start wires the tip
 * clicks and picks icons or text labels by region language.
 */
using UnityEngine;
using System.Collections.Generic;

// 武将详细数据
// 该窗口需要展开
public class UICardDetail : MonoBehaviour {
	
	// 需要显示的最大属性数量
	static int MAX_ATTR_TYPE_COUNT = 5;
	
	// 每列属性数量
	static int ATTR_TYPE = 3;

	// 推荐武将数量
	static int RECOMMEND_COUNT = 3;

	// 各属性类型
	private enum EAttType {
		/// <summary>
		/// Values 0 to 4 index the five entries of m_kAttWuli, m_kAttZhili and m_kAttBingli, so
		/// their order is also the column order of the attribute block.
		/// </summary>
		EA_Base		= 0,
		EA_Tech		,
		EA_Troop	,
		EA_Stone	,
		EA_Weapon	,
	};

	// 父节点，用于Tips定位
	public GameObject m_kParentObj							= null;
	
	// 放四个区块grid
	public GameObject m_kGrid								= null;
	// 武将属性区块
	public GameObject m_kAttr								= null;
	// 武将类型效果区块
	public GameObject m_kWarriorType						= null;
	// 武将类型信息
	public GameObject m_kWarriorTypeHelp					= null;
	// 武将类型文本
	public UILabel m_kLabWarriorType						= null;
	// 武将类型底板
	public UISprite m_kSprWarriorType						= null;

	// 武将羁绊区块
	public GameObject m_kCooperation						= null;
	// 武将羁绊文本
	public UILabel m_kLabCooperation						= null;
	// 武将羁绊底板
	public UISprite m_kSprCooperationBg						= null;

	// 武将兵法区块
	public GameObject m_kWeapon								= null;
	// 武将兵法Tips
	public UIMagicWeapon m_kUIWeapon						= null;
	// 武将兵法底板
	public UISprite m_kSprWeaponBg							= null;

	// 主动技能
	public GameObject m_kSkill								= null;
	/// <summary>
	/// Clicking this button plays m_strSkillSound. updateSkill assigns the handler with "=", so
	/// repeated SetCardData calls never stack it.
	/// </summary>
	public GameObject m_kSkillSoundBtn						= null;
	/// <summary>
	/// Start wires this button to ShowTips, which shows the active skill tip of m_kCard.
	/// </summary>
	public GameObject m_kSkillBtn							= null;
	public UILabel m_kLabSkillName							= null;
	public UILabel m_kLabSkillDetail						= null;
	/// <summary>
	/// updateSkill fills the skill name and detail labels. UpdatePosition sizes this background
	/// from the detail label's height.
	/// </summary>
	public UISprite m_kSprSkillBg							= null;
	/// <summary>
	/// Set by updateSkill from the card's CSV voice field. It keeps the previous card's value when
	/// updateSkill returns before that line.
	/// </summary>
	private string m_strSkillSound							= string.Empty;
	
	// 被动技能
	public GameObject m_kPassiveSkill						= null;
	/// <summary>
	/// Icon slots for weapon types, filled from index 0. When a card has more valid types than
	/// there are slots, updateWeapon leaves the slots as they were.
	/// </summary>
	public List<UITexture> m_kWeaponTypeList				= new List<UITexture>();
	/// <summary>
	/// updatePassiveSkill indexes this list by position, so it needs at least as many items as the
	/// card has passive ids. Start wires every item to ShowTips.
	/// </summary>
	public List<UICardPassiveSkillItem> m_kPassiveSkillItemList	= new List<UICardPassiveSkillItem>();
	/// <summary>
	/// UpdatePosition gives this background a fixed height whenever the passive block is active.
	/// </summary>
	public UISprite m_kSprPassiveBg							= null;
	
	// 辅助技能
	public GameObject m_kAssistSkill						= null;
	/// <summary>
	/// Holds the assist skill name in color markup, followed by its description. UpdatePosition
	/// sizes m_kSprAssistBg from this label's height.
	/// </summary>
	public UILabel m_kAssistSkillDesc						= null;
	public UISprite m_kSprAssistBg							= null;
	
	// 推荐武将
	public GameObject m_kRecommendCard						= null;
	/// <summary>
	/// Filled by position in updateRecommendCard. Each matching recommend row adds up to three ids,
	/// so the list needs as many items as the total of valid ids.
	/// </summary>
	public List<UICardRecommendItem> kRecoomendCardList		= new List<UICardRecommendItem>();
	/// <summary>
	/// In the America region, Start sets the line width of each of these RECOMMEND_COUNT labels to
	/// 100.
	/// </summary>
	public UILabel[] m_kLabRecommendItems					= new UILabel[RECOMMEND_COUNT];
	public UISprite m_kSprRecommendBg						= null;
	
	// 武将介绍
	public GameObject m_kWarriorDesc						= null;
	/// <summary>
	/// Receives m_kCard.Desc(). Its height sets the last background's height in UpdatePosition.
	/// </summary>
	public UILabel m_kLabelWarriorDesc						= null;
	public UISprite m_kSprWarriorBg							= null;
	
	// 弹性组件
	public SpringPanel m_kSpring							= null;

	// 属性值
	public UILabel[] m_kAttWuli								= new UILabel[MAX_ATTR_TYPE_COUNT];
	/// <summary>
	/// Same column layout as m_kAttWuli, for the second ability.
	/// </summary>
	public UILabel[] m_kAttZhili							= new UILabel[MAX_ATTR_TYPE_COUNT];
	/// <summary>
	/// Same column layout as m_kAttWuli, for the third ability.
	/// </summary>
	public UILabel[] m_kAttBingli							= new UILabel[MAX_ATTR_TYPE_COUNT];
	/// <summary>
	/// Start shows these icons only in the America region. m_kLabAttr shows in every other region.
	/// </summary>
	public GameObject[] m_kIconAttr							= new GameObject[ATTR_TYPE];
	/// <summary>
	/// The text counterparts of m_kIconAttr. Exactly one of the two sets is active per column.
	/// </summary>
	public GameObject[] m_kLabAttr							= new GameObject[ATTR_TYPE];

	// 卡牌
	private Card m_kCard									= null;
	/// <summary>
	/// When set, the weapon, skill text and passive skills come from this record, and the
	/// attributes do too when there is no guid. Otherwise they come from the card system or the
	/// tables.
	/// </summary>
	private sanguoprotocol.SingleCard m_kSingleCard			= null;
	/// <summary>
	/// Rebuilt as a new list on each updatePassiveSkill call.
	/// </summary>
	private List<int> m_lPassive							= new List<int>();
	// 武将Guid
	private int m_nGuid										= SYSCardSystem.INVALID_GUID;
	void Awake() {

	}

	void Update () {
	
	}

	/// <summary>
	/// Start runs once, so each handler added here is added once, not once per SetCardData call.
	/// </summary>
	void Start(){
		UIEventListener.Get(m_kSkillBtn).onClick += ShowTips;
		for (int i = 0; i < m_kPassiveSkillItemList.Count; i++) {
			UIEventListener.Get(m_kPassiveSkillItemList[i].gameObject).onClick += ShowTips;
		}

		for (int i = 0; i < ATTR_TYPE; i++) {
			// Each column shows its icon or its text label, never both, chosen by the SDK region
			// language.
			m_kIconAttr[i].SetActive(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America);
			m_kLabAttr[i].SetActive(Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America);
		}

		if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) {
			for (int i = 0; i < RECOMMEND_COUNT; i++) {
				m_kLabRecommendItems[i].lineWidth = 100;
			}
		}

		// ShowTips positions its tip from m_kParentObj, so an unset parent falls back to this
		// panel.
		if(m_kParentObj == null) {
			m_kParentObj = gameObject;
		}
	}

	/// <summary>
	/// Opens the shared tip at the parent's position, one unit nearer in z. Which content it fills
	/// depends on the clicked object. The skill button gets m_kCard's active skill. A passive item
	/// gets its own passive skill id. Any other object gets the tip with nothing set.
	/// </summary>
	private void ShowTips(GameObject kGo) {
		GameObject kCardInfoTip	= Singleton<UIManager>.Instance().ShowTip();
		if(kCardInfoTip == null) {
			return;
		}

		// The -1 z offset puts the tip in front of the parent.
		kCardInfoTip.transform.localPosition	= m_kParentObj.transform.localPosition + new Vector3(0f, 0f, -1f);

		UITip kUI				= kCardInfoTip.GetComponent<UITip>();
		// Start registers only the skill button and the passive items, so the loop below handles
		// every other registered sender.
		if(kGo == m_kSkillBtn) {
			kUI.SetSkill(m_kCard);
			return;
		}else{
			for (int i = 0; i < m_kPassiveSkillItemList.Count; i++) {
				if(kGo == m_kPassiveSkillItemList[i].gameObject) {
					kUI.SetPassiveSkill(m_kPassiveSkillItemList[i].GetPassiveSkillId());
					return;
				}
			}
		}
	}

	// 设置tips位置
	private void SetTips(List<string> List) {
		// Parents the shared tip under this panel at unit scale and z -55, so it draws in front of
		// the panel's contents.
		GameObject kTips				= Singleton<UIManager>.Instance().ShowTip();
		if(kTips == null) {
			return;
		}

		kTips.transform.parent			= gameObject.transform;
		kTips.transform.localScale		= new Vector3(1f, 1f, 1f);
		kTips.transform.localPosition	= new Vector3(0f, 0f, -55f);
	}
	
	/// <summary>
	/// A null card returns at once and leaves the previous card's contents on screen. The order
	/// matters here. Every section must be reset to the same baseline y first, so that
	/// UpdatePosition's subtractions start from a known point. The update calls must then finish
	/// before UpdatePosition, because it reads the activeSelf flags and label sizes they leave.
	/// </summary>
	public void SetCardData(Card kcard, int nGuid = 0, sanguoprotocol.SingleCard sCard = null)
	{
		if(kcard == null) {
			return;
		}

		m_kCard			= kcard;
		m_kSingleCard	= sCard;
		m_nGuid 		= nGuid;
		// Puts the section grid back at the origin before the sections are restacked.
		m_kGrid.gameObject.transform.localPosition	= new Vector3(0f, 0f, 0f);
		// The attribute block's y is the common baseline. Each following line keeps a section's x
		// and z and moves only its y.
		float startPosY								= m_kAttr.transform.localPosition.y;
		m_kWarriorType.transform.localPosition		= new Vector3(m_kWarriorType.transform.localPosition.x,
																  startPosY, 
																  m_kWarriorType.transform.localPosition.z);
		m_kCooperation.transform.localPosition		= new Vector3(m_kCooperation.transform.localPosition.x,
																  startPosY, 
																  m_kCooperation.transform.localPosition.z);
		m_kWeapon.transform.localPosition			= new Vector3(m_kWeapon.transform.localPosition.x,
																  startPosY, 
																  m_kWeapon.transform.localPosition.z);
		m_kSkill.transform.localPosition			= new Vector3(m_kSkill.transform.localPosition.x,
																  startPosY, 
																  m_kSkill.transform.localPosition.z);
		m_kPassiveSkill.transform.localPosition		= new Vector3(m_kPassiveSkill.transform.localPosition.x,
																  startPosY, 
																  m_kPassiveSkill.transform.localPosition.z);
		m_kAssistSkill.transform.localPosition		= new Vector3(m_kAssistSkill.transform.localPosition.x,
																  startPosY, 
																  m_kAssistSkill.transform.localPosition.z);
		m_kRecommendCard.transform.localPosition	= new Vector3(m_kRecommendCard.transform.localPosition.x,
																  startPosY, 
																  m_kRecommendCard.transform.localPosition.z);
		m_kWarriorDesc.transform.localPosition		= new Vector3(m_kWarriorDesc.transform.localPosition.x,
																  startPosY, 
																  m_kWarriorDesc.transform.localPosition.z);
		// The update calls are independent of one another. Each reads m_kCard, m_nGuid or
		// m_kSingleCard directly.
		updateAttr();
		updateWarriorType();
		updateCooperation();
		updateWeapon();
		updateSkill();
		updatePassiveSkill();
		updateAssistSkill();
		updateRecommendCard();
		updateDesc();
		// 调整位置，拼整
		UpdatePosition();
	}

	// 显示基础属性
	private void updateAttr() {
		// Fills the 3 by 5 grid of attribute labels. Without a guid the values come from tables or
		// the SingleCard. With a guid, each total is split into its bonus sources.
		int nWuli			= 0;
		int nTech			= 0;
		int nTroop			= 0;
		int nStone			= 0;
		int nWeapon			= 0;

		// Table path. If the card or style row is missing, the method returns and every label
		// keeps its previous text.
		if(m_nGuid == SYSCardSystem.INVALID_GUID) {
			int nForce						= 0;
			int nInte						= 0;
			int nArm						= 0;
			CSVCard.Item kCSVCard			= CSVCard.Instance().GetItem(m_kCard.GetCsvId());
			if(kCSVCard == null) {
				return;
			}

			CSVCardStyleBonus.Item kCSVStyle	= CSVCardStyleBonus.Instance().GetItem(kCSVCard.nStyle);
			if(kCSVStyle == null) {
				return;
			}

			// Without a SingleCard, only the base column shows the table values, and every bonus
			// column reads "0".
			nForce = kCSVCard.fForce;
			nInte = kCSVCard.fIntelligence;
			nArm = kCSVCard.fTroops;
			if(m_kSingleCard == null) {
				m_kAttWuli[(int)EAttType.EA_Base].text		= nForce.ToString();
				m_kAttWuli[(int)EAttType.EA_Tech].text		= "0";
				m_kAttWuli[(int)EAttType.EA_Troop].text		= "0";
				m_kAttWuli[(int)EAttType.EA_Stone].text		= "0";
				m_kAttWuli[(int)EAttType.EA_Weapon].text	= "0";
				m_kAttZhili[(int)EAttType.EA_Base].text		= nInte.ToString();
				m_kAttZhili[(int)EAttType.EA_Tech].text		= "0";
				m_kAttZhili[(int)EAttType.EA_Troop].text 	= "0";
				m_kAttZhili[(int)EAttType.EA_Stone].text 	= "0";
				m_kAttZhili[(int)EAttType.EA_Weapon].text 	= "0";
				m_kAttBingli[(int)EAttType.EA_Base].text	= nArm.ToString();
				m_kAttBingli[(int)EAttType.EA_Tech].text	= "0";
				m_kAttBingli[(int)EAttType.EA_Troop].text	= "0";
				m_kAttBingli[(int)EAttType.EA_Stone].text	= "0";
				m_kAttBingli[(int)EAttType.EA_Weapon].text 	= "0";
			}else{
				// iBaseAtt needs at least six entries. Entries 0 to 4 fill the five columns in
				// EAttType order. With fewer entries, nothing is written.
				if(m_kSingleCard.iBaseAtt != null && m_kSingleCard.iBaseAtt.Count >= 6) {
					m_kAttWuli[(int)EAttType.EA_Base].text		= m_kSingleCard.iBaseAtt[0].iWuli.ToString();;
					m_kAttWuli[(int)EAttType.EA_Tech].text		= m_kSingleCard.iBaseAtt[1].iWuli.ToString();;
					m_kAttWuli[(int)EAttType.EA_Troop].text		= m_kSingleCard.iBaseAtt[2].iWuli.ToString();;
					m_kAttWuli[(int)EAttType.EA_Stone].text		= m_kSingleCard.iBaseAtt[3].iWuli.ToString();;
					m_kAttWuli[(int)EAttType.EA_Weapon].text	= m_kSingleCard.iBaseAtt[4].iWuli.ToString();;
					m_kAttZhili[(int)EAttType.EA_Base].text		= m_kSingleCard.iBaseAtt[0].iZhili.ToString();;
					m_kAttZhili[(int)EAttType.EA_Tech].text 	= m_kSingleCard.iBaseAtt[1].iZhili.ToString();;
					m_kAttZhili[(int)EAttType.EA_Troop].text 	= m_kSingleCard.iBaseAtt[2].iZhili.ToString();;
					m_kAttZhili[(int)EAttType.EA_Stone].text 	= m_kSingleCard.iBaseAtt[3].iZhili.ToString();;
					m_kAttZhili[(int)EAttType.EA_Weapon].text 	= m_kSingleCard.iBaseAtt[4].iZhili.ToString();;
					m_kAttBingli[(int)EAttType.EA_Base].text	= m_kSingleCard.iBaseAtt[0].iBingli.ToString();;
					m_kAttBingli[(int)EAttType.EA_Tech].text	= m_kSingleCard.iBaseAtt[1].iBingli.ToString();;
					m_kAttBingli[(int)EAttType.EA_Troop].text	= m_kSingleCard.iBaseAtt[2].iBingli.ToString();;
					m_kAttBingli[(int)EAttType.EA_Stone].text	= m_kSingleCard.iBaseAtt[3].iBingli.ToString();;
					m_kAttBingli[(int)EAttType.EA_Weapon].text 	= m_kSingleCard.iBaseAtt[4].iBingli.ToString();;
				}
			}

			return;
		}

		// All three GetCardAbility calls below share this dictionary. Each block reads its bonus
		// keys right after its own call, and a missing key counts as 0.
		Dictionary<ECardBonusType, int> dicCardAbility00	= new Dictionary<ECardBonusType,int>();

		// nWuli receives the total value. The dictionary receives the per-source bonuses included
		// in it.
		Singleton<SYSCardSystem>.Instance().GetCardAbility(m_nGuid, null, ECardAbility.CA_Wuli, out nWuli, null, ref dicCardAbility00);
		nTech				= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Tech) ? dicCardAbility00[ECardBonusType.CBT_Tech] : 0;
		nTroop				= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Retinue) ? dicCardAbility00[ECardBonusType.CBT_Retinue] : 0;
		int nTroopOther		= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Coop) ? dicCardAbility00[ECardBonusType.CBT_Coop] : 0;
		nStone				= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Stone) ? dicCardAbility00[ECardBonusType.CBT_Stone] : 0;
		nWeapon				= dicCardAbility00.ContainsKey(ECardBonusType.CBT_MagicWeapon) ? dicCardAbility00[ECardBonusType.CBT_MagicWeapon] : 0;
		// Base equals the total minus all bonuses. Example: total 120 with tech 10, retinue 5,
		// coop 3, stone 2 and weapon 0 shows base 100. A total of 0 shows "0" without subtracting.
		m_kAttWuli[(int)EAttType.EA_Base].text		= nWuli != 0 ? (nWuli - (nTech + nTroop + nTroopOther + nStone + nWeapon)).ToString() : "0";
		m_kAttWuli[(int)EAttType.EA_Tech].text		= nTech != 0 ? nTech.ToString() : "0";
		// Retinue and coop bonuses share one column. In the example above, they show 5 + 3 = 8.
		m_kAttWuli[(int)EAttType.EA_Troop].text		= (nTroop + nTroopOther) != 0 ? (nTroop + nTroopOther).ToString() : "0";
		m_kAttWuli[(int)EAttType.EA_Stone].text		= nStone != 0 ? nStone.ToString() : "0";
		m_kAttWuli[(int)EAttType.EA_Weapon].text	= nWeapon != 0 ? nWeapon.ToString() : "0";

		int nZhili					= 0;
		int nTechInte				= 0;
		int nTroopInte				= 0;
		int nTroopOtherInte			= 0;
		int nStoneInte				= 0;
		int nWeaponInte				= 0;
		// Same split as above, for the second ability.
		Singleton<SYSCardSystem>.Instance().GetCardAbility(m_nGuid, null, ECardAbility.CA_Zhili, out nZhili, null, ref dicCardAbility00);
		nTechInte					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Tech) ? dicCardAbility00[ECardBonusType.CBT_Tech] : 0;
		nTroopInte					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Retinue) ? dicCardAbility00[ECardBonusType.CBT_Retinue] : 0;
		nTroopOtherInte				= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Coop) ? dicCardAbility00[ECardBonusType.CBT_Coop] : 0;
		nStoneInte					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Stone) ? dicCardAbility00[ECardBonusType.CBT_Stone] : 0;
		nWeaponInte					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_MagicWeapon) ? dicCardAbility00[ECardBonusType.CBT_MagicWeapon] : 0;
		m_kAttZhili[(int)EAttType.EA_Base].text		= nZhili != 0 ? (nZhili - (nTechInte + nTroopInte + nTroopOtherInte + nStoneInte + nWeaponInte)).ToString() : "0";
		m_kAttZhili[(int)EAttType.EA_Tech].text		= nTechInte != 0 ? nTechInte.ToString() : "0";
		m_kAttZhili[(int)EAttType.EA_Troop].text	= (nTroopInte + nTroopOtherInte) != 0 ? (nTroopInte + nTroopOtherInte).ToString() : "0";
		m_kAttZhili[(int)EAttType.EA_Stone].text	= nStoneInte != 0 ? nStoneInte.ToString() : "0";
		m_kAttZhili[(int)EAttType.EA_Weapon].text	= nWeaponInte != 0 ? nWeaponInte.ToString() : "0";

		int nBingli					= 0;
		int nTechArm				= 0;
		int nTroopArm				= 0;
		int nTroopOtherArm			= 0;
		int nStoneArm				= 0;
		int nWeaponArm				= 0;
		// Same split as above, for the third ability.
		Singleton<SYSCardSystem>.Instance().GetCardAbility(m_nGuid, null, ECardAbility.CA_Bingli, out nBingli, null, ref dicCardAbility00);
		nTechArm					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Tech) ? dicCardAbility00[ECardBonusType.CBT_Tech] : 0;
		nTroopArm					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Retinue) ? dicCardAbility00[ECardBonusType.CBT_Retinue] : 0;
		nTroopOtherArm				= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Coop) ? dicCardAbility00[ECardBonusType.CBT_Coop] : 0;
		nStoneArm					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_Stone) ? dicCardAbility00[ECardBonusType.CBT_Stone] : 0;
		nWeaponArm					= dicCardAbility00.ContainsKey(ECardBonusType.CBT_MagicWeapon) ? dicCardAbility00[ECardBonusType.CBT_MagicWeapon] : 0;
		m_kAttBingli[(int)EAttType.EA_Base].text	= nBingli != 0 ? (nBingli - (nTechArm + nTroopArm + nTroopOtherArm + nStoneArm + nWeaponArm)).ToString() : "0";
		m_kAttBingli[(int)EAttType.EA_Tech].text	= nTechArm != 0 ? nTechArm.ToString() : "0";
		m_kAttBingli[(int)EAttType.EA_Troop].text	= (nTroopArm + nTroopOtherArm) != 0 ? (nTroopArm + nTroopOtherArm).ToString() : "0";
		m_kAttBingli[(int)EAttType.EA_Stone].text	= nStoneArm != 0 ? nStoneArm.ToString() : "0";
		m_kAttBingli[(int)EAttType.EA_Weapon].text	= nWeaponArm != 0 ? nWeaponArm.ToString() : "0";

		// In the America region, every attribute label is forced to white. Other regions keep the
		// colors set on the labels.
		if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) {
			m_kAttWuli[(int)EAttType.EA_Base].color = Color.white;
			m_kAttWuli[(int)EAttType.EA_Tech].color = Color.white;
			m_kAttWuli[(int)EAttType.EA_Troop].color = Color.white;
			m_kAttWuli[(int)EAttType.EA_Stone].color = Color.white;
			m_kAttWuli[(int)EAttType.EA_Weapon].color = Color.white;
			m_kAttZhili[(int)EAttType.EA_Base].color = Color.white;
			m_kAttZhili[(int)EAttType.EA_Tech].color = Color.white;
			m_kAttZhili[(int)EAttType.EA_Troop].color = Color.white;
			m_kAttZhili[(int)EAttType.EA_Stone].color = Color.white;
			m_kAttZhili[(int)EAttType.EA_Weapon].color = Color.white;
			m_kAttBingli[(int)EAttType.EA_Base].color = Color.white;
			m_kAttBingli[(int)EAttType.EA_Tech].color = Color.white;
			m_kAttBingli[(int)EAttType.EA_Troop].color = Color.white;
			m_kAttBingli[(int)EAttType.EA_Stone].color = Color.white;
			m_kAttBingli[(int)EAttType.EA_Weapon].color = Color.white;
		}
	}

	// 武将类型
	private void updateWarriorType() {
		// The style comes from m_kCard.Style(), while updateAttr uses the CSV row's style. A
		// missing style shows an error notice and leaves the section's text and visibility
		// unchanged.
		CSVCardStyleBonus.Item kCSVStyle	= CSVCardStyleBonus.Instance().GetItem(m_kCard.Style());
		if(kCSVStyle == null) {
			SYSInfoSystem.Instance().AddUIMessageNotice("Error Style");
			return;
		}

		int nWuli		= kCSVStyle.nWuliBonus;
		int nZhili		= kCSVStyle.nZhiliBonus;
		int nBingli		= kCSVStyle.nBingliBonus;
		// The format string receives the style name followed by its three bonus values.
		m_kLabWarriorType.text		= string.Format(ConstString.UI_Card_Detail_Title02, kCSVStyle.strStyleName, nWuli, nZhili, nBingli);

		m_kWarriorType.SetActive(true);
		// The handler set by an earlier SetCardData call is removed first, so one click opens help
		// once.
		UIEventListener.Get(m_kWarriorTypeHelp).onClick -= OnInfo;
		UIEventListener.Get(m_kWarriorTypeHelp).onClick += OnInfo;
	}

	// 武将羁绊
	private void updateCooperation() {
		// A null or empty list hides the section, and UpdatePosition then skips its height.
		List<CoopInfo> lstCoop	= m_kCard.GetCoopInfo();
		if(lstCoop == null
			|| lstCoop.Count == 0) {
			m_kCooperation.SetActive(false);
			return;
		}

		string strCoop			= string.Empty;
		CSVCard.Item kCSVCard	= CSVCard.Instance().GetItem(m_kCard.GetCsvId());
		// When the card's CSV row is missing, the method returns without changing the label or the
		// section's visibility.
		if(kCSVCard == null) {
			Debug.LogWarning("error troop id");
			return;
		}
		
		for (int i = 0; i < lstCoop.Count; i++) {
			if(i != 0) {
				strCoop	+= "\n";
			}

			// For each bond, the smallest csv id belonging to the troop id names the partner card.
			// This needs the troop id to map to at least one card.
			List<int> csvidlist				= new List<int>();
			csvidlist						= SYSCardSystem.GetCsvIDListByTroopID(lstCoop[i].nCoopID);
			csvidlist.Sort();
			CSVCard.Item kCoopCard = CSVCard.Instance().GetItem(csvidlist[0]);
			if (kCoopCard != null)
			{
				// The name is wrapped in NGUI color markup. A bond whose partner row is missing
				// adds no text, but it still adds its line break.
				strCoop	+= "[FFCC33]" + string.Format(ConstString.UI_NameWithKuang, lstCoop[i].strCoopName) + "[-]"
						+ UTF8String.GetCoopDesc(kCoopCard.strName, lstCoop[i].fCoopBonus);
			}
		}

		m_kLabCooperation.text						= strCoop;
		m_kCooperation.SetActive(true);
	}

	// 兵法
	private void updateWeapon() {
		// 读取兵法列表，这种类型可以复用的列表，已经能保证在再次压栈时Tips窗口已经关闭了
		if(m_kUIWeapon == null) {
			// The weapon widget is created once and reused for later cards. It stays parented
			// under the weapon block.
			m_kUIWeapon									= SYSMagicWeapon.GetUIWeapon();
			m_kUIWeapon.transform.parent				= m_kWeapon.gameObject.transform;
			m_kUIWeapon.transform.localScale			= new Vector3(1f, 1f, 1f);
			m_kUIWeapon.transform.localPosition			= new Vector3(39f, -140f, -0.5f);
		}
		// The widget stays hidden until a weapon is found. UpdatePosition reads that state to
		// choose the block's height.
		m_kUIWeapon.gameObject.SetActive(false);

		CSVCard.Item kCSV		= CSVCard.Instance().GetItem(m_kCard.GetCsvId());
		if(kCSV == null) {
			return;
		}

		List<int> lWeaponType	= new List<int>();
		// Type values of 0 or above 5 are dropped. The remaining values keep their order.
		for (int i = 0; i < kCSV.arrWeaponType.Length; i++) {
			if(kCSV.arrWeaponType[i] == 0
			|| kCSV.arrWeaponType[i] > 5) {
				continue;
			}

			lWeaponType.Add(kCSV.arrWeaponType[i]);
		}

		// Returning here leaves the icon slots as the previous card left them, with the weapon
		// widget hidden.
		if(lWeaponType.Count > m_kWeaponTypeList.Count) {
			return;
		}

		// Every slot is hidden first. Then only the first lWeaponType.Count slots get icons and
		// are shown again.
		for (int i = 0; i < m_kWeaponTypeList.Count; i++) {
			m_kWeaponTypeList[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < lWeaponType.Count; i++) {
			RenderUtility.LoadUITexture(m_kWeaponTypeList[i]
										, Singleton<SYSMagicWeapon>.Instance().GetTypeIcon(lWeaponType[i])
										, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
			m_kWeaponTypeList[i].gameObject.SetActive(true);
		}

		// Without a SingleCard, the weapon comes from the troop at m_nGuid, and the widget stays
		// hidden if there is no troop or weapon. With a SingleCard, it is parsed from the record's
		// weapon data.
		if(m_kSingleCard == null) {
			sanguoprotocol.SCDataTroops.OneTroop kTroop	= SYSBuduiSystem.GetOneTroop(m_nGuid);
			if(kTroop != null) {
				MagicWeapon kWeapon				= Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(kTroop.magicweaponguid);
				if(kWeapon != null) {
					m_kUIWeapon.SetWeapon(kWeapon, false);
					m_kUIWeapon.gameObject.SetActive(true);
				}
			}
		}else{
			MagicWeapon kWeapon				= Singleton<SYSMagicWeapon>.Instance().ParseWeapon(m_kSingleCard.iWeapon);;
			if(kWeapon != null) {
				m_kUIWeapon.SetWeapon(kWeapon, false);
				m_kUIWeapon.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// A missing skill row logs a warning and leaves the labels, the sound button and the sound
	/// unchanged.
	/// </summary>
	void updateSkill() {
		SYSBattleSystem.CSVSkillItem kCSVSkill	= Singleton<SYSBattleSystem>.Instance().GetCSVSkill(m_kCard.SkillId());
		if(kCSVSkill == null) {
			Debug.LogWarning("error skill id");
			return;
		}
		
		UIEventListener.Get(m_kSkillSoundBtn).onClick = OnPlaySkillSound;
		
		m_kLabSkillName.text 	= string.Format(ConstString.UI_CardDetail_SkillDesc, kCSVSkill.strName, kCSVSkill.fNeedMorale.ToString());

		// The source of the detail text depends on m_kSpring, not on the guid. Without a spring,
		// the text comes from the card itself. With a spring and no SingleCard, it comes from
		// m_nGuid. Otherwise, a fake card built from the SingleCard supplies it.
		if(m_kSpring == null) {
			m_kLabSkillDetail.text = Singleton<SYSCardSystem>.Instance().GetCardSkillDesc(m_kCard, true);
		}else if(m_kSingleCard == null) {
			m_kLabSkillDetail.text = Singleton<SYSCardSystem>.Instance().GetCardSkillDesc(m_nGuid);
		}else{
			Card kCard						= Singleton<SYSCardSystem>.Instance().SetFakeCard(m_kSingleCard);
			m_kLabSkillDetail.text			= Singleton<SYSCardSystem>.Instance().GetFakeCardSkillDesc(kCard);
		}
		
		CSVCard.Item kCSVCard	= CSVCard.Instance().GetItem(m_kCard.GetCsvId());
		if(kCSVCard == null) {
			Debug.LogWarning("error card id of skill");
			return;
		}
		// The voice name is stored only after the CSV row is found.
		m_strSkillSound			= kCSVCard.strSkillVoice;
	}
	
	// 播放技能声音
	private void OnPlaySkillSound(GameObject kGo)
	{
		// Plays whatever voice the last successful updateSkill stored.
		AudioPlayer.Instance().Play(AUDIO_TYPE.AT_CARD, m_strSkillSound, false);
	}

	// 被动技能
	void updatePassiveSkill() {
		// The guid is checked first, so a SingleCard is used only when there is no guid.
		m_lPassive	= new List<int>();
		if(m_nGuid != SYSCardSystem.INVALID_GUID) {
			SYSBuduiSystem.GetCardAttrs(m_nGuid, m_lPassive);
		}else if(m_kSingleCard == null) {
			Singleton<SYSCardSystem>.Instance().GetCardAttrs(m_kCard.GetCsvId(), m_lPassive);
		}else{
			Card kCard			= Singleton<SYSCardSystem>.Instance().SetFakeCard(m_kSingleCard);
			MagicWeapon kWeapon	= Singleton<SYSMagicWeapon>.Instance().ParseWeapon(m_kSingleCard.iWeapon);
			m_lPassive			= Singleton<SYSCardSystem>.Instance().GetFakeCardPassiveSkill(kCard, kWeapon);
		}

		// Every slot is hidden first. Then the first m_lPassive.Count slots get ids.
		foreach (UICardPassiveSkillItem kItem in m_kPassiveSkillItemList) {
			kItem.gameObject.SetActive(false);
		}

		if(m_lPassive.Count == 0){
			m_kPassiveSkill.SetActive(false);
			return;
		}

		m_kPassiveSkill.SetActive(true);
		// Requires at least m_lPassive.Count items in m_kPassiveSkillItemList.
		for (int i = 0; i < m_lPassive.Count; i++) {
			m_kPassiveSkillItemList[i].SetSkillID(m_lPassive[i]);
		}

	}
	
	void updateAssistSkill() {
		// A missing assist skill row hides the section and logs a warning.
		SYSBattleSystem.CSVSkillItem	kCSVSkill		= Singleton<SYSBattleSystem>.Instance().GetCSVSkill(m_kCard.FriendSkillId());
		if(kCSVSkill == null) {
			Debug.LogWarning("error assive skill id");
			m_kAssistSkill.SetActive(false);
			return;
		}
		
		m_kAssistSkill.SetActive(true);
		
		// Same color markup pattern as the bond lines: a highlighted name, then the description.
		m_kAssistSkillDesc.text	= "[FFCC33]" + string.Format (ConstString.UI_NameWithKuang, kCSVSkill.strName) + "[-]" + kCSVSkill.strDesc;
	}
	
	void updateRecommendCard() {
		// Collects the valid recommendation ids from every recommend row whose card id matches
		// this card. Ids without a CSV card row are skipped, and an empty result hides the
		// section.
		List<int> lRecomend				= new List<int>();
		int nCsvid						= m_kCard.GetCsvId();
		foreach(KeyValuePair<int, CSVCardRecommend.Item> kKvp in CSVCardRecommend.Instance().m_kItems) {
			CSVCardRecommend.Item kItem	= kKvp.Value;
			if(kItem.nCardId != nCsvid) {
				continue;
			}
			
			if(CheckCard(kItem.nRecommendId1)) {
				lRecomend.Add(kItem.nRecommendId1);
			}
			if(CheckCard(kItem.nRecommendId2)) {
				lRecomend.Add(kItem.nRecommendId2);
			}
			if(CheckCard(kItem.nRecommendId3)) {
				lRecomend.Add(kItem.nRecommendId3);
			}
		}
		
		if(lRecomend.Count == 0) {
			m_kRecommendCard.SetActive(false);
			return;
		}
		
		m_kRecommendCard.SetActive(true);
		// All recommend items are hidden before the first lRecomend.Count get card ids.
		for (int i = 0; i < kRecoomendCardList.Count; i++) {
			kRecoomendCardList[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < lRecomend.Count; i++) {
			// The second argument is true when the panel shows a card with no guid.
			kRecoomendCardList[i].SetCardID(lRecomend[i], m_nGuid == SYSCardSystem.INVALID_GUID);
		}
	}
	
	/// <summary>
	/// Returns true only when the id has a row in the CSV card table.
	/// </summary>
	bool CheckCard(int nId)
	{
		CSVCard.Item kItem			= CSVCard.Instance().GetItem(nId);
		if(kItem == null) {
			return false;
		}
		
		return true;
	}

	void updateDesc() {
		// The description section is never hidden here, so UpdatePosition always sizes its
		// background when the object is active.
		m_kLabelWarriorDesc.text		= m_kCard.Desc();
	}

	/// <summary>
	/// Opens the upgrade help page one unit nearer in z than its default position, so it draws in
	/// front.
	/// </summary>
	void OnInfo(GameObject kGo) {
		GameObject kUIGo		= Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_Upgrade);
		if(kUIGo == null) {
			return;
		}
		
		kUIGo.transform.localPosition			+= new Vector3(0f, 0f, -1f);
	}

	// 拼接所有区块位置
	private void UpdatePosition() {
		// Every section starts at the baseline from SetCardData and is first lowered by 220. Each
		// visible section then lowers all sections below it by its own height, and its
		// background's y scale is set to that height minus a margin. Example: a warrior type label
		// 40 high at scale 1 gives 80 + 40 = 120. Its background gets 80, and every later section
		// moves down 120.
		Vector3 NORMAL_POSITION					= new Vector3(0f, 220f, 0f);
		
		// 减去上一层模块的位置偏移
		m_kWarriorType.transform.localPosition	-= NORMAL_POSITION;
		// The remaining sections take the same common 220 offset.
		m_kCooperation.transform.localPosition	-= NORMAL_POSITION;
		m_kWeapon.transform.localPosition		-= NORMAL_POSITION;
		m_kSkill.transform.localPosition		-= NORMAL_POSITION;
		m_kPassiveSkill.transform.localPosition	-= NORMAL_POSITION;
		m_kAssistSkill.transform.localPosition	-= NORMAL_POSITION;
		m_kRecommendCard.transform.localPosition-= NORMAL_POSITION;
		m_kWarriorDesc.transform.localPosition	-= NORMAL_POSITION;
		
		// 增加当前模块的位置偏移
		if(m_kWarriorType.activeSelf) {
			// Height is 80 plus the label's rendered height, so longer style text pushes
			// everything below further down.
			float y									= 80f + m_kLabWarriorType.relativeSize.y * m_kLabWarriorType.transform.localScale.y;
			Vector3 tamp							= new Vector3(0f, y, 0f);
			m_kSprWarriorType.transform.localScale	= new Vector3(m_kSprWarriorType.transform.localScale.x
																	, y - 40
																	, -0.5f);
			m_kCooperation.transform.localPosition	-= tamp;
			m_kWeapon.transform.localPosition		-= tamp;
			m_kSkill.transform.localPosition		-= tamp;
			m_kPassiveSkill.transform.localPosition	-= tamp;
			m_kAssistSkill.transform.localPosition	-= tamp;
			m_kRecommendCard.transform.localPosition-= tamp;
			m_kWarriorDesc.transform.localPosition	-= tamp;
		}
	
		if(m_kCooperation.activeSelf) {
			// Same rule as above, with 85 added to the bond label's height.
			float y									= 85f + m_kLabCooperation.relativeSize.y * m_kLabCooperation.transform.localScale.y;
			Vector3 tamp							= new Vector3(0f, y, 0f);
			m_kSprCooperationBg.transform.localScale= new Vector3(m_kSprCooperationBg.transform.localScale.x
																, y - 40
																, -0.5f);
			m_kWeapon.transform.localPosition		-= tamp;
			m_kSkill.transform.localPosition		-= tamp;
			m_kPassiveSkill.transform.localPosition	-= tamp;
			m_kAssistSkill.transform.localPosition	-= tamp;
			m_kRecommendCard.transform.localPosition-= tamp;
			m_kWarriorDesc.transform.localPosition	-= tamp;
		}

		float weaponY								= 0f;
		// The weapon block always takes space: 230 with a weapon widget shown and 110 without. Its
		// background is 190 or 70 high.
		if(m_kUIWeapon.gameObject.activeSelf) {
			weaponY									= 230f;
			m_kSprWeaponBg.transform.localScale		= new Vector3(m_kSprWeaponBg.transform.localScale.x
																, 190
																, -0.5f);
		}else{
			weaponY									= 110f;
			m_kSprWeaponBg.transform.localScale		= new Vector3(m_kSprWeaponBg.transform.localScale.x
																, 70
																, -0.5f);
		}
		// Sections below the weapon block move down by the height chosen above.
		m_kSkill.transform.localPosition		-= new Vector3(0f, weaponY, 0f);
		m_kPassiveSkill.transform.localPosition	-= new Vector3(0f, weaponY, 0f);
		m_kAssistSkill.transform.localPosition	-= new Vector3(0f, weaponY, 0f);
		m_kRecommendCard.transform.localPosition-= new Vector3(0f, weaponY, 0f);
		m_kWarriorDesc.transform.localPosition	-= new Vector3(0f, weaponY, 0f);
		
		float defaultSkillY							= 110f;
		// The skill block always takes space: 110 plus the detail label's height. Its background
		// is 35 shorter.
		float skillY								= defaultSkillY + m_kLabSkillDetail.relativeSize.y * m_kLabSkillDetail.transform.localScale.y;
		Vector3 skill								= new Vector3(0f, skillY, 0f);
		m_kSprSkillBg.transform.localScale			= new Vector3(m_kSprSkillBg.transform.localScale.x
																, skillY - 35
																, -0.5f);
		m_kPassiveSkill.transform.localPosition		-= skill;
		m_kAssistSkill.transform.localPosition		-= skill;
		m_kRecommendCard.transform.localPosition	-= skill;
		m_kWarriorDesc.transform.localPosition		-= skill;
		
		if(m_kPassiveSkill.activeSelf) {
			// The passive block has a fixed height of 150, whatever the number of passive items.
			float y									= 150;
			Vector3 tamp							= new Vector3(0f, y, 0f);
			m_kSprPassiveBg.transform.localScale	= new Vector3(m_kSprPassiveBg.transform.localScale.x
																, y - 40
																, -0.5f);
			m_kAssistSkill.transform.localPosition	-= tamp;
			m_kRecommendCard.transform.localPosition-= tamp;
			m_kWarriorDesc.transform.localPosition	-= tamp;
		}
		
		if(m_kAssistSkill.activeSelf) {
			// Same rule as the warrior type block, applied to the assist description label.
			float y									= 80f + m_kAssistSkillDesc.relativeSize.y * m_kAssistSkillDesc.transform.localScale.y;
			Vector3 tamp							= new Vector3(0f, y, 0f);
			m_kSprAssistBg.transform.localScale		= new Vector3(m_kSprAssistBg.transform.localScale.x
																, y - 40
																, -0.5f);
			m_kRecommendCard.transform.localPosition-= tamp;
			m_kWarriorDesc.transform.localPosition	-= tamp;
		}

		if(m_kRecommendCard.activeSelf) {
			// The recommend block has a fixed height of 220, with a background 35 shorter.
			float y									= 220f;
			Vector3 tamp							= new Vector3(0f, y, 0f);
			m_kSprRecommendBg.transform.localScale	= new Vector3(m_kSprRecommendBg.transform.localScale.x
																	, y - 35
																	, -0.5f);
			m_kWarriorDesc.transform.localPosition	-= tamp;
		}
		
		if(m_kWarriorDesc.activeSelf) {
			// As the last section, it moves nothing. Only its background is sized, to 60 plus the
			// description label's height.
			float y									= 60f + m_kLabelWarriorDesc.relativeSize.y * m_kLabelWarriorDesc.transform.localScale.y;
			m_kSprWarriorBg.transform.localScale	= new Vector3(m_kSprWarriorBg.transform.localScale.x
																	, y
																	, -0.5f);
		}

		// When a spring panel is present, it is enabled with target y 0 so the panel animates back
		// to the top after each restack.
		if(m_kSpring != null) {
			m_kSpring.target.y		= 0;
			m_kSpring.enabled		= true;
		}
	}
}
