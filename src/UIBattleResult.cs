using System.Collections.Generic;
using UnityEngine;

public class UIBattleResult : MonoBehaviour 
{
	public GameObject m_kPanelWin;
	public GameObject m_kPanelLose;
	public GameObject m_kBtnOKWin;

    public UISprite[] m_kWinStars = new UISprite[5];
    public UISprite[] m_kLoseStars = new UISprite[5];

	float m_fTick;

	void Start () 
	{
		UIEventListener.Get(m_kBtnOKWin).onClick += OnBtnClick;
	}

	void Update () 
	{
		m_fTick += Time.deltaTime;
	}

	/// <summary>
	/// Star row: on a win, slot 0 is on, troop score fills the right of slots 1–2 and military
	/// score the left of slots 3–4; each slot shows a win or lose sprite. Scores are clamped to 0–2,
	/// so the row never passes five entries.
	/// </summary>
	public void ShowResult(bool bWin, int nStars, int nTroopScore, int nMiliScore)
	{
		nTroopScore = Mathf.Clamp(nTroopScore, 0, 2);
		nMiliScore = Mathf.Clamp(nMiliScore, 0, 2);
		for (int i = 0; i < 5; ++i)
		{
			m_kWinStars[i].gameObject.SetActive(false);
			m_kLoseStars[i].gameObject.SetActive(false);
		}
		List<bool> starList = new List<bool>();
		if (bWin)
		{
			m_kPanelWin.SetActive(true);
			m_kPanelLose.SetActive(false);
			starList.Add(true);
			for (int i = 0; i < 2 - nTroopScore; ++i)
			{
				starList.Add(false);
			}
			for (int i = 2 - nTroopScore; i < 2; ++i)
			{
				starList.Add(true);
			}

			for (int i = 0; i < nMiliScore; ++i)
			{
				starList.Add(true);
			}
			for (int i = nMiliScore; i < 2; ++i)
			{
				starList.Add(false);
			}
			Game.Instance().GetBattlefield().GetAudioLogic().PlayVictory();
		}
		else
		{
			m_kPanelWin.SetActive(false);
			m_kPanelLose.SetActive(true);
			for (int i = 0; i < 5; ++i)
			{
				starList.Add(false);
			}
		}
		for (int i = 0; i < starList.Count; ++i)
		{
			if (starList[i])
			{
				m_kWinStars[i].gameObject.SetActive(true);
			}
			else
			{
				m_kLoseStars[i].gameObject.SetActive(true);
			}
		}
	}

	void OnBtnClick(GameObject kGO)
	{
		// Closing is ignored for the first three seconds after the result screen appears.
		if(m_fTick > 3.0f)
		{
			MessageHelper.Broadcast(MessageName.MN_BattleResultUIClose);
		}
	}
}
