/// <summary>
/// One bundle's line in a bundle list: key|version|md5|size|priority|datetime|srcmd5|isDownLoad.
/// </summary>
public class UabVersionInfo
{
    public int Version;
    public string MD5 = string.Empty;
    public long Size;
    public int Priority;
    public string DateTime = string.Empty;
    public string SrcMD5 = string.Empty;
    public int isDownLoad;
}
