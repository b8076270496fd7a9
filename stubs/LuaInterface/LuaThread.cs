// Stand-in for uLua's LuaInterface.LuaThread (a Lua coroutine), on NLua
namespace LuaInterface
{
    public class LuaThread
    {
        private readonly NLua.LuaFunction resume, dead;

        public LuaThread(LuaState state, LuaFunction func)
        {
            object[] r = state.L.LoadString(@"local co = coroutine.create(...)
                return function() local ok, e = coroutine.resume(co) if not ok then error(e, 0) end end,
                    function() return coroutine.status(co) == 'dead' end", "LuaThread").Call(func.F);
            resume = (NLua.LuaFunction)r[0];
            dead = (NLua.LuaFunction)r[1];
        }

        // Runs the function up to its first yield.
        public void Start()
        {
            Resume();
        }

        public void Resume()
        {
            resume.Call();
        }

        public bool IsDead()
        {
            return (bool)dead.Call()[0];
        }
    }
}
