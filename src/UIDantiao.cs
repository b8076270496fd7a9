/*
 * Runs a timed drum-tapping duel between a red and a blue warrior, then shows its outcome. Show
 * assigns the sides, sets points per hit from each warrior's force and a random pace for blue's
 * automatic hits, and starts the duel. Update waits 5.7 s, then opens the drum for up to 8 s. Red
 * scores from taps, or from replay counts; blue scores from timed simulated hits. The duel ends in
 * _pkFinish, which hands both scores to LogicDllInterface and broadcasts MN_BattlePKFinish. Hide
 * then shows a banner on the losing side, and once its animation stops Update deactivates the
 * object and broadcasts MN_BattlePKResultFinish.
 */
using UnityEngine;
using System;

public class UIDantiao : MonoBehaviour
{
	/// <summary>
	/// A side wins early only when its points strictly exceed this value; the sliders divide by the
	/// same number, 180, to get their fill.
	/// </summary>
	const int ms_nMaxPoint = 180;
	/// <summary>
	/// Seconds Update waits after Show before the drum accepts taps and the clock starts.
	/// </summary>
	const float ms_fHitWaitTime = 5.7f;
	/// <summary>
	/// Seconds of tapping after the wait; when m_fClockTick reaches this, the duel ends with the
	/// points scored so far.
	/// </summary>
	const float ms_fHitTimeMax = 8;

	public UISlider m_kSliderRed;
	public UISlider m_kSliderBlue;
	
	public GameObject m_kComboRoot;
	public UISprite m_kComboTensPlace;
	public UISprite m_kComboOnesPlace;
	
	public GameObject m_kDrumRoot;
	public GameObject m_kDrumBtn;
	
	public UITexture[] m_kWarriorTextures = new UITexture[2];
	
	public UITexture m_kClockTexture;
	
	public GameObject[] m_kPKResultTextRoots = new GameObject[2];
	public Renderer[] m_kPKResultTex1Renderers = new Renderer[2];
	public Renderer[] m_kPKResultTex2Renderers = new Renderer[2];
	
	public UnityEngine.GameObject m_kTipObj;
	public UnityEngine.GameObject m_kGuidObj;
	public UnityEngine.GameObject m_kRedOutline;
	
	/// <summary>
	/// In replay, SetRecordMode hides each non-null entry among the first ten.
	/// </summary>
	public UnityEngine.GameObject[] m_kUnUsedInRecord = new UnityEngine.GameObject[10];
	
	/// <summary>
	/// Red counts drum taps and blue counts simulated hits; in replay both counts come from
	/// SYSBattleSystem.
	/// </summary>
	int m_nRedHitCur = 0;
	int m_nBlueHitCur = 0;

	/// <summary>
	/// Points each hit adds, set by _calcParam: the weaker side gets 4 and the stronger side 4 to
	/// 10, depending on the force ratio.
	/// </summary>
	int m_nPointPerHitRed = 0;
	int m_nPointPerHitBlue = 0;

	/// <summary>
	/// Seconds between blue's simulated hits; _calcParam sets this to between 1/8 and 1/4 s.
	/// </summary>
	float m_fDeltaTimePerHitBlue = 0.3f;
	float m_fHitTickBlue = 0.0f;

	/// <summary>
	/// Points the sliders display; they jump above the real points on each hit and drain back at
	/// m_fSpeedRed or m_fSpeedBlue points per second.
	/// </summary>
	int m_nFakePointRed = 0;
	int m_nFakePointBlue = 0;

	float m_fSpeedRed = 0.0f;
	float m_fSpeedBlue = 0.0f;

	int m_nRedWarriorGID = 0;
	int m_nBlueWarriorGID = 0;

	bool m_bRecordMode = false;

	bool m_bOldMultiTouch;

	ESide m_eLoseSide;

	bool m_bPKing = false;

	/// <summary>
	/// Time waited since Show, counted up to ms_fHitWaitTime.
	/// </summary>
	float ms_fHitTime = 0;
	/// <summary>
	/// Tapping time elapsed, from 0 to ms_fHitTimeMax; its ratio to that maximum drives the clock
	/// shader's _progress.
	/// </summary>
	float m_fClockTick = 0;

	/// <summary>
	/// Set by ResumeTouchMode once the result banner starts; Update clears it after the banner
	/// animation ends.
	/// </summary>
	bool m_bPKResultShowing = false;
	
