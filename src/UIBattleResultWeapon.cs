/*
 * Shows up to four magic-weapon buttons earned in battle, with a tip while one is pressed. Update
 * polls the battle system each frame. When weapons are pending, it appends them to m_lWeapons,
 * fills a button per weapon with an icon prefab, and then clears the pending list so the same
 * batch is not read again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBattleResultWeapon : MonoBehaviour
{
	private const int weaponcount = 4;
	public GameObject[] m_kBtns;
	public GameObject m_kTips;
	public Transform m_kTranTipBG;
    private int[] m_nClickWeapon = new int[weaponcount];
	private List<int> m_lWeapons = new List<int>();
	private GameObject m_kTip;
	void Awake()
	{
		m_kTips.SetActive (false);
	}
	void Start()
	{
		for (int i = 0; i < weaponcount; ++i)
		{
			UIEventListener.Get(m_kBtns[i]).onPress += OnPress;
			m_kBtns[i].SetActive(false);
		}
	}

	void Update()
	{
		List<int> weapons = Singleton<SYSBattleSystem>.Instance().GetBattleWeapons();
		if(weapons != null && weapons.Count > 0)
		{
			int count = 0;
			// Buttons are indexed by position in m_lWeapons, which OnPress relies on to map a
			// pressed button back to its weapon.
			m_lWeapons.AddRange(weapons);
			foreach(int weapon in m_lWeapons)
			{
				m_kBtns[count].SetActive(true);
				GameObject item = ResourceMgr.SyncLoadResource("UI/UIWeaponIconPrefab", true);
				// If the prefab fails to load, this returns before ClearBattleWeapons, so the
				// pending weapons are read again next frame.
				if(item == null)
					return;
				UIManager.AddChild(m_kBtns[count], item);
				item.SetActive(true);
				item.GetComponent<UIMagicWeapon>().SetWeapon(weapon);
				count++;
			}
			Singleton<SYSBattleSystem>.Instance().ClearBattleWeapons();
		}
	}
	void OnPress(GameObject go,bool flag)
	{
		// Releasing destroys the tip. Pressing creates at most one tip, parented to the pressed
		// button 160 units up and 5 units toward the camera, then fills it with that button's
		// weapon.
		if(!flag && m_kTip!=null)
		{
			Destroy(m_kTip);
		}
		else
		{
			if (m_kTip == null)
			{
				m_kTip = Singleton<UIManager>.Instance().ShowTip();
				m_kTip.transform.parent = go.transform;
				m_kTip.transform.localPosition = new Vector3(0,160,-5);
			}
			for(int i=0;i<m_lWeapons.Count;i++)
			{
				if(go == m_kBtns[i])
				{
					m_kTips.SetActive(true);
					MagicWeapon weapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_lWeapons[i]);
					List<string> strDesc = Singleton<SYSMagicWeapon>.Instance().GetWeaponTipDesc(weapon);
					UITip tip = m_kTip.GetComponent<UITip>();
					if(tip == null) return;
					tip.SetWeapon(weapon);
					return;
				}
			}
		}

	}
}
