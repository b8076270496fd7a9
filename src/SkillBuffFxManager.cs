/*
 * Keeps, per warrior global ID, the list of active skill buffs and the battle frame on which each
 * one ends. The battle-frame message advances m_nFrame and drops expired buffs. A new buff takes
 * its end frame from the current frame plus the skill's life in rounds.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>The skill buffs on each warrior (strengthen, weaken, ...), by global ID, until their rounds run out or the warrior dies.</summary>
public class SkillBuffFxManager : UnityEngine.MonoBehaviour
{
    private class Buff
    {
        public SKILLTEXT eText;
        public int nValue, nSkillID, nEndFrame;
    }

    private Dictionary<int, List<Buff>> m_kBuffs = new Dictionary<int, List<Buff>>();
    private int m_nFrame;

    void Awake()
    {
        // Paired with the removal in OnDestroy, so a destroyed manager gets no more frame
        // messages.
        MessageHelper.AddListener<int>(MessageName.MN_BattleFrameChanged, OnFrameChanged);
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<int>(MessageName.MN_BattleFrameChanged, OnFrameChanged);
    }

    public void AddWarriorSkillBuff(int nGID, int nValue, SKILLTEXT eText, int nSkillID, int nSkillIndex)
    {
        SYSBattleSystem.SkillItem kSkill = Singleton<SYSBattleSystem>.Instance().GetSkill(nSkillID, nSkillIndex);
        List<Buff> kList;
        if (!m_kBuffs.TryGetValue(nGID, out kList))
        {
            m_kBuffs[nGID] = kList = new List<Buff>();
        }
        // One buff per skill and text on a warrior: adding it again replaces it and restarts its
        // life.
        kList.RemoveAll(b => b.nSkillID == nSkillID && b.eText == eText);
        // An unknown skill gives a life of 0, so the buff ends on the current frame.
        int nRounds = kSkill == null ? 0 : kSkill.nLifeRound;
        // E.g. at frame 3 with a life of 2, the buff ends on frame 5 and is dropped when frame 6
        // arrives.
        kList.Add(new Buff { eText = eText, nValue = nValue, nSkillID = nSkillID, nEndFrame = m_nFrame + nRounds });
    }

    public void RemoveWarriorSkillBuff(int nGID)
    {
        // Drops every buff of the warrior at once.
        m_kBuffs.Remove(nGID);
    }

    private void OnFrameChanged(int nFrame)
    {
        m_nFrame = nFrame;
        foreach (List<Buff> kList in m_kBuffs.Values)
        {
            // Lists that become empty stay in the table; the debug text skips them.
            kList.RemoveAll(b => b.nEndFrame < nFrame);
        }
    }

    /// <summary>One line per warrior with buffs: "GID: TEXT value (skill) ...".</summary>
    public string GetWarrirorsBuffStateDebug()
    {
        StringBuilder kSb = new StringBuilder();
        foreach (KeyValuePair<int, List<Buff>> kPair in m_kBuffs)
        {
            if (kPair.Value.Count == 0)
            {
                continue;
            }
            kSb.Append(kPair.Key).Append(':');
            foreach (Buff b in kPair.Value)
            {
                kSb.Append(' ').Append(b.eText).Append(' ').Append(b.nValue).Append(" (").Append(b.nSkillID).Append(')');
            }
            kSb.Append('\n');
        }
        return kSb.ToString();
    }
}
