public enum EBrowseState
{
    /// <summary>
    /// BS_Default is 0, the value of an unset field.
    /// </summary>
    BS_Default,         //默认
    BS_Decompose,       //分解
}
