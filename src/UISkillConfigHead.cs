/*
 * Represents one troop-slot head. It holds the troop index picked for it, and once a frame sees
 * that index change it shows either the troop chief's portrait and the morale the chief's skill
 * needs, or the empty sprite and zero when cleared. Init must supply the label, sprite and
 * portrait before Start or Update run.
 */
using UnityEngine;

public class UISkillConfigHead : MonoBehaviour {

    /// <summary>
    /// Troop index, with -1 meaning empty; m_OldIndex is the last value drawn.
    /// </summary>
    private int m_Index = -1;
    private int m_OldIndex = -1;
    private float m_CostMorale = 0;

    private UIPortraitByGuid m_kPortraitGuid;
    private UILabel m_kLabel;
    private UISprite m_kSprite;
	// Use this for initialization
	void Start () {
        m_kLabel.text = ConstString.CostMorale + "0";
	}
	
	// Update is called once per frame
	void Update () {
        if (m_Index == m_OldIndex)
        {
            return;
        }
        // The index is marked as drawn before the lookups, so a card that is not found is not
        // retried on later frames.
        m_OldIndex = m_Index;
        //set icon
        if (m_Index != -1)
        {
            int guid = SYSBuduiSystem.GetChiefGUID(m_Index);
            m_kPortraitGuid.SetGuid(guid);
            if (m_kSprite.gameObject.activeSelf)
            {
                m_kSprite.gameObject.SetActive(false);
            }
            if (!m_kPortraitGuid.gameObject.activeSelf)
            {
                m_kPortraitGuid.gameObject.SetActive(true);
            }
            Card card = Singleton<SYSCardSystem>.Instance().FindOneCard(guid);
            // With no card found, the portrait is set but the label and cost keep their old
            // values.
            if (card == null)
            {
                return;
            }
            SYSBattleSystem.CSVSkillItem skillItem = Singleton<SYSBattleSystem>.Instance().GetCSVSkill(card.SkillId());
            if (skillItem != null)
            {
                m_kLabel.text = ConstString.CostMorale + skillItem.fNeedMorale.ToString();
                // The cost that GetMorale reports changes only here, on the first Update after
                // SetIndex.
                m_CostMorale = skillItem.fNeedMorale;
            }
        }
        else
        {
            m_kPortraitGuid.SetGuid(SYSCardSystem.INVALID_GUID);
            m_CostMorale = 0;
            if (!m_kSprite.gameObject.activeSelf)
            {
                m_kSprite.gameObject.SetActive(true);
            }
            if (m_kPortraitGuid.gameObject.activeSelf)
            {
                m_kPortraitGuid.gameObject.SetActive(false);
            }
            m_kLabel.text = ConstString.CostMorale + "0";
        }
    }

    public void Init(UILabel label, UISprite sprite, UIPortraitByGuid portrait)
    {
        m_kLabel = label;
        m_kSprite = sprite;
        m_kPortraitGuid = portrait;
    }

    public void SetIndex(int index)
    {
        m_Index = index;
    }

    public int GetTroopIndex()
    {
        return m_Index;
    }

    public float GetMorale()
    {
        return m_CostMorale;
    }
}
