/*
 * Plays a battle result back as the fighting phase of the battle state machine, moving the logic
 * library forward one round each time more than 0.2 seconds of scaled time build up. Each tick,
 * updateBattleRound adds the delta times a speed factor, and past the threshold it calls
 * setFrameData. That walks the actions of frames[0] of the current result and hands each, by
 * action type, to setters that drive warriors, effects and buffs. A skill cast or a death breaks
 * the walk and saves the next action index, and the round advances through GoNextRound and
 * RecieveBattleResult only after a full walk. checkFinished then waits for the logic library to
 * report the end and for a win action, plus 1.5 seconds, before it records the winner and lets
 * CheckTransitions move to the end conversation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

public class BattleStateFighting : FSMState
{
	private const float FIXED_FRAME_TIME = 0.2f;

	/// <summary>
	/// Result of setFrameData. FPS_FINISHED means the action list was fully walked, or missing, and
	/// the round may advance. FPS_EVENT_BREAK means a cast or death stopped the walk, which resumes
	/// at m_nCurActionIndex.
	/// </summary>
	public enum FRAME_PROCESS_STATE
	{
		FPS_FINISHED,
		FPS_EVENT_BREAK
	}

	/// <summary>
	/// Set by Pause and Resume. While true, Update skips all work, so the accumulator and the
	/// deferred finish timer stop as well.
	/// </summary>
	private bool m_bPaused;

	/// <summary>
	/// Round number read back from GetCurResolvedRound after each advance and broadcast as
	/// MN_BattleFrameChanged.
	/// </summary>
	private int m_nCurFrameIndex;

	/// <summary>
	/// Action index where the next setFrameData call starts. A break sets it just past the cast or
	/// death action, and it returns to 0 when a list is fully walked or null.
	/// </summary>
	private int m_nCurActionIndex;

	/// <summary>
	/// Scaled time since the last round advance. Only an advance resets it, so after a break it
	/// stays above 0.2 and the next tick resumes the walk at once.
	/// </summary>
	private float m_fFrameTimeAccumulate;

	/// <summary>
	/// Set once the deferred wait in checkFinished ends. It makes CheckTransitions leave for the
	/// end conversation and stops later finish checks.
	/// </summary>
	private bool m_bBattleFinished;

	/// <summary>
	/// Set when GetBattleFinished first returns 1. From then on checkFinished counts
	/// m_fDefferredTick instead of polling.
	/// </summary>
	private bool m_bDeferredFinishing;

	/// <summary>
	/// Set by a win action (type 7). The deferred finish timer only runs once this is true.
	/// </summary>
	private bool m_bOneWinned;

	/// <summary>
	/// True between a PK start action (type 8) and a PK end action (type 9). OnPKFinished returns
	/// at once unless it is set.
	/// </summary>
	private bool m_bPKStart;

	/// <summary>
	/// Sums Time.deltaTime, not the speed-scaled delta, after both finish flags are set. The result
	/// is recorded at 1.5.
	/// </summary>
	private float m_fDefferredTick;

	/// <summary>
	/// Global ID of the caster requested through MN_RequestSkillCast, passed to GoNextRound at the
	/// next advance. -1 means no request.
	/// </summary>
	private int m_nRedSkillCaster = -1;

	public BattleStateFighting(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
	}

	public override StateID CheckTransitions()
	{
		if (this.m_bBattleFinished)
		{
			return StateID.BT_SID_BATTLE_END_CONVERSATION;
		}
		return base.m_eID;
	}

	public override void Update(float fDelta)
	{
		if (this.m_bPaused)
		{
			return;
		}
		this.updateBattleRound(fDelta);
	}

	public override void Enter()
	{
		// Each listener added here is removed in OnDestroy through a new delegate for the same
		// method, which matches because C# delegates compare by target and method.
		MessageHelper.AddListener<bool>(MessageName.MN_BattlePause, new MessageHandler<bool>(this.OnMsgBattlePause));
		MessageHelper.AddListener<int>(MessageName.MN_RequestSkillCast, new MessageHandler<int>(this.OnMSGRequestCastSkill));
		MessageHelper.AddListener(MessageName.MN_BattlePKFinish, new MessageHandler(this.OnPKFinished));
		Game.Instance().GetBattlefield().ShowUIEffectKaizhan();
		this.GetBattlefield().BattleEffectCtlr.ActivateNormal();
	}

	public override void Exit()
	{
		this.OnDestroy();
		// The listeners are removed before the battle info is sent, so no pause, skill or PK
		// message reaches this state from then on.
		Singleton<SYSBattleSystem>.Instance().SendRealBattleInfo();
	}

	private void OnDestroy()
	{
		MessageHelper.RemoveListener<bool>(MessageName.MN_BattlePause, new MessageHandler<bool>(this.OnMsgBattlePause));
		MessageHelper.RemoveListener<int>(MessageName.MN_RequestSkillCast, new MessageHandler<int>(this.OnMSGRequestCastSkill));
		MessageHelper.RemoveListener(MessageName.MN_BattlePKFinish, new MessageHandler(this.OnPKFinished));
	}

	private Battlefield GetBattlefield()
	{
		return Game.Instance().GetBattlefield();
	}

	/// <summary>
	/// Freezes round playback and also pauses the skill target updater and the warriors and flags
	/// the battlefield. Resume reverses all four.
	/// </summary>
	public void Pause()
	{
		this.m_bPaused = true;
		this.GetBattlefield().m_kSkillTargetsUpdater.Pause();
		this.GetBattlefield().GetWarriors().Pause();
		this.GetBattlefield().m_bFightingIsPausing = true;
	}

	public void Resume()
	{
		this.m_bPaused = false;
		this.GetBattlefield().m_kSkillTargetsUpdater.Resume();
		this.GetBattlefield().GetWarriors().Resume();
		this.GetBattlefield().m_bFightingIsPausing = false;
	}

    /// <summary>
    /// Example: at speed 1 and 60 frames per second each tick adds about 0.0167, so a round
    /// advances about every 13 ticks. At speed 2 it advances about every 7 ticks.
    /// </summary>
    private void updateBattleRound(float fDelta)
    {
        // Guild battles scale time by UIBattlefield.Speed, and other battles by the player's
        // stored battle speed.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_bFighting)
        {
            m_fFrameTimeAccumulate += UIBattlefield.Speed * fDelta;
        }
        else
        {
            m_fFrameTimeAccumulate += fDelta * PlayerData.Instance().m_fBattleSpeed;
        }
        if (this.m_fFrameTimeAccumulate > 0.2f)
        {
            // The round advances only when setFrameData returns FPS_FINISHED. On a break the
            // accumulator is left above 0.2, so the rest of the actions play on the next tick.
            if (!(this.setFrameData() != BattleStateFighting.FRAME_PROCESS_STATE.FPS_FINISHED))
            {
                this.m_fFrameTimeAccumulate = 0f;
                // Order matters. The logic library steps with any pending red caster, then the new
                // result is fetched for the next setFrameData, then the resolved round is read and
                // broadcast.
                LogicDllInterface.GoNextRound(this.m_nRedSkillCaster);
                Singleton<SYSBattleSystem>.Instance().RecieveBattleResult();
                this.m_nCurFrameIndex = LogicDllInterface.GetCurResolvedRound();
                MessageHelper.Broadcast<int>(MessageName.MN_BattleFrameChanged, this.m_nCurFrameIndex);
                this._checkSkillTargets();
                // Clearing the caster after the advance applies each request to one round only.
                this.m_nRedSkillCaster = -1;
            }
        }
        // This runs on every unpaused tick, even without an advance, so the 1.5 second delay
        // counts real frames.
        this.checkFinished();
    }

	/// <summary>
	/// Works in two phases. First it polls GetBattleFinished until it returns 1. Then, once a win
	/// action has set m_bOneWinned, it adds frame time up to 1.5 seconds before recording the
	/// winner. Example: at 60 frames per second the result is set about 90 ticks after both flags
	/// are true.
	/// </summary>
	private void checkFinished()
	{
		if (this.m_bBattleFinished)
		{
			return;
		}
		if (this.m_bDeferredFinishing)
		{
			if (!this.m_bOneWinned)
			{
				return;
			}
			this.m_fDefferredTick += Time.deltaTime;
			if (this.m_fDefferredTick < 1.5f)
			{
				return;
			}
			this.m_bBattleFinished = true;
			Singleton<SYSBattleSystem>.Instance().UpdateBattleState();
			// A return of 1 means red won, and any other value is recorded as a blue win.
			if (LogicDllInterface.GetRedSideWin() == 1)
			{
				Game.Instance().GetBattlefield().SetBattleResult(EBattleResult.BR_RedSideWin);
			}
			else
			{
				Game.Instance().GetBattlefield().SetBattleResult(EBattleResult.BR_BlueSideWin);
			}
		}
		else if (LogicDllInterface.GetBattleFinished() == 1)
		{
			this.m_bDeferredFinishing = true;
		}
	}

	/// <summary>
	/// Only frames[0] is read, so later frames in a result are not played here. A null result, null
	/// frames or an empty frame list count as finished, so the round still advances.
	/// </summary>
	private BattleStateFighting.FRAME_PROCESS_STATE setFrameData()
	{
		if (Singleton<SYSBattleSystem>.Instance().m_kBattleResult == null)
		{
			return BattleStateFighting.FRAME_PROCESS_STATE.FPS_FINISHED;
		}
		int num = 0;
		if (Singleton<SYSBattleSystem>.Instance().m_kBattleResult.frames == null)
		{
			Debug.LogError("frames = null");
			return BattleStateFighting.FRAME_PROCESS_STATE.FPS_FINISHED;
		}
		if (Singleton<SYSBattleSystem>.Instance().m_kBattleResult.frames.Count == 0)
		{
			Debug.LogError(" frame count = 0");
			return BattleStateFighting.FRAME_PROCESS_STATE.FPS_FINISHED;
		}
		List<SCBattleResult.Action> actions = Singleton<SYSBattleSystem>.Instance().m_kBattleResult.frames[num].actions;
		// Force and intelligence are applied before the actions. Because this runs on every call,
		// it runs again when a walk resumes after a break.
		this.setWarriorsAttributes(Singleton<SYSBattleSystem>.Instance().m_kBattleResult.frames[num]);
		if (actions == null)
		{
			this.m_nCurActionIndex = 0;
			return BattleStateFighting.FRAME_PROCESS_STATE.FPS_FINISHED;
		}
		int count = actions.Count;
		// The loop starts at m_nCurActionIndex, so actions played before a break are not repeated.
		// Null entries are skipped.
		for (int i = this.m_nCurActionIndex; i < count; i++)
		{
			if (actions[i] != null)
			{
				// Type 12 actions are skipped. Types not matched below fall through with nothing
				// done.
				if (actions[i].actionType == 12)
				{
					continue;
				}
				else if (actions[i].actionType == 11)
				{
					this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(actions[i].warriorID).SetAction(Warrior.eGroupAction.GA_MOVE);
					this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(actions[i].warriorID).Idle();
				}
				else if (actions[i].actionType == 1)
				{
					// Server x and y become world x and z on the ground plane. The commander gets
					// 0.2, the same value as the round threshold, to reach the point.
					Vector3 targetPos = new Vector3((float)actions[i].posx, 0f, (float)actions[i].posy);
					this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(actions[i].warriorID).CommanderGoto(targetPos, 0.2f);
					this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(actions[i].warriorID).SetAction(Warrior.eGroupAction.GA_MOVE);
				}
				else if (actions[i].actionType == 2)
				{
					this.setAttack(actions[i]);
				}
				else if (actions[i].actionType == 3)
				{
					this.setSkillCast(actions[i]);
					// The walk breaks after a cast so that the skill presentation plays before
					// later actions. The next tick resumes at i + 1.
					this.m_nCurActionIndex = i + 1;
					return BattleStateFighting.FRAME_PROCESS_STATE.FPS_EVENT_BREAK;
				}
				else if (actions[i].actionType == 5)
				{
					this.setDead(actions[i]);
					this.m_nCurActionIndex = i + 1;
					return BattleStateFighting.FRAME_PROCESS_STATE.FPS_EVENT_BREAK;
				}
				else if (actions[i].actionType == 6)
				{
					this.setCure(actions[i]);
				}
				else if (actions[i].actionType == 7)
				{
					this.setWin(actions[i]);
				}
				else if (actions[i].actionType == 8)
				{
					this.setPKStart(actions[i]);
				}
				else if (actions[i].actionType == 9)
				{
					this.setPKEnd(actions[i]);
				}
				else if (actions[i].actionType == 10)
				{
					this.setPassive(actions[i]);
				}
			}
		}
		// Resetting the index makes the next result's frame start from its first action.
		this.m_nCurActionIndex = 0;
		return BattleStateFighting.FRAME_PROCESS_STATE.FPS_FINISHED;
	}

	/// <summary>
	/// actionValue is read as the damage type, which picks the attacker's group action. Each
	/// target's detailValue is negated into an HP change, so detailValue 30 passes -30. The melee
	/// types also play an attack effect on the attacker, while Sheji instead aims the attacker at
	/// each target's commander.
	/// </summary>
	private void setAttack(SCBattleResult.Action kAction)
	{
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID == null)
		{
			return;
		}
		EDamageType eDamageType = (EDamageType)kAction.actionValue;
		if (eDamageType == EDamageType.DT_Tuji)
		{
			warriorByGlobalID.SetAction(Warrior.eGroupAction.GA_TUJI);
			Vector3 pos = warriorByGlobalID.GetCommander().GetPos();
			for (int i = 0; i < kAction.targetWarriors.Count; i++)
			{
				Warrior warriorByGlobalID2 = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[i].targetID);
				if (warriorByGlobalID2 == null)
				{
					Debug.LogError("cant find victim");
				}
				else
				{
					warriorByGlobalID2.HpChangeDecrese((float)(-(float)kAction.targetWarriors[i].detailValue), eDamageType, true);
					// The unit direction from the attacker's commander to the victim's commander
					// is passed to SetSufferTuji.
					Vector3 sufferTuji = warriorByGlobalID2.GetCommander().GetPos() - pos;
					warriorByGlobalID2.SetSufferTuji(sufferTuji.normalized);
				}
			}
			this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID).PlayAttackEffect(EDamageType.DT_Tuji);
		}
		else if (eDamageType == EDamageType.DT_Yingji)
		{
			warriorByGlobalID.SetAction(Warrior.eGroupAction.GA_YINGJI);
			for (int j = 0; j < kAction.targetWarriors.Count; j++)
			{
				Warrior warriorByGlobalID3 = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[j].targetID);
				if (warriorByGlobalID3 != null)
				{
					warriorByGlobalID3.HpChangeDecrese((float)(-(float)kAction.targetWarriors[j].detailValue), eDamageType, true);
					warriorByGlobalID3.SetSufferYingji();
				}
			}
			this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID).PlayAttackEffect(EDamageType.DT_Yingji);
		}
		else if (eDamageType == EDamageType.DT_Qiangjian)
		{
			warriorByGlobalID.SetAction(Warrior.eGroupAction.GA_QIANGJIAN);
			for (int k = 0; k < kAction.targetWarriors.Count; k++)
			{
				Warrior warriorByGlobalID4 = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[k].targetID);
				if (warriorByGlobalID4 != null)
				{
					warriorByGlobalID4.HpChangeDecrese((float)(-(float)kAction.targetWarriors[k].detailValue), eDamageType, true);
				}
			}
			this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID).PlayAttackEffect(EDamageType.DT_Qiangjian);
		}
		else if (eDamageType == EDamageType.DT_Guanchuansheji)
		{
			warriorByGlobalID.SetAction(Warrior.eGroupAction.GA_GUANSHE);
			for (int l = 0; l < kAction.targetWarriors.Count; l++)
			{
				Warrior warriorByGlobalID5 = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[l].targetID);
				if (warriorByGlobalID5 != null)
				{
					warriorByGlobalID5.HpChangeDecrese((float)(-(float)kAction.targetWarriors[l].detailValue), eDamageType, true);
				}
			}
			this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID).PlayAttackEffect(EDamageType.DT_Guanchuansheji);
		}
		else if (eDamageType == EDamageType.DT_Sheji)
		{
			if (kAction.targetWarriors == null)
			{
				Debug.LogError("SHE_JI error !!");
				return;
			}
			warriorByGlobalID.SetAction(Warrior.eGroupAction.GA_GONGBING_SHEJI);
			for (int m = 0; m < kAction.targetWarriors.Count; m++)
			{
				this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[m].targetID).HpChangeDecrese((float)(-(float)kAction.targetWarriors[m].detailValue), eDamageType, false);
				Vector3 pos2 = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[m].targetID).GetCommander().GetPos();
				// This is set once per target, so the attacker receives each target's commander
				// position in turn.
				warriorByGlobalID.SetLongDistanceAttackTarget(pos2);
			}
		}
		else if (eDamageType == EDamageType.DT_Hand2Hand)
		{
			if (kAction.targetWarriors == null)
			{
				Debug.LogError("HADND_2_HAND error !!");
				return;
			}
			warriorByGlobalID.SetAction(Warrior.eGroupAction.GA_HAND2HAND_ATTACK);
			// Only the first target becomes the attack target, though every target takes damage.
			warriorByGlobalID.GetAttackTargetMgr().SetTargetWarrior(kAction.targetWarriors[0].targetID);
			for (int n = 0; n < kAction.targetWarriors.Count; n++)
			{
				this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[n].targetID).HpChangeDecrese((float)(-(float)kAction.targetWarriors[n].detailValue), eDamageType, false);
			}
		}
		else if (((int)eDamageType > 50 && (int)eDamageType < 52) || ((int)eDamageType > 150 && (int)eDamageType < 156))
		{
			if (kAction.targetWarriors != null)
			{
				for (int num = 0; num < kAction.targetWarriors.Count; num++)
				{
					SYSBattleSystem.SkillItem skill = Singleton<SYSBattleSystem>.Instance().GetSkill(warriorByGlobalID.GetSkillID(), kAction.targetWarriors[num].nSkillIndex);
					if (skill != null)
					{
						int targetID = kAction.targetWarriors[num].targetID;
						this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(targetID).HpChangeDecrese((float)(-(float)kAction.targetWarriors[num].detailValue), eDamageType, skill.nLifeRound == 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles type 10. actionValue is a passive skill row ID, and only the first target entry is
	/// used. Types 17 and 16 set the crit-damage and Chidun flags on that target before the effect
	/// is queued with detailValue cast to int.
	/// </summary>
	private void setPassive(SCBattleResult.Action kAction)
	{
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID == null)
		{
			return;
		}
		CSVPassiveSkill.Item item = CSVPassiveSkill.Instance().GetItem(kAction.actionValue);
		if (item == null)
		{
			return;
		}
		SCBattleResult.Action.TargetDetail targetDetail = kAction.targetWarriors[0];
		Warrior warriorByGlobalID2 = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(targetDetail.targetID);
		if (item.nType == 17)
		{
			warriorByGlobalID2.GetData().m_bCritDamage = true;
		}
		else if (item.nType == 16)
		{
			warriorByGlobalID2.GetData().m_bChidun = true;
		}
		this.GetBattlefield().GetPassiveSkillFxManager().AddPassiveSkillFx(targetDetail.targetID, (int)targetDetail.detailValue, (EPassiveSkill)item.nType, item.nPostion, item.nDirection, 10f);
	}

	/// <summary>
	/// Starts the cast presentation, stores weaken and strengthen stat changes on the targets,
	/// queues the per-target effects and buffs, then plays the skill sound. A null target list logs
	/// the skill ID and stops before any of it.
	/// </summary>
	private void setSkillCast(SCBattleResult.Action kAction)
	{
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID == null)
		{
			return;
		}
		if (kAction.targetWarriors == null)
		{
			Debug.LogError("skill id = " + kAction.actionValue);
			return;
		}
		this.GetBattlefield().BattleEffectCtlr.ActivateSkillCast(kAction.actionValue, kAction.warriorID, warriorByGlobalID.GetName(), warriorByGlobalID.GetCommander().GetPos(), warriorByGlobalID.GetCardTexture(), kAction.targetWarriors);
		this._saveWeakenStrenthenValue2Warrior(kAction.actionValue, kAction.warriorID, kAction.targetWarriors);
		this.prepareSkillFx(kAction);
		this.prepareSkillBuff(kAction);
		Game.Instance().GetBattlefield().GetAudioLogic().PlaySkill(kAction.warriorID);
	}

    /// <summary>
    /// 弱化或强化技能值保存到目标武将
    /// </summary>
    /// <param name="nSkillID"></param>
    /// <param name="nCasterGID"></param>
    /// <param name="lTargetDetail">目标单位</param>
    private void _saveWeakenStrenthenValue2Warrior(int nSkillID, int nCasterGID, List<SCBattleResult.Action.TargetDetail> lTargetDetail)
    {
        if (null == lTargetDetail)
            return;

        foreach (SCBattleResult.Action.TargetDetail td in lTargetDetail)
        {
            SYSBattleSystem.SkillItem skillItem = Singleton<SYSBattleSystem>.Instance().GetSkill(nSkillID, td.nSkillIndex);
            if (null == skillItem)
                continue;

            int skillType = skillItem.nType;

            ESkillTypeBit eType = ESkillTypeBit.STB_None;
            // If both bits are set, strengthen wins. Rows with neither bit are skipped.
            if (SanguoDef.HasBit(skillType, ESkillTypeBit.STB_Strenthen))
                eType = ESkillTypeBit.STB_Strenthen;
            else if (SanguoDef.HasBit(skillType, ESkillTypeBit.STB_Weaken))
                eType = ESkillTypeBit.STB_Weaken;
            if (ESkillTypeBit.STB_None == eType)
                continue;

            int nTargetGID = td.targetID;
            int nSide = (int)SanguoDef.GetSide(nTargetGID);
            // A global ID is side * 5 + index, so ID 7 is blue index 2 and ID 12 neutral index 2.
            int nTargetIndex = nTargetGID % 5;
            Warrior targWarrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(nTargetGID);
            if (null == targWarrior)
                continue;

            float fForceEffect = skillItem.fForceEffect;
            float fIntelligenceEffect = skillItem.fIntelligenceEffect;
            if (!Mathf.Approximately(fForceEffect, 0.0f))
            {
                float fForce = (float)LogicDllInterface.GetForce(nSide, nTargetIndex); // 无效果前的武力
                // Trace: GetForce returns 120 and fForceEffect is 1.2, so fTmp is 100 and the
                // stored change is 20. An effect of 1 gives 0, which is not stored.
                float fTmp = (float)fForce / fForceEffect;
                float fForceChange = fForce - fTmp;
                if (!Mathf.Approximately(fForceChange, 0.0f))
                {
                    targWarrior.GetData().m_fForceChange = fForceChange;
                    // The flag is incremented rather than set, so each new store is counted even
                    // if the value repeats.
                    ++targWarrior.GetData().m_nForceChangeDirtyFlag;
                }
            }
            if (!Mathf.Approximately(fIntelligenceEffect, 0.0f))
            {
                float fIntelligence = (float)LogicDllInterface.GetIntelligence(nSide, nTargetIndex);
                float fTmp = fIntelligence / fIntelligenceEffect;
                float fIntelligenceChange = fIntelligence - fTmp;
                if (!Mathf.Approximately(fIntelligenceChange, 0.0f))
                {
                    targWarrior.GetData().m_fIntelligenceChange = fIntelligenceChange;
                    ++targWarrior.GetData().m_nIntelligenceChangeDirtyFlag;
                }
            }
        }
    }

	/// <summary>
	/// Each non-null target that has a skill row gets detailValue rounded to a buff amount. If the
	/// target card has the ES_WuXia passive and the row's display type is 2, the amount is scaled
	/// by 1 - fResistDebuff, so 40 with 0.25 gives 30. Negative amounts clamp to 0.
	/// </summary>
	private void prepareSkillBuff(SCBattleResult.Action kAction)
	{
		Debug.Log("SKILL CAST: " + kAction.actionValue);
		SYSBattleSystem.CSVSkillItem cSVSkill = Singleton<SYSBattleSystem>.Instance().GetCSVSkill(kAction.actionValue);
		if (cSVSkill == null)
		{
			Debug.LogError("cant find skill, id=" + kAction.actionValue);
			return;
		}
		if (kAction.targetWarriors == null)
		{
			Debug.LogError("skill must has a target: " + kAction.actionValue);
			return;
		}
		if (kAction.targetWarriors.Count < 1)
		{
			Debug.LogError("skill must has a target: " + kAction.actionValue);
			return;
		}
		for (int i = 0; i < kAction.targetWarriors.Count; i++)
		{
			SCBattleResult.Action.TargetDetail targetDetail = kAction.targetWarriors[i];
			if (targetDetail != null)
			{
				int num = Mathf.RoundToInt((float)targetDetail.detailValue);
				SYSBattleSystem.SkillItem skill = Singleton<SYSBattleSystem>.Instance().GetSkill(kAction.actionValue, targetDetail.nSkillIndex);
				if (skill != null)
				{
					Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(targetDetail.targetID);
					if (!(warriorByGlobalID == null))
					{
						CSVPassiveSkill.Item cardPassiveItemByCSVID = Singleton<SYSBattleSystem>.Instance().GetCardPassiveItemByCSVID(warriorByGlobalID.GetSide(), warriorByGlobalID.GetCSVID(), EPassiveSkill.ES_WuXia);
						if (cardPassiveItemByCSVID != null && skill.nDisplayType == 2)
						{
							num = Mathf.RoundToInt((float)num * (1f - cardPassiveItemByCSVID.fResistDebuff));
						}
						if (num < 0)
						{
							num = 0;
						}
						this.GetBattlefield().GetSkillBuffFxManager().AddWarriorSkillBuff(targetDetail.targetID, num, (SKILLTEXT)skill.nDisplayType, kAction.actionValue, targetDetail.nSkillIndex);
					}
				}
			}
		}
	}

	/// <summary>
	/// Both HP lists must be non-null. Their counts bound the loops, so the force and intelligence
	/// lists are read at the same indices.
	/// </summary>
	private void setWarriorsAttributes(SCBattleResult.Frame kFrame)
	{
		if (kFrame.redhp == null || kFrame.bluehp == null)
		{
			return;
		}
		BattleWarriors warriors = this.GetBattlefield().GetWarriors();
		for (int i = 0; i < kFrame.redhp.Count; i++)
		{
			Warrior warriorByIndex = warriors.GetWarriorByIndex(i, ESide.SIDE_Red);
			if (warriorByIndex != null)
			{
				// Red morale is set inside the loop, once for each red warrior found.
				this.GetBattlefield().GetWarriors().SetMorale(ESide.SIDE_Red, kFrame.redSideMorale);
				warriorByIndex.SetForce(kFrame.redForce[i]);
				warriorByIndex.SetIntel(kFrame.redIntel[i]);
			}
		}
		for (int j = 0; j < kFrame.bluehp.Count; j++)
		{
			Warrior warriorByIndex2 = warriors.GetWarriorByIndex(j, ESide.SIDE_Blue);
			if (warriorByIndex2 != null)
			{
				warriorByIndex2.SetForce(kFrame.blueForce[j]);
				warriorByIndex2.SetIntel(kFrame.blueIntel[j]);
			}
		}
	}

	/// <summary>
	/// Registers one skill effect target for each entry, using the skill ID, the entry's skill
	/// index, the target ID and the caster ID.
	/// </summary>
	private void prepareSkillFx(SCBattleResult.Action kAction)
	{
		if (kAction.targetWarriors == null)
		{
			return;
		}
		if (kAction.targetWarriors.Count < 1)
		{
			return;
		}
		for (int i = 0; i < kAction.targetWarriors.Count; i++)
		{
			SCBattleResult.Action.TargetDetail targetDetail = kAction.targetWarriors[i];
			this.GetBattlefield().GetSkillFxPoll().AddSkillTarget(kAction.actionValue, targetDetail.nSkillIndex, targetDetail.targetID, kAction.warriorID);
		}
	}

	private void setDead(SCBattleResult.Action kAction)
	{
		// An HP change of -1E+08 exceeds any remaining HP. The unit then marks all its soldiers
		// dead, and the death presentation starts with actionValue.
		this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID).HpChangeDecrese(-1E+08f, EDamageType.DT_Hand2Hand, true);
		this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID).SetAllDeath();
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID == null)
		{
			return;
		}
		this.GetBattlefield().BattleEffectCtlr.ActivateDeath(kAction.actionValue, kAction.warriorID, warriorByGlobalID.GetName(), warriorByGlobalID.GetCommander().GetPos(), warriorByGlobalID.GetCardTexture());
	}

	/// <summary>
	/// Heals each target by detailValue. The skill rows come from the healer's own skill ID and
	/// each target's skill index, with the nLifeRound flag used as in setAttack.
	/// </summary>
	private void setCure(SCBattleResult.Action kAction)
	{
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID == null)
		{
			return;
		}
		if (kAction == null || kAction.targetWarriors == null)
		{
			return;
		}
		for (int i = 0; i < kAction.targetWarriors.Count; i++)
		{
			SYSBattleSystem.SkillItem skill = Singleton<SYSBattleSystem>.Instance().GetSkill(warriorByGlobalID.GetSkillID(), kAction.targetWarriors[i].nSkillIndex);
			if (skill != null)
			{
				this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.targetWarriors[i].targetID).HpChangeIncrease((float)kAction.targetWarriors[i].detailValue, skill.nLifeRound == 0);
			}
		}
	}

	/// <summary>
	/// Besides the winner's group action, setting m_bOneWinned lets checkFinished start its
	/// countdown. Later win actions leave it true.
	/// </summary>
	private void setWin(SCBattleResult.Action kAction)
	{
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID != null)
		{
			warriorByGlobalID.SetAction(Warrior.eGroupAction.GA_WIN);
		}
		if (!this.m_bOneWinned)
		{
			this.m_bOneWinned = true;
		}
	}

	private void setPKStart(SCBattleResult.Action kAction)
	{
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID == null)
		{
			return;
		}
		this.GetBattlefield().BattleEffectCtlr.ActivatePK(kAction.warriorID, kAction.actionValue);
		this.m_bPKStart = true;
	}

	private void setPKEnd(SCBattleResult.Action kAction)
	{
		Warrior warriorByGlobalID = this.GetBattlefield().GetWarriors().GetWarriorByGlobalID(kAction.warriorID);
		if (warriorByGlobalID == null)
		{
			return;
		}
		// actionValue is cast to PkResult for the PK presentation to end on.
		this.GetBattlefield().BattleEffectCtlr.DeactivatePK(kAction.warriorID, (PkResult)kAction.actionValue);
		this.m_bPKStart = false;
	}

	/// <summary>
	/// Runs only during a PK. It advances a round at once with no caster, then calls
	/// updateBattleRound with 100, far past the 0.2 threshold, so the new frame plays immediately.
	/// If that walk finishes, another round advances there with caster -1. The saved accumulator
	/// and caster are then restored, so regular timing and any pending request carry on.
	/// </summary>
	private void OnPKFinished()
	{
		if (!this.m_bPKStart)
		{
			return;
		}
		float fFrameTimeAccumulate = this.m_fFrameTimeAccumulate;
		int nRedSkillCaster = this.m_nRedSkillCaster;
		LogicDllInterface.GoNextRound(-1);
		Singleton<SYSBattleSystem>.Instance().RecieveBattleResult();
		this.m_nRedSkillCaster = -1;
		this.updateBattleRound(100f);
		this.m_nRedSkillCaster = nRedSkillCaster;
		this.m_fFrameTimeAccumulate = fFrameTimeAccumulate;
	}

	private void OnMsgCameraFinished()
	{
		this.Resume();
	}

	private void OnMsgBattlePause(bool bPaused)
	{
		if (bPaused)
		{
			this.Pause();
		}
		else
		{
			this.Resume();
		}
	}

	/// <summary>
	/// The first request wins. Later ones are ignored until a round advance resets the field to -1.
	/// </summary>
	private void OnMSGRequestCastSkill(int nCasterID)
	{
		if (this.m_nRedSkillCaster == -1)
		{
			this.m_nRedSkillCaster = nCasterID;
		}
	}

	/// <summary>
	/// 显示技能目标武将
	/// </summary>
	private void _checkSkillTargets()
	{
		this.GetBattlefield().m_kSkillTargetsUpdater.Update();
	}
}
