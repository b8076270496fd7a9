/// <summary>
/// A card's troop type, numbered as EMiliType.
/// </summary>
public enum EWarriorType
{
    EWarrior_SpearMan = EMiliType.MT_QiangBing,
    EWarrior_Archer = EMiliType.MT_GongBing,
    EWarrior_Cavalry = EMiliType.MT_QiBing,
    EWarrior_MaxType = EMiliType.MT_Count
}
