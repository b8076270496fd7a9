/*
 * Keeps one icon per weapon GUID in m_kIcons, in sync with SYSMagicWeapon, and shows the picked
 * weapon in the name and attribute labels and in both side panels. Update redraws whenever the
 * magic-weapon dirty flag changes; the flag starts at -1, so the first frame always builds the
 * list. Clicking an icon changes the pick, and the two tabs show either the upgrade or the fuse
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon screen (FULLSCREENUI.UI_Weapon): the player's weapons, the picked one's attributes and
/// ultra skills, and its upgrade and fuse panels; redraws when the weapon data changes.
/// </summary>
public class UIWeapon : MonoBehaviour
{
    public GameObject m_kAnchor;
    public UIGrid m_kGrid;
    public UILabel m_kLabName;
    public UILabel m_kLabAttr;
    public GameObject m_kBtnTabUpgrade;
    public GameObject m_kBtnTabFuse;
    public UIWeaponUpgrade m_kPanelUpgrade;
    public UIWeaponFuse m_kWeaponFuse;

    private Dictionary<int, UIMagicWeapon> m_kIcons = new Dictionary<int, UIMagicWeapon>();
    private int m_nGuid = SYSMagicWeapon.INVALID_GUID;
    private int m_nDirtyFlag = -1;

    void Start()
    {
        GameObject kTitle = UIManager.GetTitleUI();
        UIManager.AddChild(m_kAnchor, kTitle);
        // The title bar is placed at a fixed position under the anchor.
        kTitle.transform.localPosition = new Vector3(0f, 285.2761f, -11f);
        kTitle.GetComponent<UITitle>().SetTitleType(2);
        UIEventListener.Get(m_kBtnTabUpgrade).onClick += OnTab;
        UIEventListener.Get(m_kBtnTabFuse).onClick += OnTab;
        // The screen opens on the upgrade tab.
        OnTab(m_kBtnTabUpgrade);
    }

    void Update()
    {
        int nFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_MagicWeapon);
        if (nFlag != m_nDirtyFlag)
        {
            m_nDirtyFlag = nFlag;
            RefreshList();
        }
    }

    void RefreshList()
    {
        Dictionary<int, MagicWeapon> kWeapons = Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList();
        // The keys are copied before the loop because entries are removed while iterating. Icons
        // whose weapon is gone are destroyed.
        foreach (int nGuid in new List<int>(m_kIcons.Keys))
        {
            if (!kWeapons.ContainsKey(nGuid))
            {
                Destroy(m_kIcons[nGuid].gameObject);
                m_kIcons.Remove(nGuid);
            }
        }
        // GUIDs are sorted ascending, so both the order of newly added icons and the fallback pick
        // follow GUID order.
        List<int> kGuids = new List<int>(kWeapons.Keys);
        kGuids.Sort();
        foreach (int nGuid in kGuids)
        {
            UIMagicWeapon kIcon;
            if (!m_kIcons.TryGetValue(nGuid, out kIcon))
            {
                kIcon = SYSMagicWeapon.GetUIWeaponIcon();
                kIcon.gameObject.name = "Weapon" + nGuid;
                UIManager.AddChild(m_kGrid.gameObject, kIcon.gameObject);
                UIEventListener.Get(kIcon.gameObject).onClick += OnIconClick;
                m_kIcons[nGuid] = kIcon;
            }
            // Existing icons are reused and only refreshed with the current weapon data.
            kIcon.SetWeapon(kWeapons[nGuid]);
        }
        m_kGrid.Reposition();
        // A pick that no longer exists moves to the lowest GUID. With weapons {3, 7, 9} and pick 5
        // gone, the pick becomes 3; with no weapons it becomes INVALID_GUID.
        if (!kWeapons.ContainsKey(m_nGuid))
        {
            m_nGuid = kGuids.Count > 0 ? kGuids[0] : SYSMagicWeapon.INVALID_GUID;
        }
        ShowWeapon();
    }

    /// <summary>The picked weapon's details; the upgrade panel first reports an enhance result, then redraws.</summary>
    void ShowWeapon()
    {
        MagicWeapon kWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_nGuid);
        foreach (KeyValuePair<int, UIMagicWeapon> k in m_kIcons)
        {
            // Only the picked icon is marked selected.
            k.Value.SetSelected(k.Key == m_nGuid);
        }
        if (kWeapon == null)
        {
            m_kLabName.text = string.Empty;
            m_kLabAttr.text = string.Empty;
            return;
        }
        List<string> kDesc = Singleton<SYSMagicWeapon>.Instance().GetWeaponTipDesc(kWeapon);
        // The first description line is the name, and the remaining lines are joined with newlines
        // as the attribute text.
        m_kLabName.text = kDesc[0];
        m_kLabAttr.text = string.Join("\n", kDesc.GetRange(1, kDesc.Count - 1).ToArray());
        m_kPanelUpgrade.SetWeapon(kWeapon);
        // SetWeapon on the fuse panel also clears its material, so every data change resets a
        // pending fuse choice.
        m_kWeaponFuse.SetWeapon(kWeapon);
    }

    void OnIconClick(GameObject kGo)
    {
        foreach (KeyValuePair<int, UIMagicWeapon> k in m_kIcons)
        {
            if (k.Value.gameObject == kGo)
            {
                m_nGuid = k.Key;
                ShowWeapon();
                return;
            }
        }
    }

    void OnTab(GameObject kGo)
    {
        // Each panel is active only when its own tab was clicked.
        m_kPanelUpgrade.gameObject.SetActive(kGo == m_kBtnTabUpgrade);
        m_kWeaponFuse.gameObject.SetActive(kGo == m_kBtnTabFuse);
    }

    private void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Weapon);
    }
}
