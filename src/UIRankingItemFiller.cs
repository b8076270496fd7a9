using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a rank list: its rank, its texts, its background and the player it shows; a click selects the
/// player in the list (UIRankingItem).
/// </summary>
public class UIRankingItemFiller : MonoBehaviour
{
    public UILabel m_kLabRank;
    public CP_LabelFiller m_kFiller;
    public UISprite m_kBackground;
    public UISprite m_kSelectSprite;
    private int m_nPlayerID;

    void Start()
    {
        m_kSelectSprite.gameObject.SetActive(false);
    }

    public void SetRank(int nRank, List<string> kTexts, Color kColor, int nPlayerID)
    {
        m_kLabRank.text = nRank.ToString();
        m_kFiller.Fill(kTexts);
        m_kBackground.color = kColor;
        m_nPlayerID = nPlayerID;
    }

    public int GetPlayerID()
    {
        return m_nPlayerID;
    }

    void OnClick()
    {
        UIRankingItem kList = NGUITools.FindInParents<UIRankingItem>(gameObject);
        if (kList != null)
        {
            kList.OnRankItemSelect(m_nPlayerID);
        }
    }
}
