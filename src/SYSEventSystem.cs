using System.Collections.Generic;

/// <summary>
/// Tells the server of a client-side game event, as a GameEvent under the game-event message id.
/// </summary>
public class SYSEventSystem : Singleton<SYSEventSystem>
{
    /// <summary>The character info screen's events, under the ids of their requests.</summary>
    public enum GameEvent
    {
        ge_changeName = (int)ProtocolType.CS_CHANGENAME_REQUEST,
        ge_changeChallengeDisable = (int)ProtocolType.CS_CHALLENGE_TOGGLE,
    }

    public void SendGameEvent(int nEventType, string strParam)
    {
        sanguoprotocol.GameEvent kEvent = new sanguoprotocol.GameEvent();
        kEvent.eventtype = nEventType;
        kEvent.strparam.Add(strParam);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.SC_GAME_EVENT);
    }

    public void SendGameEvent(int nEventType, int nParam)
    {
        sanguoprotocol.GameEvent kEvent = new sanguoprotocol.GameEvent();
        kEvent.eventtype = nEventType;
        kEvent.intparam = new List<int>();
        kEvent.intparam.Add(nParam);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.SC_GAME_EVENT);
    }
}
