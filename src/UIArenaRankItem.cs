/*
 * Fills one arena ranking row with rank, name and two level strings. When the row is the player's
 * own, each label gets an NGUI color tag in front, so the whole row shows highlighted.
 */
using System;
using UnityEngine;

public class UIArenaRankItem : MonoBehaviour
{
	public UILabel m_kLabZhanliLevel;
	public UILabel m_kLabBattleLevel;
	public UILabel m_kLabName;
	public UILabel m_kIndex;
	void Start ()
	{
	
	}

	public void SetData(bool is_self,int Index,string strName,string strZhanliLevel,string strBattleLevel)
	{
		string str_color = "[FFCC33]";
		m_kIndex.text = Index.ToString ();
		m_kLabName.text = strName;
		m_kLabZhanliLevel.text = strZhanliLevel;
		m_kLabBattleLevel.text = strBattleLevel;
		if (is_self)
		{
			// The tag is added only after the plain text is set, so other rows keep the label's
			// default color.
			m_kIndex.text = str_color+ m_kIndex.text;
			m_kLabName.text = str_color+ m_kLabName.text;
			m_kLabZhanliLevel.text = str_color+ m_kLabZhanliLevel.text;
			m_kLabBattleLevel.text = str_color+ m_kLabBattleLevel.text;
		}
	}
}
