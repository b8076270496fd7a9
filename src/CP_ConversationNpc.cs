using UnityEngine;

/// <summary>
/// A town NPC's conversation part: the NPC id (CSVNPC) that a tap on it talks to.
/// </summary>
public class CP_ConversationNpc : MonoBehaviour
{
    public int m_nNpcId;

    /// <summary>
    /// A tap on the NPC: the hero walks to it and talks, unless it is the story's next NPC, whose
    /// talk is the story's.
    /// </summary>
    void OnClick()
    {
        if (Singleton<SYSTaskSystem>.Instance().GetNextNPCID() != m_nNpcId)
        {
            CityPlayer.SetCurConvNPCID(m_nNpcId);
        }
        else
        {
            CityPlayer.SetCurConvNPCID(-1);
        }
        MessageHelper.Broadcast<CSVNPC.Item>(MessageName.MN_PlayerGoto, CSVNPC.Instance().GetItem(m_nNpcId));
    }
}
