using UnityEngine;

/// <summary>
/// The big adventure's lantern draw: it runs through the string table's entries AdventureLantern
/// iBeginID..iEndID every fInterval seconds, iTimes rounds at most, until stopped on its result.
/// </summary>
public class UILantern : MonoBehaviour
{
    public UILabel m_kLanternName;

    bool m_bRunning;
    bool m_bCanPreEventShow;
    bool m_bFinalAlwaysTrue;
    int m_nBeginID;
    int m_nEndID;
    int m_nCur;
    int m_nStepsLeft;
    float m_fInterval;
    float m_fTick;
    string m_strWinName;

    public void SetActive(bool bActive)
    {
        gameObject.SetActive(bActive);
    }

    public void Run(bool bCanPreEventShow, bool bFinalAlwaysTrue, int iTimes, int iBeginID, int iEndID, float fInterval, string strWinName)
    {
        m_bCanPreEventShow = bCanPreEventShow;
        m_bFinalAlwaysTrue = bFinalAlwaysTrue;
        m_nBeginID = iBeginID;
        m_nEndID = Mathf.Max(iBeginID, iEndID);
        m_nCur = iBeginID;
        m_nStepsLeft = iTimes * (m_nEndID - m_nBeginID + 1);
        m_fInterval = fInterval;
        m_fTick = 0f;
        m_strWinName = strWinName;
        m_bRunning = true;
        m_kLanternName.text = EntryName(m_nCur);
    }

    void Update()
    {
        if (!m_bRunning)
        {
            return;
        }
        m_fTick += Time.deltaTime;
        if (m_fTick < m_fInterval)
        {
            return;
        }
        m_fTick = 0f;
        if (--m_nStepsLeft <= 0)
        {
            Stop();
            return;
        }
        m_nCur = m_nCur >= m_nEndID ? m_nBeginID : m_nCur + 1;
        string strName = EntryName(m_nCur);
        if (m_bCanPreEventShow || strName != m_strWinName)
        {
            m_kLanternName.text = strName;
        }
    }

    /// <summary>
    /// Stops on the winning name when the draw is to come out right, else on another entry.
    /// </summary>
    public void Stop()
    {
        if (!m_bRunning)
        {
            return;
        }
        m_bRunning = false;
        if (m_bFinalAlwaysTrue)
        {
            m_kLanternName.text = m_strWinName;
        }
        else if (m_kLanternName.text == m_strWinName)
        {
            m_kLanternName.text = EntryName(m_nCur >= m_nEndID ? m_nBeginID : m_nCur + 1);
        }
    }

    public string GetCurName()
    {
        return m_kLanternName.text;
    }

    static string EntryName(int nID)
    {
        return ConstString.Lan("AdventureLantern" + nID);
    }
}
