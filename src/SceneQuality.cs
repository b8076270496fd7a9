/*
 * Enables scene object roots according to the current quality level from QualityManager, once at
 * Start. Levels are cumulative: Medium keeps the low root active as well, and High activates all
 * three roots.
 */
using UnityEngine;

public class SceneQuality : MonoBehaviour
{

    public GameObject _lowQualityRoot;
    public GameObject _midQualityRoot;
    public GameObject _highQualityRoot;

    void Start()
    {
        QualityLevel currentLevel = Singleton<QualityManager>.Instance().CurrentQualityLevel;
        switch (currentLevel)
        {
            case QualityLevel.Low:
            // Any level other than Medium or High is treated as Low.
            default:
                _SetQualityRootActive(_lowQualityRoot, true);
                _SetQualityRootActive(_midQualityRoot, false);
                _SetQualityRootActive(_highQualityRoot, false);
                break;
            case QualityLevel.Medium:
                _SetQualityRootActive(_lowQualityRoot, true);
                _SetQualityRootActive(_midQualityRoot, true);
                _SetQualityRootActive(_highQualityRoot, false);
                break;
            case QualityLevel.High:
                _SetQualityRootActive(_lowQualityRoot, true);
                _SetQualityRootActive(_midQualityRoot, true);
                _SetQualityRootActive(_highQualityRoot, true);
                break;
        }
    }

    void _SetQualityRootActive(GameObject go, bool value)
    {
        // Unassigned roots are skipped, so a scene may leave any of the three empty.
        if (go != null)
        {
            go.SetActive(value);
        }
    }
}
