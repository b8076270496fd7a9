/*
 * Shows one ultra skill slot of a weapon: skill name and level, experience toward the next level,
 * and the current and next skill descriptions sent to the select-detail panel. When a fuse panel
 * is linked, it compares the slot with the currently equipped weapon. If the experience or the
 * attribute level differs, Update pulses the progress bar and level label by stepping their alpha
 * each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWeaponUltarArrItem : MonoBehaviour {

	public UIWeaponFuse m_kWeaponFuse;				//玩家当前装备的魔武
	public UIWeaponSelectDetail m_kWeaponSelect;	//玩家背包选择的魔武
	public UILabel m_kSkillDec;			//技能名称和技能等级
	public UILabel m_kLevel;			//魔武属性等级
	public UILabel m_kCurExp;			//魔武当前累计经验
	public UILabel m_kMaxExp;			//魔武升级最大经验值
	public UISprite m_kSprExp;			//魔武当前经验的百分比进度条
	private MagicWeapon m_kWeapon;		//魔武

	private bool m_bExpFlag=false;
	private bool m_bLevelFlag=false;
	/// <summary>
	/// Shared fade direction for both pulses; only the sprite overload of ChangeAlpha flips it.
	/// </summary>
	private bool m_bDownFlag=true;
	
	void Awake()
	{
	}
	
	void Update()
	{
		if (m_bExpFlag)
			ChangeAlpha(m_kSprExp);
		if (m_bLevelFlag)
			ChangeAlpha(m_kLevel);
	}

	/// <summary>
	/// Steps the label alpha by 0.02 in the shared direction without flipping it, so the label
	/// follows the bar's pulse.
	/// </summary>
	private void ChangeAlpha(UILabel kLabel)
	{
		if (m_bDownFlag)
		{
			kLabel.alpha-=0.02f;
		}
		else
		{
			kLabel.alpha+=0.02f;
		}
	}

	/// <summary>
	/// Bounces the bar's alpha between 0.3 and 1.0 at 0.02 per frame, about 35 frames each way.
	/// </summary>
	private void ChangeAlpha(UISprite kSprite)
	{
		if (m_bDownFlag)
		{
			kSprite.alpha-=0.02f;
			if (kSprite.alpha<=0.3f)
				m_bDownFlag=false;
		}
		else
		{
			kSprite.alpha+=0.02f;
			if (kSprite.alpha>=1.0f)
				m_bDownFlag=true;
		}
	}

	/// <summary>
	/// Passive skills read the passive experience column of the level row, and other skills read
	/// the attribute column; a missing row or skill counts as 0.
	/// </summary>
	private int getSkillExp(CSVMagicWeaponLevel.Item level, CSVPassiveSkill.Item skill)
	{
		if (level == null || skill == null)
			return 0;
	
		return skill.nPassive != 0 ? level.nPassiveSkillExp : level.nAttrExp;	
	}

	//kWeapon 为当前或选择的魔武
	//nIndex 为技能栏的索引
	public void SetData(MagicWeapon kWeapon, int nIndex, int nType=-1)
	{
		if (kWeapon == null)
		{
			gameObject.SetActive(false);
			return;
		}
		else
		{
			gameObject.SetActive(true);
		}

		m_kWeapon=kWeapon;
		
		int[] nAttrLev;
		// The attribute levels are needed to pick the skill row; if they can't be calculated, the
		// slot stays as it was.
		if (!Singleton<SYSMagicWeapon>.Instance().CalcWeaponAttrLev(kWeapon, out nAttrLev))
		{
			return;
		}
		
		CSVPassiveSkill.Item kSkill = Singleton<SYSMagicWeapon>.Instance().GetSkill(kWeapon.GetUltraAttr(nIndex), nAttrLev[nIndex]);		
		if (kSkill == null)
		{
			return;
		}
		
		CSVMagicWeapon.Item item = CSVMagicWeapon.Instance().GetItem(kWeapon.CsvID);
		if(item == null)
		{
			return;
		}
				
		string strName = kSkill.strName;
		int nLev = nAttrLev[nIndex];
		// The level cap also depends on whether the skill is passive.
		int nMaxLev = kSkill.nPassive != 0 ? item.nPassiveMaxLev : item.nAttrMaxLev;

		int nExp = 0;
		int nExpMax = 0;
		
		CSVMagicWeaponLevel.Item kCurLevel = CSVMagicWeaponLevel.Instance().GetItem(nLev);
		if(kCurLevel != null)
		{
			// Experience is shown relative to the current level's threshold. For example, a total
			// of 250 with a current threshold of 200 and a next threshold of 350 shows 50 / 150,
			// and the bar fills to about 0.33.
			nExp = kWeapon.GetUltraExp(nIndex) - getSkillExp(kCurLevel, kSkill);
		}
		
		CSVMagicWeaponLevel.Item kNextLevel = CSVMagicWeaponLevel.Instance().GetItem(nLev + 1);
		if(kNextLevel != null)
		{
			nExpMax = getSkillExp(kNextLevel, kSkill) - getSkillExp(kCurLevel, kSkill);
		}
		else
		{
			// With no next-level row, the bar is full.
			nExpMax = nExp;
		}
		
		m_kSkillDec.text = "[ffd700]" + strName + "[-]  Lv. ";

		// For this language the labels are left-aligned, and the level label is placed right after
		// the skill text's scaled width.
		if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			m_kSkillDec.pivot = UIWidget.Pivot.Left;
			m_kLevel.pivot = UIWidget.Pivot.Left;
			m_kSkillDec.transform.localPosition=new Vector3(88,-5,-2);
			m_kSkillDec.text = "[c8864f]"+strName +"[-] Lv. ";
			Vector3 pos=m_kSkillDec.transform.localPosition;
			float xx = pos.x + m_kSkillDec.relativeSize.x * m_kSkillDec.transform.localScale.x;
			m_kLevel.transform.localPosition=new Vector3(xx,m_kLevel.transform.localPosition.y,m_kLevel.transform.localPosition.z);
			Debug.Log("label x  is "+m_kSkillDec.relativeSize.x * m_kSkillDec.transform.localScale.x);
		}
		
		if (nLev >= nMaxLev)
		{
			// At max level, 1/1 fills the bar and "Max" replaces the experience numbers.
			nExp = 1;
			nExpMax = 1;
			m_kLevel.text = nLev.ToString()+"( Max )";
			m_kCurExp.gameObject.SetActive(false);
			m_kMaxExp.text = "Max";
			
			string strDescCur = SetDesc(ConstString.UI_Weapon_SkillDescCur, kSkill.strName, kSkill.nLevel, kSkill.strDesc);
			
			if(m_kWeaponSelect != null)
			{
				m_kWeaponSelect.SetSkillDesc(strDescCur);
			}
		}
		else
		{
			m_kLevel.text = nLev.ToString();
			m_kCurExp.text = nExp.ToString();
			m_kCurExp.gameObject.SetActive(true);
			m_kMaxExp.text = "/ " + nExpMax.ToString();

			string strCur = "[ffd700]"+ConstString.UI_Weapon_SkillDescCur+"[-]";			
			string strDescCur = SetDesc(strCur, kSkill.strName, kSkill.nLevel, kSkill.strDesc);

			if(m_kWeaponSelect != null)
			{
				m_kWeaponSelect.SetSkillDesc(strDescCur);
			}

			// Scans every passive skill row for one of the same type at the next level and sends
			// its description as well.
			foreach(KeyValuePair<int,CSVPassiveSkill.Item> kPassive in CSVPassiveSkill.Instance().m_kItems)
			{
				CSVPassiveSkill.Item kSkillPassive = kPassive.Value;
				if(kSkillPassive.nType == kSkill.nType && kSkillPassive.nLevel == kSkill.nLevel + 1)
				{
					string strNext = "[ffd700]"+ConstString.UI_Weapon_SkillDescNext+"[-]";
					string strDescNext = SetDesc(strNext, kSkillPassive.strName, kSkillPassive.nLevel, kSkillPassive.strDesc);

					if(m_kWeaponSelect != null)
					{
						m_kWeaponSelect.SetSkillDesc(strDescNext);
					}
				}	
			}
		}
		
		float fExp = (float)nExp / (float)nExpMax;
		m_kSprExp.fillAmount = fExp;

		if(m_kWeaponFuse == null)
			return;
		MagicWeapon kCurWeapon = m_kWeaponFuse.GetWeapon();
		if(kCurWeapon == null)
			return;
		
		// The exp pulse and bar sprite mark a difference from the equipped weapon. nType -1 or 0
		// uses Fg11, 1 uses Fg12, and other values keep the current sprite.
		if (kCurWeapon.GetUltraExp(nIndex)!=kWeapon.GetUltraExp(nIndex))
		{
			m_bExpFlag=true;
			switch(nType)
			{
				case -1:
					m_kSprExp.spriteName = "ProgressBarFg11";
					break;
				case 0:
					m_kSprExp.spriteName = "ProgressBarFg11";
					break;
				case 1:
					m_kSprExp.spriteName = "ProgressBarFg12";
					break;
				default:
					break;
			}
		}
		else
		{
			m_bExpFlag=false;
			m_kSprExp.spriteName = "ProgressBarFg11";
			m_kSprExp.alpha=1.0f;
		}

		int[] nAttrLevCur;
		if (!Singleton<SYSMagicWeapon>.Instance().CalcWeaponAttrLev(kCurWeapon, out nAttrLevCur))
		{
			return;
		}

		// A different attribute level turns the level label green and pulses it; otherwise it is
		// white at full alpha.
		if (nAttrLevCur[nIndex]!=nAttrLev[nIndex])
		{
			m_bLevelFlag=true;
			m_kLevel.text = UT_UIHelper.AddColor(nLev.ToString(), "[7cfc00]");
		}
		else
		{
			m_bLevelFlag=false;
			m_kLevel.text = UT_UIHelper.AddColor(nLev.ToString(), "[FFFFFF]");
			m_kLevel.alpha=1.0f;
		}
	}

	private string SetDesc(string title, string name, int level, string desc)
	{
		// Format: title, name, gold "Lv. n", a blank line, then the description.
		string str=title+" "+name+"  Lv. [ffd700]"+level+"[-]\n\n"+desc;

		return str;
	}
}
