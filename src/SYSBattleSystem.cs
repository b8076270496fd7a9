/*
 * Connects the game client to a native battle logic module through LogicDllInterface. Init pushes
 * the skill, damage, passive, path, restraint, special attack, zhanfa and weather tables into the
 * module, then registers network and event handlers. A battle can come from the server message,
 * from a replay through WatchRecord, or from hardcoded local cards. Fight or the local builders
 * reset per-battle state, feed troops, tech restraint and skill cast queues per side (0
 * red/attack, 1 blue/defence, 2 neutral/npc), start the module and load the battle scene. State is
 * read back later by UpdateBattleState, RecieveBattleResult and SendRealBattleInfo. m_kBattleData
 * is the shared record that the warrior and passive lookups read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
/// <summary>
/// Shared single instance holding the state of the current battle; per-battle lists and counters
/// are reset by ClearLocalBattleVars at the start of Fight.
/// </summary>
public class SYSBattleSystem : Singleton<SYSBattleSystem> {
	/// <summary>
	/// One effect part of a skill, built by _initCSVSkills from a CSVSkill row: nIndex 0 takes the
	/// row's Main columns, nIndex 1 the Sub columns.
	/// </summary>
	public class SkillItem {
		public int id;
		public int nIndex;
		public int nTarget;
		public int nExType;	//--ExType，用于标识表现特殊性，目前留给Buff类型使用
		public string strFX;
		public int nDisplayType;
		public int nType;	//--基类型，用于标识效果特殊性，目前留给Buff类型使用
		public int nRange;	//--坐标区域范围
		public int nLifeRound;
		public float fSpeed;
		public float fBaseCureValue;
		public float fBaseDamageValue1;
		public float fBaseDamageValue2;
		public float fForceEffect;
		public float fIntelligenceEffect;
		public string strBrife;
		public string strDesc;
	public SkillItem() {
    }
	};
	//--技能独立出来，存储的技能数量可以在这里修改
	public class CSVSkillItem {
		/// <summary>
		/// GetSkill rejects any index at or above this value; the array below is sized with the
		/// literal 2, so both must change together.
		/// </summary>
		public const int max_skill_count = 2;
		public int id;	//--技能ID
		public string strName;	//--技能名称
		public float fNeedMorale;	//--释放技能需要士气
		public string strBrife;	//--技能简介
		public string strDesc;	//--技能描述
		/// <summary>
		/// Slot 0 is always filled by _initCSVSkills; slot 1 stays null when the row's nSubType is
		/// 0.
		/// </summary>
		public SYSBattleSystem.SkillItem[] m_arrSkills = new SYSBattleSystem.SkillItem[2];
		public CSVSkillItem() {
        }
	};
	public enum BATTLE_CONVERSATION : int {
		BC_BATTLE_START_CONVERSATION,
		BC_BATTLE_END_CONVERSATION,
		BC_NONE,
		/// <summary>
		/// This member takes the value of BC_BATTLE_START_CONVERSATION (0), so the two compare
		/// equal and cannot be told apart in GetCurBattleDialogState.
		/// </summary>
		BC_BATTLE_BEHAVOR_CONVERSATION = BC_BATTLE_START_CONVERSATION,
	};
	public struct BattleWeapon {
		public bool bDecomposed;
		public MagicWeapon weapon;
	};
	/// <summary>
	/// Last BattleInfo deserialized from the server. GetCurLevelID reads iparam[0], GetActivityID
	/// reads iparam[1], and SendRealBattleInfo writes the outcome into this same object and sends
	/// it back.
	/// </summary>
	public sanguoprotocol.BattleInfo m_kSCBattleInfo;
	/// <summary>
	/// Battle data of the running battle, whether from the server, a replay or built locally; its
	/// runmode bits are what GetModeRunning tests.
	/// </summary>
	public sanguoprotocol.BattleData m_kBattleData;
	/// <summary>
	/// Reused across RecieveBattleResult calls; its first frame's lists are updated in place rather
	/// than rebuilt.
	/// </summary>
	public sanguoprotocol.SCBattleResult m_kBattleResult;
	/// <summary>
	/// Stars of the red side as last polled by UpdateBattleState; reset to 0 per battle and copied
	/// into the report sent by SendRealBattleInfo.
	/// </summary>
	public int m_iGetStars;
	/// <summary>
	/// Copied from battledata.type by Fight, or set to 1 by the local builders; drives
	/// GetCurLevelID, IsPVEBattle and the UI flags set after sending a result.
	/// </summary>
	public int m_iBattleType;
	public int m_iActivityID = -1;
	public float m_fEncourageMoral;
	/// <summary>
	/// Seed passed to LogicDllInterface.Fight; ClearLocalBattleVars sets 123 and Fight then
	/// replaces it with battledata.randnum.
	/// </summary>
	public int m_iRandNum;
	/// <summary>
	/// True only for battles built by the local builders; SendRealBattleInfo returns early while it
	/// is set, so those battles are never reported.
	/// </summary>
	public bool m_bDemon;
	public int m_iMyHitNum;
	public int m_iTargetHitNum;
	/// <summary>
	/// Filled by Fight from battledata.attack; each descriptor is added before its skill check, so
	/// an aborted setup leaves the descriptors up to the failing one.
	/// </summary>
	private System.Collections.Generic.List<sanguoprotocol.WarriorDesc> m_kBlueWarriorState = new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>();
	private System.Collections.Generic.List<sanguoprotocol.WarriorDesc> m_kRedWarriorState = new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>();
	private System.Collections.Generic.List<sanguoprotocol.WarriorDesc> m_lNeutralWarriors = new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>();
	/// <summary>
	/// Integer params of the last battle result message, replaced whole by OnBattleResult.
	/// </summary>
	private System.Collections.Generic.List<int> m_lBattleWeapons = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Five slot positions set by SetTroopsPos; GetTroopsDepth overwrites the z component of every
	/// slot.
	/// </summary>
	private Vector3[] m_kWarriorPos = new Vector3[5];
	/// <summary>
	/// Marks which of the five slots have had a position set; Init clears all flags but leaves the
	/// stored positions.
	/// </summary>
	private bool[] m_kTroopsHasPos = new bool[5];
	public SYSBattleSystem.BATTLE_CONVERSATION m_eCurBattleConversation = SYSBattleSystem.BATTLE_CONVERSATION.BC_NONE;
	public int m_iCurSkillGuideStep;
	public EBattleResult m_eBattleResult = EBattleResult.BR_None;
	/// <summary>
	/// Skill cache keyed by skill id, filled once by _initCSVSkills; on duplicate ids the first row
	/// read is kept.
	/// </summary>
	private Dictionary<int, SYSBattleSystem.CSVSkillItem> m_dCSVSkills = new Dictionary<int, SYSBattleSystem.CSVSkillItem>();
	public bool m_bWin;
	/// <summary>
	/// Passed to the module by InitBattleLogicCommon and the local builders before each battle.
	/// </summary>
	public int m_nFramesPerSecond = 4;
	/// <summary>
	/// Set by OnRestartBattle and consumed by Update, so the confirm dialog is opened from the game
	/// loop rather than inside the event handler.
	/// </summary>
	private bool m_bRestartConfirm;
	/// <summary>
	/// Incremented on every UpdateBattleState call, whether or not the win flag changed.
	/// </summary>
	private int m_nWinStateDirtyflag;
	public int GetWinStateDirtyflag() {
		return m_nWinStateDirtyflag;
    }
	/// <summary>
	/// Returns iparam[1] of the server battle info, or -1 with no info or fewer than two params;
	/// for iparam {12, 5} the result is 5.
	/// </summary>
	public int GetActivityID() {
		if ((m_kSCBattleInfo == null) || (m_kSCBattleInfo.iparam.Count < 2)) {
			return -1;
        }
		return m_kSCBattleInfo.iparam[1];
    }
	/// <summary>
	/// Per-frame hook that only acts inside a game scene that is not loading, so a pending restart
	/// prompt waits until the scene is ready.
	/// </summary>
	public void Update() {
		int nCurSceneID = (int)Game.Instance().GetCurScene();
		if (!Singleton<SYSSceneHelp>.Instance().IsInGameScene(nCurSceneID)) {
			return;
        }
		if (Game.Instance().IsLoadingScene()) {
			return;
        }
		if (m_bRestartConfirm) {
			Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.WhetherToContinueTheLastFight, (UIMessageBoxConfirm.OnConfirm)OnSelectReqOk, (UIMessageBoxConfirm.OnCancel)OnSelectReqCancel);
			m_bRestartConfirm = false;
        }
    }
	/// <summary>
	/// Polls the module for the current outcome. The red side's win flag and stars become m_bWin
	/// and m_iGetStars; blue and neutral stars are read but dropped. Drum hits of side 0 go to
	/// m_iMyHitNum and side 1 to m_iTargetHitNum.
	/// </summary>
	public void UpdateBattleState() {
		bool bRedSideWin = 1 == LogicDllInterface.GetRedSideWin();
		int iRedSideStars = 0;
		int iBlueSideStars = 0;
		int iNeutralSideStars = 0;
		LogicDllInterface.GetBattleStars(ref iRedSideStars, ref iBlueSideStars, ref iNeutralSideStars);  //当前在战斗中拿到的星数
		int iMyHitNum = LogicDllInterface.GetDrumHits(0);
		int iTargetHitNum = LogicDllInterface.GetDrumHits(1);
		if (bRedSideWin != m_bWin) {
			m_bWin=(bRedSideWin);
		}
		// Bumped even when nothing changed, so the counter records polls, not changes.
		m_nWinStateDirtyflag++;
		m_iGetStars=(iRedSideStars);
		m_iMyHitNum=(iMyHitNum);
		m_iTargetHitNum=(iTargetHitNum);
	}
	public void SetCurBattleDialogState(BATTLE_CONVERSATION eState) {
		m_eCurBattleConversation=(eState);
	}
	public BATTLE_CONVERSATION GetCurBattleDialogState() {
		return m_eCurBattleConversation;
	}
	/// <summary>
	/// Returns -1 for battle types 1, 4 and 5, for replays, and when the server info or its params
	/// are missing; otherwise iparam[0]. Local battles set type 1, so they always get -1 here.
	/// </summary>
	public int GetCurLevelID() {
		if ((GetBattleType() == 1) || (GetBattleType() == 4) || (GetBattleType() == 5) || GetModeRunning(EDllRunMode.RM_REPLAY) || (m_kSCBattleInfo == null) || (m_kSCBattleInfo.iparam == null) || (m_kSCBattleInfo.iparam.Count == 0)) {
			return -1;
		}
		return m_kSCBattleInfo.iparam[0];
    }
	/// <summary>
	/// Must run before any battle: the static tables are pushed into the module first, then the
	/// handlers are registered. Message 803 carries the battle info and 760 the battle result; each
	/// event handler re-checks the event type it was registered for.
	/// </summary>
	public void Init() {
		_initCSVSkills();
		_initDamageParams();
		_initSkillDescList();
		_initPassiveSkills();
		_initSkillCondition();
		_initPathList();
		_initMiliRestraint();
		_initSpecialAttack();
		_initZhanfa();
		_initWeather();
		MessageDispatcher.GameMsgFunc pFN = new MessageDispatcher.GameMsgFunc(RecieveSCProBattleInfo);
		MessageDispatcher.Instance().RegeditMsgFunc(803, pFN);
		MessageDispatcher.Instance().RegeditEventFunc(26, OnRestartBattle);
		MessageDispatcher.Instance().RegeditEventFunc(27, OnRestartBattleExtraInfo);
		MessageDispatcher.Instance().RegeditEventFunc(36, OnBattleException);
		MessageDispatcher.Instance().RegeditEventFunc(37, OnEventArenaInBattle);
		MessageDispatcher.Instance().RegeditEventFunc(38, OnEventArenaInBattleOverTime);
		MessageDispatcher.Instance().RegeditMsgFunc(760, OnBattleResult);
		// Clears the slot flags so IsHaveTroopsPos ignores positions left from earlier use.
		for (int i = 0; i < 5; i++) {
			m_kTroopsHasPos[i]=(false);
        }
    }
	/// <summary>
	/// Builds m_dCSVSkills from the CSVSkill table and does nothing if the table is not loaded. A
	/// row whose id is already cached falls into the empty branch and is skipped.
	/// </summary>
	private void _initCSVSkills() {
		if (CSVSkill.Instance().m_kItems == null) {
			return;
        }
		foreach(KeyValuePair<int, CSVSkill.Item> item in CSVSkill.Instance().m_kItems) {
			CSVSkill.Item infoItem = item.Value;
			if (m_dCSVSkills.ContainsKey(infoItem.id)) {
            }
			else {
				CSVSkillItem csvskillItem = new CSVSkillItem();
				csvskillItem.id=(infoItem.id);
				csvskillItem.strName=(infoItem.strName);
				csvskillItem.fNeedMorale=(infoItem.fNeedMoral);
				csvskillItem.strBrife=(infoItem.strBrife);
				csvskillItem.strDesc=(infoItem.strDesc);
				SkillItem skillItemMain = new SkillItem();
				skillItemMain.id=(csvskillItem.id);
				skillItemMain.nIndex=(0);
				skillItemMain.nTarget=(infoItem.nMainTarget);
				skillItemMain.strFX=(infoItem.strMainFX);
				skillItemMain.nDisplayType=(infoItem.nMainDisplayType);
				skillItemMain.nType=(infoItem.nMainType);
				skillItemMain.nRange=(infoItem.nMainRange);
				skillItemMain.nLifeRound=(infoItem.nMainLifeRound);
				skillItemMain.fSpeed=(infoItem.fMainSpeed);
				skillItemMain.fBaseCureValue=(infoItem.fMainBaseCureValue);
				skillItemMain.fBaseDamageValue1=(infoItem.fMainBaseDamageValue1);
				skillItemMain.fBaseDamageValue2=(infoItem.fMainBaseDamageValue2);
				skillItemMain.fForceEffect=(infoItem.fMainForceEffect);
				skillItemMain.fIntelligenceEffect=(infoItem.fMainIntelligenceEffect);
				skillItemMain.nExType=(infoItem.nExType);
				csvskillItem.m_arrSkills[0]=(skillItemMain);
				// A sub part exists only when nSubType is non-zero; otherwise slot 1 is set to
				// null explicitly.
				if (infoItem.nSubType != 0)//--0---表示没有
				{
					SkillItem skillItemSub = new SkillItem();
					skillItemSub.id=(csvskillItem.id);
					skillItemSub.nIndex=(1);
					skillItemSub.nTarget=(infoItem.nSubTarget);
					skillItemSub.strFX=(infoItem.strSubFX);
					skillItemSub.nDisplayType=(infoItem.nSubDisplayType);
					skillItemSub.nType=(infoItem.nSubType);
					skillItemSub.nRange=(infoItem.nSubRange);
					skillItemSub.nLifeRound=(infoItem.nSubLifeRound);
					skillItemSub.fSpeed=(infoItem.fSubSpeed);
					skillItemSub.fBaseCureValue=(infoItem.fSubBaseCureValue);
					skillItemSub.fBaseDamageValue1=(infoItem.fSubBaseDamageValue1);
					skillItemSub.fBaseDamageValue2=(infoItem.fSubBaseDamageValue2);
					skillItemSub.fForceEffect=(infoItem.fSubForceEffect);
					skillItemSub.fIntelligenceEffect=(infoItem.fSubIntelligenceEffect);
					skillItemSub.nExType=(infoItem.nSubExType);
					csvskillItem.m_arrSkills[1]=(skillItemSub);
				}
				else {
					csvskillItem.m_arrSkills[1]=(null);
                }
				m_dCSVSkills.Add(csvskillItem.id, csvskillItem);
			}
		}
    }
	/// <summary>
	/// Only row 0 of the damage formula table is sent; if it is missing the module gets no damage
	/// params from here.
	/// </summary>
	private void _initDamageParams() {
		CSVDamageFormula.Item item = CSVDamageFormula.Instance().GetItem(0);
		if (item == null) {
			return;
        }
		LogicDllInterface.AddDamageParams2(item);
    }
//把所有技能名，描述传给逻辑模块方便看运行日志
	private void _initSkillDescList() {
		Dictionary<int, CSVSkill.Item> kItems = CSVSkill.Instance().m_kItems;
		if (kItems == null) {
			return;
        }
		foreach(KeyValuePair<int, CSVSkill.Item> current in kItems) {
			CSVSkill.Item kItem = current.Value;
			LogicDllInterface.AddSkillDescList2(kItem);
        }
    }
	/// <summary>
	/// Sends every passive skill row to the module, in the dictionary's enumeration order.
	/// </summary>
	private void _initPassiveSkills() {
		foreach(KeyValuePair<int, CSVPassiveSkill.Item> item in CSVPassiveSkill.Instance().m_kItems) {
			CSVPassiveSkill.Item infoItem = item.Value;
			LogicDllInterface.AddPassSkills2(infoItem);
		}
    }
	/// <summary>
	/// Sends every skill condition row to the module.
	/// </summary>
	private void _initSkillCondition() {
		foreach(KeyValuePair<int, CSVSkillCondition.Item> item in CSVSkillCondition.Instance().m_kItems) {
			CSVSkillCondition.Item infoItem = item.Value;
			LogicDllInterface.AddSkillCondition2(infoItem);
		}
    }
	/// <summary>
	/// Sends every path definition row; skipped when the table is not loaded.
	/// </summary>
	private void _initPathList() {
		Dictionary<int, CSVPathDef.Item> kItems = CSVPathDef.Instance().m_kItems;
		if (kItems == null) {
			return;
        }
		foreach(KeyValuePair<int, CSVPathDef.Item> current in kItems) {
			CSVPathDef.Item kItem = current.Value;
			LogicDllInterface.AddPathList2(kItem);
        }
    }
	/// <summary>
	/// Always sends exactly three restraint rows, ids 0, 1 and 2, in that order.
	/// </summary>
	private void _initMiliRestraint() {
		CSVRestraint.Item item = CSVRestraint.Instance().GetItem(0);
		LogicDllInterface.AddMiliRestraint2(item);
		item = CSVRestraint.Instance().GetItem(1);
		LogicDllInterface.AddMiliRestraint2(item);
		item = CSVRestraint.Instance().GetItem(2);
		LogicDllInterface.AddMiliRestraint2(item);
    }
	/// <summary>
	/// Sends every special attack row; skipped when the table is not loaded.
	/// </summary>
	private void _initSpecialAttack() {
		Dictionary<int, CSVSpecialAttack.Item> kItems = CSVSpecialAttack.Instance().m_kItems;
		if (kItems == null) {
			return;
        }
		foreach(KeyValuePair<int, CSVSpecialAttack.Item> current in kItems) {
			CSVSpecialAttack.Item kItem = current.Value;
			LogicDllInterface.AddSpecialAttack2(kItem);
        }
    }
	/// <summary>
	/// Sends every zhanfa row; skipped when the table is not loaded.
	/// </summary>
	private void _initZhanfa() {
		Dictionary<int, CSVZhanfa.Item> kItems = CSVZhanfa.Instance().m_kItems;
		if (kItems == null) {
			return;
        }
		foreach(KeyValuePair<int, CSVZhanfa.Item> current in kItems) {
			CSVZhanfa.Item kItem = current.Value;
			LogicDllInterface.AddZhanfa2(kItem);
        }
    }
	/// <summary>
	/// Sends every weather row to the module.
	/// </summary>
	private void _initWeather() {
		foreach(KeyValuePair<int, CSVBattleWeather.Item> current in CSVBattleWeather.Instance().m_kItems) {
			LogicDllInterface.AddWeather2(current.Value);
        }
    }
	/// <summary>
	/// Ids above WarriorDef.ms_nMaxCardID are read from CSVLevelWarriors, all others from CSVCard;
	/// the three passive skill ids come back through the ref parameters.
	/// </summary>
	private void _getPassiveSkillParams(int nCSVID, ref int nSkill0, ref int nSkill1, ref int nSkill2) {
		if (nCSVID > WarriorDef.ms_nMaxCardID) {
			CSVLevelWarriors.Instance().GetPassiveSkill1(nCSVID, out nSkill0);
			CSVLevelWarriors.Instance().GetPassiveSkill2(nCSVID, out nSkill1);
			CSVLevelWarriors.Instance().GetPassiveSkill3(nCSVID, out nSkill2);
        }
		else {
			CSVCard.Instance().GetPassiveSkill1(nCSVID, out nSkill0);
			CSVCard.Instance().GetPassiveSkill2(nCSVID, out nSkill1);
			CSVCard.Instance().GetPassiveSkill3(nCSVID, out nSkill2);
        }
    }
	/// <summary>
	/// Same id split as _getPassiveSkillParams: above ms_nMaxCardID uses CSVLevelWarriors,
	/// otherwise CSVCard.
	/// </summary>
	private void _getGender(int nCSVID, ref int nGender) {
		if (nCSVID > WarriorDef.ms_nMaxCardID) {
			CSVLevelWarriors.Instance().GetGender(nCSVID, out nGender);
        }
		else {
			CSVCard.Instance().GetGender(nCSVID, out nGender);
        }
    }
	/// <summary>
	/// Resets the module before warriors are added: sets the frame rate, clears the warrior lists
	/// of sides 0 to 2 and the cast queue, sets neutral ownership to 0, and sets the opened slot
	/// count from the player's index limit with 5 as the second argument.
	/// </summary>
	private void InitBattleLogicCommon() {
		LogicDllInterface.SetFramesPerSecond(m_nFramesPerSecond);
		for (int i = 0; i < 3; i++) {
			LogicDllInterface.ClearWarriorDescAPI(i);
        }
		LogicDllInterface.ClearSkillCastInfo();
		LogicDllInterface.SetNeutralBelong(0);
		LogicDllInterface.SetOpenedWarriorCount(PlayerData.Instance().GetIndexLimitValue(0), 5);
    }
	private void SetDrumHits(ESide eSide, int nHit) {
		LogicDllInterface.SetDrumHits((int)eSide, nHit);
    }
	/// <summary>
	/// The module takes the ratios in this order: qiang to qi, qi to gong, gong to qiang.
	/// </summary>
	private void AddTechRestraint(int side, sanguoprotocol.TechRestraint kTechRestraint) {
		LogicDllInterface.AddTechRestraint(side, kTechRestraint.fQiangToQi, kTechRestraint.fQiToGong, kTechRestraint.fGongToQiang);
    }
	/// <summary>
	/// Null entries are skipped; the side sent is the item's own side field, which Fight overwrites
	/// beforehand to match the queue's owner.
	/// </summary>
	private void AddSkillCastInfo(sanguoprotocol.SkillCastQueue.Item kItem) {
		if (kItem == null) {
			return;
        }
		LogicDllInterface.AddSkillCastInfo(kItem.side, kItem.castFrame, kItem.casterGID);
    }
	/// <summary>
	/// Sends one warrior to the module. Cards of quality 5 are always sent at level 100; for
	/// example nLevel 30 on such a card becomes 100. Ids not in CSVCard keep their own nLevel.
	/// Passives are attached by side and index, so index must match the order warriors were added
	/// for that side.
	/// </summary>
	private void AddWarriorInfo(int side, int index, sanguoprotocol.WarriorDesc kDes) {
		if (kDes == null) {
			return;
        }
		int iLevel = 0;
		iLevel=(int)(kDes.nLevel);
		CSVCard.Item kCardItem = CSVCard.Instance().GetItem(kDes.csvid);
		if (kCardItem != null) {
			if (kCardItem.nQuality == 5) {
				iLevel=(100);
            }
        }
		LogicDllInterface.AddWarriorDescAPI(side, kDes.nForce, kDes.nIntelligence, kDes.nTroops, kDes.fMorale, kDes.nSkillID, kDes.nMiliType, kDes.nZhanfa, kDes.fStartPosX, kDes.fStartPosY, kDes.nNation, kDes.csvid, iLevel, kDes.nSkillPriority, kDes.gender);
		if (kDes.passiveskills != null) {
			for (int i = 0; i < kDes.passiveskills.Count; i++) {
				LogicDllInterface.AddWarriorPassives(side, index, kDes.passiveskills[i]);
            }
        }
    }
//清除局部变量
	private void ClearLocalBattleVars() {
		m_kRedWarriorState.Clear();
		m_kBlueWarriorState.Clear();
		m_lNeutralWarriors.Clear();
		m_iGetStars=(0);
		// Same default seed the local builders use; Fight then overwrites it from the battle data.
		m_iRandNum=(123);
		m_fEncourageMoral=(0f);
    }
	/// <summary>
	/// Skill id 0 means no skill and passes; any other id must exist in CSVSkill, otherwise an
	/// error is logged and false is returned.
	/// </summary>
	private bool IsExistSkill(int nSkillID) {
		if ((nSkillID != 0) && (CSVSkill.Instance().GetItem(nSkillID) == null)) {
			Debug.LogError("UnExist skill :" + nSkillID);
			return false;
        }
		return true;
    }
	/// <summary>
	/// Handler for message 803. The info is stored before validation, so GetActivityID and
	/// GetCurLevelID see it even when no fight starts. The fight starts only when battledata,
	/// attack and defence are all present.
	/// </summary>
	public void RecieveSCProBattleInfo(int iMsgType, MemoryStream kStream) {
		m_kSCBattleInfo=(NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(sanguoprotocol.BattleInfo)) as sanguoprotocol.BattleInfo);
		if ((m_kSCBattleInfo == null) || (m_kSCBattleInfo.battledata == null)) {
			return;
        }
		if ((m_kSCBattleInfo.battledata.attack == null)) {
			return;
        }
		if ((m_kSCBattleInfo.battledata.defence == null)) {
			return;
        }
		m_bDemon=(false);
		Fight(m_kSCBattleInfo.battledata);
		if ((m_iBattleType == 2) || (m_iBattleType == 7)) {
			// For battle types 2 and 7 the selected level becomes iparam[0], or -1 when the list
			// is empty.
			Singleton<GameGlobalData>.Instance().SetSelectedLevel((m_kSCBattleInfo.iparam.Count > 0) ? m_kSCBattleInfo.iparam[0] : -1);
        }
		SYSInfoSystem.Instance().AddClientLog(EClientLogType.ECLT_BattleVerify, string.Empty);
		Game.Instance().ReportLog(EClientLogType.ECLT_BattleVerify);
    }
	/// <summary>
	/// Replays a recorded battle. The record gets the deterministic and replay bits, and adds the
	/// limit-round bit when limitround is non-zero. The record passed in is modified in place.
	/// </summary>
	public void WatchRecord(sanguoprotocol.BattleData battledata) {
		if (battledata == null || battledata.attack == null) {
			Debug.LogError("battledata error.");
			return;
        }
		if (battledata.limitround == 0) {
			battledata.runmode=((int)(EDllRunMode.RM_DETERMINISTIC | EDllRunMode.RM_REPLAY));
        }
		else {
			battledata.runmode=((int)(EDllRunMode.RM_DETERMINISTIC | EDllRunMode.RM_REPLAY | EDllRunMode.RM_LIMIT_ROUND));
        }
		//--对阵型进行偏移
		if (battledata.defence.pid == PlayerData.Instance().GetPlayerID()) {
			// When the local player is the defender, the troops are swapped so that player fights
			// on the attack (red) side. Both sides' start positions are negated to mirror the
			// field; for example (56, -16) becomes (-56, 16).
			sanguoprotocol.BattleTroop attack = battledata.defence;
			sanguoprotocol.BattleTroop defence = battledata.attack;
			foreach(sanguoprotocol.WarriorDesc temp in attack.warriors) {
				temp.fStartPosX = temp.fStartPosX*(-1);
				temp.fStartPosY = temp.fStartPosY*(-1);
            }
			battledata.attack=(attack);
			foreach(sanguoprotocol.WarriorDesc temp in defence.warriors) {
				temp.fStartPosX = temp.fStartPosX*(-1);
				temp.fStartPosY = temp.fStartPosY*(-1);
            }
			battledata.defence=(defence);
        }
		// Replays are still kept from being reported, because SendRealBattleInfo checks the replay
		// bit of the run mode.
		m_bDemon=(false);
		Fight(battledata);
    }
//怒战开始
	public void Fight(sanguoprotocol.BattleData battledata) {
		// Order matters: clear per-battle state and the module first, then add attack as side 0,
		// defence as side 1 and npc as side 2. An unknown skill id returns before the module is
		// started or the scene loaded; the npc loop returns without logging.
		ClearLocalBattleVars();
		InitBattleLogicCommon();
		m_iBattleType=(battledata.type);
		m_iRandNum=(battledata.randnum);
		// Only the attacking troop's extra morale is kept.
		m_fEncourageMoral=(battledata.attack.extramorale);
		// Stored before the warrior loops so GetModeRunning below reflects this battle's run mode.
		m_kBattleData=(battledata);
		AddTechRestraint(0, battledata.attack.tech);
		AddTechRestraint(1, battledata.defence.tech);
		if (battledata.attack.warriors != null) {
			for (int i = 0; i < battledata.attack.warriors.Count; i++) {
				sanguoprotocol.WarriorDesc kDes = battledata.attack.warriors[i];
				m_kRedWarriorState.Add(kDes);
				if (!IsExistSkill(kDes.nSkillID)) {
					Debug.LogError("battledata skill not exist " + kDes.nSkillID);
					return;
                }
				AddWarriorInfo(0, i, kDes);
            }
        }
		if (battledata.defence.warriors != null) {
			for (int i = 0; i < battledata.defence.warriors.Count; i++) {
				sanguoprotocol.WarriorDesc kDes = battledata.defence.warriors[i];
				m_kBlueWarriorState.Add(kDes);
				if (!IsExistSkill(kDes.nSkillID)) {
					Debug.LogError("battledata skill not exist " + kDes.nSkillID);
					return;
                }
				AddWarriorInfo(1, i, kDes);
            }
        }
		if ((battledata.npc != null) && (battledata.npc.warriors != null)) {
			for (int i = 0; i < battledata.npc.warriors.Count; i++) {
				sanguoprotocol.WarriorDesc kDes = battledata.npc.warriors[i];
				m_lNeutralWarriors.Add(kDes);
				if (!IsExistSkill(kDes.nSkillID)) {
					return;
                }
				AddWarriorInfo(2, i, kDes);
				// Every npc warrior's card id is written in turn, so with several npc warriors the
				// last one is what remains.
				Singleton<SYSFriendSystem>.Instance().SetLastBattleFriendCardID(kDes.csvid);
            }
        }
		if ((battledata.attack != null) && (battledata.attack.skillQueue != null) && (battledata.attack.skillQueue.items != null)) {
			for (int i = 0; i < battledata.attack.skillQueue.items.Count; i++) {
				sanguoprotocol.SkillCastQueue.Item item = battledata.attack.skillQueue.items[i];
				// Overwrites each queued item's side to match the troop it belongs to, whatever
				// the record carried.
				item.side=(0);
				AddSkillCastInfo(item);
            }
        }
		if ((battledata.defence != null) && (battledata.defence.skillQueue != null) && (battledata.defence.skillQueue.items != null)) {
			for (int i = 0; i < battledata.defence.skillQueue.items.Count; i++) {
				sanguoprotocol.SkillCastQueue.Item item = battledata.defence.skillQueue.items[i];
				item.side=(1);
				AddSkillCastInfo(item);
            }
        }
//--战力用于判断胜利时候几星
		int iRedLevel = SYSInfoSystem.Instance().GetZhanliLevel(battledata.attack.zhanli);  //将布阵的zhanli发给c++，用于计算当前战线部署是几星
		int iBlueLevel = SYSInfoSystem.Instance().GetZhanliLevel(battledata.defence.zhanli);  //将布阵的zhanli发给c++，用于计算当前战线部署是几星
		// The same level is passed both to SetZhanliLevel and to SetTroopDesc, which also gets the
		// raw zhanli.
		LogicDllInterface.SetZhanliLevel(0, iRedLevel);
		LogicDllInterface.SetZhanliLevel(1, iBlueLevel);
		LogicDllInterface.SetTroopDesc(0, iRedLevel, battledata.attack.zhanli);
		LogicDllInterface.SetTroopDesc(1, iBlueLevel, battledata.defence.zhanli);
		// Run mode and round limit are set before starting; the second argument of Fight is true
		// only when the run mode has the RM_MANUAL bit.
		LogicDllInterface.SetRunMode(battledata.runmode);
		LogicDllInterface.SetLimitRound(battledata.limitround);
		LogicDllInterface.Fight(battledata.randnum, GetModeRunning(EDllRunMode.RM_MANUAL));
		Game.Instance().LoadBattleScene();
    }
//将战斗结果发给服务端
	public void SendRealBattleInfo() {
		if (m_bDemon || ((m_kBattleData.runmode & (int)EDllRunMode.RM_REPLAY) != 0)) {
			return;
        }
		sanguoprotocol.BattleData battledata = m_kSCBattleInfo.battledata;
		// Creates any missing queue so the Clear and Add calls below always have a list to work
		// on.
		if ((battledata.attack.skillQueue == null)) {
			battledata.attack.skillQueue=(new sanguoprotocol.SkillCastQueue());
			battledata.attack.skillQueue.items=(new System.Collections.Generic.List<sanguoprotocol.SkillCastQueue.Item>());
        }
		if (battledata.defence.skillQueue == null) {
			battledata.defence.skillQueue=(new sanguoprotocol.SkillCastQueue());
			battledata.defence.skillQueue.items=(new System.Collections.Generic.List<sanguoprotocol.SkillCastQueue.Item>());
        }
		if (battledata.npc != null && (battledata.npc.skillQueue == null)) {
			battledata.npc.skillQueue=(new sanguoprotocol.SkillCastQueue());
			battledata.npc.skillQueue.items=(new System.Collections.Generic.List<sanguoprotocol.SkillCastQueue.Item>());
        }
		// Old entries are discarded so each sent queue holds exactly what the module recorded,
		// with skillID always 0.
		battledata.attack.skillQueue.items.Clear();
		battledata.defence.skillQueue.items.Clear();
		if (battledata.npc != null) {
			battledata.npc.skillQueue.items.Clear();
        }
		int nCastCount = LogicDllInterface.GetSkillCastCount(0);
		if (nCastCount > 0) {
			for (int i = 0; i < nCastCount; i++) {
				sanguoprotocol.SkillCastQueue.Item kTepItem = new sanguoprotocol.SkillCastQueue.Item();
				int nCastFrame = 0;
				int nCasterGID = 0;
				LogicDllInterface.GetSkillCastItem(0, i, ref nCastFrame, ref nCasterGID);
				kTepItem.casterGID=(nCasterGID);
				kTepItem.skillID=(0);
				kTepItem.castFrame=(nCastFrame);
				kTepItem.side=(0);
				battledata.attack.skillQueue.items.Add(kTepItem);
            }
        }
		nCastCount = LogicDllInterface.GetSkillCastCount(1);
		if (nCastCount > 0) {
			for (int i = 0; i < nCastCount; i++) {
				sanguoprotocol.SkillCastQueue.Item kTepItem = new sanguoprotocol.SkillCastQueue.Item();
				int nCastFrame = 0;
				int nCasterGID = 0;
				LogicDllInterface.GetSkillCastItem(1, i, ref nCastFrame, ref nCasterGID);
				kTepItem.casterGID=(nCasterGID);
				kTepItem.skillID=(0);
				kTepItem.castFrame=(nCastFrame);
				kTepItem.side=(1);
				battledata.defence.skillQueue.items.Add(kTepItem);
            }
        }
		if (battledata.npc != null) {
			nCastCount = LogicDllInterface.GetSkillCastCount(2);
			if (nCastCount > 0) {
				for (int i = 0; i < nCastCount; i++) {
					sanguoprotocol.SkillCastQueue.Item kTepItem = new sanguoprotocol.SkillCastQueue.Item();
					int nCastFrame = 0;
					int nCasterGID = 0;
					LogicDllInterface.GetSkillCastItem(2, i, ref nCastFrame, ref nCasterGID);
					kTepItem.casterGID=(nCasterGID);
					kTepItem.skillID=(0);
					kTepItem.castFrame=(nCastFrame);
					kTepItem.side=(2);
					battledata.npc.skillQueue.items.Add(kTepItem);
                }
            }
        }
		battledata.attack.hitnum=(LogicDllInterface.GetDrumHits(0));
		battledata.defence.hitnum=(LogicDllInterface.GetDrumHits(1));
		m_kSCBattleInfo.iround=(LogicDllInterface.GetCurResolvedRound()); //完成的战斗回合数
		// The win flag comes from the module directly, while the stars come from the last
		// UpdateBattleState poll.
		m_kSCBattleInfo.bWin=(LogicDllInterface.GetRedSideWin() == 1);
		m_kSCBattleInfo.iGetStar=m_iGetStars;
		Game.Instance().GetNetMsgSender().Send(m_kSCBattleInfo, ProtocolType.CS_REAL_BATTLE_INFO);
		// Type 8 flags the competitor UI, types 4 and 5 the arena UI, and type 9 marks the team
		// battle as fighting.
		if (m_iBattleType == 8) {
			Singleton<SYSCompetitor>.Instance().m_bShowUI=(true);
        }
		else if (m_iBattleType == 5 || m_iBattleType == 4) {
			Singleton<SYSArenaSystem>.Instance().m_bShowUIArena=(true);
        }
		else if (m_iBattleType == 9) {
			Singleton<SYSTeamBattleSystem>.Instance().m_bFighting=(true);
		}
		// Level id bands: below 1000 normal, 1000 to 1999 advanced, 2000 to 2999 challenge; 3000
		// and above return without logging. For example 1500 gives advanced, and the -1 from
		// GetCurLevelID falls in the normal band.
		OSSLog.Level.ELevelType type;
		if (GetCurLevelID() < 1000) {
			type = OSSLog.Level.ELevelType.normal;
        }
		else if (GetCurLevelID() < 2000) {
			type = OSSLog.Level.ELevelType.advanced;
        }
		else if (GetCurLevelID() < 3000) {
			type = OSSLog.Level.ELevelType.challenge;
        }
		else {
			return;
        }
		// Uses the cached m_bWin from UpdateBattleState, not the module's flag sent above.
		OSSLog.Level.End(type, GetCurLevelID(), m_bWin);
    }
//用假数据战斗
	public void ShowLocalBattleInfo(int iBattleID) {
		LogicDllInterface.ClearWarriorDescAPI(1);
		LogicDllInterface.ClearWarriorDescAPI(0);
		LogicDllInterface.ClearWarriorDescAPI(2);
		LogicDllInterface.SetFramesPerSecond(m_nFramesPerSecond);
		LogicDllInterface.AddTechRestraint(0, 1f, 1f, 1f);
		LogicDllInterface.AddTechRestraint(1, 1f, 1f, 1f);
		int nSkill1 = -1;
		int nSkill2 = -1;
		int nSkill3 = -1;
		int nGender = 1;
		//--测试用笑脸怒战
		m_bDemon=(true);
		//--战斗部分把数据存下来，战报要用到
		m_kBattleData=(new sanguoprotocol.BattleData());
		m_kBattleData.attack=(new sanguoprotocol.BattleTroop());
		m_kBattleData.attack.warriors=(new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>());
		m_kBattleData.defence=(new sanguoprotocol.BattleTroop());
		m_kBattleData.defence.warriors=(new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>());
		m_kBattleData.npc=(new sanguoprotocol.BattleTroop());
		m_kBattleData.npc.warriors=(new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>());
		m_kBattleData.attack.tech=(new sanguoprotocol.TechRestraint());
		m_kBattleData.attack.tech.fGongToQiang=(1f);
		m_kBattleData.attack.tech.fQiangToQi=(1f);
		m_kBattleData.attack.tech.fQiToGong=(1f);
		m_kBattleData.defence.tech=(new sanguoprotocol.TechRestraint());
		m_kBattleData.defence.tech.fGongToQiang=(1f);
		m_kBattleData.defence.tech.fQiangToQi=(1f);
		m_kBattleData.defence.tech.fQiToGong=(1f);
		sanguoprotocol.BattleData battledata = m_kBattleData;
		// Parallel arrays indexed by slot: card id, x and y position, skill priority and zhanfa.
		// All must hold at least five entries because the loop runs to 5.
		int[] aCards = new int[]{219, 220, 221, 222, 223};
		int[] xPos = new int[]{56, 56, 56, 46, 46};
		int[] yPos = new int[]{0, -16, 16, -16, 16};
		int[] priPos = new int[]{449, 8, 0, 0, 0};
		int[] nZhanfa = new int[]{5, 3, 3, 5, 5};
		AddTechRestraint(0, battledata.attack.tech);
		AddTechRestraint(1, battledata.defence.tech);
		for (int i = 0; i < 5; i++) {
			CSVCard.Item kItem = CSVCard.Instance().GetItem(aCards[i]);
			if (kItem == null) {
				continue;
            }
			sanguoprotocol.WarriorDesc kDes = new sanguoprotocol.WarriorDesc();
			if (kItem == null) {
				continue;
            }
			_getPassiveSkillParams(aCards[i], ref nSkill1, ref nSkill2, ref nSkill3);
			_getGender(aCards[i], ref nGender);
			int nSkillID = 0;
			CSVCard.Instance().GetNormalSkill(aCards[i], out nSkillID);
			if (!IsExistSkill(nSkillID)) {
				return;
            }
			kDes.nForce=(kItem.fForce);
			kDes.nIntelligence=(kItem.fIntelligence);
			kDes.nTroops=(kItem.fTroops);
			kDes.fMorale=(0f);
			kDes.nLevel=(0);
			kDes.nSkillID=(nSkillID);
			kDes.nMiliType=(kItem.nMiliType);
			kDes.nZhanfa=(nZhanfa[i]);
			// Attacker positions are negated while defender positions below are used as given, so
			// the sides face each other across x; slot 0 sits at (-56, 0) against (56, 0).
			kDes.fStartPosX=(-xPos[i]);
			kDes.fStartPosY=(-yPos[i]);
			kDes.nNation=(kItem.nCountry);
			kDes.csvid=(aCards[i]);
			kDes.nSkillPriority=(priPos[i]);
			// Warriors go to the module directly here rather than through AddWarriorInfo, so no
			// quality-5 level override and no passives are applied.
			LogicDllInterface.AddWarriorDescAPI(0, kDes.nForce, kDes.nIntelligence, kDes.nTroops, kDes.fMorale, kDes.nSkillID, kDes.nMiliType, kDes.nZhanfa, kDes.fStartPosX, kDes.fStartPosY, kDes.nNation, kDes.csvid, kDes.nLevel, kDes.nSkillPriority, nGender);
			battledata.attack.warriors.Add(kDes);
        }
		int[] aEnCards = new int[]{215, 214, 216, 217, 218};
		int[] enxPos = new int[]{56, 66, 76, 76, 76};
		int[] enyPos = new int[]{0, 0, -16, 16, 0};
		int[] enpriPos = new int[]{1, 8, 0, 0, 0};
		int[] enzhanfa = new int[]{1, 1, 5, 5, 3};
		for (int i = 0; i < 5; i++) {
			CSVCard.Item kItem = CSVCard.Instance().GetItem(aEnCards[i]);
			if (kItem == null) {
				continue;
            }
			sanguoprotocol.WarriorDesc kDes = new sanguoprotocol.WarriorDesc();
			if (kItem == null) {
				continue;
            }
			_getPassiveSkillParams(aEnCards[i], ref nSkill1, ref nSkill2, ref nSkill3);
			_getGender(aEnCards[i], ref nGender);
			int nSkillID = 0;
			CSVCard.Instance().GetNormalSkill(aEnCards[i], out nSkillID);
			if (!IsExistSkill(nSkillID)) {
				return;
            }
			kDes.nForce=(kItem.fForce);
			kDes.nIntelligence=(kItem.fIntelligence);
			kDes.nTroops=(kItem.fTroops);
			kDes.fMorale=(0f);
			kDes.nLevel=(0);
			kDes.nSkillID=(nSkillID);
			kDes.nMiliType=(kItem.nMiliType);
			kDes.nZhanfa=(enzhanfa[i]);
			kDes.fStartPosX=(enxPos[i]);
			kDes.fStartPosY=(enyPos[i]);
			kDes.nNation=(kItem.nCountry);
			kDes.csvid=(aEnCards[i]);
			kDes.nSkillPriority=(enpriPos[i]);
			LogicDllInterface.AddWarriorDescAPI(1, kDes.nForce, kDes.nIntelligence, kDes.nTroops, kDes.fMorale, kDes.nSkillID, kDes.nMiliType, kDes.nZhanfa, kDes.fStartPosX, kDes.fStartPosY, kDes.nNation, kDes.csvid, kDes.nLevel, kDes.nSkillPriority, nGender);
			battledata.defence.warriors.Add(kDes);
        }
		//--给战斗设置数据
		m_fEncourageMoral=(0f);
		m_iRandNum=(123);
		// Type 1 makes GetCurLevelID return -1 for this battle.
		m_iBattleType=(1);
		m_iGetStars=(0);
		LogicDllInterface.ClearSkillCastInfo();
		// Deterministic and manual bits, but no replay bit; m_bDemon alone keeps
		// SendRealBattleInfo from reporting it.
		LogicDllInterface.SetRunMode((int)(EDllRunMode.RM_DETERMINISTIC | EDllRunMode.RM_MANUAL));
		// Passes 5 as the first argument where InitBattleLogicCommon passes the player's index
		// limit.
		LogicDllInterface.SetOpenedWarriorCount(5, 5);
		LogicDllInterface.Fight(m_iRandNum, false);
		Game.Instance().LoadBattleScene();
    }
//卡牌培养用假数据战斗
	public void ShowCAHLocalBattleInfo(int iBattleID) {
		LogicDllInterface.ClearWarriorDescAPI(1);
		LogicDllInterface.ClearWarriorDescAPI(0);
		LogicDllInterface.ClearWarriorDescAPI(2);
		LogicDllInterface.SetFramesPerSecond(m_nFramesPerSecond);
		LogicDllInterface.AddTechRestraint(0, 1f, 1f, 1f);
		LogicDllInterface.AddTechRestraint(1, 1f, 1f, 1f);
		int nSkill1 = -1;
		int nSkill2 = -1;
		int nSkill3 = -1;
		int nGender = 1;
		//--测试用笑脸怒战
		m_bDemon=(true);
		//--战斗部分把数据存下来，战报要用到
		m_kBattleData=(new sanguoprotocol.BattleData());
		m_kBattleData.attack=(new sanguoprotocol.BattleTroop());
		m_kBattleData.attack.warriors=(new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>());
		m_kBattleData.defence=(new sanguoprotocol.BattleTroop());
		m_kBattleData.defence.warriors=(new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>());
		m_kBattleData.npc=(new sanguoprotocol.BattleTroop());
		m_kBattleData.npc.warriors=(new System.Collections.Generic.List<sanguoprotocol.WarriorDesc>());
		m_kBattleData.attack.tech=(new sanguoprotocol.TechRestraint());
		m_kBattleData.attack.tech.fGongToQiang=(1f);
		m_kBattleData.attack.tech.fQiangToQi=(1f);
		m_kBattleData.attack.tech.fQiToGong=(1f);
		m_kBattleData.defence.tech=(new sanguoprotocol.TechRestraint());
		m_kBattleData.defence.tech.fGongToQiang=(1f);
		m_kBattleData.defence.tech.fQiangToQi=(1f);
		m_kBattleData.defence.tech.fQiToGong=(1f);
		// Same card tables and positions as ShowLocalBattleInfo.
		sanguoprotocol.BattleData battledata = m_kBattleData;
		int[] aCards = new int[]{219, 220, 221, 222, 223};
		int[] xPos = new int[]{56, 56, 56, 46, 46};
		int[] yPos = new int[]{0, -16, 16, -16, 16};
		int[] priPos = new int[]{449, 8, 0, 0, 0};
		int[] nZhanfa = new int[]{5, 3, 3, 5, 5};
		AddTechRestraint(0, battledata.attack.tech);
		AddTechRestraint(1, battledata.defence.tech);
		for (int i = 0; i < 5; i++) {
			CSVCard.Item kItem = CSVCard.Instance().GetItem(aCards[i]);
			if (kItem == null) {
				continue;
            }
			sanguoprotocol.WarriorDesc kDes = new sanguoprotocol.WarriorDesc();
			if (kItem == null) {
				continue;
            }
			_getPassiveSkillParams(aCards[i], ref nSkill1, ref nSkill2, ref nSkill3);
			_getGender(aCards[i], ref nGender);
			int nSkillID = 0;
			CSVCard.Instance().GetNormalSkill(aCards[i], out nSkillID);
			if (!IsExistSkill(nSkillID)) {
				return;
            }
			kDes.nForce=(kItem.fForce);
			kDes.nIntelligence=(kItem.fIntelligence);
			kDes.nTroops=(kItem.fTroops);
			kDes.fMorale=(0f);
			kDes.nLevel=(0);
			kDes.nSkillID=(nSkillID);
			kDes.nMiliType=(kItem.nMiliType);
			kDes.nZhanfa=(nZhanfa[i]);
			kDes.fStartPosX=(-xPos[i]);
			kDes.fStartPosY=(-yPos[i]);
			kDes.nNation=(kItem.nCountry);
			kDes.csvid=(aCards[i]);
			kDes.nSkillPriority=(priPos[i]);
			LogicDllInterface.AddWarriorDescAPI(0, kDes.nForce, kDes.nIntelligence, kDes.nTroops, kDes.fMorale, kDes.nSkillID, kDes.nMiliType, kDes.nZhanfa, kDes.fStartPosX, kDes.fStartPosY, kDes.nNation, kDes.csvid, kDes.nLevel, kDes.nSkillPriority, nGender);
			battledata.attack.warriors.Add(kDes);
        }
		int[] aEnCards = new int[]{215, 214, 216, 217, 218};
		int[] enxPos = new int[]{56, 66, 76, 76, 76};
		int[] enyPos = new int[]{0, 0, -16, 16, 0};
		int[] enpriPos = new int[]{1, 8, 0, 0, 0};
		int[] enzhanfa = new int[]{1, 1, 5, 5, 3};
		for (int i = 0; i < 5; i++) {
			CSVCard.Item kItem = CSVCard.Instance().GetItem(aEnCards[i]);
			if (kItem == null) {
				continue;
            }
			sanguoprotocol.WarriorDesc kDes = new sanguoprotocol.WarriorDesc();
			if (kItem == null) {
				continue;
            }
			_getPassiveSkillParams(aEnCards[i], ref nSkill1, ref nSkill2, ref nSkill3);
			_getGender(aEnCards[i], ref nGender);
			int nSkillID = 0;
			CSVCard.Instance().GetNormalSkill(aEnCards[i], out nSkillID);
			if (!IsExistSkill(nSkillID)) {
				return;
            }
			kDes.nForce=(kItem.fForce);
			kDes.nIntelligence=(kItem.fIntelligence);
			kDes.nTroops=(kItem.fTroops);
			kDes.fMorale=(0f);
			kDes.nLevel=(0);
			kDes.nSkillID=(nSkillID);
			kDes.nMiliType=(kItem.nMiliType);
			kDes.nZhanfa=(enzhanfa[i]);
			kDes.fStartPosX=(enxPos[i]);
			kDes.fStartPosY=(enyPos[i]);
			kDes.nNation=(kItem.nCountry);
			kDes.csvid=(aEnCards[i]);
			kDes.nSkillPriority=(enpriPos[i]);
			LogicDllInterface.AddWarriorDescAPI(1, kDes.nForce, kDes.nIntelligence, kDes.nTroops, kDes.fMorale, kDes.nSkillID, kDes.nMiliType, kDes.nZhanfa, kDes.fStartPosX, kDes.fStartPosY, kDes.nNation, kDes.csvid, kDes.nLevel, kDes.nSkillPriority, nGender);
			battledata.defence.warriors.Add(kDes);
        }
		//--给战斗设置数据
		m_fEncourageMoral=(0f);
		m_iRandNum=(123);
		// Type 1, so GetCurLevelID returns -1 here as well.
		m_iBattleType=(1);
		m_iGetStars=(0);
		LogicDllInterface.ClearSkillCastInfo();
		LogicDllInterface.SetRunMode((int)(EDllRunMode.RM_DETERMINISTIC | EDllRunMode.RM_MANUAL));
		LogicDllInterface.SetOpenedWarriorCount(5, 5);
		LogicDllInterface.Fight(m_iRandNum, false);
		Game.Instance().LoadBattleScene();
    }
//获取当前站位武将的状态
	public bool GetWarriorState(ESide eSide, int nIndex, ref bool bDead, ref int nCsvid, ref int nFlag) {
		bDead = false;
		nCsvid = -1;
		return LogicDllInterface.GetWarriorState((int)eSide, nIndex, ref bDead, ref nCsvid, ref nFlag);
    }
//打开BattleUI之前发协议请求战斗
	public void SendActivityBattle() {
		// Requests a battle from the server. The screen wait is tied to message 803, the same id
		// Init registers RecieveSCProBattleInfo for, so its reply starts the battle.
		sanguoprotocol.CSBattle kCS = new sanguoprotocol.CSBattle();
		kCS.prototype=(7);
		kCS.battleType=(2);
		kCS.battleValue=(0);
		Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(803, 0.5f, 5f);
		Game.Instance().GetNetMsgSender().Send(kCS, ProtocolType.CS_BATTLE);
    }
//拿到指定阵营的武将信息
	public List<sanguoprotocol.WarriorDesc> GetBattleWarrior(ESide side) {
		// Red maps to attack, blue to defence, neutral to npc (null if absent); any other side
		// gives null. The list held in the battle data is returned, and m_kBattleData must be set.
		if (side == ESide.SIDE_Red) {
			return m_kBattleData.attack.warriors;
        }
		else if (side == ESide.SIDE_Blue) {
			return m_kBattleData.defence.warriors;
        }
		else if (side == ESide.SIDE_Neutral) {
			if (m_kBattleData.npc == null)
				return null;
			return m_kBattleData.npc.warriors;
		}
		return null;
    }
	public int GetBattleType() {
		return m_iBattleType;
    }
	/// <summary>
	/// Creates the result, its frame list and one frame on first use, then refills only frame 0
	/// from the module; red, blue and actions are captured, the neutral side is not.
	/// </summary>
	public void RecieveBattleResult() {
		if (m_kBattleResult == null)
			m_kBattleResult = new sanguoprotocol.SCBattleResult();
		if (m_kBattleResult.frames == null)
			m_kBattleResult.frames = new List<sanguoprotocol.SCBattleResult.Frame>();
		if (m_kBattleResult.frames.Count < 1)
			m_kBattleResult.frames.Add(new sanguoprotocol.SCBattleResult.Frame());
		fillResult(m_kBattleResult.frames[0]);
	}
	private void fillResult(sanguoprotocol.SCBattleResult.Frame kFrame) {
		fillRed(kFrame);
		fillBlue(kFrame);
		fillAction(kFrame);
	}
	/// <summary>
	/// Reuses the frame's lists: existing entries are overwritten, new ones appended, and the tail
	/// trimmed so the length equals the module's count. For example 5 old entries and 3 warriors
	/// overwrite 0 to 2 and remove 2 from index 3. The three lists are created together and trimmed
	/// together, so they stay the same length.
	/// </summary>
	private void fillRed(sanguoprotocol.SCBattleResult.Frame kFrame) {
		int side = (int)ESide.SIDE_Red;
		if (kFrame.redhp == null) {
			kFrame.redhp = new List<float>();
			kFrame.redForce = new List<float>();
			kFrame.redIntel = new List<float>();
		}
		int nCount = LogicDllInterface.GetWarriorCount(side);
		int i = 0;
		for (; i < nCount; ++i) {
			if (i < kFrame.redhp.Count) {
				kFrame.redhp[i]=(LogicDllInterface.GetHP(side, i));
				kFrame.redForce[i]=(LogicDllInterface.GetForce(side, i));
				kFrame.redIntel[i]=(LogicDllInterface.GetIntelligence(side, i));
			}
			else {
				kFrame.redhp.Add(LogicDllInterface.GetHP(side, i));
				kFrame.redForce.Add(LogicDllInterface.GetForce(side, i));
				kFrame.redIntel.Add(LogicDllInterface.GetIntelligence(side, i));
			}
		}
		int tmp = kFrame.redhp.Count - i;
		if (tmp > 0) {
			// Hp, force and intel are all trimmed here.
			kFrame.redhp.RemoveRange(i, tmp);
			kFrame.redForce.RemoveRange(i, tmp);
			kFrame.redIntel.RemoveRange(i, tmp);
		}
		// Side morale is read once per fill, after the per-warrior values.
		kFrame.redSideMorale = LogicDllInterface.GetMorale(side);
	}
	/// <summary>
	/// Same reuse, append and trim scheme as fillRed, applied to the blue side's lists.
	/// </summary>
	private void fillBlue(sanguoprotocol.SCBattleResult.Frame kFrame) {
		int side = (int)ESide.SIDE_Blue;
		if (kFrame.bluehp == null) {
			kFrame.bluehp = new List<float>();
			kFrame.blueForce = new List<float>();
			kFrame.blueIntel = new List<float>();
		}
		int nCount = LogicDllInterface.GetWarriorCount(side);
		int i = 0;
		for (; i < nCount; ++i) {
			if (i < kFrame.bluehp.Count) {
				kFrame.bluehp[i]=(LogicDllInterface.GetHP(side, i));
				kFrame.blueForce[i]=(LogicDllInterface.GetForce(side, i));
				kFrame.blueIntel[i]=(LogicDllInterface.GetIntelligence(side, i));
			}
			else {
				kFrame.bluehp.Add(LogicDllInterface.GetHP(side, i));
				kFrame.blueForce.Add(LogicDllInterface.GetForce(side, i));
				kFrame.blueIntel.Add(LogicDllInterface.GetIntelligence(side, i));
			}
		}
		int tmp = kFrame.bluehp.Count - i;
		if (tmp > 0) {
			kFrame.bluehp.RemoveRange(i, tmp);
			kFrame.blueForce.RemoveRange(i, tmp);
			kFrame.blueIntel.RemoveRange(i, tmp);
		}
		kFrame.blueSideMorale = LogicDllInterface.GetMorale(side);
	}
	/// <summary>
	/// Reuses existing Action objects by index, creates new ones for extra actions, and trims any
	/// left over. Position is read by ref straight into posx and posy, which is possible only
	/// because they are fields.
	/// </summary>
	private void fillAction(sanguoprotocol.SCBattleResult.Frame kFrame) {
		int count = LogicDllInterface.GetActionCount();
		if (kFrame.actions == null) {
			kFrame.actions = new List<sanguoprotocol.SCBattleResult.Action>();
		}
		int i = 0;
		for (; i < count; ++i) {
			sanguoprotocol.SCBattleResult.Action pAction;
			if (i < kFrame.actions.Count) {
				pAction = kFrame.actions[i];
			}
			else {
				pAction = new sanguoprotocol.SCBattleResult.Action();
				kFrame.actions.Add(pAction);
			}
			int iWarriorID = 0;
			int aT = 0;
			int aV = 0;
			LogicDllInterface.GetActionBaseInfo(i, ref iWarriorID, ref aT, ref aV);
			pAction.warriorID=(iWarriorID);
			pAction.actionType=(aT);
			pAction.actionValue=(aV);
			LogicDllInterface.GetActionPosInfo(i, ref pAction.posx, ref pAction.posy);
			fillTargetDetail(i, pAction);
		}
		if (kFrame.actions.Count > i) {
			kFrame.actions.RemoveRange(i, kFrame.actions.Count - i);
		}
	}
	/// <summary>
	/// Same reuse, append and trim scheme for the targets of one action; each target gets its skill
	/// index, target id and value from the module.
	/// </summary>
	private void fillTargetDetail(int nActionIndex, sanguoprotocol.SCBattleResult.Action kA) {
		if (kA.targetWarriors == null) {
			kA.targetWarriors = new List<sanguoprotocol.SCBattleResult.Action.TargetDetail>();
		}
		int nTargetCount = LogicDllInterface.GetActionTargetsCount(nActionIndex);
		int i = 0;
		for (; i < nTargetCount; ++i) {
			int targetID = 0;
			sanguoprotocol.SCBattleResult.Action.TargetDetail pTarget;
			if (i < kA.targetWarriors.Count) {
				pTarget=(kA.targetWarriors[i]);
			}
			else {
				pTarget=(new sanguoprotocol.SCBattleResult.Action.TargetDetail());
				kA.targetWarriors.Add(pTarget);
			}
			int nSkillIndex = 0;
			float detailValue = 0;
			LogicDllInterface.GetActionTarget(nActionIndex, i, ref nSkillIndex, ref targetID, ref detailValue);
			pTarget.targetID=(targetID);
			pTarget.nSkillIndex=(nSkillIndex);
			pTarget.detailValue=(detailValue);
		}
		if (kA.targetWarriors.Count > i) {
			kA.targetWarriors.RemoveRange(i, kA.targetWarriors.Count - i);
		}
	}
	/// <summary>
	/// Indexes outside 0 to 4 are ignored; a valid call stores the position and marks the slot as
	/// set.
	/// </summary>
	public void SetTroopsPos(int index, Vector3 tmpPos) {
		if (index < 0 || index >= 5) {
			return;
        }
		m_kWarriorPos[index]=(tmpPos);
		m_kTroopsHasPos[index]=(true);
    }
	/// <summary>
	/// Matches only slots marked as set, and compares x and y with Mathf.Approximately; z is
	/// ignored.
	/// </summary>
	public bool IsHaveTroopsPos(Vector3 tmpPos) {
		for (int i = 0; i < 5; i++) {
			Vector3 cardPos = m_kWarriorPos[i];
			if (m_kTroopsHasPos[i] && Mathf.Approximately(cardPos.x, tmpPos.x) && Mathf.Approximately(cardPos.y, tmpPos.y)) {
				return true;
            }
        }
		return false;
    }
	/// <summary>
	/// Gives every slot a depth key z = x*100 + y*1000, written back into m_kWarriorPos, including
	/// slots never set. The result is 95 plus the number of slots whose key is strictly below the
	/// requested slot's. For keys 500, -200, 1000, 300, 0 and index 0, three are smaller, so the
	/// result is 98. Ties do not count, and an index outside 0 to 4 compares against 0.
	/// </summary>
	public int GetTroopsDepth(int index) {
		float schangDepth = 0f;
		int hasBig = 0;
		for (int i = 0; i < 5; i++) {
			Vector3 ChangePos = m_kWarriorPos[i];
			m_kWarriorPos[i].z=(ChangePos.x * 100f + ChangePos.y * 1000f);
			if (index == i) {
				schangDepth=(m_kWarriorPos[i].z);
            }
        }
		for (int j = 0; j < 5; j++) {
			Vector3 AllChangePos = m_kWarriorPos[j];
			if (schangDepth > AllChangePos.z) {
				hasBig++;
            }
        }
		return 95 + hasBig;
	}
	/// <summary>
	/// False when no battle data exists; otherwise tests the given bits against the stored run
	/// mode.
	/// </summary>
	public bool GetModeRunning(EDllRunMode mode) {
		return m_kBattleData != null && (m_kBattleData.runmode & (int)mode) != 0;
	}
	/// <summary>
	/// Event 36. Needs at least one int param, which is appended to the notice text. A log line is
	/// built from the module's current HP per warrior: " R:" then index and HP pairs for side 0,
	/// then " B:" for side 1. For two red warriors with HP 100 and 0 the red part reads " R:0 100 1
	/// 0 ".
	/// </summary>
	private void OnBattleException() {
		sanguoprotocol.GameEvent pGameEvent = PlayerData.Instance().GetGameEvent();
		if (pGameEvent.eventtype != 36) {
			return;
        }
		if (pGameEvent.intparam.Count < 1) {
			Debug.LogError("Param Error.");
			return;
        }
		SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.BattleExecption + pGameEvent.intparam[0]);
		string log = " R:";
		for (int i = 0; i < LogicDllInterface.GetWarriorCount(0); i++) {
			log += i.ToString() + " " + LogicDllInterface.GetHP(0, i) + " ";
        }
		log += " B:";
		for (int i = 0; i < LogicDllInterface.GetWarriorCount(1); i++) {
			log += i.ToString() + " " + LogicDllInterface.GetHP(1, i) + " ";
        }
		Debug.Log(log);
		SYSInfoSystem.Instance().AddClientLog(EClientLogType.ECLT_BattleVerify, log);
		Game.Instance().ReportLog(EClientLogType.ECLT_BattleVerify);
    }
	/// <summary>
	/// Event 26 only sets the flag; the dialog is shown on a later Update.
	/// </summary>
	private void OnRestartBattle() {
		sanguoprotocol.GameEvent pGameEvent = PlayerData.Instance().GetGameEvent();
		if (pGameEvent.eventtype != 26) {
			return;
        }
		m_bRestartConfirm=(true);
    }
	/// <summary>
	/// Event 37 uses strparam[0] as the format argument of the notice.
	/// </summary>
	private void OnEventArenaInBattle() {
		sanguoprotocol.GameEvent pGameEvent = PlayerData.Instance().GetGameEvent();
		if (pGameEvent.eventtype != 37) {
			return;
        }
		string strContent = string.Format(ConstString.ArenaInBattle, (object)pGameEvent.strparam[0]);
		SYSInfoSystem.Instance().AddUIMessageNotice(strContent);
    }
	private void OnEventArenaInBattleOverTime() {
		sanguoprotocol.GameEvent pGameEvent = PlayerData.Instance().GetGameEvent();
		if (pGameEvent.eventtype != 38) {
			return;
        }
		SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.ArenaInBattleOverTime);
    }
	/// <summary>
	/// Event 27. The activity id comes from intparam[0], or -1 when the list is empty. Nothing
	/// happens without a matching CSVActivity row. Otherwise the activity's battle is restored, and
	/// for type 1 the activity is cast to SYSAcivityRichCard and given the event; other types do
	/// nothing more.
	/// </summary>
	private void OnRestartBattleExtraInfo() {
		sanguoprotocol.GameEvent pGameEvent = PlayerData.Instance().GetGameEvent();
		if (pGameEvent.eventtype != 27) {
			return;
        }
		int nActivityID = -1;
		if (pGameEvent.intparam == null) {
			return;
        }
		if (pGameEvent.intparam.Count > 0) {
			nActivityID = pGameEvent.intparam[0];
        }
		CSVActivity.Item csv = CSVActivity.Instance().GetItem(nActivityID);
		if (csv == null) {
			return;
        }
		Singleton<SYSActivitySystem>.Instance().RestoreBattle(nActivityID);
		switch (csv.nType) {
			case 1:
				SYSAcivityRichCard pActivity = (SYSAcivityRichCard)Singleton<SYSActivitySystem>.Instance().GetAcivity(nActivityID);
				pActivity.OnBattleRestartUpdate(pGameEvent);
				break;
			case 2:
				break;
		}
    }
	/// <summary>
	/// Answers the restart prompt with event 26 and param 1; OnSelectReqCancel sends param 2.
	/// </summary>
	private void OnSelectReqOk() {
		sanguoprotocol.GameEvent kGLR = new sanguoprotocol.GameEvent();
		kGLR.eventtype=(26);
		kGLR.intparam=(new List<int>());
		kGLR.intparam.Add(1);
		Game.Instance().GetNetMsgSender().Send(kGLR, ProtocolType.CS_RESTARTBATTLECONFIRM);
    }
	private void OnSelectReqCancel() {
		sanguoprotocol.GameEvent kGLR = new sanguoprotocol.GameEvent();
		kGLR.eventtype=(26);
		kGLR.intparam=(new List<int>());
		kGLR.intparam.Add(2);
		Game.Instance().GetNetMsgSender().Send(kGLR, ProtocolType.CS_RESTARTBATTLECONFIRM);
    }
	/// <summary>
	/// Returns the cached skill, or null when _initCSVSkills did not load it.
	/// </summary>
	public CSVSkillItem GetCSVSkill(int nSkillID) {
		if (m_dCSVSkills.ContainsKey(nSkillID))
		{
			return m_dCSVSkills[nSkillID];
		}
		return null;
	}
	/// <summary>
	/// Null for an index of max_skill_count or above, for an unknown skill, or for index 1 when the
	/// skill has no sub part.
	/// </summary>
	public SkillItem GetSkill(int nSkillID, int nSkillIndex) {
		if (nSkillIndex >= CSVSkillItem.max_skill_count) {
			return null;
		}
		if (m_dCSVSkills.ContainsKey(nSkillID)) {
			CSVSkillItem skillItem = m_dCSVSkills[nSkillID];
			return skillItem.m_arrSkills[nSkillIndex];
		}
		return null;
	}
	/// <summary>
	/// Finds the warrior at this index in the chosen troop and returns the first of its passives
	/// whose CSV row has nType equal to eType. Returns null for an unknown side, no npc troop, an
	/// index out of range, or no match. It expects m_kBattleData to be set.
	/// </summary>
	public CSVPassiveSkill.Item GetCardPassiveItemByIndex(ESide side, int index, EPassiveSkill eType) {
		sanguoprotocol.BattleTroop pTroop = null;
		if (side == ESide.SIDE_Red) {
			pTroop=(m_kBattleData.attack);
		}
		else if (side == ESide.SIDE_Blue) {
			pTroop=(m_kBattleData.defence);
		}
		else if (side == ESide.SIDE_Neutral) {
			if (m_kBattleData.npc == null)
				return(null);
			pTroop=(m_kBattleData.npc);
        }
		else {
			return(null);
        }
		if (pTroop.warriors == null || index < 0 || pTroop.warriors.Count <= index)
			return null;
		sanguoprotocol.WarriorDesc desc = pTroop.warriors[index];
		if (desc == null || desc.passiveskills == null) {
			return null;
        }
		foreach(int passiveid in desc.passiveskills) {
			CSVPassiveSkill.Item item = CSVPassiveSkill.Instance().GetItem(passiveid);
			if (item != null && item.nType == (int)eType) {
				return item;
            }
		}
		return null;
	}
	/// <summary>
	/// Searches the troop for the first warrior with this card id and delegates to
	/// GetCardPassiveItemByIndex; later warriors with the same id are never checked.
	/// </summary>
	public CSVPassiveSkill.Item GetCardPassiveItemByCSVID(ESide side, int csvid, EPassiveSkill eType) {
		if (m_kBattleData == null) {
			return null;
        }
		sanguoprotocol.BattleTroop pTroop = null;
		if (side == ESide.SIDE_Red) {
			pTroop=(m_kBattleData.attack);
		}
		else if (side == ESide.SIDE_Blue) {
			pTroop=(m_kBattleData.defence);
		}
		else if (side == ESide.SIDE_Neutral) {
			if (m_kBattleData.npc == null)
				return(null);
			pTroop=(m_kBattleData.npc);
        }
		else {
			return(null);
        }
		if (pTroop.warriors == null || pTroop.warriors.Count == 0)
			return null;
		for (int i = 0; i < pTroop.warriors.Count; i++) {
			if (pTroop.warriors[i].csvid == csvid) {
				return GetCardPassiveItemByIndex(side, i, eType);
			}
		}
		return null;
	}
	/// <summary>
	/// Handler for message 760. A message without int params leaves the previous weapon list
	/// untouched; otherwise the list is replaced by the params.
	/// </summary>
	private void OnBattleResult(int iMsgType, MemoryStream kStream) {
		sanguoprotocol.GameEvent evt = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(sanguoprotocol.GameEvent)) as sanguoprotocol.GameEvent;
		if (evt == null || evt.intparam == null) {
			return;
		}
		m_lBattleWeapons.Clear();
		m_lBattleWeapons.AddRange(evt.intparam);
	}
	public void ClearBattleWeapons() {
		m_lBattleWeapons.Clear();
	}
	/// <summary>
	/// Returns the internal list itself, so changes made by callers affect the stored list.
	/// </summary>
	public List<int> GetBattleWeapons() {
		return m_lBattleWeapons;
	}
	/// <summary>
	/// The six listed types count as PvP; every other value, including ones not in the enum, counts
	/// as PvE.
	/// </summary>
	public bool IsPVEBattle() {
		EBattleType eType = (EBattleType)m_iBattleType;
		switch (eType) {
			case EBattleType.EBT_PVP:
			case EBattleType.EBT_Arena_PVP:
			case EBattleType.EBT_Casual_Fight:
			case EBattleType.EBT_Competitor:
			case EBattleType.EBT_CupTeam:
			case EBattleType.EBT_Kakao:
				return false;
			default:
				return true;
		}
	}
	/// <summary>
	/// Builds a text dump of passive ids per side. Each side starts with its label; each warrior
	/// with passives adds a new line of ids, each followed by a space, and warriors without
	/// passives add nothing. Two red warriors with [101, 102] and none give "Red:\n101 102 \n".
	/// Attack and defence must be present.
	/// </summary>
	public string GetPassiveLog() {
		if (m_kBattleData == null)
			return string.Empty;
		string s = string.Empty;
		string t = string.Empty;
		List<sanguoprotocol.WarriorDesc> wd = m_kBattleData.attack.warriors;
		if (wd != null) {
			t = "Red:";
			foreach(sanguoprotocol.WarriorDesc temp in wd) {
				if (temp.passiveskills != null) {
					t = t + "\n";
					foreach(int id in temp.passiveskills)
						t = t + id + " ";
				}
			}
			s = s + t + "\n";
		}
		wd = m_kBattleData.defence.warriors;
		if (wd != null) {
			t = "Blue:";
			foreach(sanguoprotocol.WarriorDesc temp in wd) {
				if (temp.passiveskills != null) {
					t = t + "\n";
					foreach(int id in temp.passiveskills)
						t = t + id + " ";
				}
			}
			s = s + t + "\n";
		}
		if (m_kBattleData.npc != null) {
			wd = m_kBattleData.npc.warriors;
			if (wd != null) {
				t = "Netural:";
				foreach(sanguoprotocol.WarriorDesc temp in wd) {
					if (temp.passiveskills != null) {
						t = t + "\n";
						foreach(int id in temp.passiveskills)
							t = t + id + " ";
					}
				}
				s = s + t + "\n";
			}
		}

		return s;
	}
}
