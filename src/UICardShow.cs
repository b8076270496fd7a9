/*
 * A horizontal card strip. CenterToIndex springs the panel to a chosen card, and Update refreshes
 * the position indicator every 0.3 seconds with the card nearest the panel's centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICardShow : MonoBehaviour 
{
    #region 显示卡牌位置
    public SpringPanel m_kSpringPanel;

    public UIGrid m_kGrid;

    public UICardShowSpot m_kCardShowSpot;

    public BoxCollider m_kDragContent;

    public List<GameObject> m_arrCard = new List<GameObject>();

    float m_fTimeTick = 0.0f;

    /// <summary>
    /// Clamps the index into range. It then turns off UICenterOnChild and the drag collider while
    /// the spring runs, and onCenterFinish turns them back on. The target is -x because the panel
    /// moves opposite to the card.
    /// </summary>
    public void CenterToIndex(int nIndex)
    {
        if (m_arrCard.Count <= 0)
        {
            return;
        }

        if (nIndex <= 0)
        {
            nIndex = 0;
        }
        if (nIndex >= m_arrCard.Count)
        {
            nIndex = m_arrCard.Count - 1;
        }

        float fX = m_arrCard[nIndex].transform.localPosition.x;

        setCenterOnChildActive(false);
        m_kDragContent.enabled = false;
        m_kSpringPanel.target.x = -fX;
        m_kSpringPanel.enabled = true;
        m_kSpringPanel.onFinished = onCenterFinish;
    }

    void setCenterOnChildActive(bool bActive)
    {
        m_kGrid.GetComponent<UICenterOnChild>().enabled = bActive;
    }

    void onCenterFinish()
    {
        m_kDragContent.enabled = true;
        setCenterOnChildActive(true);
        m_kSpringPanel.onFinished = null;
    }

    void Update()
    {
        if (m_kCardShowSpot == null)
        {
            return;
        }
        m_fTimeTick += Time.deltaTime;
        // Limits indicator updates to about three per second.
        if (m_fTimeTick >= 0.3f)
        {
            m_kCardShowSpot.SetChecked(GetCurrentIndex());
            m_fTimeTick = 0.0f;
        }
    }
    #endregion

    #region 显示卡牌位置
    public int GetCurrentIndex()
    {
        // Picks the card whose x is closest to the panel's negated x. On a tie the lower index
        // wins, and an empty list returns 0.
        Vector3	vPos = m_kSpringPanel.transform.localPosition;
        float	fTragetX = -vPos.x;
        int		nCardIndex = 0;
        float	fMinDist = 100000.0f;
        for (int i = 0; i < m_arrCard.Count; ++i)
        {
            float fCardPos = m_arrCard[i].transform.localPosition.x;
            float	fDist = Mathf.Abs(fCardPos - fTragetX);
            if (fDist < fMinDist)
            {
                fMinDist = fDist;
                nCardIndex = i;
            }
        }
        return nCardIndex;
    }
    #endregion
}
