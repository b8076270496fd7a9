/// <summary>A guild war warrior: its act (EGuildWarActionType), the buildings it goes from and to, and when its countdown ends (Time.time).</summary>
public class GuildBattleWarriorData
{
    public int m_iGuildID;
    public int m_iState;
    public int m_iFromBuilding;
    public int m_iToBuilding;
    public float m_fEndTime;
    public bool m_bAlive;
}
