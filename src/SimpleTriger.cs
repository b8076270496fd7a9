using UnityEngine;

/// <summary>
/// A spot in one town map that tells the hero when it walks into it (within m_fRadius).
/// </summary>
public class SimpleTriger
{
    public enum eTrigerType
    {
        TT_TUITU,
    }

    public bool m_bPreInTriger;

    int m_nMapID;
    Vector3 m_kPos;
    eTrigerType m_eType;
    CityPlayer m_kOwner;
    const float m_fRadius = 2.0f;

    public SimpleTriger(int nMapID, Vector3 kPos, eTrigerType eType, CityPlayer kOwner)
    {
        m_nMapID = nMapID;
        m_kPos = kPos;
        m_eType = eType;
        m_kOwner = kOwner;
    }

    /// <summary>
    /// Fires once on entering; leaving arms it again.
    /// </summary>
    public void Update(Vector3 kPlayerPos)
    {
        bool bIn = (int)Game.Instance().GetCurScene() == m_nMapID
            && CityHelper.GetHorizontalDistance(kPlayerPos, m_kPos) < m_fRadius;
        if (bIn && !m_bPreInTriger)
        {
            m_kOwner.PositionTriger(m_eType);
        }
        m_bPreInTriger = bIn;
    }
}
