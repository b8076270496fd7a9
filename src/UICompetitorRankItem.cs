/*
 * Holds one rank row's three labels; SetData writes the 1-based position, the name and an already
 * formatted point string.
 */
using UnityEngine;

public class UICompetitorRankItem : MonoBehaviour {

    public UILabel m_kLabName;
    public UILabel m_kLabIndex;
    public UILabel m_kLabPoint;

	// Use this for initialization
	void Start () {
	
	}

    public void SetData(int iIndex, string strName, string strPoint)
    {
        m_kLabIndex.text = iIndex.ToString();
        m_kLabName.text = strName;
        m_kLabPoint.text = strPoint;
    }
}
