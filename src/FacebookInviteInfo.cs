using System.Collections.Generic;

/// <summary>
/// The friends the player invited and the invite rewards taken.
/// </summary>
public class FacebookInviteInfo
{
    public List<string> m_strInviteId;
    public List<int> m_iRewardId;

    public FacebookInviteInfo()
    {
        m_strInviteId = new List<string>();
        m_iRewardId = new List<int>();
    }

};
