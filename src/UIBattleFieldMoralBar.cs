/*
 * Shows the player's morale as a bar of twelve cells and an "n/12" label, refreshed every frame
 * from LogicDllInterface. Awake clones the template item into the cells. Start finds the lowest
 * morale any of the red side's warrior skills needs. On each new resolved round, guide 5 may start
 * once morale passes that amount. While the guide runs, a quarter cell is added to the shown
 * morale until the skill-guide message clears the flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

public class UIBattleFieldMoralBar : MonoBehaviour {
    /// <summary>
    /// Loops use ms_nCells, while m_kCells is sized with a literal 12, so the two must match.
    /// </summary>
    private const int ms_nCells = 12;
    private const int ms_fMaxMoral = 12;
    private const float ms_f25Percent = 0.25f;
    private const float ms_f50Percent = 0.50f;
    private const float ms_f75Pervent = 0.75f;

    /// <summary>
    /// SetFxActive indexes these four entries directly.
    /// </summary>
    public GameObject[] m_kFx = new GameObject[4];

    public GameObject m_kItem;
    public UILabel m_kLabel;

    private float m_fMorale;
    private int m_nMoraleUsing;
    private int m_nCurRound;

    private bool m_bCanFx;

    private UISprite[] m_kCells = new UISprite[12];
    /// <summary>
    /// Starts at 100 and drops to the cheapest skill cost found in Start. With no skill found it
    /// stays 100, and morale, capped at 12, never reaches it.
    /// </summary>
    private int m_nCurWarrirMinMorale = 100;
    private bool m_bIsGuide = false;
	void Awake()
	{
		// For this language the template is moved down 10 and made 12 taller before cloning, so
		// every cell inherits that layout.
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			m_kItem.transform.localPosition = m_kItem.transform.localPosition + new Vector3(0, -10, 0);
			m_kItem.transform.localScale = m_kItem.transform.localScale + new Vector3(0,12, 0);
		}

		cloneItems ();
	}
	
	void Start ()
	{
		MessageHelper.AddListener(MessageName.MN_GuideSkillFinish, OnGuideSkillFinish);
		List<sanguoprotocol.WarriorDesc> myTroopInfo = Singleton<SYSBattleSystem>.Instance().GetBattleWarrior(ESide.SIDE_Red);
		if(myTroopInfo == null)
			return;
		for (int i = 0; i < myTroopInfo.Count; i ++)
		{
			sanguoprotocol.WarriorDesc desc = myTroopInfo[i];
			CSVSkill.Item csv = CSVSkill.Instance().GetItem(desc.nSkillID);
			if (csv == null) continue;
			int fMoralNeeded = (int)csv.fNeedMoral;
			if(fMoralNeeded < m_nCurWarrirMinMorale)
				m_nCurWarrirMinMorale = fMoralNeeded;
		}
		m_bCanFx = true;
	}

	private void OnGuideSkillFinish()
	{
		m_bIsGuide = false;
	}

    void Update() 
	{
        _updateMorale();
    }

    void cloneItems() 
	{
        Vector3 pos = m_kItem.transform.localPosition;
        float width = m_kItem.transform.localScale.x;
        float space = 0;
        for (int i = 0; i < ms_nCells; i++) 
		{
            GameObject item = NGUITools.AddChild(m_kItem.transform.parent.gameObject, m_kItem);
            m_kCells[i] = item.GetComponent<UISprite>();
            m_kCells[i].transform.localPosition = pos + Vector3.right * space;
            space += width;

			// This language adds a small gap after every cell. Other languages add 6.5 after every
			// third cell, grouping cells in threes.
			if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
			{
				space += 1.773f;
			}
			else
			{
	            if ((i + 1) % 3 == 0) 
				{
	                space += 6.5f;
	            }
			}
        }

        // The template is destroyed once the twelve copies exist, so m_kItem cannot be used
        // afterwards.
        Destroy(m_kItem);
    }

    public void SetConsum(int nConsume) 
	{
        m_nMoraleUsing = nConsume;
        SetMorale(m_fMorale, m_nMoraleUsing);
    }

    public void SetMorale(float fMoral, int nConsumCells) 
	{
		if (m_bIsGuide)
		{
			// During the guide a quarter is added before the clamp, e.g. 2.8 is drawn as 3.05.
			fMoral = fMoral + ms_f25Percent;
		}
        for (int i = 0; i < ms_nCells; ++i) 
		{
            // If any cell is missing, the bar is left as it is.
            if (m_kCells[i] == null) 
			{
				return;
			}
        }

        // max value = MAX
        fMoral = Mathf.Min(fMoral, ms_fMaxMoral);

        // reset all cells
        for (int i = 0; i < ms_nCells; i++) 
		{
            m_kCells[i].spriteName = "empty";
        }

        // full cells
        int full = Mathf.FloorToInt(fMoral);

        if (full < 0) 
		{
			full = 0;
		}

        // part percent

        float part = fMoral - full;

        // A fraction within 0.001 of a whole counts as a full cell: 4.9995 gives five full cells
        // and no partial.
        if (part > 0 && 1 - part < 0.001f) 
		{
            ++full;
            part = 0;
        }

        for (int i = 0; i < full; i++) 
		{
            m_kCells[i].spriteName = "full";
        }

        // The partial cell sits at index full and only shows when part is at least a quarter. For
        // example, 3.6 gives three full cells and "50%" in the fourth. A part under 0.25 leaves
        // that cell empty.
        if (full < ms_nCells) 
		{
			if(part >= ms_f25Percent)
			{
				if(part < ms_f50Percent)
				{
					m_kCells[full].spriteName = "25%";
				}
				else if(part < ms_f75Pervent)
				{
					m_kCells[full].spriteName = "50%";
				}
				else
				{
					m_kCells[full].spriteName = "75%";
				}
			}
        }

        //using cell (or not)
        nConsumCells = Mathf.Min(nConsumCells, ms_nCells);
        // Cells being spent are drawn from the left over whatever state they had, capped at
        // twelve.
        for (int i = 0; i < nConsumCells; i++) 
		{
            m_kCells[i].spriteName = "using";
        }
    }

    void SetFxActive() 
	{
		for(int i = 0; i < 4; ++i) 
		{
			// Effect i turns on when encourage morale is at least i+1, e.g. 2.5 lights the first
			// two. Effects are never turned off here.
			if(Singleton<SYSBattleSystem>.Instance().m_fEncourageMoral >= (i + 1)) 
			{
                this.m_kFx[i].SetActive(true);
            }
        }
    }

    void _updateMorale() 
	{
        m_fMorale = LogicDllInterface.GetMorale(0);
        SetMorale(m_fMorale, m_nMoraleUsing);

        // The label rounds morale to the nearest integer over a fixed 12.
        m_kLabel.text = System.Convert.ToString(Mathf.RoundToInt(m_fMorale)) + "/12";

        int currRound = LogicDllInterface.GetCurResolvedRound();
        // The guide check runs once per change of resolved round, not every frame.
        if(currRound != m_nCurRound)
        {
    	    m_nCurRound = currRound;
		    // Needs morale at least the cheapest skill cost plus 0.25, guide 5 unfinished, and no
		    // guide already active.
		    if(m_fMorale >= m_nCurWarrirMinMorale + 0.25f && !PlayerData.Instance().IsGuideFinish(5) && !m_bIsGuide)
            {
		    	Guide();
		    }
        }

		if (m_bCanFx)
		{
			SetFxActive();
			m_bCanFx = false;
		}
    }
	
	private void Guide()
	{
		// Reports guide 5 finished to the server, pauses the battle, shows the guide on this
		// object and subscribes OnGuideFinish. OnGuideFinish unsubscribes and unpauses, while
		// m_bIsGuide stays set until MN_GuideSkillFinish.
		CSFinishGuide req = new CSFinishGuide();
		req.prototype = 301;
		req.eGuideType = 5;
		Game.Instance().GetNetMsgSender().Send(req, ProtocolType.CS_FINISH_GUIDE);
		MessageHelper.Broadcast(MessageName.MN_BattlePause, true);
		Game.Instance().GetGuide().Show(5, gameObject);
		Game.Instance().GetGuide().m_kFinishGuide += OnGuideFinish;
		m_bIsGuide = true;
	}
	
	void OnGuideFinish()
	{
		Game.Instance().GetGuide().m_kFinishGuide -= OnGuideFinish;
		MessageHelper.Broadcast(MessageName.MN_BattlePause, false);
	}

	void OnDestroy()
	{
		MessageHelper.RemoveListener (MessageName.MN_GuideSkillFinish, OnGuideSkillFinish);
	}
}
