using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's map enemies (PlayerData's DTI_Enemy): the players who plundered the manor lately.
/// </summary>
[ProtoContract]
public class EnemyAsset
{
    [ProtoContract]
    public class Enemy
    {
        [ProtoMember(1)] public int iPlayerID;
        [ProtoMember(2)] public string strName = "";
        [ProtoMember(3)] public int iZhanli;
        [ProtoMember(4)] public int iLostRes;
    }

    [ProtoMember(1)] public List<Enemy> kEnemies = new List<Enemy>();
}
