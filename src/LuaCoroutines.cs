using UnityEngine;
using LuaInterface;

/// <summary>
/// Runs myFunc as a Lua coroutine driven from Update. It prints fib(0) through fib(10), eleven
/// values from 0 to 55, about one second apart.
/// </summary>
public class LuaCoroutines : MonoBehaviour
{
    /// <summary>
    /// waitSeconds only yields. It moves on because Update resumes the thread once per frame, so
    /// the wait is measured in game time.
    /// </summary>
    private string script = @"
            luanet.load_assembly('UnityEngine')
            local Time = luanet.import_type('UnityEngine.Time')

            -- This yields every frame that the global game time is still less than the desired timestamp
            function waitSeconds(t)
                local timeStamp = Time.time + t
                while Time.time < timeStamp do
                    coroutine.yield()
                end
            end

            function fib(n)
                local a, b = 0, 1
                while n > 0 do
                    a, b = b, a + b
                    n = n - 1
                end

                return a
            end

            function myFunc()
                print('Coroutine started')
                local i = 0
                for i = 0, 10, 1 do
                    print(fib(i))
                    waitSeconds(1)
                end
                print('Coroutine ended')
            end
        ";
    private LuaThread co;

    // Use this for initialization
    void Start()
    {
        // Create a new Lua state
        LuaState lua = new LuaState();
        // Add a function to a Lua script
        lua.DoString(script);
        // Obtain the function the coroutine will run
        LuaFunction func = lua.GetFunction("myFunc");

        // Create the coroutine and update manually in Update()
        co = new LuaThread(lua, func);
        co.Start();
    }

    // Update is called once per frame
    void Update()
    {
        if (co == null)
        {
            return;
        }

        // Resume the coroutine each frame until it has finished
        if (!co.IsDead())
        {
            co.Resume();
        }
        else
        {
            print("Coroutine has exited.");
            // Cleared once the thread is dead, so the exit message prints once and later Updates
            // return early.
            co = null;
        }
    }
}
