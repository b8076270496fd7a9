/// <summary>
/// 
/// 用于记录键盘里面所有的按键。
/// 
/// </summary>
public enum EInputCode : uint
{
    /// <summary>
    /// 暂时用不到，ctrl，shift，。。alt
    /// </summary>
	KeyCode_CtrlTab = 0x0001,

    /// <summary>
    /// Movement keys use 0x10 to 0x13, apart from KeyCode_CtrlTab at 0x0001.
    /// </summary>
    KeyCode_W = 0x0010,
    KeyCode_A = 0x0011,
    KeyCode_S = 0x0012,
    KeyCode_D = 0x0013,
};
