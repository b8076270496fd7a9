/*
 * Fills a tip panel with text entries for an active skill, a passive skill or an exclusive weapon
 * formula. Each entry is cloned from the m_kItem template into m_kGrid and added to m_kItemList.
 * UpdatePos then activates the panel, hides the template and stacks the entries. A Set method that
 * hits a missing table row returns before UpdatePos, so the entries added so far are not stacked.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITipSkill:MonoBehaviour
{
    public GameObject   m_kGrid;
    public UITextTipItem     m_kItem;
    public UILabel m_kLab;
    public UILabel m_kLabTitle;
    public GameObject   m_kBtnClose;
    /// <summary>
    /// Entries are kept in creation order, and UpdatePos places each one relative to the one before
    /// it.
    /// </summary>
    List<UITextTipItem> m_kItemList = new List<UITextTipItem>();

    public UITip m_kTip;
    
    void Start()
    {        
        UIEventListener.Get(m_kBtnClose).onClick += OnClose;
    }
    void OnClose(GameObject kGo)
    {
        m_kTip.CloseTip(null); 
    }

    public void SetSkill(Card kCard)
    {
        m_kLabTitle.text = ConstString.BuduiUI_WarriorSkill;
 
        // Quality 5 shows only the card's own skill; any other quality shows one entry for each
        // advanced level from 0 to 3.
        if (kCard.Quality() == 5)
        {
            SYSBattleSystem.CSVSkillItem item = Singleton<SYSBattleSystem>.Instance().GetCSVSkill(kCard.SkillId());
            if (null == item)
            {
                return;
            }
            GameObject obj = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
            string title = string.Format(ConstString.UI_Tip_FormatDesc, item.strName);
            string subscript = ConstString.CostMorale + " [ffe07a]" + item.fNeedMorale + "[-]";
            string desc = Singleton<SYSCardSystem>.Instance().GetCardSkillDesc(kCard, false);
            UITextTipItem itemTip = obj.GetComponent<UITextTipItem>();
            itemTip.SetData(title, desc, subscript);
            m_kItemList.Add(itemTip);
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                // Each level is set on a clone so that kCard keeps its own advanced level.
                Card card = kCard.Clone();
                card.SetAdvancedLevel(i);
                int skillID = card.SkillId();
                SYSBattleSystem.CSVSkillItem item = Singleton<SYSBattleSystem>.Instance().GetCSVSkill(skillID);
                if (null == item)
                {
                    return;
                }
                GameObject obj = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
                string title = string.Format(ConstString.UI_Tip_FormatDesc, item.strName);
                string subscript = ConstString.CostMorale + " [ffe07a]" + item.fNeedMorale + "[-]";
                string desc = Singleton<SYSCardSystem>.Instance().GetCardSkillDesc(card, false);
                UITextTipItem itemTip = obj.GetComponent<UITextTipItem>();
                itemTip.SetData(title, desc, subscript);
                m_kItemList.Add(itemTip);
            }
        }

        UpdatePos();
    }

    public void SetPassiveSkill(int nId)
    {
        m_kLabTitle.text = ConstString.PassiveSkill;
        // The template is activated so that clones made from it start active; UpdatePos hides it
        // again.
        m_kItem.gameObject.SetActive(true);
        CSVPassiveSkill.Item item = CSVPassiveSkill.Instance().GetItem(nId);
        if (null == item)
        {
            return;
        }
        int nType = item.nType;
        int nLev = item.nLevel;
        foreach (var pItem in CSVPassiveSkill.Instance().m_kItems)
        {
            CSVPassiveSkill.Item csvItem = pItem.Value;
            // Only rows of the same type with an id below 900001 qualify, and of those only the
            // current level and the next one are shown. For a level 3 skill, the level 3 row is
            // titled current and the level 4 row is titled next.
            if (csvItem.nType == nType && csvItem.id < 900001)
            {
                if (csvItem.nLevel == nLev || csvItem.nLevel == nLev + 1)
                {
                    string title = ConstString.UI_Weapon_SkillDescCur;
                    if (csvItem.nLevel == nLev + 1)
                    {
                        title = ConstString.UI_Weapon_SkillDescNext;
                    }
                    GameObject obj = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
                    string title1 = string.Format(ConstString.UI_Tip_FormatDesc, csvItem.strName);
                    string subscript = title + " [ffe07a]Lv " + csvItem.nLevel + "[-]";
                    string desc = csvItem.strDesc;
                    UITextTipItem itemTip = obj.GetComponent<UITextTipItem>();
                    itemTip.SetData(title1, desc, subscript);
                    m_kItemList.Add(itemTip);
                }
            }
        }

        UpdatePos();
    }

    public void SetEvclusive(CSVMagicWeaponFormula.Item kItem)
    {
        m_kLabTitle.text = ConstString.UI_Weapon_Exclusive;

        // A null formula leaves only the title set and adds no entries.
        if (kItem == null)
        {
            return;
        }
        int nType = kItem.nType;
        int nSubType = kItem.nSubType;
        foreach (var pItem in CSVMagicWeaponFormula.Instance().m_kItems)
        {
            CSVMagicWeaponFormula.Item formulaItem = pItem.Value;
            // Each formula row with the same type and subtype becomes one entry, with an empty
            // subscript.
            if (formulaItem.nType == nType && formulaItem.nSubType == nSubType)
            {
                int[] arrTargets = formulaItem.arrTargets; 
                float[] arrBaseEnhance = formulaItem.arrBaseEnhance;
                int[] arrPassiveId = formulaItem.arrPassiveIDs; 
                int[] arrPassiveLv = formulaItem.arrPassiveLevs; 
                string strName = formulaItem.strName;

                string strDesc = string.Empty;
                // Six target slots are read. An empty slot (0) is skipped, and a slot whose hero
                // row is missing ends the loop, dropping the slots after it.
                for (int i = 0; i < 6; ++i)
                {
                    if (arrTargets[i] == 0)
                    {
                        continue;
                    }

                    CSVCard.Item iHero = CSVCard.Instance().GetItem(arrTargets[i]);
                    CSVPassiveSkill.Item iPassive = Singleton<SYSMagicWeapon>.Instance().GetSkill(arrPassiveId[i], 1);
                    if (iHero == null)
                    {
                        break;
                    }
                    strDesc += iHero.strName + ": " +ConstString.MilitaryProperty +"[ffe07a] + " + arrBaseEnhance[i] + "[-]";
                    // The passive part is added only when the level 1 passive row exists. For
                    // example, a base enhance of 10 and a passive level of 2 give "Hero:
                    // <property> + 10, Passive + 2", with the numbers colour-tagged.
                    strDesc += iPassive != null ? ", " + iPassive.strName + "[ffe07a] + " + arrPassiveLv[i] + "[-]" : string.Empty;
                    strDesc += "\n";
                }

                GameObject obj = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
                string title = string.Format(ConstString.UI_Tip_FormatDesc, strName);
                string desc = strDesc;
                UITextTipItem itemTip = obj.GetComponent<UITextTipItem>();
                itemTip.SetData(title,desc, string.Empty);
                m_kItemList.Add(itemTip);
            }
        }

        UpdatePos();
    }

    void UpdatePos()
    {
        gameObject.SetActive(true);
        m_kItem.gameObject.SetActive(false);

        // The first entry keeps the position AddChild gave it. Each later entry goes to the
        // previous entry's position minus that entry's GetOffset, so if entry 0 is at (0,0,0) with
        // offset (0,120,0), entry 1 lands at (0,-120,0).
        for (int i = 1; i < m_kItemList.Count; i++)
        {
            m_kItemList[i].transform.localPosition = m_kItemList[i - 1].transform.localPosition - m_kItemList[i - 1].GetOffset();
        }
    }
}
