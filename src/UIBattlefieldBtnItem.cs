/*
 * Runs one warrior's portrait button on the battle HUD. The parent screen clones it and sets its
 * index before its Start runs, and Start then loads the warrior's skill name, morale cost and
 * portrait. Each frame it reads the warrior's HP and the red side's morale, lights the skill
 * marker when morale covers the cost, and expands its skill panel while it is the selected
 * warrior. Clicks and newly reached castability are reported back to the parent's WarriorBtnClick.
 */
using UnityEngine;

public class UIBattlefieldBtnItem : MonoBehaviour {
	public UISlider m_kHP = null;

	public GameObject m_SkillDescRoot;
	public UISprite m_kSkillState;
	public UILabel m_kSkillName;
	
	public UIBattlefield m_kUIParent = null;
	
	/// <summary>
	/// Castability computed by _updateHPMorale and passed to the parent on click.
	/// </summary>
	private bool m_bCanCastSkill = false;
	private float m_fNeedMorale = 0;
	private UIPortraitById m_kCardUI;
	private int m_nGID;
	private bool m_bExpandOut = false;
	/// <summary>
	/// Set once when the warrior is first seen dead; from then on Update only clears the selection
	/// and no longer refreshes HP or morale.
	/// </summary>
	private bool m_bDead = false;
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(gameObject).onClick += OnWarriorBtnClick;
		gameObject.SetActive(true);
		
		// m_nGID must already hold the index the parent sets through SetGlobalIndex right after
		// cloning.
		Warrior warrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByIndex(m_nGID,ESide.SIDE_Red);
		
		string szName = string.Empty;
		CSVSkill.Instance().GetName(warrior.GetSkillID() , out szName);
		m_kSkillName.text = szName;
		CSVSkill.Instance().GetNeedMoral(warrior.GetSkillID(), out m_fNeedMorale);
		
		UIPortraitById cIcon = UICardFactory.GetUIPortraitById();
		cIcon.SetId(warrior.m_nCsvID);
		cIcon.transform.position = transform.position;
		cIcon.transform.parent = gameObject.transform;
		cIcon.transform.localScale = Vector3.one;

		cIcon.gameObject.SetActive(true);
		m_kCardUI = cIcon;
		
		Collider c = cIcon.GetComponentInChildren<Collider>();
		if(c != null)
		{
			c.enabled = false;
		}

		m_SkillDescRoot.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While dead and still selected, the panel is collapsed, the cast buttons hidden and
		// target monitoring cleared; this repeats every frame until the selection moves away.
		if(m_bDead)
		{
			if(m_kUIParent.m_nSelectedWarrior == m_nGID)
			{
				if(m_bExpandOut)
				{
					setSkillPanelIn();
				}
				if(Game.Instance().GetBattlefield().m_kUIBattlefield != null)
				{
					Game.Instance().GetBattlefield().m_kUIBattlefield.ShowSkillCastBtnRoot(false);
				}
				if(Game.Instance().GetBattlefield().m_kSkillTargetsUpdater != null)
				{
					Game.Instance().GetBattlefield().m_kSkillTargetsUpdater.SetMornitorWarriorID(-1);			
				}
			}
			return;
		}

		if(m_kUIParent.m_nSelectedWarrior == m_nGID)
		{
			if(!m_bExpandOut)
			{
				setSkillPanelOut();
			}
		}else{
			if(m_bExpandOut)
			{
				setSkillPanelIn();
			}
		}
		_updateHPMorale();
	}

	public void SetLocalPosition(Vector3 kLocalPos)
	{
		gameObject.transform.localPosition = kLocalPos;
	}
	
	public void SetGlobalIndex(int nIndex)
	{
		m_nGID = nIndex;
	}
	
	
	public void OnWarriorBtnClick(GameObject kGo)
	{
		if(Singleton<SYSBattleSystem>.Instance().GetModeRunning(EDllRunMode.RM_REPLAY))
		{
			return;
		}
		m_kUIParent.WarriorBtnClick(m_nGID, m_bCanCastSkill, Mathf.RoundToInt(m_fNeedMorale));
		if(m_bCanCastSkill)
		{
			setSkillPanelOut();
		}
	}
	
	private void _updateHPMorale()
	{
		Warrior warrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(m_nGID);
		if(warrior == null) return;
		float HP = warrior.GetHPPercent();
		float Morale = Game.Instance().GetBattlefield().GetWarriors().GetMorale(ESide.SIDE_Red);
		
		if(m_kUIParent == null)
		{
			return;
		}

		m_kHP.sliderValue = HP;
		// Morale at or within float tolerance of the cost counts as enough: with a cost of 30, a
		// morale of 30 lights the marker. If this warrior is selected and just became castable,
		// the parent is notified again so its cast button switches to the ready look.
		if(Morale > m_fNeedMorale || Mathf.Approximately(Morale, m_fNeedMorale))
		{
			m_kSkillState.spriteName = "spot_1";
			m_kCardUI.SetOutlineEffect(true);
			if(m_kUIParent.m_nSelectedWarrior == m_nGID)
			{
				if(m_bCanCastSkill == false)
				{
					m_bCanCastSkill = true;
					m_kUIParent.WarriorBtnClick(m_nGID, m_bCanCastSkill, Mathf.RoundToInt(m_fNeedMorale));
				}
			}
		}else{
			m_kSkillState.spriteName = "spot_0";
			m_kCardUI.SetOutlineEffect(false);
			m_bCanCastSkill = false;
		}
		
		// Death is handled once: the portrait is marked killed, the marker and outline are turned
		// off, and the collider is disabled so the button cannot be clicked.
		if(!m_bDead && warrior != null && warrior.m_bWarriorDead)
		{
			m_kCardUI.m_kUIPortrait.SetKilled(true);
			m_bDead = true;
			m_kSkillState.spriteName = "spot_0";
			m_kCardUI.SetOutlineEffect(false);
			if(collider != null)
			{
				collider.enabled = false;
			}
		}
	}
	
	private void SkillExpand()
	{
		if(m_bExpandOut)
		{
			setSkillPanelIn();
		}else{
			setSkillPanelOut();
		}
	}
	
	/// <summary>
	/// Both panel setters are guarded by m_bExpandOut, so repeated calls leave the panel unchanged.
	/// </summary>
	private void setSkillPanelOut()
	{
		if(!m_bExpandOut)
		{
			m_SkillDescRoot.SetActive(true);
			m_bExpandOut = true;
		}
	}
	
	public void setSkillPanelIn()
	{
		if(m_bExpandOut)
		{
			m_SkillDescRoot.SetActive(false);
			m_bExpandOut = false;
		}
	}
}
