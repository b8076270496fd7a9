using UnityEngine;
using sanguoprotocol;

/// <summary>
/// A card's details as a pop-up (UI_Card_Tip_Prefab, with UICardDetail); a click on it closes it.
/// </summary>
public class UICardTip : MonoBehaviour
{
    public void SetData(SingleCard kSingle, Card kCard, int nGuid, bool bCanShow, bool bSelf)
    {
        GetComponent<UICardDetail>().SetCardData(kCard, nGuid, kSingle);
        UIEventListener.Get(gameObject).onClick = OnClose;
    }

    void OnClose(GameObject kGo)
    {
        Destroy(gameObject);
    }
}
