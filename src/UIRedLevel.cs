/*
 * While the pressed flag is set, this repeatedly asks the UIBuduiUpgrade on m_kPanel to lower its
 * level, as long as that level stays above 1. Each OnPress call flips the flag, and disabling the
 * object clears it.
 */
using UnityEngine;

/// <summary>
/// 用于添加红兵的按钮按下的时候出现的效果
/// </summary>
public class UIRedLevel : MonoBehaviour {
    //这里在读CSV表的时候获得最小数量应该为1；
    const int nMinLevelNum = 1;

    public GameObject m_kPanel;

    //按住带着不放 记录一下时间；
    private float fPressTime;

    //开始发挥效果启动CD
    private float fCD;

    //是不是在按压点按钮
    public bool bIsPress = false;

    void Start()
    {
        fPressTime = 0.0f;
        bIsPress = false;
        fCD = 30;
    }

    void Update()
    {
        if (bIsPress)
        {
            // The count grows by one per frame. With fCD at 30, a step fires on the 31st held
            // frame and then every 31 frames after that.
            fPressTime = fPressTime+1;
            if (fPressTime > fCD && fPressTime != 0.0f)
            {                
                int iLevelNum =m_kPanel.GetComponent<UIBuduiUpgrade> ().m_nLevelNum;
                // At level 1 nothing is called and the count is not reset, so a step fires on the
                // first frame the level rises above 1 again.
                if (iLevelNum > nMinLevelNum) 
                {
                    m_kPanel.GetComponent<UIBuduiUpgrade> ().OnRedLv (m_kPanel);

                    fPressTime = 0.0f;
                }
            }
        }
        else
        {
            fPressTime = 0.0f;
        }        
    }

    //按下的时候设置按下的标志
    void OnPress()
    {
        if (!bIsPress)
        {
            bIsPress = true;
        }
        else
        {
            bIsPress = false;
        }
    }

    void OnDisable()
    {
        bIsPress = false;
    }    
}