	public UnityEngine.GameObject m_kTextureJinshen1;
	public UnityEngine.GameObject m_kTextureJinshen2;
	/// <summary>
	/// Whether each warrior has the ES_JinShen passive; Update applies these flags to the two
	/// textures only after the wait.
	/// </summary>
	bool m_bShowJinShen1;
	bool m_bShowJinShen2;
	
	sanguoprotocol.SCAckBattleSetting battleSettingData;

	/// <summary>
	/// Binds the drum tap but keeps the drum collider off until Update enables it after the wait.
	/// </summary>
	void Start()
	{
		UIEventListener.Get(m_kDrumBtn).onClick += OnDrumHit;
		
		m_kDrumBtn.collider.enabled = false;
		
		SetRecordMode();
		battleSettingData = PlayerData.Instance().GetDataObject<sanguoprotocol.SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
	}
	void Update()
	{
		if(m_bPKing)
		{
			// During the wait the method returns early, so nothing below runs until 5.7 s have
			// passed, including the auto-finish check.
			if(ms_fHitTime < ms_fHitWaitTime)
			{
				ms_fHitTime += Time.deltaTime;
				return;
			}
			else
			{
				// SetActive is called only when the wanted state differs from the current one.
				if (m_bShowJinShen1 != m_kTextureJinshen1.activeSelf)
				{
					m_kTextureJinshen1.SetActive(m_bShowJinShen1);
				}
				if (m_bShowJinShen2 != m_kTextureJinshen2.activeSelf)
				{
					m_kTextureJinshen2.SetActive(m_bShowJinShen2);
				}
			}

			if(!m_kDrumBtn.collider.enabled)
			{
				m_kDrumBtn.collider.enabled = true;
			}
			
			// Order per frame: blue may score, the sliders update, the victory check may end the
			// duel, and the sliders update again.
			if (m_fClockTick < ms_fHitTimeMax)
			{
				m_fClockTick += Time.deltaTime;
				
				_updateBlueHit();
				_updateSliders();
				_checkVictory();
				_updateSliders();
			}
			else
			{
				// Time is up, so the duel ends with the real points scored so far.
				_pkFinish(false);
			}
			
			m_kClockTexture.material.SetFloat("_progress", m_fClockTick / ms_fHitTimeMax);
		}
		
		// This check only runs while m_bPKing is set, so with auto battle or speed 1 set,
		// _pkFinish(true) runs once after the wait and broadcasts MN_BattlePKFinish.
		if(m_bPKing && (battleSettingData.autoBattle || battleSettingData.battleSpeed == 1))
		{
			_pkFinish(true);
		}

		if(m_bPKResultShowing)
		{
			// The banner animation is read from the losing side's first result renderer; Update
			// returns here until that animation stops.
			Animation kAni = m_kPKResultTex1Renderers[(int)m_eLoseSide].GetComponent<Animation>();
			if(kAni.isPlaying)
			{
				return;
			}
			MessageHelper.Broadcast(MessageName.MN_BattlePKResultFinish);
			gameObject.SetActive(false);
			
			m_bPKResultShowing = false;
		}
	}
	
