/*
 * Controls when the fight pauses and resumes around battle effects, using one state value. Timed
 * shows (the opening, a skill cast, a death) set m_eState and an end time through Begin. Update,
 * which the owner calls each frame, puts the controller back to Idle once Time.time reaches that
 * end time. A duel has no end time: it stays in PK until the MN_BattlePKResultFinish listener
 * added in the constructor resumes the fight. RelaseResource removes that listener and destroys
 * the panels, which are loaded on first use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's shows: the opening show, a skill cast and a death splash (UIDeath) each pause the
/// fight for their time, and a duel (UIDantiao) pauses it until its result has been shown.
/// </summary>
public class BattleEffectController
{
    private enum EState
    {
        Idle,
        OpeningShow,
        SkillCast,
        Death,
        PK,
    }

    private const float OPENING_TIME = 1f;
    private const float SHOW_TIME = 1.5f;
    private EState m_eState = EState.Idle;
    private float m_fEndTime;
    private GameObject m_kDeath;
    private GameObject m_kDantiao;

    public BattleEffectController()
    {
        MessageHelper.AddListener(MessageName.MN_BattlePKResultFinish, OnPKResultFinish);
    }

    public void Update()
    {
        // PK is skipped here because only OnPKResultFinish ends a duel. A timed show ends on the
        // first frame at or past m_fEndTime: a death begun at 10.0 resumes the fight on the first
        // frame at 11.5 or later.
        if ((m_eState == EState.Idle || m_eState == EState.PK) || Time.time < m_fEndTime)
        {
            return;
        }
        // The finished state is saved and Idle is set first, so IsIdleState already returns true
        // to anything reacting to the event or the unpause below.
        EState eDone = m_eState;
        m_eState = EState.Idle;
        if (eDone == EState.OpeningShow)
        {
            EventCenter.Battlefield.RaiseOpeningShowCompletedEvent();
            // The opening show never broadcast a pause, so it returns without unpausing.
            return;
        }
        // This is also reached after a skill cast, so the death panel is hidden whenever it has
        // been loaded.
        if (m_kDeath != null)
        {
            m_kDeath.SetActive(false);
        }
        MessageHelper.Broadcast<bool>(MessageName.MN_BattlePause, false);
    }

    public bool IsIdleState()
    {
        return m_eState == EState.Idle;
    }

    public void ActivateOpeningShow()
    {
        Begin(EState.OpeningShow, OPENING_TIME);
    }

    public void ActivateBackstage()
    {
        m_eState = EState.Idle;
    }

    public void ActivateNormal()
    {
        m_eState = EState.Idle;
    }

    public void ActivateSkillCast(int nSkillID, int nCasterGID, string strName, Vector3 vPos, string strCardTexture, List<sanguoprotocol.SCBattleResult.Action.TargetDetail> kTargets)
    {
        MessageHelper.Broadcast<bool>(MessageName.MN_BattlePause, true);
        // Begin overwrites any show already running: a cast at 10.0 followed by a death at 11.0
        // runs as Death until 12.5.
        Begin(EState.SkillCast, SHOW_TIME);
    }

    public void ActivateDeath(int nSkillID, int nGID, string strName, Vector3 vPos, string strCardTexture)
    {
        // The panel is loaded once and reused by later deaths until RelaseResource clears the
        // field.
        if (m_kDeath == null)
        {
            m_kDeath = ResourceMgr.LoadUIResources("UI/UI_DEATH_Prefab");
        }
        m_kDeath.SetActive(true);
        MessageHelper.Broadcast<bool>(MessageName.MN_BattlePause, true);
        m_kDeath.GetComponent<UIDeath>().Show(strCardTexture, nSkillID, nGID, strName);
        Begin(EState.Death, SHOW_TIME);
    }

    /// <summary>A duel between nGID and nRivalGID; the fight waits until its result has been shown.</summary>
    public void ActivatePK(int nGID, int nRivalGID)
    {
        if (m_kDantiao == null)
        {
            m_kDantiao = ResourceMgr.LoadUIResources("UI/UI_DANTIAO_Prefab");
        }
        m_kDantiao.SetActive(true);
        MessageHelper.Broadcast<bool>(MessageName.MN_BattlePause, true);
        m_kDantiao.GetComponent<UIDantiao>().Show(nGID, nRivalGID);
        // No end time is set and Update ignores PK, so the fight stays paused until
        // OnPKResultFinish.
        m_eState = EState.PK;
    }

    public void DeactivatePK(int nWinGID, PkResult eResult)
    {
        if (m_kDantiao != null)
        {
            m_kDantiao.GetComponent<UIDantiao>().Hide(nWinGID, eResult);
        }
    }

    private void OnPKResultFinish()
    {
        // A finish message that arrives when no duel is running changes nothing.
        if (m_eState == EState.PK)
        {
            m_eState = EState.Idle;
            MessageHelper.Broadcast<bool>(MessageName.MN_BattlePause, false);
        }
    }

    private void Begin(EState eState, float fTime)
    {
        m_eState = eState;
        m_fEndTime = Time.time + fTime;
    }

    public void RelaseResource()
    {
        MessageHelper.RemoveListener(MessageName.MN_BattlePKResultFinish, OnPKResultFinish);
        Object.Destroy(m_kDeath);
        Object.Destroy(m_kDantiao);
        // Nulling the fields makes ActivateDeath and ActivatePK load fresh panels if they are
        // called again.
        m_kDeath = null;
        m_kDantiao = null;
    }
}
