/*
 * Drives one card portrait widget: the frame sprite by quality, the portrait texture, a killed
 * mark, a gray tint, outline and light-level effects, and a top-ranking effect. Particle effects
 * listed in m_arrScaleEffect keep their start size in proportion to the widget's world scale:
 * Awake records each original size, and every frame it is multiplied by the x component of
 * lossyScale. SetTexture stores the card id that SetKilled later looks up in the CSV card table.
 */
using UnityEngine;

public class UIPortrait : MonoBehaviour 
{
    public UISprite m_kOutline;
    public UISprite m_kKilled;
	public UITexture m_kPortrait;
    public GameObject m_kOutlineEffect;	
	public ParticleSystem m_kEffect;
	
	public GameObject m_kLightEffectRoot;	//闪光特效root，用来做隐藏显示
	public GameObject[] m_arrLightEffect;
	
	int m_iCardID = 0;
	public ParticleSystem[] m_arrScaleEffect;
	public float[] m_arrScaleEffectOriStartSize;
	private const float EffectSize = 8.0f;
    public GameObject m_kTopRankingFx;
	
	void Awake()
	{
		m_arrScaleEffectOriStartSize = new float[m_arrScaleEffect.Length];
		for(int i = 0;i< m_arrScaleEffect.Length;++i)
		{
			m_arrScaleEffectOriStartSize[i] = m_arrScaleEffect[i].startSize;
		}
		recalcEffectScale();
	}
	
	void Update()
	{
		recalcEffectScale();
	}
	
	void recalcEffectScale()
	{
		for(int i = 0;i< m_arrScaleEffect.Length;++i)
		{
			// Example: an original size of 2 under a lossyScale.x of 0.5 becomes 1. Working from
			// the stored originals keeps repeated frames from compounding the scale.
			m_arrScaleEffect[i].startSize = gameObject.transform.lossyScale.x * m_arrScaleEffectOriStartSize[i];
		}
	}
	
	public void SetOutline(int nQuality)
	{
		// Qualities 1 to 5 pick a frame sprite; any other value leaves the current sprite in
		// place.
		switch(nQuality)
		{
			case 1:
				m_kOutline.spriteName = "armysmall_card_white";  break;
			case 2:
				m_kOutline.spriteName = "armysmall_card_black";  break;
			case 3:
				m_kOutline.spriteName = "armysmall_card_silvery";break;
			case 4:
				m_kOutline.spriteName = "armysmall_card_gold";   break;
			case 5:
				m_kOutline.spriteName = "DiamondFrame";  		break;
			default: break;
		}
	}
	
	public void SetTexture(int nCardId)
	{
        m_iCardID = nCardId;
        // Hides the killed mark so that a reused portrait does not carry it over to the new card.
        m_kKilled.gameObject.SetActive(false);
        string sPath = CSVUtility.GetWarriorBitIconPortrait(nCardId);
		// A fresh material is created before each load. The last argument is the same path that
		// SetFakeCard passes and that SetDefaultTexture loads directly.
		if(sPath != "none")
		{
            m_kPortrait.material = RenderUtility.CreateMaterial(RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            RenderUtility.LoadUITexture(m_kPortrait, sPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UITexture/card_list/who_small");
		}
		else
		{
			Debug.LogError("Can not find card id: "+nCardId);
		}
	}
	
	public void SetDefaultTexture()
	{
        m_kPortrait.material = RenderUtility.CreateMaterial(RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        RenderUtility.LoadUITexture(m_kPortrait, "Essential/_Sync/UITexture/card_list/who_small", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
        HideAllIcon(false);
	}

    public void SetKilled(bool bFlag)
    {
        CSVCard.Item kCardData = CSVCard.Instance().GetItem(m_iCardID);
        // If the stored id has no CSV row, the method returns without touching the mark.
        if (kCardData == null)
            return;

        if (bFlag)
        {
            m_kKilled.gameObject.SetActive(true);            
        }
        else
        {
            m_kKilled.gameObject.SetActive(false);       
        }
    }

    public void SetOutlineEffect(bool bActive)
    {
		float fSize = gameObject.transform.lossyScale.x;
		// The effect size follows the widget's world scale; for example, a lossyScale.x of 0.5
		// gives 4.
		m_kEffect.startSize = fSize*EffectSize;
        m_kOutlineEffect.SetActive(bActive);
    }
	
	public void SetLightLevel(int nLightLevel)
	{
		if(null != m_kLightEffectRoot && null != m_arrLightEffect)
		{
			// Levels run from 1 to the array length, and for example level 2 shows only element 1.
			// Zero, negative or larger values hide the whole root.
			if(nLightLevel>=1 && nLightLevel<=m_arrLightEffect.Length)
			{
				m_kLightEffectRoot.SetActive(true);
				for(int i = 0; i<m_arrLightEffect.Length; ++i)
				{
					m_arrLightEffect[i].SetActive(i==(nLightLevel-1));
				}
			}
			else
			{
				m_kLightEffectRoot.SetActive(false);
			}
		}
	}

    public void SetTopListFx(bool bFlag)
    {
        m_kTopRankingFx.transform.localScale = new Vector3(1f,1f,1f);
        m_kTopRankingFx.SetActive(bFlag);
    }

	public void SetGray(bool bFlag)
	{
		if(bFlag)
		{
			// Gray dims the color and halves the alpha; false restores opaque white.
			m_kPortrait.color = new Color(0.7f, 0.7f, 0.7f, 0.5f); 
		}
		else
		{
			m_kPortrait.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}
    public void SetFakeCard(string strPath)
    {
        m_kPortrait.material = RenderUtility.CreateMaterial(RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        RenderUtility.LoadUITexture(m_kPortrait, strPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UITexture/card_list/who_small");
        HideAllIcon(false);
    }

    /// <summary>
    /// Only the top-ranking effect is toggled here; SetDefaultTexture and SetFakeCard pass false to
    /// hide it.
    /// </summary>
    private void HideAllIcon(bool flag)
    {
        m_kTopRankingFx.SetActive(flag);
    }
}
