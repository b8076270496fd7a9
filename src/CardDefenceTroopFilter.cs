using System.Collections.Generic;

/// <summary>
/// Keeps the troop chiefs whose skill costs no more morale than what is left (the skill order's budget).
/// </summary>
public class CardDefenceTroopFilter : ICardFilter
{
    private float m_fMorale;

    public void SetMorale(float fMorale)
    {
        m_fMorale = fMorale;
    }

    public void RunFilter(ref List<int> kCardList)
    {
        kCardList.RemoveAll(n =>
        {
            Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(n);
            SYSBattleSystem.CSVSkillItem kSkill = kCard == null ? null : Singleton<SYSBattleSystem>.Instance().GetCSVSkill(kCard.SkillId());
            return SYSBuduiSystem.GetOneTroop(n) == null || kSkill == null || kSkill.fNeedMorale > m_fMorale;
        });
    }
}
