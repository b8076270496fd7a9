/// <summary>
/// Tells what kind of scene a map (ELevel) is.
/// </summary>
public class SYSSceneHelp : Singleton<SYSSceneHelp>
{
    public SceneType GetPlayerSceneType(int nMapID)
    {
        switch ((ELevel)nMapID)
        {
            case ELevel.LVL_Town:
            case ELevel.LVL_Jinzhou:
            case ELevel.LVL_Junying:
                return SceneType.ST_CITY;
            case ELevel.LVL_BattleField_0:
            case ELevel.LVL_BattleField_1:
            case ELevel.LVL_BattleField_2:
            case ELevel.LVL_BattleField_3:
                return SceneType.ST_BATTLEFIELD;
            case ELevel.LVL_Guild_Day:
            case ELevel.LVL_Guild_Night:
                return SceneType.ST_Guild;
            case ELevel.LVL_Guild_Battle:
                return SceneType.ST_Guild_War;
            case ELevel.LVL_Start:
            case ELevel.LVL_CharCreate:
            case ELevel.LVL_ScenesTransition:
            case ELevel.LVL_Disconnection:
                return SceneType.ST_OTHER;
        }
        return SceneType.ST_NONE;
    }

    public bool IsInCityScene(int nMapID)
    {
        return GetPlayerSceneType(nMapID) == SceneType.ST_CITY;
    }

    /// <summary> In a scene of the game world (city, battlefield, guild), past log-in and loading. </summary>
    public bool IsInGameScene(int nMapID)
    {
        SceneType eType = GetPlayerSceneType(nMapID);
        return eType != SceneType.ST_OTHER && eType != SceneType.ST_NONE;
    }
}
