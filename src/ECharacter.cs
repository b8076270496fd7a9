/// <summary>
/// Six character slots numbered 0 to 5, with CHAR_Count as 6.
/// </summary>
public enum ECharacter
{
    CHAR_0,
    CHAR_1,
    CHAR_2,
    CHAR_3,
    CHAR_4,
    CHAR_5,
    CHAR_Count
}
