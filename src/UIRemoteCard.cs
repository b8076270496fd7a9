/*
 * Forwards card, weapon, display type and info-hide settings to the UICard component on the same
 * GameObject, looking it up on every call, and SetReomoteCard always marks the card as free.
 */
using UnityEngine;

public class UIRemoteCard : MonoBehaviour {
	
    public void SetReomoteCard(Card kCard)
    {
        this.gameObject.GetComponent<UICard>().SetCard(kCard,ECardUsingState.CUS_Free);        
    }

    public void SetRemoteData(Card kCard,MagicWeapon kWeapon)
    {
        this.gameObject.GetComponent<UICard>().SetCard(kCard, kWeapon);
    }

    public void SetDisplayType(EBigCardDisplayType eDisplayType)
    {
        this.gameObject.GetComponent<UICard>().SetDisplayType(eDisplayType);
    }

    public void SetInfoHideFlag(bool flag)
    {
        this.gameObject.GetComponent<UICard>().SetInfoHide(flag);
    }

}
