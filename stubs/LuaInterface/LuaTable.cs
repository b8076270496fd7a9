// Stand-in for uLua's LuaInterface.LuaTable, on NLua
namespace LuaInterface
{
    public class LuaTable
    {
        internal readonly NLua.LuaTable T;

        internal LuaTable(NLua.LuaTable t)
        {
            T = t;
        }
    }
}
