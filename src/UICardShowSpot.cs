/*
 * A row of indicator sprites where only the entry at the current index uses the checked sprite
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICardShowSpot : MonoBehaviour 
{
    public string m_strChecked = string.Empty;
    public string m_strUncheck = string.Empty;

    #region 显示卡牌位置
    public List<UISprite> m_arrSprite = new List<UISprite>();
    #endregion

    #region 显示卡牌位置
    /// <summary>
    /// Clamps the index into range, so with 5 sprites an index of 7 marks sprite 4 and -2 marks
    /// sprite 0.
    /// </summary>
    public void SetChecked(int nIndex)
    {
        if (m_arrSprite.Count <= 0)
        {
            return;
        }

        if (nIndex <= 0)
        {
            nIndex = 0;
        }
        if (nIndex >= m_arrSprite.Count)
        {
            nIndex = m_arrSprite.Count - 1;
        }
        for (int i = 0; i < m_arrSprite.Count; i++)
        {            
            string strSprite = i == nIndex ? m_strChecked : m_strUncheck;            
            m_arrSprite[i].spriteName = strSprite;
        }
    }
    #endregion
}
