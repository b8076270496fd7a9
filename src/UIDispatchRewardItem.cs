/*
 * Shows one reward box on the dispatch event-count track. SetId reads the reward row for a slot,
 * keeps its event-count threshold and builds tooltip text listing the rewards. SetBgState compares
 * the player's event count and claimed thresholds to pick one of three states. The state sets the
 * box texture and effect. OnClick then either requests the reward or shows the tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDispatchRewardItem : MonoBehaviour
{
    /// <summary>
    /// ERS_None is handled by neither switch, so a box that never got SetBgState has no texture
    /// change and ignores clicks.
    /// </summary>
    private enum ERewardState
    {
        ERS_None            = 0,
        ERS_Negative        ,   //消极
        ERS_Positive        ,   //积极
        ERS_Acquire         ,   //已领取
    }
    public GameObject m_kEventPanel;

    public GameObject m_kTips;

    public UILabel m_kTipsLabel;

    public GameObject m_kFx;

    public UITexture m_kTexBox;

    public UILabel m_kLabCount;

    private int m_nIndexId;

    private int m_nEventNum;

    private ERewardState eState = ERewardState.ERS_None;

    // Use this for initialization
    void Start()
    {
        m_kTips.SetActive(false);
    }

    /// <summary>
    /// Table ids start at 1, so slot 0 reads reward row 1.
    /// </summary>
    public void SetId(int nIndex)
    {
        m_nIndexId = nIndex + 1;

        CSVAccreditEventCountReward.Item kItem = CSVAccreditEventCountReward.Instance().GetItem(m_nIndexId);

        if(kItem == null)
        {
            return;
        }
        
        m_nEventNum = kItem.nCount;

        m_kLabCount.text = kItem.nCount.ToString();

        // Rewards are separated by '|'. Each reward is "type,count" or "type,id,count"; for
        // example, "1,5,10|2,300" gives two lines, resource 5 of type 1 ×10 and type 2 ×300. The
        // [FFFF00]…[-] tags color each name yellow.
        string[] strReward = kItem.strResourceReward.Split('|');

        string strName = string.Empty;

        for (int i = 0; i < strReward.Length; ++i)
        {
            string[] strElement = strReward[i].Split(',');
            
            ERewardType eType = (ERewardType)System.Convert.ToInt32(strElement[0]);

            if (strElement.Length > 2)
            {
                int nId = System.Convert.ToInt32(strElement[1]);

                string strResourceName = SYSInfoSystem.Instance().GetResourceName(eType, nId);

                strName = strName + "[FFFF00]" + strResourceName +  "[-]" + " x " + strElement[2] + "\n";
            }
            else
            {
                string strResourceName = SYSInfoSystem.Instance().GetResourceName(eType);

                strName = strName + "[FFFF00]" + strResourceName +  "[-]" + " x " + strElement[1] + "\n";
            }
        }
        m_kTipsLabel.text = strName;
    }

    /// <summary>
    /// Returns the event-count threshold, not the slot index.
    /// </summary>
    public int GetId()
    {
        return m_nEventNum;
    }

    /// <summary>
    /// Below the threshold the box is locked. Otherwise it is claimed only if kRewardList holds the
    /// threshold, and claimable if it does not. For example, threshold 5, count 7 and list {5} give
    /// ERS_Acquire.
    /// </summary>
    public void SetBgState(int nCurEventCount, List<uint> kRewardList)
    {
        if (nCurEventCount < m_nEventNum)
        {
            eState = ERewardState.ERS_Negative;
        }
        else if(kRewardList == null)
        {
            eState = ERewardState.ERS_Positive;
        }
        else
        {
            if(kRewardList.Contains((uint)m_nEventNum))
            {
                eState = ERewardState.ERS_Acquire;
            }
            else
            {
                eState = ERewardState.ERS_Positive;
            }
        }
        updateBgSprite();
    }

    private void updateBgSprite()
    {
        switch (eState)
        {
            case ERewardState.ERS_Negative: //消极
                {
                    RenderUtility.LoadUITexture(m_kTexBox, "Common/Button/icon_box02_tex");
                    
                    m_kFx.SetActive(false);

					break;
                }
            case ERewardState.ERS_Positive: //积极
                {
                    RenderUtility.LoadUITexture(m_kTexBox, "Common/Button/icon_box02_tex");

					m_kFx.SetActive(true);
                    break;
                }
            case ERewardState.ERS_Acquire: //领取
                {
                    RenderUtility.LoadUITexture(m_kTexBox, "Common/Button/icon_box01_tex");

					m_kFx.SetActive(false);
                    break;
                }
        }
    }

    void OnClick()
    {
        switch (eState)
        {
            case ERewardState.ERS_Negative: //消极
                {
                    // Asking ancestors to hide all titles first keeps one tooltip open at a time.
                    SendMessageUpwards("HideAllTitle");

                    m_kTips.GetComponent<UIDispatchRewardItemtitle>().ShowTitle();
                    break;
                }
            case ERewardState.ERS_Positive: //积极
                {
                    // The request is sent with the threshold, not the slot index.
                    SysDispatch.Instance().OnReqDispatchReward(m_nEventNum);
                    break;
                }
            case ERewardState.ERS_Acquire: //领取
                {
                    SendMessageUpwards("HideAllTitle");

                    m_kTips.GetComponent<UIDispatchRewardItemtitle>().ShowTitle();
                    break;
                }
        }
    }

    public void HidTitle()
    {
        m_kTips.SetActive(false);
    }
}
