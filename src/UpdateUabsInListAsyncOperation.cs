/// <summary>
/// The state of one list's bundle update (or of the decompression), polled by the start-up.
/// </summary>
public class UpdateUabsInListAsyncOperation
{
    public bool IsUpdating;
    public bool IsDone;
    public float Progress;
    public string UpdatingDescription = string.Empty;
    public int LoadFileCount;
}
