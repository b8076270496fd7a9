using sanguoprotocol;

/// <summary>
/// The dispatch event that the server last told the player to see (SC_NOTIFY_EVENT_SHOW).
/// </summary>
public class SysAdventureEvent : Singleton<SysAdventureEvent>
{
    public SCNotifyEventShow OnGetDispatchEventShow()
    {
        return PlayerData.Instance().GetDataObject<SCNotifyEventShow>(DataTypeIndex.DTI_DispatchCompleteEvent);
    }
}
