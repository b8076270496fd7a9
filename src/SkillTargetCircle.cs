using UnityEngine;

/// <summary>The ground circle under a warrior that a skill would reach: green for a friendly skill, red for a hostile one.</summary>
public class SkillTargetCircle : MonoBehaviour
{
    public enum Color
    {
        UNKNOWN,
        Green,
        Red,
    }

    public Color m_eColor = Color.UNKNOWN;

    public void SetColor(Color eColor)
    {
        m_eColor = eColor;
    }
}
