/// <summary>The guild war's stages: deploying (defend only), then the battle.</summary>
public enum EGuildWarStage
{
    EGWS_MOVE = 1,
    EGWS_BATTLE = 2,
}
