/*
 * Fills a weapon tip from one MagicWeapon: icon, type icon, quality stars, three attribute lines
 * with enhance bonuses, up to three passive skill rows and an exclusive-formula section.
 * SetTipWeapon stores the weapon, runs InitUI and then activates the panel. InitUI reads table
 * rows and system singletons step by step and returns at the first missing row or failed
 * calculation, so later parts keep whatever an earlier call wrote. updateExclusive runs last and
 * also resizes the background to match whether a formula exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITipWeapon : MonoBehaviour
{
    private const int Max_Quality_Count = 5;

    private UIMagicWeapon m_kIconWeapon;
    public UITexture m_kTypeIcon;
    public UILabel m_kName;
    public UILabel m_kWuli;
    public UILabel m_kZhili;
    public UILabel m_kBingli;
    public UILabel m_kLabelkExclusive;
    public GameObject m_kExclusiveObj;
    public GameObject m_kBg;
    public GameObject m_kBgShadow;
    public UITexture m_kTexIconWuli;
    public UITexture m_kTexIconZhili;
    public UITexture m_kTexIconBingli;
    public UILabel m_kLabAttrWuli;
    public UILabel m_kLabAttrZhili;
    public UILabel m_kLabAttrBingli;

    private int m_nSkillCount;

    /// <summary>
    /// Y positions for the exclusive section with one, two or three skills.
    /// </summary>
    private float[] m_kPosListY = new float[] { -95f, -120f, -150f };
    private MagicWeapon m_kWeapon;
    /// <summary>
    /// Set once the background scales have been captured, so each call resizes from the original
    /// scales instead of compounding.
    /// </summary>
    private bool m_bBgScaleSaved;
    private Vector3 m_kBgScale;
    private Vector3 m_kBgShadowScale;


    public List<GameObject> m_kStarList = new List<GameObject>();
    public List<UILabel> m_kSkillName = new List<UILabel>();
    public List<UILabel> m_kSkillLevel = new List<UILabel>();

    public void SetTipWeapon(MagicWeapon kWeapon)
    {
        m_kWeapon = kWeapon;
        InitUI();

        gameObject.SetActive(true);
    }

    void InitUI()
    {
        // Destroy(this) removes only this component, not its GameObject.
        if (m_kWeapon == null)
        {
            Destroy(this);
            return;
        }

        // The icon is created once, parented under this panel at a fixed local position and reused
        // on later calls.
        if (m_kIconWeapon == null)
        {
            m_kIconWeapon = SYSMagicWeapon.GetUIWeaponIcon();

            m_kIconWeapon.transform.parent = gameObject.transform;

            m_kIconWeapon.transform.localScale = new Vector3(1, 1, 1);
            m_kIconWeapon.transform.localPosition = new Vector3(-110, 208, -2);
        }

        m_kIconWeapon.SetWeapon(m_kWeapon, false);
        m_kIconWeapon.gameObject.SetActive(true);

        refreshType(m_kWeapon.GetWeaponType());

        int i;
        // Star i is shown while i is below the quality, so quality 3 shows stars 0 to 2 and hides
        // 3 and 4; the list needs at least five entries.
        for (i = 0; i <= Max_Quality_Count - 1; i++)
        {
            if (i < m_kWeapon.GetQuality())
            {
                m_kStarList[i].gameObject.SetActive(true);
            }
            else
            {
                m_kStarList[i].gameObject.SetActive(false);
            }
        }

        // For CAH_America the three icon textures are shown in place of the three attribute
        // labels; every other language shows the labels.
        m_kLabAttrBingli.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America);
        m_kLabAttrWuli.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America);
        m_kLabAttrZhili.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America);
        m_kTexIconBingli.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America);
        m_kTexIconZhili.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America);
        m_kTexIconWuli.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America);

        // The weapon's position gives the chief's GUID and then its card; if there is no card, csv
        // id 0 is passed to the exclusive lookup below.
        int nPosition = Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponPosition(m_kWeapon.Guid);

        int nGuid = SYSBuduiSystem.GetChiefGUID(nPosition);

        Card card = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);

        int nEnhance = m_kWeapon.GetEnhanceLev();
        // The enhance bonus for each attribute is selected by index 1, 2 and 3.
        int nWuli = Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(m_kWeapon.GetWeaponType(), 1, nEnhance);
        int nZhili = Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(m_kWeapon.GetWeaponType(), 2, nEnhance);
        int nBingli = Singleton<SYSMagicWeapon>.Instance().GetEnhanceSingleAttr(m_kWeapon.GetWeaponType(), 3, nEnhance);


        int nMaxWuli = 0;
        int nMaxZhili = 0;
        int nMaxbingli = 0;

        CSVMagicWeapon.Item item = CSVMagicWeapon.Instance().GetItem(m_kWeapon.CsvID);
        if (item == null)
        {
            return;
        }

        //计算属性得到最大属性 nMaxWuli nMaxZhili nMaxbingli;
        Singleton<SYSMagicWeapon>.Instance().GetBaseAttrMax(item.nAttrLootID, out nMaxWuli, out nMaxZhili, out nMaxbingli);


        string color = "[FF8C00]";

        float addAttr = 0;
        int nExclusiveWuli = 0;
        int nExclusiveZhili = 0;

        //加上专属武器配置
        Singleton<SYSMagicWeapon>.Instance().GetAddAttrsWithOutEnhance(card != null ? card.GetCsvId() : 0, m_kWeapon.FormulaID, out addAttr, out nExclusiveWuli, out nExclusiveZhili);

        // The same addAttr, truncated to int, is added to each base value, so a base of 40 with an
        // addAttr of 5.7 shows 45.
        int[] nAttr = new int[3];
        for (i = 0; i < 3; i++)
        {
            nAttr[i] = m_kWeapon.GetBaseAttr(i) + (int)addAttr;
        }

        m_kName.text = m_kWeapon.GetName();
        int nWuliTmp = m_kWeapon.GetBaseAttr(0);
        // The colour tag is applied when the base value without addAttr is at or above the table
        // maximum, for example a base of 50 against a maximum of 50.
        m_kWuli.text = "+ " + (nWuliTmp < nMaxWuli ? nAttr[0].ToString() : UT_UIHelper.AddColor(nAttr[0].ToString(), color));
        int nZhiliTmp = m_kWeapon.GetBaseAttr(1);
        m_kZhili.text = "+ " + (nZhiliTmp < nMaxZhili ? nAttr[1].ToString() : UT_UIHelper.AddColor(nAttr[1].ToString(), color));
        int nBingliTmp = m_kWeapon.GetBaseAttr(2);
        m_kBingli.text = "+ " + (nBingliTmp < nMaxbingli ? nAttr[2].ToString() : UT_UIHelper.AddColor(nAttr[2].ToString(), color));

        // With an enhance level above 0, the name gets the upgrade suffix and each attribute line
        // gets its bonus in green brackets.
        if (nEnhance > 0)
        {
            m_kName.text += string.Format(ConstString.UI_Weapon_Title_Upgrade, nEnhance);
            m_kWuli.text += "[00ff00] ( +" + nWuli + " )[-]";
            m_kZhili.text += "[00ff00] ( +" + nZhili + " )[-]";
            m_kBingli.text += "[00ff00] ( +" + nBingli + " )[-]";
        }

        m_nSkillCount = m_kWeapon.GetPassiveSkillCount();

        int[] arrLevels;
        // A failed level calculation leaves the skill rows and the exclusive section as they were.
        if (!(Singleton<SYSMagicWeapon>.Instance().CalcWeaponAttrLev(m_kWeapon, out arrLevels)))
        {
            return;
        }

        CSVMagicWeapon.Item mw = CSVMagicWeapon.Instance().GetItem(m_kWeapon.CsvID);
        if (mw == null)
        {
            return;
        }

        // Labels past the skill count are hidden, so leftovers from an earlier weapon with
        // more skills do not stay visible.
        for (i = 0; i <= 3 - 1; i++)
        {
            if (i <= m_nSkillCount - 1)
            {
                int nId = m_kWeapon.GetUltraAttr(i);
                // Skill i gets its id from GetUltraAttr and its level from arrLevels; a missing
                // row stops InitUI before the remaining rows and the exclusive section.
                CSVPassiveSkill.Item csvItem = Singleton<SYSMagicWeapon>.Instance().GetSkill(nId, arrLevels[i]);
                if (csvItem == null)
                {
                    return;
                }
                m_kSkillName[i].text = csvItem.strName;
                m_kSkillLevel[i].text = "Lv " + arrLevels[i];

                // Passive skills are capped by nPassiveMaxLev and other skills by nAttrMaxLev;
                // reaching the cap adds Max to the level text.
                int nMaxLevel = csvItem.nPassive != 0 ? mw.nPassiveMaxLev : mw.nAttrMaxLev;
                if (arrLevels[i] >= nMaxLevel)
                {
                    m_kSkillLevel[i].text += " [00ff00]Max[-]";
                }

                m_kSkillName[i].gameObject.SetActive(true);
                m_kSkillLevel[i].gameObject.SetActive(true);
            }
            else
            {
                m_kSkillName[i].gameObject.SetActive(false);
                m_kSkillLevel[i].gameObject.SetActive(false);
            }
        }

        // Indexed by skill count minus one, kept within the bounds of the array.
        m_kExclusiveObj.transform.localPosition = new Vector3(0, m_kPosListY[Mathf.Clamp(m_nSkillCount - 1, 0, m_kPosListY.Length - 1)], 0);
        updateExclusive();
    }

    /// <summary>
    /// Loads the texture path that GetTypeIcon returns for this type into the type icon.
    /// </summary>
    private void refreshType(int type)
    {
        string sIcon = Singleton<SYSMagicWeapon>.Instance().GetTypeIcon(type);
        RenderUtility.LoadUITexture(m_kTypeIcon, sIcon, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
    }

    private void updateExclusive()
    {
        CSVMagicWeaponFormula.Item item = null;
        string strDesc = string.Empty;

        // The first call captures the scales the background had before any resizing.
        if (!m_bBgScaleSaved)
        {
            m_kBgScale = m_kBg.transform.localScale;
            m_kBgShadowScale = m_kBgShadow.transform.localScale;
            m_bBgScaleSaved = true;
        }

        // A FormulaID of 0 means no formula, which hides the section and shrinks the background.
        if (m_kWeapon != null && m_kWeapon.FormulaID != 0)
        {
            item = CSVMagicWeaponFormula.Instance().GetItem(m_kWeapon.FormulaID);
        }

        if (item == null)
        {
            m_kExclusiveObj.gameObject.SetActive(false);

            // Without a formula the background is 160 shorter on y than its original scale.
            m_kBg.transform.localScale = m_kBgScale - new Vector3(0f, 160f, 0f);
            m_kBgShadow.transform.localScale = m_kBgShadowScale - new Vector3(0f, 160f, 0f);
        }
        else
        {
            m_kExclusiveObj.gameObject.SetActive(true);
            m_kBg.transform.localScale = m_kBgScale;
            m_kBgShadow.transform.localScale = m_kBgShadowScale;

            int[] arrTargets = item.arrTargets;
            float[] arrBaseEnhance = item.arrBaseEnhance;
            int[] arrPassiveId = item.arrPassiveIDs;
            int[] arrPassiveLv = item.arrPassiveLevs;

            // Builds the same six-slot text as the skill tip's exclusive entry, but only the hero
            // name is colour-tagged here; the text replaces the label's previous contents.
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
                strDesc += "[ffe07a]" + iHero.strName + ":[-] " + ConstString.MilitaryProperty + " + " + arrBaseEnhance[i];
                strDesc += iPassive != null ? ", " + iPassive.strName + " + " + arrPassiveLv[i] : string.Empty;
                strDesc += "\n";
            }

            m_kLabelkExclusive.text = strDesc;
        }
    }

}
