/*
 * Displays an integer as a row of digit sprites cloned from a template sprite. SetNumber destroys
 * the previous digits and rebuilds them. With m_bNavRight set, the digits extend rightward from
 * the origin; otherwise they extend leftward so the last digit sits at the origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITextureNumber : MonoBehaviour {
    public UISprite m_kNumSprite;
    public bool m_bNavRight;
    private int m_nNumber;
    float m_fItemGap = 0.08f;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void MakeTextureNumbers()
    {
        string strNum = m_nNumber.ToString();
 
        m_kNumSprite.gameObject.SetActive(true);
     
        // Step between digits: a template x scale of 20 with a gap of 0.08 gives 21.6.
        float xscale = m_kNumSprite.transform.localScale.x * (1.0f + m_fItemGap);
        Vector3 scale = m_kNumSprite.transform.localScale;

        Vector3 dir;
        List<string> numlist = new List<string>();
		if (m_bNavRight)
		{
			dir = Vector3.right;
			for (int i = 0; i < strNum.Length; i++)
			{
				numlist.Add(strNum.Substring(i, 1));
			}
		}
		else
		{
			dir = Vector3.left;
			for (int i = strNum.Length - 1; i >= 0; i--)
			{
				numlist.Add(strNum.Substring(i, 1));
			}
		}

        // The base name is the template's sprite name without its last character; each character
        // of the number, including a minus sign, is appended to it.
        string baseName = m_kNumSprite.spriteName.Substring(0, m_kNumSprite.spriteName.Length - 1);
		for (int i = 0; i < numlist.Count; i++)
		{
			GameObject item = NGUITools.AddChild(gameObject, m_kNumSprite.gameObject);
			item.transform.localPosition = Vector3.zero + i * xscale * dir;
			item.GetComponent<UISprite>().spriteName = baseName + numlist[i];
			item.transform.localScale = scale;
		}

        m_kNumSprite.gameObject.SetActive(false);
    }

    public void SetColor(Color c)
    {
        bool bActive = gameObject.activeSelf;
        gameObject.SetActive(true);

        // Inactive children are not returned, so the hidden template keeps its own color and
        // digits built later take the template's color.
        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite s in sprites)
        {
            s.color = c;
        }

        gameObject.SetActive(bActive);
    }

    public void SetNumber(int nNumber, float fItemGapPercent)
    {
        // Because m_nNumber starts at 0, a first call with 0 returns here and builds no digits.
        if (nNumber == m_nNumber)
            return;

        // The template is hidden first so the search below, which skips inactive objects, does not
        // destroy it.
        m_kNumSprite.gameObject.SetActive(false);

        m_fItemGap = fItemGapPercent;
        m_nNumber = nNumber;
        bool bActive = gameObject.activeSelf;
        gameObject.SetActive(true);

        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite s in sprites)
        {
            Destroy(s.gameObject);
        }

        MakeTextureNumbers();

        // The object is left in the active state it had before.
        gameObject.SetActive(bActive);
    }
}
