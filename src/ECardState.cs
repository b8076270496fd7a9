/// <summary>
/// States shown on a small card's face.
/// </summary>
public enum ECardState
{
    ECS_Zheng,
    ECS_Gui,
    ECS_Sheng,
    ECS_Max
}
