using UnityEngine;

/// <summary>The battle lottery panel (UI_BATTLE_CARD_LOTTERY) after a won level; its OK closes it (MN_BattleLotteryUIClose).</summary>
public class UIBattleLottery : MonoBehaviour
{
    public GameObject m_btnOK;

    void Start()
    {
        UIEventListener.Get(m_btnOK).onClick += OnOK;
    }

    private void OnOK(GameObject kGo)
    {
        MessageHelper.Broadcast(MessageName.MN_BattleLotteryUIClose);
    }
}
