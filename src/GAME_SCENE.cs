/// <summary>
/// Scene numbers compared with Game.GetCurScene(): the loading scenes lie in [LOADING_DEFAULT, LOADING_FORMAL).
/// </summary>
public static class GAME_SCENE
{
    public const int LOADING_DEFAULT = (int)ELevel.LVL_ScenesTransition;
    public const int LOADING_FORMAL = LOADING_DEFAULT + 1;
}
