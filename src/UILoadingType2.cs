/*
 * Fills the tip area of the loading screen: Show sets the text and a card from one CSVLoading
 * item, and SetPercent fades the foreground sprites in with load progress.
 */
using UnityEngine;

public class UILoadingType2 : MonoBehaviour
{
	public UISprite[] m_kForeground;
	public UILabel m_kDesc;
	
	/// <summary>
	/// Progress is used directly as alpha, so 0 hides the sprites and 0.5 shows them half
	/// transparent.
	/// </summary>
	public void SetPercent(float fPercent)
	{
	    for (int i = 0; i < m_kForeground.Length; i++)
        {
            m_kForeground[i].alpha = fPercent;
        }
	}
	
	/// <summary>
	/// Each call adds another card under this object.
	/// </summary>
	public void Show(int nLoadingId)
	{
		CSVLoading.Item kItem = CSVLoading.Instance().GetItem(nLoadingId);

		m_kDesc.text = kItem.strDesc;

        UIRemoteCard kRemoteCard = UICardFactory.GetUIRemoteCard();
        UIManager.AddChild(this.gameObject, kRemoteCard.gameObject);
        
        kRemoteCard.SetReomoteCard(new Card(kItem.nCardId1, 1, 0));

        kRemoteCard.gameObject.transform.localPosition = new Vector3(-220f, -2.67409f, -10.0f);
        kRemoteCard.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        kRemoteCard.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
	}

	// Use this for initialization
	void Start () 
	{
	
	}

	void OnDestroy()
	{
	}
}
