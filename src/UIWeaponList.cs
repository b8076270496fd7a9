using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon picker: one item (a copy of m_kItem, named Weapon0, Weapon1, ...) per weapon given; a click picks it
/// and closes. A weapon of guid 0 stands for none (taking the weapon off). Cancel closes with no pick.
/// </summary>
public class UIWeaponList : MonoBehaviour
{
    public GameObject m_kGrid;
    public GameObject m_kItem;
    public GameObject m_kBtnCancel;
    public UILabel m_kLabDesc;

    public OnListItemSelect m_eventOnWeaponSelect;

    private List<MagicWeapon> m_kWeapons = new List<MagicWeapon>();
    private List<GameObject> m_kItems = new List<GameObject>();

    void Awake()
    {
        m_kItem.SetActive(false);
        UIEventListener.Get(m_kBtnCancel).onClick += go => Destroy(gameObject);
    }

    public void SetWeaponList(List<MagicWeapon> kWeapons, string strDesc)
    {
        m_kWeapons = kWeapons;
        m_kLabDesc.text = strDesc;
        for (int i = 0; i < kWeapons.Count; i++)
        {
            GameObject go = NGUITools.AddChild(m_kGrid, m_kItem);
            go.name = "Weapon" + i;
            go.SetActive(true);
            go.GetComponent<UILabel>().text = kWeapons[i].Guid == 0 ? string.Empty : kWeapons[i].GetName() + " +" + kWeapons[i].GetEnhanceLev();
            UIEventListener.Get(go).onClick += OnItemClick;
            m_kItems.Add(go);
        }
        m_kGrid.GetComponent<UIGrid>().Reposition();
    }

    void OnItemClick(GameObject go)
    {
        Destroy(gameObject);
        if (m_eventOnWeaponSelect != null)
        {
            m_eventOnWeaponSelect(new List<int> { m_kWeapons[m_kItems.IndexOf(go)].Guid });
        }
    }

    /// <summary>The weapon guide's step on the list: the first weapon is shown first.</summary>
    public void GuideSelect()
    {
        m_kGrid.GetComponent<UIGrid>().Reposition();
    }

    public void ClickGuideFirstWeapon()
    {
        int i = m_kWeapons.FindIndex(w => w.Guid != 0);
        if (i >= 0)
        {
            OnItemClick(m_kItems[i]);
        }
    }
}
