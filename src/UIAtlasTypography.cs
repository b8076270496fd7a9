/*
 * Lays out a row of sprites as a word or number. Show hides every sprite, gives names to the first
 * ones, sizes them and centers the row horizontally. The other setters change alpha, tint or depth
 * on every sprite in the list. Update writes field a into each sprite's alpha every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlasTypography : MonoBehaviour
{
	public float			a			= 1.0f;
	public float			scale		= 1.0f;
	
	public List<UISprite>	m_kSpriteList = new List<UISprite>();
	
	// Update is called once per frame
	void Update ()
	{
		foreach (var sprite in m_kSpriteList) 
		{
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,a);
		}
	}
	
	public void Show(List<string> kSpriteNameList, float offset = 0.0f)
	{
		_setAllActive(false);
		
		// Asking for more names than there are sprites logs an error and leaves every sprite
		// hidden, because _setAllActive(false) has already run.
		if(kSpriteNameList.Count > m_kSpriteList.Count)
		{
			Debug.LogError("[UIAtlasTypography] sprite out of range");
			return;
		}
		
		float spaceH = 0;
		
		List<float> spriteW = new List<float>();
		for(int i = 0; i < kSpriteNameList.Count; ++i)
		{
			m_kSpriteList[i].spriteName = kSpriteNameList[i];
			
			m_kSpriteList[i].MakePixelPerfect();
			
			// scale multiplies the size MakePixelPerfect just set, and localScale.x is then taken
			// as the sprite's width.
			m_kSpriteList[i].gameObject.transform.localScale *= scale;
			
			float sw = m_kSpriteList[i].gameObject.transform.localScale.x;
			
			// spriteW holds each sprite's start offset, which is the running width of the sprites
			// before it.
			spriteW.Add(spaceH);
			spaceH += sw;
			
			m_kSpriteList[i].gameObject.SetActive(true);
		}
		
		float s = (float)spaceH / 2.0f;
		for(int i = 0; i < spriteW.Count; ++i)
		{
			// Example: widths 20 and 30 give a total of 50 and s = 25, so with offset 0 the x
			// values are -25 and -5. A nonzero offset pulls each later sprite left by offset times
			// its index.
			float v = -s + spriteW[i] - offset * i;
			m_kSpriteList[i].transform.localPosition = new Vector3(v, 0, 0);
		}
	}
	
	public void SetAlpha(float fAlpha)
	{
		foreach(UISprite kSprite in m_kSpriteList)
		{
			kSprite.alpha = fAlpha;
		}
	}
	
	public void SetColor(float r, float g, float b)
	{
		foreach(UISprite kSprite in m_kSpriteList)
		{
			float a = kSprite.alpha;
			kSprite.color = new Color(r, g, b, a);
		}
	}

	public void SetColor(Color clr)
	{
		foreach(UISprite kSprite in m_kSpriteList)
		{
			float a = kSprite.alpha;
			kSprite.color = new Color(clr.r, clr.g, clr.b, a);
		}
	}
	
	public void SetDepth(int nDepth)
	{
		foreach(UISprite kSprite in m_kSpriteList)
		{
			kSprite.depth = nDepth;
		}
	}
	
	void _setAllActive(bool bActive)
	{
		foreach(UISprite kSprite in m_kSpriteList)
		{
			kSprite.gameObject.SetActive(bActive);
		}
	}
}
