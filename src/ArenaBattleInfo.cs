using System.Collections.Generic;
using ProtoBuf;
using sanguoprotocol;

/// <summary>
/// An arena opponent (PlayerData's DTI_ArenaBattleInfo and DTI_CompetitorTarget), or, with iType 1, an arena battle's result.
/// </summary>
[ProtoContract]
public class ArenaBattleInfo
{
    [ProtoMember(1)] public int iZhanli;
    [ProtoMember(2)] public int iParam;
    [ProtoMember(3)] public int iArenaLevel;
    [ProtoMember(4)] public string strName = "";
    [ProtoMember(5)] public List<int> iCardID = new List<int>();
    [ProtoMember(6)] public List<int> iCardAdvLevel = new List<int>();
    [ProtoMember(7)] public List<SingleCard> kTroopInfo = new List<SingleCard>();
    [ProtoMember(8)] public int iType;
    [ProtoMember(9)] public bool bWin;
    [ProtoMember(10)] public int iAddPoint;
}
