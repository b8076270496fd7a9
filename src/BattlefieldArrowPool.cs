using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The arrow pool of the battle scene (ArrowPoolPrefab); the archers' arrows take one of its colours.</summary>
public class BattlefieldArrowPool : UnityEngine.MonoBehaviour
{
    public enum eArrowColor
    {
        AC_RED,
        AC_BLUE,
        AC_Super,
    }

    public float m_fFlyTime = 0.8f;
    public float m_fHeight = 3f;
    List<GameObject> m_kArrows = new List<GameObject>();

    /// <summary>Flies a free arrow of the colour (reused, or a new child) on an arc from kFrom to kTo, then frees it.</summary>
    public void Shoot(Vector3 kFrom, Vector3 kTo, eArrowColor eClr)
    {
        string strName = "arrow_" + eClr;
        GameObject kArrow = m_kArrows.Find(a => !a.activeSelf && a.name == strName);
        if (kArrow == null)
        {
            kArrow = new GameObject(strName);
            kArrow.transform.parent = transform;
            m_kArrows.Add(kArrow);
        }
        kArrow.SetActive(true);
        StartCoroutine(Fly(kArrow, kFrom, kTo));
    }

    IEnumerator Fly(GameObject kArrow, Vector3 kFrom, Vector3 kTo)
    {
        for (float t = 0f; t < m_fFlyTime; t += Time.deltaTime)
        {
            float s = t / m_fFlyTime;
            kArrow.transform.position = Vector3.Lerp(kFrom, kTo, s) + Vector3.up * (4f * m_fHeight * s * (1f - s));
            yield return null;
        }
        kArrow.transform.position = kTo;
        kArrow.SetActive(false);
    }
}
