/*
 * Computes a child's position in a parent's space by walking up the hierarchy, scaling by and
 * adding each ancestor's local scale and position; rotation is not applied.
 */
using UnityEngine;
using LitJson;

public class Utility
{
    public static Vector3 CalcRelationPostion(Transform parent, Transform child)
    {
        if (parent == child) return Vector3.zero;

        Vector3 result = child.localPosition;
        Transform end = child;

        while(end != parent)
        {
            end = end.parent;
            if (end == null) break;
            result = Vector3.Scale(end.localScale, result) + end.localPosition;
        }

        return result;
    }
}
