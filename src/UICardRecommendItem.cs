/*
 * Shows a recommended card's portrait and name for a card id, or hides itself when the id is
 * invalid; clicks can open a card tip.
 */
using UnityEngine;

public class UICardRecommendItem : MonoBehaviour {
	private UIPortraitById m_kItem;

	public UILabel m_kCardName;

	private int m_kCardID;

	private bool m_bCanShowTip = true;

	public void SetCardID(int nId, bool bFlag)
	{
		this.m_kCardID = nId;
		this.m_bCanShowTip = bFlag;
		// The portrait is created on the first call and reused afterwards; it is parented here
		// only when the id is valid.
		if (this.m_kItem == null)
		{
			this.m_kItem = UICardFactory.GetUIPortraitById();
		}
		if (nId != SYSCardSystem.INVALID_GUID)
		{
			Card card = new Card(nId, 1, 0);
			this.m_kItem.SetCard(card);
			this.m_kItem.transform.parent = base.gameObject.transform;
			this.m_kItem.transform.localPosition = new UnityEngine.Vector3(0f, 0f, -5f);
			this.m_kItem.transform.localScale = new UnityEngine.Vector3(0.8f, 0.8f, 0.8f);
			this.m_kItem.gameObject.SetActive(true);
			this.m_kCardName.text = card.Name();
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void OnClick()
	{
		// NGUI's click message; the tip opens only when the flag passed to SetCardID was false.
		if (!this.m_bCanShowTip)
		{
			Singleton<SYSCardSystem>.Instance().ShowCardTip(this.m_kCardID, false);
		}
	}
}
