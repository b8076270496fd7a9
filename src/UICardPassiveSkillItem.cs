/*
 * Shows one passive skill's name and tints its background by the skill's big type, all looked up
 * from the skill id.
 */
using UnityEngine;

public class UICardPassiveSkillItem : MonoBehaviour {
	public UILabel m_kLabSkillName;

	public UITexture m_kTexBg;

	private int m_kSkillId;

	/// <summary>
	/// Stores the id and activates the object before the CSV lookup, so an unknown id leaves it
	/// visible with its previous name and colour plus a notice.
	/// </summary>
	public void SetSkillID(int nId)
	{
		this.m_kSkillId = nId;
		base.gameObject.SetActive(true);
		CSVPassiveSkill.Item item = CSVPassiveSkill.Instance().GetItem(nId);
		if (item == null)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice("Skill error");
			return;
		}
		this.m_kLabSkillName.text = Singleton<SYSCardSystem>.Instance().GetPassiveSkillName(nId);
		int nType = item.nType;
		int nLevel = item.nLevel;
		int passiveSkillBigType = Singleton<SYSCardSystem>.Instance().GetPassiveSkillBigType(nType);
		// Big type 1 gets a blue tint and any other value a red one, both at the same alpha.
		if (passiveSkillBigType == 1)
		{
			this.m_kTexBg.color = new UnityEngine.Color(0.28627452f, 0.4509804f, 0.6392157f, 0.47111112f);
		}
		else
		{
			this.m_kTexBg.color = new UnityEngine.Color(0.6901961f, 0.24313726f, 0.3647059f, 0.47111112f);
		}
	}

	public int GetPassiveSkillId()
	{
		return this.m_kSkillId;
	}
}
