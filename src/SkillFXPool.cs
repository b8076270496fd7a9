/*
 * Loads a skill's effect at its target's position and stores it with the time it must go. Update
 * destroys the effects past their time, and OnDestroy destroys the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The skill effects shown on their targets; each effect object is removed after its time.</summary>
public class SkillFXPool : MonoBehaviour
{
    /// <summary>
    /// Seconds each effect lives, whatever the skill.
    /// </summary>
    private const float FX_TIME = 2f;
    private List<KeyValuePair<GameObject, float>> m_kFx = new List<KeyValuePair<GameObject, float>>();

    /// <summary>Shows the effect of part nSkillIndex of the skill on the target warrior.</summary>
    public void AddSkillTarget(int nSkillID, int nSkillIndex, int nTargetGID, int nCasterGID)
    {
        SYSBattleSystem.SkillItem kSkill = Singleton<SYSBattleSystem>.Instance().GetSkill(nSkillID, nSkillIndex);
        Warrior kTarget = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(nTargetGID);
        // Nothing is shown for an unknown skill, a missing target, or a skill with no effect path.
        if (kSkill == null || kTarget == null || string.IsNullOrEmpty(kSkill.strFX))
        {
            return;
        }
        GameObject kFx = ResourceMgr.SyncLoadResource(kSkill.strFX, true);
        if (kFx != null)
        {
            // The effect is placed once at the target's position and does not follow the warrior.
            kFx.transform.position = kTarget.GetPos();
            m_kFx.Add(new KeyValuePair<GameObject, float>(kFx, Time.time + FX_TIME));
        }
    }

    void Update()
    {
        // Walking backward lets RemoveAt run without skipping the next entry.
        for (int i = m_kFx.Count - 1; i >= 0; --i)
        {
            if (Time.time >= m_kFx[i].Value)
            {
                Object.Destroy(m_kFx[i].Key);
                m_kFx.RemoveAt(i);
            }
        }
    }

    void OnDestroy()
    {
        foreach (KeyValuePair<GameObject, float> kFx in m_kFx)
        {
            Object.Destroy(kFx.Key);
        }
        m_kFx.Clear();
    }
}
