using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card picker: one item (a copy of m_kItem, named Card0, Card1, ...) per card that the generator gives, after a
/// "none" item (guid 0) when asked. A click picks the card in single mode and closes; in multi mode it toggles the
/// card and OK confirms. Cancel closes with no pick.
/// </summary>
public class UICardSelect : MonoBehaviour
{
    /// <summary>The commander the picks are for, and the ability each item shows.</summary>
    public class UICardData
    {
        public int commonderid;
        public ECardAbility eType;
    }

    public GameObject m_kGrid;
    public GameObject m_kItem;
    public GameObject m_kBtnOK;
    public GameObject m_kBtnCancel;
    public UILabel m_kLabDesc;

    public OnListItemSelect m_eventOnCardSelect;
    public OnListItemSelectCancel m_eventOnCardSelectCancel;

    private ESelectMode m_eMode;
    private UICardData m_kData;
    private List<int> m_kGuids = new List<int>();
    private List<int> m_kSelected = new List<int>();
    private List<GameObject> m_kItems = new List<GameObject>();

    void Awake()
    {
        m_kItem.SetActive(false);
        UIEventListener.Get(m_kBtnOK).onClick += OnOK;
        UIEventListener.Get(m_kBtnCancel).onClick += OnCancel;
    }

    public void SetCommonderId(UICardData kData)
    {
        m_kData = kData;
    }

    public void SetParams(CardListGenerator kGenerator, ESelectMode eMode, ESelectSortType eSort, bool bNone, string strDesc = null)
    {
        m_eMode = eMode;
        kGenerator.Gen(ref m_kGuids);
        if (bNone)
        {
            m_kGuids.Insert(0, SYSCardSystem.INVALID_GUID);
        }
        m_kLabDesc.text = strDesc;
        m_kBtnOK.SetActive(eMode == ESelectMode.SM_Multi);
        for (int i = 0; i < m_kGuids.Count; i++)
        {
            GameObject go = NGUITools.AddChild(m_kGrid, m_kItem);
            go.name = "Card" + i;
            go.SetActive(true);
            go.GetComponent<UILabel>().text = ItemText(m_kGuids[i]);
            UIEventListener.Get(go).onClick += OnItemClick;
            m_kItems.Add(go);
        }
        m_kGrid.GetComponent<UIGrid>().Reposition();
    }

    private string ItemText(int nGuid)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
        if (kCard == null)
        {
            return string.Empty;
        }
        ECardAbility eAbility = m_kData == null ? ECardAbility.CA_Zhanli : m_kData.eType;
        return kCard.Name() + " Lv." + kCard.GetLevel() + " " + SYSBuduiSystem.GetWarriorAbility(nGuid, eAbility);
    }

    void OnItemClick(GameObject go)
    {
        int nGuid = m_kGuids[m_kItems.IndexOf(go)];
        if (m_eMode == ESelectMode.SM_Single)
        {
            m_kSelected.Clear();
            m_kSelected.Add(nGuid);
            OnOK(go);
        }
        else if (!m_kSelected.Remove(nGuid))
        {
            m_kSelected.Add(nGuid);
        }
    }

    void OnOK(GameObject go)
    {
        Close();
        if (m_eventOnCardSelect != null)
        {
            m_eventOnCardSelect(new List<int>(m_kSelected));
        }
    }

    void OnCancel(GameObject go)
    {
        Close();
        if (m_eventOnCardSelectCancel != null)
        {
            m_eventOnCardSelectCancel(new List<int>());
        }
    }

    private void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>The troop guide's step 2 marks the first card listed (past "none"), its step 3 confirms the mark.</summary>
    public void GuideBuduiSelect(int nStep)
    {
        if (nStep == 2 && m_kItems.Count > 0)
        {
            m_kSelected.Clear();
            m_kSelected.Add(m_kGuids[m_kItems.Count > 1 && m_kGuids[0] == SYSCardSystem.INVALID_GUID ? 1 : 0]);
        }
        else if (nStep == 3)
        {
            OnOK(gameObject);
        }
    }
}
