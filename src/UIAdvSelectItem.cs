/*
 * Scales a carousel slot by its horizontal distance from a centre x. It creates a remote card view
 * for its card ID only once the slot comes within 1.5 units. Cards further out are hidden, and
 * near the centre the card's info is flagged hidden. A click opens the advance-star UI with the
 * slot's card ID, followed by cards that share its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAdvSelectItem : MonoBehaviour {

    public int m_nCsvId = SYSCardSystem.INVALID_GUID;
    public float m_fCenterPosX = 0;
    private UIRemoteCard m_kCard = null;
    private const float Pos_Hide = 1.5f;
    float m_kTargetPos = 0;
    float m_kDistance = 0;
    float fDefaultX = 0;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(gameObject).onClick += OnSelectCard;
        // Distance is measured in world x, while scale and depth are set in local space.
        m_kDistance = Mathf.Abs(this.gameObject.transform.position.x - m_fCenterPosX);
	}
	
	// Update is called once per frame
	void Update () {
        m_kDistance = Mathf.Abs(this.gameObject.transform.position.x - m_fCenterPosX);



        if (m_kDistance < Pos_Hide)
        {
            fDefaultX = this.gameObject.transform.localScale.x;
            if (m_kCard == null)
            {
                // A slot without a card ID never creates a view and leaves its scale unchanged.
                if(m_nCsvId != SYSCardSystem.INVALID_GUID)         
                {
                    m_kCard = UICardFactory.GetUIRemoteCard();
                    m_kCard.transform.parent = this.gameObject.transform;
                    m_kCard.transform.localPosition = new Vector3(0, 0, -1);
                    m_kCard.transform.localScale = new Vector3(1, 1, 1);

                    Card card = new Card(m_nCsvId, 1, 0);
                    m_kCard.SetReomoteCard(card);
                    m_kCard.gameObject.SetActive(true);

                }
                else
                {
                    return;
                }

            }
            m_kCard.gameObject.SetActive(true);
            // Within 0.15 of the centre the distance snaps to 0, so the centred card reaches full
            // scale.
            if (m_kDistance < 0.15f)
            {
                m_kDistance = 0;
                m_kCard.SetInfoHideFlag(true);
            }
            else
            {
                m_kCard.SetInfoHideFlag(false);
            }
            if ((Pos_Hide - m_kDistance) * 0.2f + 0.4f == fDefaultX)
            {
                return;  
            }
            // Scale runs linearly from 0.4 at distance 1.5 to 0.8 at distance 0. The z value is
            // -100 times the scale, so a centred card gets -80 and an edge card -40.
            this.gameObject.transform.localScale = new Vector3((Pos_Hide - m_kDistance) * (0.4f / 1.5f) + 0.4f, (Pos_Hide - m_kDistance) * (0.4f / 1.5f) + 0.4f, 1);
            this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, -this.gameObject.transform.localScale.x * 100);
           
        }
        else
        {
            if (m_kCard != null)
            {
                m_kCard.gameObject.SetActive(false);
            }
        }
	}

    void OnSelectCard(GameObject kgo)
    {
        GameObject goShengxing = Singleton<UIManager>.Instance().ShowAdvStarUI();
        UIBuduiShengxing kShengxing = goShengxing.GetComponent<UIBuduiShengxing>() as UIBuduiShengxing;

        CSVCard.Item item = CSVCard.Instance().GetItem(m_nCsvId);
        if (item == null)
        {
            return;
        }

        List<int> kSelectedCSVIdList = new List<int>();

        List<int> kSameParentCard = Singleton<SYSCardSystem>.Instance().GetCardCSVIDByChild(item.nParentID, m_nCsvId);
        // The selected card goes first in the list, then each other card with the same parent.
        kSelectedCSVIdList.Add(m_nCsvId);
        for (int i = 0; i < kSameParentCard.Count; i++)
        {
            kSelectedCSVIdList.Add(kSameParentCard[i]);        
        }


        kShengxing.SetParam(kSelectedCSVIdList);


    }
    public void OnInitCard(GameObject kGo)
    {

    }
    public void SetParentID( int nId )
    {

    }

    public void SetData(int nCSVID)
    {
        m_nCsvId = nCSVID;
    }


}
