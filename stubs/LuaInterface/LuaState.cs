// Stand-in for uLua's LuaInterface.LuaState, on NLua
using System;
using System.Reflection;
using System.Text;

namespace LuaInterface
{
    public class LuaState
    {
        internal readonly NLua.Lua L = new NLua.Lua();

        public LuaState()
        {
            L.State.Encoding = Encoding.UTF8;
            L.RegisterFunction("print", typeof(LuaState).GetMethod(nameof(Print), BindingFlags.NonPublic | BindingFlags.Static));
            L.DoString("local w = print function print(...) local t = table.pack(...) for i = 1, t.n do t[i] = tostring(t[i]) end w(table.concat(t, '\\t', 1, t.n)) end");
        }

        // Lua's print, as uLua routes it to Debug.Log, which writes to the console here.
        private static void Print(string s)
        {
            Console.WriteLine(s);
        }

        public object[] DoString(string chunk)
        {
            return L.DoString(chunk);
        }

        public LuaFunction GetFunction(string name)
        {
            NLua.LuaFunction f = L.GetFunction(name);
            return f == null ? null : new LuaFunction(f);
        }
    }
}
