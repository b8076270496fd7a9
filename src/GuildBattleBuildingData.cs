/// <summary>A guild war building: the guild that holds it (0: none).</summary>
public class GuildBattleBuildingData
{
    public int m_iOwnerID;
}
