/// <summary>
/// Confirmation answers with explicit values: none 0, OK 1, cancel 2, count 3.
/// </summary>
public enum EConfirmType
{
    ECT_None = 0,
    ECT_OK = 1,
    ECT_Cancel = 2,
    ECT_Count = 3,
}