	/// <summary>
	/// Ends the duel and disables the drum. With bAuto false, each side's real points (hits times
	/// points per hit) are sent. With bAuto true, the side with more force gets 10 and the other 0,
	/// and ties go to red; for example, forces 120 and 150 give red 0 and blue 10.
	/// </summary>
	private void _pkFinish(bool bAuto)
	{
		m_bPKing = false;
		m_bRecordMode = false;
		m_kDrumBtn.collider.enabled = false;
		if(!bAuto)
		{
			LogicDllInterface.SetDrumHits((int)ESide.SIDE_Red, _getPoint(ESide.SIDE_Red));
			LogicDllInterface.SetDrumHits((int)ESide.SIDE_Blue, _getPoint(ESide.SIDE_Blue));
		}
		else
		{
			int redHit = 0;
			int blueHit = 0;
			float redForce = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nRedWarriorGID).GetForce();
			float blueForce = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nBlueWarriorGID).GetForce();
			redHit = redForce >= blueForce ? 10 : 0;
			blueHit = redHit == 10 ? 0 : 10;
			LogicDllInterface.SetDrumHits((int)ESide.SIDE_Red, redHit);
			LogicDllInterface.SetDrumHits((int)ESide.SIDE_Blue, blueHit);
		}
		
		MessageHelper.Broadcast(MessageName.MN_BattlePKFinish);
	}

	/// <summary>
	/// In replay mode this sets record mode, hides the listed objects, loads both hit counts from
	/// SYSBattleSystem and unbinds the drum tap. Show calls it after zeroing the counts, so the
	/// replay counts survive. The first clock tick after the wait then ends the duel through
	/// _checkVictory using those counts.
	/// </summary>
	void SetRecordMode()
	{
		if (Singleton<SYSBattleSystem>.Instance().GetModeRunning(EDllRunMode.RM_REPLAY))
		{
			m_bRecordMode = true;
			for (int i = 0; i < 10; i++)
			{
				if (m_kUnUsedInRecord[i] != null)
				{
					m_kUnUsedInRecord[i].SetActive(false);
				}
			}

			m_nRedHitCur = Singleton<SYSBattleSystem>.Instance().m_iMyHitNum;
			m_nBlueHitCur = Singleton<SYSBattleSystem>.Instance().m_iTargetHitNum;
			UIEventListener.Get(m_kDrumBtn).onClick -= OnDrumHit;
		}
	}

	/// <summary>
	/// Saves the current multi-touch setting and turns multi-touch off for the duel;
	/// ResumeTouchMode restores the saved value, so the two must run in that order.
	/// </summary>
	void SetTouchMode()
	{
		m_bOldMultiTouch = Input.multiTouchEnabled;
		Input.multiTouchEnabled = false;
	}

	void ResumeTouchMode()
	{
		m_bPKResultShowing = true;
		Input.multiTouchEnabled = m_bOldMultiTouch;
	}

	/// <summary>
	/// Resets all duel state, assigns red and blue by the side of the first warrior, and notes
	/// which warriors have ES_JinShen. It then loads the card textures and computes scoring: red's
	/// card goes into m_kWarriorTextures[0] and blue's into [1].
	/// </summary>
	public void Show(int nWarrior1GID, int nWarrior2GID)
	{
		m_bPKing = true;
		battleSettingData = PlayerData.Instance().GetDataObject<sanguoprotocol.SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
		
		// Both sides' hits, fake points and the blue tick are reset for the new duel.
		m_nRedHitCur = 0;
		m_nBlueHitCur = 0;
		m_nFakePointRed = 0;
		m_nFakePointBlue = 0;
		m_fHitTickBlue = 0f;
		SetRecordMode();
		m_kComboRoot.SetActive(false);

		m_kPKResultTextRoots[0].SetActive(false);
		m_kPKResultTextRoots[1].SetActive(false);

		m_fClockTick = 0;
		ms_fHitTime = 0;
		m_bShowJinShen1 = false;
		m_bShowJinShen2 = false;
		m_kTextureJinshen1.SetActive(false);
		m_kTextureJinshen2.SetActive(false);

		if (SanguoDef.GetSide(nWarrior1GID) == ESide.SIDE_Red)
		{
			m_nRedWarriorGID = nWarrior1GID;
			m_nBlueWarriorGID = nWarrior2GID;
		}
		else
		{
			m_nRedWarriorGID = nWarrior2GID;
			m_nBlueWarriorGID = nWarrior1GID;
		}

		Warrior kWarrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nRedWarriorGID);
		CSVPassiveSkill.Item kJinShenItem = Singleton<SYSBattleSystem>.Instance().GetCardPassiveItemByCSVID(kWarrior.GetSide(), kWarrior.GetCSVID(), EPassiveSkill.ES_JinShen);
		if (kJinShenItem != null)
		{
			m_bShowJinShen1 = true;
		}
		kWarrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nBlueWarriorGID);
		kJinShenItem = Singleton<SYSBattleSystem>.Instance().GetCardPassiveItemByCSVID(kWarrior.GetSide(), kWarrior.GetCSVID(), EPassiveSkill.ES_JinShen);
		if (kJinShenItem != null)
		{
			m_bShowJinShen2 = true;
		}

		SetTouchMode();
		
		_loadWarriorTexture();
		// Must come after the GID assignment above, because it reads both warriors' force.
		_calcParam(m_nRedWarriorGID, m_nBlueWarriorGID);
	}
	
	public void Hide(int nWinWarriorGID, PkResult eResult)
	{
		_showResult(nWinWarriorGID, eResult);
	}
	
	/// <summary>
	/// Shows the banner over the loser's side; the two renderer arrays and the root array are
	/// indexed by the losing side's integer value. Only DAMAGED and KILLED choose a texture path.
	/// m_eLoseSide is stored so Update can poll the same animation.
	/// </summary>
	void _showResult(int nWinWarriorGID, PkResult eResult)
	{
		ESide eWinSide = SanguoDef.GetSide(nWinWarriorGID);
		string strResultTex = string.Empty;
		if (eResult == PkResult.DAMAGED)
		{
			strResultTex = "UI/SkillText/ZhongChuang_Tex";
		}
		else if (eResult == PkResult.KILLED)
		{
			strResultTex = "UI/SkillText/ZhanSha_Tex";
		}
		
		ESide eLoseSide = SanguoDef.GetOppositeSide(eWinSide);
		
		m_eLoseSide = eLoseSide;

		m_kPKResultTex1Renderers[(int)eLoseSide].material.mainTexture = ResourceMgr.LoadTexture2D(strResultTex);
		m_kPKResultTex2Renderers[(int)eLoseSide].material.mainTexture = ResourceMgr.LoadTexture2D(strResultTex);
		m_kPKResultTextRoots[(int)eLoseSide].SetActive(true);

		ResourceMgr.ReplayAnimation(m_kPKResultTextRoots[(int)eLoseSide]);
		ResumeTouchMode();
	}
	
	/// <summary>
	/// Each tap adds one red hit and shows the combo counter on the first tap. It also hides the
	/// tip and guide, replays the red outline, and pushes red's displayed points ahead of the real
	/// ones.
	/// </summary>
	void OnDrumHit(GameObject go)
	{
		m_nRedHitCur++;
		if(m_nRedHitCur == 1)
		{
			m_kComboRoot.SetActive(true);
		}
		
		_showCombo();
		
		m_kTipObj.SetActive(false);
		m_kGuidObj.SetActive(false);
		
		ResourceMgr.ReplayAnimation(m_kRedOutline);
		
		_calcFakePoint(ESide.SIDE_Red);
		m_kDrumRoot.animation.Play("dantiao_drum_tunk_ani");
	}
	
	void _showCombo()
	{
		// The digits become sprite names: 23 hits give "2" and "3", and at 100 hits the tens
		// sprite name becomes "10".
		m_kComboTensPlace.spriteName = (Mathf.FloorToInt((float)m_nRedHitCur/10)).ToString();
		m_kComboOnesPlace.spriteName = (m_nRedHitCur % 10).ToString();
	}
	
	void _loadWarriorTexture()
	{
		string strRedCard = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nRedWarriorGID).GetCardTexture();
		RenderUtility.LoadUITexture(m_kWarriorTextures[0], strRedCard, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/Card/Big/who");

		string strBlueCard = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nBlueWarriorGID).GetCardTexture();
		RenderUtility.LoadUITexture(m_kWarriorTextures[1], strBlueCard, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/Card/Big/who");
	}

	void _calcParam(int nRedGID, int nBlueGID)
	{
		float fRedForce = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(nRedGID).GetForce();
		float fBlueForce = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(nBlueGID).GetForce();

		if (fRedForce < fBlueForce)
		{
			m_nPointPerHitRed = 4;
			m_nPointPerHitBlue = _getPointPerHit(fBlueForce, fRedForce);
		}
		else
		{
			m_nPointPerHitBlue = 4;
			m_nPointPerHitRed = _getPointPerHit(fRedForce, fBlueForce);
		}

		// The int overload of Random.Range excludes its upper bound, so blue makes 4 to 8 hits per
		// second, an interval of 0.25 down to 0.125 s.
		m_fDeltaTimePerHitBlue = 1f / UnityEngine.Random.Range(4, 9);
	}

	/// <summary>
	/// Maps the stronger-to-weaker force ratio to 4..10 in steps of 0.2, and a ratio must exceed a
	/// bound to reach it. For example, 300/140 ≈ 2.14 gives 9, while a ratio of exactly 1.2 gives
	/// 4.
	/// </summary>
	int _getPointPerHit(float fBigForce, float fSmallForce)
	{
		float fRate = fBigForce / fSmallForce;

		if (fRate > 2.2f)
		{
			return 10;
		}
		else if (fRate > 2.0f)
		{
			return 9;
		}
		else if (fRate > 1.8f)
		{
			return 8;
		}
		else if (fRate > 1.6f)
		{
			return 7;
		}
		else if (fRate > 1.4f)
		{
			return 6;
		}
		else if (fRate > 1.2f)
		{
			return 5;
		}
		else
		{
			return 4;
		}
	}

	void _updateBlueHit()
	{
		m_fHitTickBlue += Time.deltaTime;

		// The tick resets to 0 instead of subtracting the interval, so leftover time is dropped
		// and at most one blue hit happens per frame.
		if (m_fHitTickBlue > m_fDeltaTimePerHitBlue)
		{
			m_nBlueHitCur++;
			m_fHitTickBlue = 0f;

			_calcFakePoint(ESide.SIDE_Blue);
		}
	}

	void _checkVictory()
	{
		// Example: at 9 points per hit, red needs 21 hits, since 20 hits give exactly 180, which
		// does not exceed the limit. In record mode this ends the duel on the first check.
		if (_getPoint(ESide.SIDE_Red) > ms_nMaxPoint
            || _getPoint(ESide.SIDE_Blue) > ms_nMaxPoint
            || m_bRecordMode)
		{
			_pkFinish(false);
			return;
		}
	}

	int _getPoint(ESide side)
	{
		if (side == ESide.SIDE_Red)
		{
			return m_nRedHitCur * m_nPointPerHitRed;
		}
		else
		{
			return m_nBlueHitCur * m_nPointPerHitBlue;
		}
	}
	
	void _pkFinish()
	{
		m_bPKing = false;
		m_bRecordMode = false;
		
		m_kDrumBtn.collider.enabled = false;
		LogicDllInterface.SetDrumHits((int)ESide.SIDE_Red, _getPoint(ESide.SIDE_Red));
		LogicDllInterface.SetDrumHits((int)ESide.SIDE_Blue, _getPoint(ESide.SIDE_Blue));
		
		MessageHelper.Broadcast(MessageName.MN_BattlePKFinish);
	}

	/// <summary>
	/// Drains each displayed value toward the real points at its speed, capping the step so it
	/// never drops below them, and snaps to the real points when already at or below them. At 60
	/// fps with speed 107.7, a frame drops round(1.79) = 2 points; a step that rounds to 0 leaves
	/// the bar still for that frame.
	/// </summary>
	void _updateSliders()
	{
		if (m_nFakePointRed > _getPoint(ESide.SIDE_Red))
		{
			int nDeltaPoint = Mathf.RoundToInt(Time.deltaTime * m_fSpeedRed);
            if(nDeltaPoint > m_nFakePointRed -_getPoint(ESide.SIDE_Red))
            {
                nDeltaPoint = m_nFakePointRed - _getPoint(ESide.SIDE_Red);
            }
            m_nFakePointRed -= nDeltaPoint;
        }
		else
		{
			m_nFakePointRed = _getPoint(ESide.SIDE_Red);
		}

		if (m_nFakePointBlue > _getPoint(ESide.SIDE_Blue))
		{
			int nDeltaPoint = Mathf.RoundToInt(Time.deltaTime * m_fSpeedBlue);
			if(nDeltaPoint > m_nFakePointBlue -_getPoint(ESide.SIDE_Blue))
			{
				nDeltaPoint = m_nFakePointBlue - _getPoint(ESide.SIDE_Blue);
			}
            m_nFakePointBlue -= nDeltaPoint;
        }
		else
		{
			m_nFakePointBlue = _getPoint(ESide.SIDE_Blue);
		}

		m_kSliderRed.sliderValue = (float)m_nFakePointRed / 180;
		m_kSliderBlue.sliderValue = (float)m_nFakePointBlue / 180;
	}

	/// <summary>
	/// Sets the displayed points to the real points times a random factor from 1.2 to 1.5, rounded,
	/// and sets the speed that drains the excess in 0.13 s. Example: real 36 times 1.4 is 50.4,
	/// shown as 50, and the speed is 14 / 0.13 ≈ 107.7 points per second.
	/// </summary>
	void _calcFakePoint(ESide side)
	{
		if (side == ESide.SIDE_Red)
		{
			m_nFakePointRed = Mathf.RoundToInt(_getPoint(ESide.SIDE_Red) * UnityEngine.Random.Range(1.2f, 1.5f));
			m_fSpeedRed = (m_nFakePointRed - _getPoint(ESide.SIDE_Red)) / 0.13f;
		}
		else
		{
			m_nFakePointBlue = Mathf.RoundToInt(_getPoint(ESide.SIDE_Blue) * UnityEngine.Random.Range(1.2f, 1.5f));
			m_fSpeedBlue = (m_nFakePointBlue - _getPoint(ESide.SIDE_Blue)) / 0.13f;
		}
	}
}
