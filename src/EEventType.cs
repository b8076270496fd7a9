public enum EEventType
{
    /// <summary>
    /// Values are explicit, 0 to 3.
    /// </summary>
    ET_SKILL = 0,
    ET_DEATH = 1,
    ET_PK = 2,
    ET_Login = 3,
}
