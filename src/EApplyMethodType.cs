/// <summary>
/// Guild apply codes in two pairs, each pair restarting at 0 and 1.
/// </summary>
internal enum EApplyMethodType 
{
    GUILD_APPLY = 0,
    GUILD_APPLY_CANCEL,
    GUILD_NOT_APPLIED = 0,
    GUILD_APPLIED,
}
