/*
 * Shows a card-style death banner for a caster on that caster's side of the screen. Show positions
 * the root by side and dock offset, then fills in the name, the card, side-coloured frames and a
 * side-specific label texture. _playAnim mirrors the layout to the caster's side, and Show then
 * starts particles and sounds. Finally it runs WaitToPlay, which hides the label objects after
 * 1.25 s.
 */
using UnityEngine;
using System.Collections;

public class UIDeath : MonoBehaviour
{
	public UITexture m_kCard;
	
	public GameObject m_kNameSmall1;
	public GameObject m_kNameSmall2;
	
	public UILabel m_kWarriorName;

	public GameObject m_kWenziRoot;
	
	public GameObject m_kCardRoot;
	
	public GameObject m_kRootObj;

	const int ms_nMaxTextures = 3;
	public UITexture[] m_kFrameTexures = new UITexture[ms_nMaxTextures];
	/// <summary>
	/// Base paths for the three frame textures; _setFrameTextures appends "_red" or "_blue" by
	/// side, giving for example UI/SkillCast/J_03_red.
	/// </summary>
	string[] m_kStrTextures = new string[ms_nMaxTextures]
	{
		"UI/SkillCast/J_03",
		"UI/SkillCast/J_04",
		"UI/SkillCast/J_04",
	};
		
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
	
	public void Show(string strCardTexture, int nSkillID, int nCasterGID, string strCasterName)
	{
		ESide eCasterSide = SanguoDef.GetSide(nCasterGID);
		if (eCasterSide == ESide.SIDE_Red)
		{
			// Red sits on the left at -34 minus the dock offset; blue mirrors it at +34 plus the
			// offset.
			m_kRootObj.transform.localPosition = new Vector3(-34, 0, 0) - new Vector3(UIUtility.GetDockOffsetX(), 0.0f, 0.0f);
		}
		else
		{
			m_kRootObj.transform.localPosition = new Vector3(34, 0, 0) + new Vector3(UIUtility.GetDockOffsetX(), 0.0f, 0.0f);
		}
		
		m_kWarriorName.text = strCasterName;
		RenderUtility.LoadUITexture(m_kCard, strCardTexture, RenderUtility.MATERIALTYPE.MT_UNLIT_TEXTRUE, "Essential/_Sync/Card/Big/who");
		
		string strSkillDisplayTexture = getSkillDisplayTexture(nSkillID, nCasterGID);
		Texture2D kTexture = ResourceMgr.LoadTexture2D(strSkillDisplayTexture);
		// If the label texture fails to load, only an error is logged and the two label objects
		// keep their previous state.
		if(kTexture != null)
		{
			m_kNameSmall1.renderer.material.mainTexture = kTexture;
			m_kNameSmall2.renderer.material.mainTexture = kTexture;
			
			m_kNameSmall1.SetActive(true);
			m_kNameSmall2.SetActive(true);
		}
		else
		{
			Debug.LogError("cant find skillDisplayType texture : " + strSkillDisplayTexture);
		}
		
		_setFrameTextures(nCasterGID);
		_playAnim(nCasterGID);

		ResourceMgr.StartParticleEmitters(gameObject);

		AudioPlayer.Instance().Play(AUDIO_TYPE.AT_CARD, "battlefield/skill/UISkillCardAppear");	

		StartCoroutine(WaitToPlay());

		Game.Instance().GetBattlefield().GetAudioLogic().PlayDeath(nCasterGID);
	}
	
	void _setFrameTextures(int nCasterGID)
	{
		string strColor = (SanguoDef.GetSide(nCasterGID) == ESide.SIDE_Red)?"_red":"_blue";
		for (int i = 0; i < ms_nMaxTextures; ++i)
		{
			RenderUtility.LoadUITexture(m_kFrameTexures[i], m_kStrTextures[i] + strColor, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT, null);
		}
	}
	
	void _playAnim(int nCasterGID)
	{
		ESide eSide = SanguoDef.GetSide(nCasterGID);
		
		Vector3 vPos = m_kWenziRoot.transform.localPosition;
		if (eSide == ESide.SIDE_Red)
		{
			vPos.x = -46;
		}
		else
		{
			vPos.x = 46;
		}
		m_kWenziRoot.transform.localPosition = vPos;

		// The American-language layout is set before the mirroring below, so its -244 x values
		// flip to +244 for a blue caster.
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			m_kCard.transform.localPosition = new Vector3(-244, m_kCard.transform.localPosition.y, m_kCard.transform.localPosition.z);
			m_kWarriorName.transform.localPosition = new Vector3(-244, -230, m_kWarriorName.transform.localPosition.z);
			m_kWarriorName.transform.localScale = new Vector3(35, 35, 1);
			m_kFrameTexures[0].transform.localPosition = new Vector3(-244, -230, 0.5f);
			m_kFrameTexures[0].transform.localScale = new Vector3(388.7953f, 65, m_kFrameTexures[0].transform.localScale.z);
		}

		foreach (UITexture go in m_kFrameTexures)
		{
			_trans2Side(go.gameObject, eSide);
		}

		_trans2Side(m_kCard.gameObject, eSide);
		_trans2Side(m_kWarriorName.gameObject, eSide);

		ResourceMgr.ReplayAnimatioinForwards(gameObject, 1.0f);
	}

	/// <summary>
	/// Forces the object's x sign to match the side while keeping its size: red is negative and
	/// blue positive, so 244 becomes -244 for red.
	/// </summary>
	void _trans2Side(GameObject kObj, ESide side)
	{
		Vector3 vec3Pos = kObj.transform.localPosition;
		if (side == ESide.SIDE_Red)
		{
			vec3Pos.x = -(Mathf.Abs(vec3Pos.x));
		}
		else
		{
			vec3Pos.x = Mathf.Abs(vec3Pos.x);
		}
		kObj.transform.localPosition = vec3Pos;
	}
	
	/// <summary>
	/// The label path is chosen only by the caster's side.
	/// </summary>
	string getSkillDisplayTexture(int nSkillID, int nCasterGID)
	{
		string strTextureName = string.Empty;
		
		string strSkillPath = "UI/SkillText/";
		
		if(SanguoDef.GetSide(nCasterGID) == ESide.SIDE_Red)
		{
			strTextureName = "CheTui_Tex";
		}
		else
		{
			strTextureName = "JiKui_Tex";
		}
		
		return strSkillPath + strTextureName;
	}

	/// <summary>
	/// Plays the death sound at once, then after 1.25 s hides both label objects that Show turned
	/// on.
	/// </summary>
	IEnumerator WaitToPlay()
	{
		AudioPlayer.Instance().Play(AUDIO_TYPE.AT_CARD, "battlefield/skill/death");
		
		yield return new WaitForSeconds(1.25f);

		m_kNameSmall1.SetActive(false);
		m_kNameSmall2.SetActive(false);
	}
}
