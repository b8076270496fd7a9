using System.Collections.Generic;
using UnityEngine;

/// <summary>The passive-skill marks shown on warriors (by global ID), each for its time or until the warrior dies.</summary>
public class PassiveSkillFxPool : MonoBehaviour
{
    private class Fx
    {
        public int nGID, nValue, nPos, nDir;
        public EPassiveSkill eType;
        public float fEnd;
    }

    private List<Fx> m_kFx = new List<Fx>();

    public void AddPassiveSkillFx(int nGID, int nValue, EPassiveSkill eType, int nPos, int nDir, float fTime)
    {
        m_kFx.Add(new Fx { nGID = nGID, nValue = nValue, eType = eType, nPos = nPos, nDir = nDir, fEnd = Time.time + fTime });
    }

    public void RemovePassiveSkillFx(int nGID)
    {
        m_kFx.RemoveAll(f => f.nGID == nGID);
    }

    void Update()
    {
        m_kFx.RemoveAll(f => Time.time >= f.fEnd);
    }
}
