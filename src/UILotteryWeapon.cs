/*
 * Sends a weapon draw and shows its result. SetData posts CS_MWEAPON_LOTTERY with the draw type
 * and tells SYSMsgWaitSystem to wait for SC_MWEAPON_LOTTERY. The handler for that reply is
 * registered in Awake and removed in OnDestroy, and it adds one weapon icon to the grid for each
 * guid it receives.
 */
using System.IO;
using sanguoprotocol;
using UnityEngine;

/// <summary>
/// The weapon draw (UI_LotteryWeapon): SetData sends the draw (ELotterWeaponType: one or ten); the weapons
/// won (SC_MWEAPON_LOTTERY: their guids, sent after SC_MWEAPON_ADD) are shown as icons in m_kGrid.
/// </summary>
public class UILotteryWeapon : MonoBehaviour
{
    public UIGrid m_kGrid;

    void Awake()
    {
        Singleton<UIManager>.Instance().AddTitleToPanel(gameObject, ETitleButtonType.TBT_RETURN, true);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_MWEAPON_LOTTERY, OnLottery);
    }

    void OnDestroy()
    {
        MessageDispatcher.Instance().UnRegeditMsgFunc((int)ProtocolType.SC_MWEAPON_LOTTERY, OnLottery);
    }

    public void SetData(int nType)
    {
        GameEvent kMsg = new GameEvent();
        kMsg.intparam.Add(nType);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg((int)ProtocolType.SC_MWEAPON_LOTTERY, 0f, 5f);
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_MWEAPON_LOTTERY);
    }

    void OnLottery(int iMsgType, MemoryStream kStream)
    {
        // A reply that does not deserialize to a GameEvent is dropped and shows nothing.
        GameEvent kMsg = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(GameEvent)) as GameEvent;
        if (kMsg == null)
        {
            return;
        }
        // Icons are only ever added, so a second draw puts its icons after those of the first.
        foreach (int nGuid in kMsg.intparam)
        {
            UIMagicWeapon kIcon = SYSMagicWeapon.GetUIWeaponIcon();
            UIManager.AddChild(m_kGrid.gameObject, kIcon.gameObject);
            kIcon.SetWeapon(nGuid);
        }
        // The grid lays out the new icons on its next update.
        m_kGrid.repositionNow = true;
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_LotteryWeapon);
    }
}
