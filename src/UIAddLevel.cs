/*
 * Repeats an upgrade panel's add-level action while its button is held, with OnPress switching the
 * repeat on and off.
 */
using UnityEngine;
using System;

public class UIAddLevel : MonoBehaviour {

    public GameObject m_kPanel;
    public Boolean bIsPress ;
    private float fPressTime ;
    private float fCD;
    const int nMaxLevelNum = 10;
    // Use this for initialization
	void Start () {
        fPressTime = 0;
        bIsPress = false;
        fCD = 30;
	}
	
	// Update is called once per frame
	void Update () {
        if(bIsPress == true)
        {
            // The counter grows once per frame. With fCD 30, a level is added after 31 held
            // frames, until the level reaches 10.
            fPressTime++;
            if(fPressTime > fCD && fPressTime != 0)
            {
                int nLevel = m_kPanel.GetComponent<UIBuduiUpgrade>().m_nLevelNum;
                if(nLevel < nMaxLevelNum )
                {
                    m_kPanel.GetComponent<UIBuduiUpgrade>().OnAddLv(m_kPanel);
                    fPressTime = 0;
                }
            }
        }
        else
        {
            fPressTime = 0;
        }
	}

    void OnPress()
    {
        if (bIsPress == false)
        {
            bIsPress = true;
        }
        else
        {
            // Each press call flips the flag, so a press and then a release start and stop the
            // repeat.
            bIsPress = false;
        }
    }

    void OnDisable()
    {
        bIsPress = false;
    }
}
