/// <summary>
/// The Member type demine I/O class:UITeamAbstract UITeamDetail UITeamFightGroup
/// </summary>
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills one team's summary widgets from SYSTeamBattleSystem. Each widget reference is optional and
/// is skipped when unassigned, so the same component can serve layouts that show only some of the
/// fields.
/// </summary>
public class UITeamAbstract : MonoBehaviour
{
	private const string TeamHeadPath = "UI/CupTeam/CupTeam1_Tex";
	public UILabel m_kTeamName;
	public UILabel m_kServerName;
	public UILabel m_kZhanli;  //combat power
	public UITexture m_kHead;
	public UILabel m_kPrice;
	public GameObject m_kLose;
	
	
	/// <summary>
	/// Set only when the team is found.
	/// </summary>
	public int m_nTeamid{get;private set;}
	/// <summary>
	/// Round passed to the last successful FillTeam; like the team id, it keeps its old value when
	/// the team lookup fails.
	/// </summary>
	public int m_nRound {get;private set;}
	
	string getHeadPath(int i)
	{
		return "UI/CupTeam/CupTeam" + i.ToString() + "_Tex";
	}

	public void FillTeam(int round, int teamid)
	{
		SYSTeamBattleSystem.Team team = Singleton<SYSTeamBattleSystem>.Instance().GetTeamInfo(teamid);
		if(team == null)
		{
			return;
		}
		m_nTeamid = teamid; 
		m_nRound = round;
		if (m_kTeamName != null)
		{
			m_kTeamName.text = team.teamname;
		}
		if (m_kServerName != null)
		{
			m_kServerName.text = ConstString.ServerBelong + team.servername;
		}
		if (m_kZhanli != null)
		{
			m_kZhanli.text = ConstString.YellowBattleTotalZhanli + team.zhanli.ToString();
		}
		if (m_kHead != null)
		{
			// Team ids are offset by one for the head texture, so team 0 loads CupTeam1_Tex and
			// team 3 loads CupTeam4_Tex.
			RenderUtility.LoadUITexture(m_kHead, getHeadPath(teamid + 1), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		}
		if (m_kLose != null)
		{
			// The lose marker shows when the team is not alive in the given round.
			m_kLose.SetActive(!Singleton<SYSTeamBattleSystem>.Instance().GetTeamAlive(round, teamid));
		}
		if (m_kPrice != null)
		{
			// The stored price is scaled by 10000 before display, e.g. a stored 3 shows as Worth
			// followed by "30000".
			int price = Singleton<SYSTeamBattleSystem>.Instance().GetTeamPrice(round, teamid) * 10000;
			m_kPrice.text = ConstString.Worth + price.ToString();
		}
	}
}

/// <summary>
/// Detail view of one team: its summary, up to three members and the leave-message list, all
/// rebuilt whenever the Notice data version changes.
/// </summary>
public class UITeamDetail : MonoBehaviour
{
	public GameObject m_kBtnLeaveMsg;
	public UITeamAbstract m_kTeamAbstrace;
	public UIPVPMemberAbstract []m_kMembers;
	
	/// <summary>
	/// Template label cloned for each message; its local position, captured in Awake, is where the
	/// newest message is placed.
	/// </summary>
	public GameObject m_kLabelItem;
	public UILabel m_kInput;
	public GameObject m_kPanelWords;
	
	private Vector3 StartPoint;
	private List<UILabel> m_kWords = new List<UILabel>();
	private int m_nTeamid = -1;
	private int m_nRound = -1;
	/// <summary>
	/// Last seen Notice data version; Awake primes it so the first Update does not trigger a
	/// redundant refresh.
	/// </summary>
	private int m_nVersion = -1;

	void Awake()
	{
		StartPoint = m_kLabelItem.transform.localPosition;
		m_nVersion = GetDataVersion();
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Polls the version every frame; any change rebuilds the whole view with the stored round
		// and team.
		if(m_nVersion != GetDataVersion())
		{
			m_nVersion = GetDataVersion();
			Refresh();
		}
	}

	void Refresh()
	{
		Fill(m_nRound, m_nTeamid);
	}

	int GetDataVersion()
	{
		return Singleton<SYSTeamBattleSystem>.Instance().GetDataVersion(SYSTeamBattleSystem.DataVersion.Notice);
	}

	/// <summary>
	/// Appends a message at the bottom: the new label goes to StartPoint and every earlier label
	/// moves up by the new label's height.
	/// </summary>
	public void AddWords(string message)
	{
		GameObject addget = NGUITools.AddChild(m_kPanelWords, m_kLabelItem);
		UILabel label = addget.GetComponent<UILabel>();
		if(label == null)
		{
			return;
		}
		label.text = message;
		
		label.transform.localScale = m_kLabelItem.transform.localScale;
		label.transform.localPosition = StartPoint;
		label.gameObject.SetActive(true);

		// Scaled height plus a 1-unit gap, e.g. relativeSize.y 1 at scale.y 20 gives 21, so each
		// older line rises by 21.
		float fWidth = label.relativeSize.y * label.transform.localScale.y + 1;
		foreach(UILabel l in m_kWords)
		{
			Vector3 pos = l.transform.localPosition;
			pos.y += fWidth;
			l.transform.localPosition = pos;
		}
		
		m_kWords.Add(label);
	}
	
