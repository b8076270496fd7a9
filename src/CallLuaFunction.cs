using UnityEngine;
using LuaInterface;

public class CallLuaFunction : MonoBehaviour
{
    /// <summary>
    /// Defines the global luaFunc that Start looks up by name, so the two names must match.
    /// </summary>
    private string script = @"
            function luaFunc(message)
                print(message)
                return 42
            end
        ";

    void Start()
    {
        // Create a new Lua state
        LuaState lua = new LuaState();
        // Add a function to a Lua script
        lua.DoString(script);
        // Obtain a reference to the the Lua func via a script object instance (not a class or something)
        LuaFunction func = lua.GetFunction("luaFunc");
        // Make it do some work
        object[] ret = func.Call(new object[] { "I called a lua function!" });

        // Print return value
        print(ret[0]);
    }

    void Update()
    {
    }
}
