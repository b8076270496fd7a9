using System.Collections.Generic;

/// <summary>
/// The boss challenge: the player's challenge state (which boss, which of its 15 levels is next,
/// the challenges left and the decrypt items per boss) and the request naming the level fought.
/// </summary>
public class SYSChallengeSystem : Singleton<SYSChallengeSystem>
{
    public const int LEVEL_COUNT = 15;

    public ChallengeDataAsset GetData()
    {
        return PlayerData.Instance().GetDataObject<ChallengeDataAsset>(DataTypeIndex.DTI_Challenge);
    }

    public int GetChallengeCount()
    {
        ChallengeDataAsset kData = GetData();
        return kData == null ? 0 : kData.iCount;
    }

    public int GetChallengeItems(int nChallengeID)
    {
        ChallengeDataAsset kData = GetData();
        return kData == null || nChallengeID < 0 || nChallengeID >= kData.iItems.Count ? 0 : kData.iItems[nChallengeID];
    }

    /// <summary>The level (CSVChallenge nLevelIndex1..15) of the current boss that is fought next; 0 when there is none.</summary>
    public int GetCurLevelID()
    {
        ChallengeDataAsset kData = GetData();
        CSVChallenge.Item kItem = kData == null ? null : CSVChallenge.Instance().GetItem(kData.iChallengeID);
        if (kItem == null || kData.iLevelIndex < 1 || kData.iLevelIndex > LEVEL_COUNT)
        {
            return 0;
        }
        return (int)typeof(CSVChallenge.Item).GetField("nLevelIndex" + kData.iLevelIndex).GetValue(kItem);
    }

    /// <summary>Tells the server which boss and level index the coming challenge battle is.</summary>
    public void SendChangeIndexRequest()
    {
        ChallengeDataAsset kData = GetData();
        if (kData == null)
        {
            return;
        }
        sanguoprotocol.GameEvent kEvent = new sanguoprotocol.GameEvent();
        kEvent.eventtype = (int)ProtocolType.CS_Challenge_Index;
        kEvent.intparam = new List<int> { kData.iChallengeID, kData.iLevelIndex };
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_Challenge_Index);
    }
}
