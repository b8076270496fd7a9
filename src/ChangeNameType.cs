/// <summary>
/// Results of a name change request, numbered 0 to 2.
/// </summary>
internal enum ChangeNameType
{
    CNT_NameAlreadyExisted, // 玩家名字重复
    CNT_InvalidChangeName,
    CNT_ChangeNameOK
}
