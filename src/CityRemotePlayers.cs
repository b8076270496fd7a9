using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town scene's other players (placed in the scene in the editor): a RemoteCityPlayer for each player in view
/// (SYSRemotePlayerSystem, from the server's view messages), up to QualityManager.MaxActivePlayer, set on the map's
/// CSVMovePosition points; one that leaves the view goes.
/// </summary>
public class CityRemotePlayers : MonoBehaviour
{
    private Dictionary<uint, GameObject> m_kPlayers = new Dictionary<uint, GameObject>();
    private List<uint> m_kGone = new List<uint>();

    void Update()
    {
        Dictionary<uint, SYSRemotePlayerSystem.RemotePlayer> kInView = Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerInfo();
        m_kGone.Clear();
        foreach (uint uiPlayerID in m_kPlayers.Keys)
        {
            if (!kInView.ContainsKey(uiPlayerID))
            {
                m_kGone.Add(uiPlayerID);
            }
        }
        for (int i = 0; i < m_kGone.Count; ++i)
        {
            Destroy(m_kPlayers[m_kGone[i]]);
            m_kPlayers.Remove(m_kGone[i]);
        }
        foreach (SYSRemotePlayerSystem.RemotePlayer kPlayer in kInView.Values)
        {
            if (m_kPlayers.Count >= Singleton<QualityManager>.Instance().MaxActivePlayer)
            {
                break;
            }
            if (!m_kPlayers.ContainsKey(kPlayer.playerid))
            {
                GameObject kGo = new GameObject(kPlayer.playername);
                kGo.transform.parent = transform;
                kGo.AddComponent<Animation>();
                kGo.AddComponent<RemoteCityPlayer>().SetPlayerInfo(kPlayer.zhanLevel, kPlayer.playername);
                m_kPlayers[kPlayer.playerid] = kGo;
            }
        }
    }
}
