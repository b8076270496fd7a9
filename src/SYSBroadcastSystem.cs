using System.Collections.Generic;

/// <summary>The parsers that turn a server broadcast (by broadcast ID) into its text.</summary>
public class SYSBroadcastSystem : Singleton<SYSBroadcastSystem>
{
    public delegate bool BroadcastParseFunc(int nBroadcastID, List<string> strParam, List<int> intParam, out string strOutput);

    private Dictionary<int, BroadcastParseFunc> m_kParsers = new Dictionary<int, BroadcastParseFunc>();

    public void RegisterParseFunc(int nBroadcastID, BroadcastParseFunc pFunc)
    {
        m_kParsers[nBroadcastID] = pFunc;
    }
}
