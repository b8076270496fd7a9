/// <summary>
/// The battle's run mode for the player's auto-battle setting: manual alone, or manual with auto.
/// </summary>
public enum BattleRunMode
{
    EBBattleManualFollow = EDllRunMode.RM_MANUAL,
    EBBattleManuaAuto = EDllRunMode.RM_MANUAL | EDllRunMode.RM_AUTO,
}
