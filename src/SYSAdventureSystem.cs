/*
 * Registers a handler for the server's adventure result. The handler deserializes the result,
 * opens the adventure screen and hands the result to its UIAdventure. The text helpers build
 * string-table keys from an adventure ID and an index and look them up through ConstString.Lan.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Plays an adventure result from the server on the adventure screen; its texts come from the
/// string table, numbered per adventure from 1.
/// </summary>
public static class SYSAdventureSystem
{
    public static void Init()
    {
        // Each call adds the handler once more, so calling Init twice makes every result play
        // twice.
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_ADVENTURE_RESULT, OnAdventureResult);
    }

    static void OnAdventureResult(int iMsgType, MemoryStream kStream)
    {
        sanguoprotocol.SCAdventureResult kResult = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(sanguoprotocol.SCAdventureResult)) as sanguoprotocol.SCAdventureResult;
        // The screen is opened before the null check, so it appears even when the result cannot be
        // deserialized.
        GameObject kGo = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ADVENTURE);
        if (kResult != null && kGo != null)
        {
            kGo.GetComponentInChildren<UIAdventure>().RunAdventure(kResult);
        }
    }

    public static string GetMsgText(int nAdventureID, int nIndex)
    {
        // For example, adventure 3 with index 1 looks up the key "Adventure3_Msg1".
        return ConstString.Lan(string.Format("Adventure{0}_Msg{1}", nAdventureID, nIndex));
    }

    public static string GetRewardDesc(int nAdventureID, int nIndex)
    {
        return ConstString.Lan(string.Format("Adventure{0}_RewardDesc{1}", nAdventureID, nIndex));
    }

    public static string GetRewardName(int nAdventureID, int nIndex)
    {
        return ConstString.Lan(string.Format("Adventure{0}_Reward{1}", nAdventureID, nIndex));
    }
}
