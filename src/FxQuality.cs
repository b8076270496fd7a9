/*
 * Enables HighQualityRoot only when QualityManager reports High at Start and disables it for every
 * other level; a missing root is ignored. The level is read once, at Start.
 */
using UnityEngine;

public class FxQuality : MonoBehaviour {

    public GameObject HighQualityRoot;
    
    void Start()
    {
        QualityLevel level = Singleton<QualityManager>.Instance().CurrentQualityLevel;
        switch (level)
        {
            case QualityLevel.High:
                _SetQualityRootActive(HighQualityRoot, true);
                break;
            case QualityLevel.Medium:
                _SetQualityRootActive(HighQualityRoot, false);
                break;
            case QualityLevel.Low:
            default:
                _SetQualityRootActive(HighQualityRoot, false);
                break;
        }
    }

    void _SetQualityRootActive(GameObject go, bool value)
    {
        if (go != null)
        {
            go.SetActive(value);
        }
    }
}
