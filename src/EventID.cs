/// <summary>Game events the client sends (SYSEventSystem.SendGameEvent) when it enters or leaves an arena battle's formation.</summary>
public static class EventID
{
    public const int EID_ARENA_BATTLE_BEGIN = 120;
    public const int EID_ARENA_BATTLE_END = 121;
}
