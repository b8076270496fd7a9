/*
 * Shows the enemy at one fixed slot of the player's enemy list, and on the revenge click asks the
 * server to find that player as a resource-PvP target. Init stores the slot and wires the button,
 * and UpdateInfo redraws from the current data.
 */
using sanguoprotocol;
using UnityEngine;

/// <summary>
/// One enemy who plundered the manor: name, power and what was lost; revenge asks to fight that player.
/// </summary>
public class UIResProduceEnemyItem : MonoBehaviour
{
    public UILabel m_kLabName;
    public UILabel m_kLabZhanli;
    public UILabel m_kLabRes;
    public GameObject m_kBtnRevenge;

    private int m_nIndex;
    private int m_nPlayerID;

    public void Init(int nIndex)
    {
        m_nIndex = nIndex;
        UIEventListener.Get(m_kBtnRevenge).onClick += OnRevenge;
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        EnemyAsset kData = PlayerData.Instance().GetDataObject<EnemyAsset>(DataTypeIndex.DTI_Enemy);
        // The slot must be below the list's count; otherwise, or when the asset is missing, the
        // row hides. With 3 enemies, slot 3 hides.
        EnemyAsset.Enemy kEnemy = kData != null && m_nIndex < kData.kEnemies.Count ? kData.kEnemies[m_nIndex] : null;
        gameObject.SetActive(kEnemy != null);
        if (kEnemy == null)
        {
            return;
        }
        // Kept so that OnRevenge targets whoever filled this slot at the last UpdateInfo.
        m_nPlayerID = kEnemy.iPlayerID;
        m_kLabName.text = kEnemy.strName;
        m_kLabZhanli.text = ConstString.Power + ":" + kEnemy.iZhanli;
        m_kLabRes.text = kEnemy.iLostRes.ToString();
    }

    void OnRevenge(GameObject go)
    {
        CSPvPFindTarget kReq = new CSPvPFindTarget();
        kReq.prototype = (short)ProtocolType.CS_PVP_FIND_BATTLE_TARGET;
        // The request names the resource PvP type and the stored player as its target.
        kReq.pvptype = (int)PvpType.PT_RES;
        kReq.targetid = m_nPlayerID;
        Game.Instance().GetNetMsgSender().Send(kReq, ProtocolType.CS_PVP_FIND_BATTLE_TARGET);
    }
}
