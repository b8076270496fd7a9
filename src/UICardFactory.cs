using UnityEngine;

// Card UI
public class UICardFactory {
	public static UILotteryShow GetUILotteryCardItem(bool singlecard = false)
	{
		// Loads the lottery card prefab and initialises it in single-card or multi-card mode
		// before handing it back.
		UILotteryShow kShow = ResourceMgr.LoadUIResources("UI/UI_LotteryCard_Prefab").GetComponent<UILotteryShow>();
		kShow.Init (singlecard);
		return kShow;
	}
	 
	// Return new player card item
	public static UIPlayerCard GetUIPlayerCard() {
		// The player and remote big cards share one prefab and differ only in which component is
		// fetched from it.
		return ResourceMgr.SyncLoadResource("UI/UIBigCard_Prefab", true).GetComponent<UIPlayerCard>();
	}
	 
	// Return new remote card item
	public static UIRemoteCard GetUIRemoteCard() {
		return ResourceMgr.SyncLoadResource("UI/UIBigCard_Prefab", true).GetComponent<UIRemoteCard>();
	}
	 
	// Return new small player card (GUID)
	public static UISmallCardByGuid GetUISmallCardByGuid() {
		// Both small-card variants come from the same prefab, one looked up by GUID and the other
		// by card id.
		return ResourceMgr.SyncLoadResource("UI/UISmallCard_Prefab", true).GetComponent<UISmallCardByGuid>();
	}
	 
	// Return new small player card (Card Id)
	public static UISmallCardById GetUISmallCardById() {
		return ResourceMgr.SyncLoadResource("UI/UISmallCard_Prefab", true).GetComponent<UISmallCardById>();
	}
	 
	// Return new portrait card item (by GUID)
	public static UIPortraitByGuid GetUIPortraitByGuid() {
		return ResourceMgr.SyncLoadResource("UI/UIPortrait_Prefab", true).GetComponent<UIPortraitByGuid>();
	}
	 
	// Return new portrait card item (by CARD ID)
	public static UIPortraitById GetUIPortraitById() {
		return ResourceMgr.SyncLoadResource("UI/UIPortrait_Prefab", true).GetComponent<UIPortraitById>();
	}
}
