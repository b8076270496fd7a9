namespace Sanguo.Core.AsyncOperation
{
    /// <summary>
    /// Marks the end of work that a coroutine does for its caller.
    /// </summary>
    public class SyncOperation
    {
        public bool IsDone;
    }
}
