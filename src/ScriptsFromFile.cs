using UnityEngine;
using LuaInterface;

public class ScriptsFromFile : MonoBehaviour {
	
    /// <summary>
    /// This must be assigned before Start, which reads its text without a null check.
    /// </summary>
    public TextAsset scriptFile;
	
	// Use this for initialization
	void Start () {
        // Create a new Lua state
        LuaState lua = new LuaState();
        // Execute some Lua code!
        lua.DoString(scriptFile.text);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
