// Stand-in for uLua's LuaInterface.LuaFunction, on NLua
using System;

namespace LuaInterface
{
    public class LuaFunction
    {
        internal readonly NLua.LuaFunction F;

        internal LuaFunction(NLua.LuaFunction f)
        {
            F = f;
        }

        /// <summary>
        /// Results come back as NLua objects here, not wrapped in these LuaTable and LuaFunction
        /// classes as uLua returns them.
        /// </summary>
        public object[] Call(params object[] args)
        {
            return F.Call(Array.ConvertAll(args, o => o is LuaTable t ? t.T : o is LuaFunction f ? f.F : o));
        }
    }
}
