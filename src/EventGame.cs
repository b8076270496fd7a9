/// <summary>
/// Game events that PlayerData handles itself.
/// </summary>
public enum EventGame
{
    REPEAT_COUNT = 105,
}
