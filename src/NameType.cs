/// <summary>Kinds of random name (SYSNameSystem.GetRandomName): a man's, a woman's.</summary>
public enum NameType
{
    NT_ManName,
    NT_WomanName,
    NT_Max,
}
