using System.Collections.Generic;

/// <summary>
/// Tells the server of a client-side game event, as a GameEvent under the game-event message id.
/// </summary>
public class SYSEventSystem : Singleton<SYSEventSystem>
{
    public void SendGameEvent(int nEventType, int nParam)
    {
        sanguoprotocol.GameEvent kEvent = new sanguoprotocol.GameEvent();
        kEvent.eventtype = nEventType;
        kEvent.intparam = new List<int>();
        kEvent.intparam.Add(nParam);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.SC_GAME_EVENT);
    }
}
