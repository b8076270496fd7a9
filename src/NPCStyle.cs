/// <summary>
/// A card's style (CSVCard nStyle) as a dispatched NPC model and dialog set; 100 is a girl.
/// </summary>
public class NPCStyle
{
    public const int NPC_STYLE_MJ = 1;
    public const int NPC_STYLE_JJ = 2;
    public const int NPC_STYLE_ZJ = 3;
    public const int NPC_STYLE_CS = 4;
    public const int NPC_STYLE_MJ_BACKUP = 5;
    public const int NPC_STYLE_JJ_BACKUP = 6;
    public const int NPC_STYLE_ZJ_BACKUP = 7;
    public const int NPC_STYLE_CS_BACKUP = 8;
    public const int NPC_STYLE_GIRL = 100;
}
