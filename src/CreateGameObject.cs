using UnityEngine;
using LuaInterface;

public class CreateGameObject : MonoBehaviour {
	
    /// <summary>
    /// This runs once per Start, so every instance that starts adds another root object named
    /// NewObj with a ParticleSystem.
    /// </summary>
    private string script = @"
            luanet.load_assembly('UnityEngine')
            GameObject = luanet.import_type('UnityEngine.GameObject')

            local newGameObj = GameObject('NewObj')
            newGameObj:AddComponent('ParticleSystem')
        ";
	
	void Start () {
        // Create a new Lua state
        LuaState lua = new LuaState();
        // Execute some Lua code!
        lua.DoString(script);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
