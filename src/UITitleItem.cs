/*
 * Each frame, sets the title label's height between 8 and 20. It is highest when the item's world
 * x, minus nIndex × 200, matches the panel's local x, and falls off over 200 units.
 */
using UnityEngine;

public class UITitleItem : MonoBehaviour
{
    public UIDraggablePanel m_kPanel;
    public UILabel m_kLabTitle;
    public int nIndex;

    private float offset = 200;

    void Update()
    {
        float fCur, fPer;
        Vector3 v = m_kPanel.transform.localPosition;
        fCur = v.x;

        fPer = Mathf.Abs(base.gameObject.transform.position.x - nIndex * offset - fCur) / offset;

        if (fPer > 1)
        {
            fPer = 1;
        }

        m_kLabTitle.transform.localPosition = new Vector3(0, (1f - fPer) * 12 + 8, -5);
	}
}
