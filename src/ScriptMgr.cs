using System.Collections.Generic;
using System.IO;
using LuaInterface;
using UnityEngine;

/// <summary>
/// The game's Lua scripts, handed in from their bundles by file name, run in one Lua state when first called.
/// </summary>
public class ScriptMgr
{
    private LuaState m_kLua = new LuaState();
    private Dictionary<string, string> m_kScripts = new Dictionary<string, string>();
    private HashSet<string> m_kRunScripts = new HashSet<string>();

    /// <summary>Keeps a script's text under its file name (a bundle key such as "LUA/ut_ui.lua" as "ut_ui.lua").</summary>
    public void AddScriptContent(string strKey, string strContent)
    {
        string strName = Path.GetFileName(strKey);
        m_kScripts[strName] = strContent;
        m_kRunScripts.Remove(strName);
    }

    /// <summary>Calls a global function that the script defines; null when the script or function is missing.</summary>
    public object[] CallStaticFunc(string strScript, string strFunc, object[] kArgs)
    {
        string strContent;
        if (!m_kScripts.TryGetValue(strScript, out strContent))
        {
            Debug.LogError("ScriptMgr: no script " + strScript);
            return null;
        }
        if (m_kRunScripts.Add(strScript))
        {
            m_kLua.DoString(strContent);
        }
        LuaFunction kFunc = m_kLua.GetFunction(strFunc);
        if (kFunc == null)
        {
            Debug.LogError("ScriptMgr: no function " + strFunc + " in " + strScript);
            return null;
        }
        return kFunc.Call(kArgs);
    }

    public void RegisterGlobalValue(string strName, int nValue)
    {
        m_kLua.DoString(strName + " = " + nValue);
    }
}
