/*
 * Adds a selection check box to a card in the dispatch picker. All instances share one static list
 * of selected card guids. Clicking toggles the card's guid in that list, up to the number of free
 * dispatch slots. The check sprite is redrawn on enable and after each click.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDispatchSelectItemCard : MonoBehaviour
{
	public UIDispatchSelectItemCard()
	{
	}

    /// <summary>
    /// Static, so every card and the picker see the same selection; it persists until
    /// ClearSelected.
    /// </summary>
    public static List<int> kSelectedList = new List<int>();

    public List<int> GetSelectedList()
    {
        return kSelectedList;
    }

    public void ClearSelected()
    {
       kSelectedList.Clear();
    }
    public int GetSelectedCount()
    {
        return kSelectedList.Count;
    }

    void Start()
    {
        UICard kCard = gameObject.GetComponent<UICard>();

        var kPlayerCard = gameObject.GetComponent<UIPlayerCard>();

        // Disabling does not stop Start, so the guard returns before the check box line below.
        if (kCard == null || kPlayerCard == null || !kPlayerCard.enabled)
        {
            enabled = false;
            return;
        }

        kCard.m_kCheckBox.SetActive(true);

        updateCheckState();
    }

    /// <summary>
    /// The handler is added on enable and removed on disable, so repeated enable cycles never stack
    /// click handlers.
    /// </summary>
    void OnEnable()
    {
        updateCheckState();
        UIEventListener.Get(gameObject).onClick += OnCardClick;
    }

    void OnDisable()
    {
        UIEventListener.Get(gameObject).onClick -= OnCardClick;
    }

    void updateCheckState()
    {
        UICard kCard = gameObject.GetComponent<UICard>();
        if (kCard == null)
        {
            return;
        }

        UIPlayerCard kPlayerCard = gameObject.GetComponent<UIPlayerCard>();
        if (kPlayerCard == null)
        {
            return;
        }

        // If the guid matches no owned card, the sprite is left unchanged.
        int nGuid = kPlayerCard.GetGuid();
        Card kCardData = SYSCardSystem.Instance().FindOneCard(nGuid);
        
        if (kCardData == null)
        {
            return;
        }

        if (kSelectedList.Contains(nGuid))
        {
			kCard.m_kCheckSpr.spriteName = UICard.strChecked;
        }
        else
        {
			kCard.m_kCheckSpr.spriteName = UICard.strUncheck;
        }
    }

    void OnCardClick(GameObject kGo)
    {
        UIPlayerCard kPlayCard = gameObject.GetComponent<UIPlayerCard>();

        if (kPlayCard == null)
        {
            return;
        }
        int nGuid = kPlayCard.GetGuid();

        if (kSelectedList.Contains(nGuid))
        {
            kSelectedList.Remove(nGuid);
        }
        else
        {
            // New picks are capped at the free slots: with a maximum of 5 and 3 dispatched, at
            // most 2 cards can be selected. Deselecting is never blocked.
            if (kSelectedList.Count >= SysDispatch.Instance().GetMaxCardCount() - SysDispatch.Instance().GetAccreditCardNum())
            {
                return ;
            }
			
			AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "UIAudio/Select");
			
            kSelectedList.Add(nGuid);
        }

        updateCheckState();
    }
}
