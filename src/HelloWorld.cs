using UnityEngine;
using LuaInterface;

public class HelloWorld : MonoBehaviour {
    
    /// <summary>
    /// Each Start builds its own Lua state, and nothing else shares it.
    /// </summary>
    void Start() {
        // Create a new Lua state
        LuaState lua = new LuaState();
        // Execute some Lua code!
        lua.DoString("print('hello world 世界')");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
