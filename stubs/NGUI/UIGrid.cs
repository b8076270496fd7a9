// Stand-in for NGUI's UIGrid and UICenterOnChild: laying out children in cells and centring the nearest one.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// This always sorts the active children by name and lays them out in a single row or column.
    /// NGUI's UIGrid sorts them only when asked to, and it can wrap them into several lines.
    /// </summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < list.Count; ++i)
        {
            float z = list[i].localPosition.z;
            list[i].localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    void OnEnable()
    {
        Recenter();
    }

    public void Recenter()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null)
        {
            return;
        }
        Transform panelTrans = drag.transform;
        UIPanel panel = drag.GetComponent<UIPanel>();
        Vector3 center = panel != null ? new Vector3(panel.clipRange.x, panel.clipRange.y, 0f) : Vector3.zero;
        float min = float.MaxValue;
        Vector3 offset = Vector3.zero;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 p = child.localPosition;
            for (Transform t = transform; t != null && t != panelTrans; t = t.parent)
            {
                p = t.localRotation * Vector3.Scale(p, t.localScale) + t.localPosition;
            }
            Vector3 d = new Vector3(p.x - center.x, p.y - center.y, 0f);
            if (d.sqrMagnitude < min)
            {
                min = d.sqrMagnitude;
                offset = d;
            }
        }
        if (min < float.MaxValue)
        {
            SpringPanel.Begin(drag.gameObject, panelTrans.localPosition - offset, 8f);
        }
    }
}
