/// <summary>
/// Battle record content kinds: EBRC_Abstract is 0, EBRC_Data is 1.
/// </summary>
public enum EBattleRecordContent
{
    EBRC_Abstract,
    EBRC_Data,
}
