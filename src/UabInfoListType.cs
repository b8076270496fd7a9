/// <summary>
/// The bundle lists, in the order of UabManager.UAB_LIST_FILENAMES (the values index it).
/// </summary>
public enum UabInfoListType
{
    Critical,
    Essential,
    Deferred,
    Dynamic,
    Compress,
}
