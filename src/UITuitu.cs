/*
 * Lists the open levels of the current type as buttons cloned from a hidden template, and opens
 * the stage panel for a clicked level. Awake records the battle-result and level dirty flags.
 * Update then reacts only to later changes: a new result shows the repeat-battle result panel, and
 * a level change rebuilds the list. The clicked level's ID travels in the button's name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level screen: the open levels of one type (0 story, 1 hero) with their stars; a level opens
/// its stage panel (fight or repeat battle), and a repeat battle's results are shown when they come.
/// </summary>
public class UITuitu : MonoBehaviour
{
    public GameObject m_btnClose;
    public UIGrid m_kGrid;
    public GameObject m_kItem;
    public UITuituRepeatBattle m_kRepeatBattle;
    public UITuituRepeatBattleResult m_kRepeatResult;

    private int m_nType;
    private int m_nResultDirtyflag;
    private int m_nLevelDirtyflag;

    void Awake()
    {
        m_kItem.SetActive(false);
        m_kRepeatBattle.gameObject.SetActive(false);
        m_kRepeatResult.gameObject.SetActive(false);
        // Taking the current flags here keeps an old result from popping up when the screen opens.
        m_nResultDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_BattleResultAsset);
        m_nLevelDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Level);
    }

    void Start()
    {
        UIEventListener.Get(m_btnClose).onClick += OnClose;
        Refresh();
    }

    void Update()
    {
        if (m_nResultDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_BattleResultAsset))
        {
            m_nResultDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_BattleResultAsset);
            m_kRepeatResult.gameObject.SetActive(true);
            m_kRepeatResult.SetShow();
        }
        if (m_nLevelDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Level))
        {
            m_nLevelDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Level);
            Refresh();
        }
    }

    public void SetType(int nType)
    {
        m_nType = nType;
        Refresh();
    }

    /// <summary>One button per open level of the type (named Level_<id>), in level order, showing its name and stars.</summary>
    private void Refresh()
    {
        // Children are walked backwards and every one except the template is destroyed, so
        // rebuilds do not pile up buttons.
        for (int i = m_kGrid.transform.childCount - 1; i >= 0; --i)
        {
            GameObject kChild = m_kGrid.transform.GetChild(i).gameObject;
            if (kChild != m_kItem)
            {
                Object.Destroy(kChild);
            }
        }
        // Keys are copied and sorted so that buttons appear in ascending level ID order, whatever
        // the table's own order.
        List<int> kIDs = new List<int>(CSVLevel.Instance().m_kItems.Keys);
        kIDs.Sort();
        foreach (int nID in kIDs)
        {
            CSVLevel.Item kLevel = CSVLevel.Instance().m_kItems[nID];
            // A level is skipped unless its task group equals the type and, for a nonzero section,
            // bit (1 << type) is set in the section's opened value. For type 1 the mask is 2: an
            // opened value of 3 shows the level, a value of 1 hides it.
            if (kLevel.nTaskGroupID != m_nType || (kLevel.nSectionID != 0 && (PlayerData.Instance().GetLevelOpenedValue(kLevel.nSectionID) & (1 << m_nType)) == 0))
            {
                continue;
            }
            GameObject kGo = NGUITools.AddChild(m_kGrid.gameObject, m_kItem);
            kGo.name = "Level_" + nID;
            kGo.SetActive(true);
            // The stars are drawn as that many asterisks after the section name.
            kGo.GetComponentInChildren<UILabel>().text = kLevel.strSectionName + " " + new string('*', PlayerData.Instance().GetLevelStar(kLevel.nSectionID, m_nType));
            UIEventListener.Get(kGo).onClick += OnLevel;
        }
        m_kGrid.Reposition();
    }

    private void OnLevel(GameObject kGo)
    {
        m_kRepeatBattle.gameObject.SetActive(true);
        // The ID is cut back out of the name, so "Level_12" opens level 12.
        m_kRepeatBattle.ShowLevelInfo(int.Parse(kGo.name.Substring("Level_".Length)), m_nType);
    }

    private void OnClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_TUITU);
    }
}
