/*
 * Shows the player's troop commanders as a row of up to five portraits and rebuilds them whenever
 * the troops dirty flag changes. The portraits are created on the first refresh. A help button
 * opens the character-info help, and the auto-fight button sends requests so that each troop's
 * skill priority matches its troop order.
 */
using UnityEngine;
using sanguoprotocol;

public class UICharacterInfoSkillPanel : MonoBehaviour {
    const int ms_nMaxWarrior = 5;
	const int ms_nMaxLevelSelect = 6;
    
    public GameObject m_kWgtBase;
    public GameObject m_kWgtAttrInfo;
    public GameObject m_kWgtTechInfo;
    public GameObject m_kBtnAutoFight;
    public GameObject m_kBtnHelp;

    private UIPortraitByGuid[]  m_kWujianItems = new UIPortraitByGuid[ms_nMaxWarrior];
    public GameObject[] m_kBtnWujiang = new GameObject[ms_nMaxWarrior]; 
    /// <summary>
    /// Portrait x = fStartPos + fOffsetPos * i, which gives -230, -115, 0, 115 and 230 for the five
    /// slots.
    /// </summary>
    float fStartPos = -230.0f;
    float fOffsetPos = 115.0f;

    /// <summary>
    /// Starting at -1 makes the first Update refresh, unless the data flag itself is -1.
    /// </summary>
    int m_iTroopsDirtyFlag = -1;

	// Use this for initialization
	void Start () {
        // Uses the literal 5, so m_kBtnWujiang must hold five buttons.
        for (int i=0;i<5;i++)
        {
            UIEventListener.Get(m_kBtnWujiang[i]).onClick += OnClickSelect;
        }
        UIEventListener.Get(m_kBtnHelp).onClick += OnClickHelp;
        UIEventListener.Get(m_kBtnAutoFight).onClick += OnDefaultFight;
	}
	
	// Update is called once per frame
	void Update () {
        int iTroopsRefreshFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
        if (m_iTroopsDirtyFlag != iTroopsRefreshFlag)
        {
            m_iTroopsDirtyFlag = iTroopsRefreshFlag;
            RefreshTroop();
        }
	}
    void RefreshTroop()
    {
        // Slot 0 being null means the portraits were never created; all five are built together
        // here, positioned and hidden.
        if (m_kWujianItems[0] == null)
        {
            for (int i = 0; i < ms_nMaxWarrior; ++i)
            {
                m_kWujianItems[i] = UICardFactory.GetUIPortraitByGuid();
                UIManager.AddChild(m_kWgtBase, m_kWujianItems[i].gameObject);
                m_kWujianItems[i].gameObject.transform.localPosition = new Vector3(fStartPos + fOffsetPos * i, -140, -7);
                m_kWujianItems[i].gameObject.SetActive(false);
                
            }
        }
        
        // All slots are hidden first, then valid commanders fill them from the left in troop
        // order. Troops with an invalid guid or an unknown card are skipped; for example valid,
        // invalid, valid fills slots 0 and 1.
        for (int i = 0; i < ms_nMaxWarrior; ++i)
            m_kWujianItems[i].gameObject.SetActive(false);

        SCDataTroops troops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        if (troops == null)
            return;
        int j = 0;
        for (int i = 0; i < troops.troops.Count; ++i)
        {
            if (troops.troops[i].commandercardguid == SanguoDef.INVALID_CARD_GUID)
                continue;
            Card kcard = Singleton<SYSCardSystem>.Instance().FindOneCard(troops.troops[i].commandercardguid);
            if (kcard == null)
                continue;

            m_kWujianItems[j].gameObject.SetActive(true);
            m_kWujianItems[j].SetGuid(troops.troops[i].commandercardguid);
            j++;
        }
    }
    void OnClickHelp(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_CharInfo);
    }
    void OnDefaultFight(GameObject go)
    {
        SCDataTroops troops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        if (troops == null)
            return;
        // Troops without a commander are skipped. A request goes out only when the priority
        // differs from its one-based index; for example troop 2 with priority 1 is sent priority
        // 3.
        for (int i = 0; i < troops.troops.Count; ++i)
        {
            if (troops.troops[i].commandercardguid == SanguoDef.INVALID_CARD_GUID)
                continue;
            if (i >= troops.troops.Count)
                return;
            int iPriority = troops.troops[i].SkillPriority;
            if (iPriority == i + 1)
                continue;
            CSTroopsSetSkillPriority kp = new CSTroopsSetSkillPriority();
            kp.troopindex = i;
            kp.Priority = i + 1;
            Game.Instance().GetNetMsgSender().Send(kp, ProtocolType.CS_REQ_SET_SKILL_PRIORITY);
        }
    }
    void OnClickSelect(GameObject go)
    {

    }
    string GetSkillLevelSprText(int iLevel)
    {
        // Levels 1 to 5 map to "n1" to "n5"; any other value returns "n0".
        switch (iLevel)
        {
            case 1:
                return "n1";
            case 2:
                return "n2";
            case 3:
                return "n3";
            case 4:
                return "n4";
            case 5:
                return "n5";
            default:
                break;
        }
        return "n0";
    }

}
