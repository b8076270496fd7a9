using UnityEngine;
using LuaInterface;

/// <summary>
/// A screen run by a Lua script: the script's global functions get this object first, then the
/// caller's arguments.
/// </summary>
public class UIScript : MonoBehaviour
{
    public TextAsset m_kScript;

    LuaState m_kLua;

    void Awake()
    {
        m_kLua = new LuaState();
        if (m_kScript != null)
        {
            m_kLua.DoString(m_kScript.text);
        }
    }

    void OnClick()
    {
        CallMethod("OnClick", new object[0]);
    }

    /// <summary>
    /// Calls the script's function strName; a name the script lacks does nothing.
    /// </summary>
    public object[] CallMethod(string strName, object[] kArgs)
    {
        if ((string)m_kLua.DoString("return type(" + strName + ")")[0] != "function")
        {
            return null;
        }
        LuaFunction kFunc = m_kLua.GetFunction(strName);
        object[] kAll = new object[kArgs.Length + 1];
        kAll[0] = gameObject;
        kArgs.CopyTo(kAll, 1);
        return kFunc.Call(kAll);
    }
}
