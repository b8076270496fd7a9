/************************************************************************/
/* E17(协议类型)                                                        */
/************************************************************************/
public enum EAgreementType
{
    /// <summary>
    /// 中文
    /// </summary>
    EAT_Chinese = 0,
    /// <summary>
    /// Numbered implicitly after EAT_Chinese = 0, so EAT_Korea is 1 and EAT_Japan is 2.
    /// </summary>
    EAT_Korea,
    EAT_Japan
}
