/*
 * Shows one battle event entry: a text line, an icon texture loaded by name through RenderUtility,
 * a warrior name and a skill summary, each set by its own method.
 */
using UnityEngine;

public class UIBattleEvent : MonoBehaviour
{
	public UILabel m_kText;
	public UITexture m_kIcon;

	public UILabel m_kName;
	public UILabel m_kSkillBrife;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetIcon(string strTexture)
	{
		RenderUtility.LoadUITexture(m_kIcon, strTexture);
	}
	
	public void SetText(string strText)
	{
		m_kText.text = strText;
	}
	
	public void SetWarriorName(string strName)
	{
		m_kName.text = strName;
	}
	
	public void SetSkillBrife(string strBrife)
	{
		m_kSkillBrife.text = strBrife;
	}
}
