using UnityEngine;

/// <summary>
/// An item of a UT_UIDragPanel list: setting its data element redraws it.
/// </summary>
public class UIDragBaseItem : MonoBehaviour
{
    private object m_kData;

    public object Data
    {
        get { return m_kData; }
        set
        {
            m_kData = value;
            RefreshData();
        }
    }

    protected virtual void RefreshData()
    {
    }
}