	public void Fill(int round, int teamid)
	{
		m_nTeamid = teamid;
		m_nRound = round;
		m_kTeamAbstrace.FillTeam(round, teamid);
		List<int> kMem = Singleton<SYSTeamBattleSystem>.Instance().GetTeamMembers(teamid);
		if(kMem != null)
		{
			// Shows at most three members; m_kMembers must hold a slot for each member filled
			// here.
			for(int i = 0; i < 3 && i < kMem.Count; i ++)
			{
				m_kMembers[i].Fill(round, kMem[i]);
			}
		}

		// Old messages are destroyed and the full list is re-added, so repeated Fill calls do not
		// duplicate them.
		foreach(UILabel l in m_kWords)
		{
			Destroy(l.gameObject);
		}
		m_kWords.Clear();
		foreach(string message in Singleton<SYSTeamBattleSystem>.Instance().GetLeaveMessage())
		{
			AddWords(message);
		}
	}
}

/// <summary>
/// Shows one match pairing between two teams and sets the situation and guess buttons; it redraws
/// when the Winner data version changes.
/// </summary>
public class UITeamFightGroup : MonoBehaviour
{
	public int m_nRound {get;private set;}
	public UITeamAbstract m_kTeam1;
	public UITeamAbstract m_kTeam2;
	
	public GameObject m_kGuess;
	public UILabel m_kLabelGuess;
	public GameObject m_kTexGuessEnable;
	public GameObject m_kTexGuessDisable;
	
	public GameObject m_kWarSituation;
	public UILabel m_kLabelWar;
	public GameObject m_kTexWarEnable;
	public GameObject m_kTexWarDisable;

	private int m_nVersion = -1;
	private int m_nIndex = -1;
	private int m_nTeamid1 = -1;
	private int m_nTeamid2 = -1;
	/// <summary>
	/// Guards Refresh so that a version change before the first Fill does not draw with the -1
	/// placeholder ids.
	/// </summary>
	private bool m_bFilled = false;
	
	void Awake()
	{
		m_nVersion = Singleton<SYSTeamBattleSystem>.Instance().GetDataVersion(SYSTeamBattleSystem.DataVersion.Winner);
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_nVersion != Singleton<SYSTeamBattleSystem>.Instance().GetDataVersion(SYSTeamBattleSystem.DataVersion.Winner))
		{
			m_nVersion = Singleton<SYSTeamBattleSystem>.Instance().GetDataVersion(SYSTeamBattleSystem.DataVersion.Winner);
			Refresh();
		}
	}

	void Refresh()
	{
		// Refresh reuses the team ids passed to the last Fill.
		if(!m_bFilled)
		{
			return;
		}
		Fill(m_nTeamid1, m_nTeamid2, m_nRound);
	}

	/// <summary>
	/// Toggles the collider, which decides whether the button takes clicks, together with its white
	/// or grey visuals.
	/// </summary>
	void SetGuess(bool bEnable)
	{
		if(bEnable)
		{
			m_kGuess.GetComponent<Collider>().enabled = true;
			m_kLabelGuess.color = Color.white;
			m_kTexGuessEnable.SetActive(true);
			m_kTexGuessDisable.SetActive(false);
		}
		else
		{
			m_kGuess.GetComponent<Collider>().enabled = false;
			m_kLabelGuess.color = Color.grey;
			m_kTexGuessEnable.SetActive(false);
			m_kTexGuessDisable.SetActive(true);
		}
	}
	
	void SetSituation(bool bEnable)
	{
		if(bEnable)
		{
			m_kWarSituation.GetComponent<Collider>().enabled = true;
			m_kLabelWar.color = Color.white;
			m_kTexWarEnable.SetActive(true);
			m_kTexWarDisable.SetActive(false);
		}
		else
		{
			m_kWarSituation.GetComponent<Collider>().enabled = false;
			m_kLabelWar.color = Color.grey;
			m_kTexWarEnable.SetActive(false);
			m_kTexWarDisable.SetActive(true);
		}
	}

	public void Fill(int teamid1, int teamid2, int round)
	{
		m_nTeamid1 = teamid1;
		m_nTeamid2 = teamid2;
		m_bFilled = true;
		m_kTeam1.FillTeam(round, teamid1);
		m_kTeam2.FillTeam(round, teamid2);
		m_nRound = round;
		if(!Singleton<SYSTeamBattleSystem>.Instance().TeamValid(teamid1) || !Singleton<SYSTeamBattleSystem>.Instance().TeamValid(teamid2))
		{
			SetSituation(false);
			SetGuess(false);
		}
		else
		{
			SetSituation(true);
			SetGuess(true);
		}

		// Guessing is then switched off again unless this group's round is the current round and
		// guessing is open, so it can be disabled even when both teams are valid.
		if(Singleton<SYSTeamBattleSystem>.Instance().GetRound() != m_nRound || !Singleton<SYSTeamBattleSystem>.Instance().CanGuess())
		{
			SetGuess(false);
		}
	}

	public void SetIndex(int nIndex)
	{
		m_nIndex = nIndex;
	}


	/// <summary>
	/// Keeps only groups within two slots of the centre active, e.g. with index 5, centres 3
	/// through 7 show it, while 2 or 8 hide it.
	/// </summary>
	public void SetCenter(int center)
	{
		if(Mathf.Abs(center - m_nIndex) > 2)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}
	}

}
