/*
 * Edits which troop fills each of 15 skill-slot heads, grouped in threes, and stores the result as
 * a list of bitmasks: entry i belongs to troop i, and bit j is set when head j holds that troop.
 * Awake builds the heads and loads the saved masks into both a baseline copy and a working copy.
 * Clicking a head opens a card picker, and the pick is written to that head, after which the
 * working copy is rebuilt from all heads. SaveConfig and Reset move data between the two copies,
 * and IsChanged compares them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISkillConfig : MonoBehaviour
{
	public GameObject[] m_kBtnHeadRoot = new GameObject[ 15 ];
	public GameObject m_kPanelRoot;
	public GameObject m_kPanelHeads;
	public GameObject m_kPanelBG;
	public GameObject m_kBtnRecommend;
	public GameObject m_kBtnHelp;
	public GameObject m_kBtnOpenConfig;
	public GameObject m_kBtnSave;
	public GameObject m_kBtnReset;
	public GameObject m_kBtnClose;
    public GameObject m_kBtnInSave;
    public GameObject m_kCollider;

    /// <summary>
    /// Filled in Awake from m_kBtnHeadRoot at the same index, so head i sits on button i.
    /// </summary>
    private UISkillConfigHead[] m_kSkillHeads = new UISkillConfigHead[15];
    /// <summary>
    /// Baseline masks, set in Awake and by SaveConfig; Reset restores the heads from it.
    /// </summary>
    private List<int> m_oldConfigFlag = new List<int>();
    /// <summary>
    /// Working masks, rebuilt from the heads after every pick or recommendation; ConfigFlags hands
    /// out this list itself.
    /// </summary>
    private List<int> m_curConfigFlag = new List<int>();
    private UIBuzhenMain m_kParent = null;
    /// <summary>
    /// Index of the head whose picker is open, or -1 when none; OnCardSelectUIOK writes the pick to
    /// this head.
    /// </summary>
    private int m_curClickHead = -1;
    private int m_troopLimit = 0;   //兵团数量

    void Awake()
    {
        // The heads panel is activated first so GetComponentInChildren, which by default skips
        // inactive objects, can find each head's label and sprite; the panel is hidden again after
        // the loop.
        m_kPanelHeads.SetActive(true);
        m_troopLimit = PlayerData.Instance().GetIndexLimitValue( (int)TROOP_DATA_INDEX.TDI_MAX_NUM_TROOP );
		// With no troop slots allowed, the button that opens the editor is hidden.
		if ( m_troopLimit == 0 )
		{
			m_kBtnOpenConfig.SetActive( false );
		}

        for (int i = 0; i < m_kBtnHeadRoot.Length; i++)
        {
            m_kSkillHeads[i] = m_kBtnHeadRoot[i].GetComponent<UISkillConfigHead>();
			if ( m_kSkillHeads[i] == null )
			{
				return;
			}

            UILabel label = m_kBtnHeadRoot[i].GetComponentInChildren<UILabel>();
			if ( label == null )
			{
				Debug.LogError( "EmptyHead label:" + m_kBtnHeadRoot[i].transform.parent.name + "/" + m_kBtnHeadRoot[i].name );
				return;
			}
            UISprite sprite = m_kBtnHeadRoot[i].GetComponentInChildren<UISprite>();
			if ( sprite == null )
			{
				Debug.LogError( "EmptyHead sprite:" + m_kBtnHeadRoot[i].transform.parent.name + "/" + m_kBtnHeadRoot[i].name );
				return;
			}
            // Each head gets its own portrait, parented to its button and kept hidden until the
            // head holds a troop.
            UIPortraitByGuid portrait = UICardFactory.GetUIPortraitByGuid();
            UIManager.AddChild(m_kBtnHeadRoot[i], portrait.gameObject);
            portrait.transform.localPosition = portrait.transform.localPosition;
            portrait.transform.localScale = portrait.transform.localScale;
            portrait.gameObject.SetActive(false);
            m_kSkillHeads[i].Init(label, sprite, portrait);
        }
        m_kPanelHeads.SetActive(false);
        m_kPanelBG.SetActive(false);
        // Both copies start equal, so IsChanged reports false until the user edits.
        List<int> tmp = SYSBuduiSystem.GetTroopPriority();
        for (int i = 0; i < tmp.Count; i++)
        {
            m_oldConfigFlag.Add(tmp[i]);
            m_curConfigFlag.Add(tmp[i]);
        }
        SetHeads(tmp);
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < m_kBtnHeadRoot.Length; i++)
        {
            UIEventListener.Get(m_kBtnHeadRoot[i]).onClick += OnHeadClick;
        }
        UIEventListener.Get(m_kBtnRecommend).onClick += OnRecommendClick;
        UIEventListener.Get(m_kBtnHelp).onClick += OnHelp;
		UIEventListener.Get(m_kBtnOpenConfig).onClick += OnConfigClick;
		UIEventListener.Get(m_kBtnClose).onClick += OnCloseClick;
    }

    void EnableHeads()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SetHeadTroopIndex(int index, int troopindex)
    {
        if (index < 0 || index >= m_kSkillHeads.Length)
        {
            return;
        }
        m_kSkillHeads[index].SetIndex(troopindex);
    }

    private void SetHeads(List<int> tmp)
    {
        // Entry i is one troop's mask, and every set bit j places troop i on head j. Example: [5,
        // 2] puts troop 0 on heads 0 and 2 and troop 1 on head 1. When two masks share a bit, the
        // later troop wins. Heads whose bit is set in no mask keep their current index.
        for (int i = 0; i < tmp.Count; i++)
        {
            int flag = tmp[i];
            int bit = 1;
            for (int j = 0; j < m_kSkillHeads.Length; j++)
            {
                if ((flag &(bit<<j)) != 0)
                {
                    SetHeadTroopIndex(j, i);
                }
            }
        }
    }

    private List<int> GetHeads()
    {
        // One zero mask per allowed troop, so the result has m_troopLimit entries.
        List<int> ret = new List<int>();
        for (int i = 0; i < m_troopLimit; i++)
        {
            ret.Add(0);
        }
        int bit = 1;
        for (int i = 0; i < m_kSkillHeads.Length; ++i)
        {
            int index = m_kSkillHeads[i].GetTroopIndex();
            // Empty heads (-1) and troop indices at or beyond the limit add no bit.
            if (index < 0)
            {
                continue;
            }
            if (index >= ret.Count)
            {
                continue;
            }

            // Head i holding troop t sets bit i in entry t; for example, head 4 with troop 1 adds
            // 16 to entry 1. The shift count is masked to 0..31.
            ret[index] |= (bit << (i & 31));
        }
        return ret;
    }

    private float GetLeftMorale(int headIndex)
    {
        // Each group of three heads shares a morale budget of 12, and the result is what the given
        // head may still spend after its two neighbours. Example: head 4 is in group 3..5; if
        // heads 3 and 5 cost 5 and 4, then 3 is left.
        float morale = 12f;
        int groupIndex = headIndex - (headIndex % 3);
        for (int i = groupIndex; i < groupIndex + 3; i++)
        {
            if (i != headIndex)
            {
                morale -= m_kSkillHeads[i].GetMorale();
            }
        }
        return morale;
    }

    #region on Card Click Handler

    void OnCardSelectUIOK(List<int> kList)
    {
        // Only one pick for a clicked head is taken.
        if (kList.Count != 1 || m_curClickHead == -1)
        {
            return;
        }
        // Stays -1 when guid 0 comes back, which empties the head.
        int troopIndex = -1;
        int guid = kList[0];
        if (guid != 0)
        {
            // The picked card must be the chief of one of the allowed troops; any other card is
            // ignored and nothing changes.
            for (int i = 0; i < m_troopLimit; i++)
            {
                if (SYSBuduiSystem.GetChiefGUID(i) == guid)
                {
                    troopIndex = i;
                    break;
                }
            }
            if (troopIndex == -1)
            {
                return;
            }
        }
        // The working masks are rebuilt from all heads rather than patched in place.
        m_kSkillHeads[m_curClickHead].SetIndex(troopIndex);
        m_curConfigFlag.Clear();
        foreach (int item in GetHeads())
        {
            m_curConfigFlag.Add(item);
        }
    }

    void OnCardSelectUICancel(List<int> kList)
    {
    }

    #endregion

    void OnHelp(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_SkillConfig);
    }

    #region left buttons

    void OnRecommendClick(GameObject go)
    {
        // Counts the troops placed so far; troop n in the ranking goes to head n*3, the first head
        // of group n.
        int headIndex = 0;
        for (int i = 0; i < m_kSkillHeads.Length; ++i)
        {
            m_kSkillHeads[i].SetIndex(-1);
        }
        // Collects the CA_Zhanli value of every troop that has a chief, then sorts them highest
        // first.
        List<int> zhanliList = new List<int>();
        for (int i = 0; i < m_troopLimit; ++i)
        {
            int guid = SYSBuduiSystem.GetChiefGUID(i);
            if (guid != SYSCardSystem.INVALID_GUID)
            {
                zhanliList.Add(SYSBuduiSystem.GetWarriorAbility(guid, ECardAbility.CA_Zhanli));
            }
        }
        zhanliList.Sort();
        zhanliList.Reverse();
        for (int i = 0; i < zhanliList.Count; ++i)
        {
            // For each value, the first troop with that value is placed. Example: troops 0 and 1
            // with 300 and 500 give head 0 to troop 1 and head 3 to troop 0.
            for (int j = 0; j < m_troopLimit; ++j)
            {
                int guid = SYSBuduiSystem.GetChiefGUID(j);
                if (guid != SYSCardSystem.INVALID_GUID && SYSBuduiSystem.GetWarriorAbility(guid, ECardAbility.CA_Zhanli) == zhanliList[i])
                {
                    m_kSkillHeads[headIndex * 3].SetIndex(j);
                    headIndex++;
                    break;
                }
            }
        }
        m_curConfigFlag.Clear();
        foreach (int item in GetHeads())
        {
            m_curConfigFlag.Add(item);
        }
    }

    void OnConfigClick(GameObject go)
    {
        // Flips the open button, background, heads panel and collider together, which toggles the
        // editor; Save and Reset are hidden either way.
        m_kBtnOpenConfig.SetActive(!m_kBtnOpenConfig.activeSelf);
        if (m_kBtnSave.activeSelf)
        {
            m_kBtnSave.SetActive(false);
        }
        if (m_kBtnReset.activeSelf)
        {
            m_kBtnReset.SetActive(false);
        }
        m_kPanelBG.SetActive(!m_kPanelBG.activeSelf);
        m_kPanelHeads.SetActive(!m_kPanelHeads.activeSelf);
        m_kCollider.SetActive(!m_kCollider.activeSelf);
    }

	public void SaveConfig()
	{
		// The baseline is replaced only when the working masks differ, and it gets a copy, so
		// later edits to the working list do not change it.
		if(!IsChanged())
		{
			return;
		}
		m_oldConfigFlag.Clear();
		for(int i = 0; i < m_curConfigFlag.Count; ++i)
		{
			m_oldConfigFlag.Add(m_curConfigFlag[i]);
		}
	}

	public List<int> ConfigFlags()
	{
		// Returns the live list, not a copy; it is cleared and refilled in place on each edit.
		return m_curConfigFlag;
    }

    public void Reset()
    {
        // All heads are cleared first because SetHeads assigns only the heads whose bit is set.
        for (int i = 0; i < m_kSkillHeads.Length; i++)
        {
            m_kSkillHeads[i].SetIndex(-1);
        }
        SetHeads(m_oldConfigFlag);
        m_curConfigFlag.Clear();
        for (int i = 0; i < m_oldConfigFlag.Count; i++)
        {
            m_curConfigFlag.Add(m_oldConfigFlag[i]);
        }
    }

    void OnCloseClick(GameObject go)
    {
        // The argument is not used, so close() can pass null.
        m_kPanelHeads.SetActive(false);
        m_kPanelBG.SetActive(false);
        m_kBtnOpenConfig.SetActive(true);
        m_kCollider.SetActive(false);
    }

    #endregion


    void OnHeadClick(GameObject go)
    {
        // The clicked object is matched against each head's GameObject; a click from anything else
        // leaves -1 and opens nothing.
        m_curClickHead = -1;
        for (int i = 0; i < m_kSkillHeads.Length; i++)
        {
            if (go == m_kSkillHeads[i].gameObject)
            {
                m_curClickHead = i;
                break;
            }
        }

        if (m_curClickHead == -1)
        {
            return;
        }
        GameObject dialog = Singleton<UIManager>.Instance().ShowSelectCardUI();
        if (dialog == null)
        {
            return;
        }
        UICardSelect select = dialog.GetComponent<UICardSelect>();
		// The picker lists cards filtered by the morale left in the clicked head's group, and it
		// runs in single-pick mode.
		CardDefenceTroopFilter filter = new CardDefenceTroopFilter();
        filter.SetMorale(GetLeftMorale(m_curClickHead));
		CardFilterController ctrl = new CardFilterController();
		ctrl.AddFilter(filter);
        CardListGenerator generator = new CardListGenerator();
        generator.SetFitlerController(ctrl);
        select.m_eventOnCardSelect += OnCardSelectUIOK;
        select.m_eventOnCardSelectCancel += OnCardSelectUICancel;
		select.SetParams(generator, ESelectMode.SM_Single, ESelectSortType.SST_None, true, null);
    }

    public void SetParent(GameObject go)
    {
        m_kParent = go.GetComponent<UIBuzhenMain>();
    }

    public bool IsChanged()
    {
        // Compares the lists entry by entry over the baseline's length; the first difference
        // reports a change.
        for (int i = 0; i < m_oldConfigFlag.Count; i++)
        {
            if (m_oldConfigFlag[i] != m_curConfigFlag[i])
            {
                return true;
            }
        }
        return false;
    }

    public bool IsOpen()
    {
        // The open state follows the heads panel, which OnConfigClick and OnCloseClick toggle.
        return m_kPanelHeads.activeSelf;
    }

    public void close()
    {
        OnCloseClick(null);
    }
}
