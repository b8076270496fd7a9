/*
 * Previews feeding a material weapon into the current weapon. When a material is chosen, the rows
 * show SYSMagicWeapon's fuse result, flagged as changed; otherwise they show the weapon itself,
 * and the cost label turns red when card soul is short. The weapon comes from SetWeapon, which
 * drops any chosen material. The material comes from the weapon list UI through OnSelectOK, and
 * OnFuse sends both GUIDs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fuse panel of the weapon screen: the weapon, a material picked from the player's other free
/// weapons, the ultra skills after feeding it (changed rows pulse) and the card soul it costs.
/// </summary>
public class UIWeaponFuse : MonoBehaviour
{
    public GameObject m_kBtnFuseSelect;
    public GameObject m_kBtnFuse;
    public GameObject m_kFuseRows;
    public UILabel m_kLabFuseMaterial;
    public UILabel m_kLabFuseCost;

    /// <summary>
    /// One row per ultra slot, created on first refresh and reused afterwards.
    /// </summary>
    private UIWeaponUltarArrItem[] m_kRows = new UIWeaponUltarArrItem[SYSMagicWeapon.ULTRA_COUNT];
    private MagicWeapon m_kWeapon;
    private int m_nMaterialGuid = SYSMagicWeapon.INVALID_GUID;

    void Start()
    {
        UIEventListener.Get(m_kBtnFuseSelect).onClick += OnSelect;
        UIEventListener.Get(m_kBtnFuse).onClick += OnFuse;
    }

    /// <summary>The weapon being fed.</summary>
    public MagicWeapon GetWeapon()
    {
        return m_kWeapon;
    }

    public void SetWeapon(MagicWeapon kWeapon)
    {
        m_kWeapon = kWeapon;
        m_nMaterialGuid = SYSMagicWeapon.INVALID_GUID;
        RefreshUI();
    }

    void RefreshUI()
    {
        SYSMagicWeapon kSys = Singleton<SYSMagicWeapon>.Instance();
        MagicWeapon kMaterial = kSys.GetMagicWeapon(m_nMaterialGuid);
        // Without a material, kShow is the weapon itself.
        MagicWeapon kShow = kMaterial != null ? kSys.GetFuseResult(m_kWeapon, kMaterial) : m_kWeapon;
        for (int i = 0; i < m_kRows.Length; ++i)
        {
            if (m_kRows[i] == null)
            {
                m_kRows[i] = ResourceMgr.SyncLoadResource("UI/UIWeaponUltarArrItemPrefab").GetComponent<UIWeaponUltarArrItem>();
                UIManager.AddChild(m_kFuseRows, m_kRows[i].gameObject);
                // The rows stack 60 units apart going down, so row 2 sits at y = -120.
                m_kRows[i].transform.localPosition = new Vector3(0f, -60f * i, 0f);
                m_kRows[i].m_kWeaponFuse = this;
                m_kRows[i].m_kWeaponSelect = null;
            }
            // A row past the shown weapon's passive skill count gets null. The last argument is 1
            // only when a material is chosen, which marks the preview state.
            m_kRows[i].SetData(i < kShow.GetPassiveSkillCount() ? kShow : null, i, kMaterial != null ? 1 : 0);
        }
        // With no material the cost is 0, which never shows red.
        int nCost = kMaterial != null ? kSys.GetFuseCost(kMaterial) : 0;
        m_kLabFuseMaterial.text = kMaterial != null ? kMaterial.GetName() : string.Empty;
        m_kLabFuseCost.text = nCost.ToString();
        m_kLabFuseCost.color = SYSInfoSystem.Instance().GetCardSoul() < nCost ? Color.red : Color.white;
    }

    void OnSelect(GameObject kGo)
    {
        List<MagicWeapon> kList = new List<MagicWeapon>(Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Values);
        // The material list leaves out the weapon itself and every weapon whose
        // GetMagicWeaponPosition is 0 or more.
        kList.RemoveAll(w => w.Guid == m_kWeapon.Guid || Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponPosition(w.Guid) >= 0);
        GameObject kUI = Singleton<UIManager>.Instance().ShowSelectWeaponUI();
        if (kUI == null)
        {
            return;
        }
        UIWeaponList kList2 = kUI.GetComponent<UIWeaponList>();
        kList2.SetWeaponList(kList, string.Empty);
        kList2.gameObject.SetActive(true);
        kList2.m_eventOnWeaponSelect += OnSelectOK;
    }

    void OnSelectOK(List<int> kGuids)
    {
        // Only the first returned GUID is used; an empty choice keeps the previous material.
        if (kGuids.Count > 0)
        {
            m_nMaterialGuid = kGuids[0];
            RefreshUI();
        }
    }

    void OnFuse(GameObject kGo)
    {
        // Fusing needs both a weapon and a chosen material; otherwise the click does nothing.
        if (m_kWeapon != null && m_nMaterialGuid != SYSMagicWeapon.INVALID_GUID)
        {
            Singleton<SYSMagicWeapon>.Instance().Fuse(m_kWeapon.Guid, m_nMaterialGuid);
        }
    }
}
