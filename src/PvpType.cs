/// <summary>Kinds of PvP target the manor asks for: a resource plunder, a star fight.</summary>
public enum PvpType
{
    PT_RES = EPVPType.EPVPT_RES_PLUNDER,
    PT_STAR = EPVPType.EPVPT_MAX,
}
