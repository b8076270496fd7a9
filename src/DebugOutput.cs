/*
 * Keeps an IMGUI debug console as a singleton. The constructor builds a header of account IDs read
 * from ConfigSystem, Log prepends lines, and MiniLog replaces a single short text. Update draws
 * both with GUI.TextArea, so it has to be called during OnGUI. The mini box appears only in the
 * editor.
 */
using UnityEngine;

public class DebugOutput : Singleton<DebugOutput> 
{
	string m_strTopInfo;
	string m_kLines;
	string m_kMiniLines=string.Empty;
	Rect m_rcText=new Rect(100,100,600,400);
	Rect m_rcMiniText=new Rect(1300,50,200,120);

	public DebugOutput()
	{
		m_bShow=false;
		m_strTopInfo+="debug console:\n";
		m_strTopInfo+="====device info=============\n";
		m_strTopInfo+="UID: "+ConfigSystem.Instance().GetInt(ConfigSystem.ConfigType.Accout_UID)+"\n";
		m_strTopInfo+="AID: "+ConfigSystem.Instance().GetInt(ConfigSystem.ConfigType.Account_AID)+"\n";
		m_strTopInfo+="MacID: "+ConfigSystem.Instance().GetString(ConfigSystem.ConfigType.Account_MacID)+"\n";
		m_strTopInfo+="==========================================\n";
	}

	public bool m_bShow
	{
		get;
		set;
	}
	public bool m_bShowMini
	{
		get;
		set;
	}

	bool OnCmd()
	{
		string strCmd=string.Empty;
		if(strCmd=="debug")
		{
			m_bShow=!m_bShow;
		}
		else if(strCmd=="debugmini")
		{
			m_bShowMini=!m_bShowMini;
		}
		return true;
	}

	public void Log(string str)
	{
		// Newest line first: Log("a") followed by Log("b") shows b above a.
		m_kLines=str+"\n"+m_kLines;
	}
	public void MiniLog(string str)
	{
		m_kMiniLines=str;
	}
	

	public void Update()
	{
		updateLog();
		updateMiniLog();
	}


	void updateLog()
	{
		if(!m_bShow)
			return;
		GUI.TextArea(m_rcText,m_strTopInfo+m_kLines);
	}
	void updateMiniLog()
	{
		if(!Application.isEditor)
			return;
		if(!m_bShowMini)
			return;
		GUI.TextArea(m_rcMiniText,m_kMiniLines);
	}

}
