/*
 * Fills a luna-card activity page from an activity table row and the player's luna-card data, and
 * draws two day counts as digit sprites. SetData hides the page and returns false for a row whose
 * type is not 14. It returns false without changing visibility when the row, the asset or a
 * matching card entry is missing. Each count goes through _setNumber, which turns each digit into
 * a sprite name with _getNumSprString.
 */
using UnityEngine;
using System;

public class UIActivityPageLunaCard : MonoBehaviour {
	/// <summary>
	/// Both digit arrays hold this many sprites, so only values from 0 to 99 can be shown.
	/// </summary>
	private const Int32 MAX_CNT_DAYSNUM = 2;
	public UILabel m_labelActivityTime;
	public UISprite[] m_spriteRewardDaysNum = new UISprite[MAX_CNT_DAYSNUM];
	public UISprite[] m_spriteLunaCardDaysNum = new UISprite[MAX_CNT_DAYSNUM];

	// Use this for initialization
	void Start () {
	}
	
	public Boolean SetData(Int32 iActivityID) {
		CSVActivity.Item actItem = CSVActivity.Instance().GetItem(iActivityID);
		if (actItem == null) return false;

		if (actItem.nType != 14) {
			this.gameObject.SetActive(false);
			return false;
		}

		sanguoprotocol.SCLunaCardData targetLunaCardData = null;
		sanguoprotocol.SCLunaCardAsset lunaCardAsset = PlayerData.Instance().GetDataObject<sanguoprotocol.SCLunaCardAsset>(DataTypeIndex.DTI_LunaCardAsset);
		if (lunaCardAsset == null) {
			return false;
		}
		// The first entry whose activity ID matches is used, and any later duplicates are ignored.
		foreach (var eachLunaCardData in lunaCardAsset.kLunaCardDatas) {
			if (iActivityID == eachLunaCardData.iActivityID) {
				targetLunaCardData = eachLunaCardData; break;
			}
		}

		if (targetLunaCardData == null)
			return false;


		m_labelActivityTime.text = actItem.strDefaultTimeDes;
		Int32 iRewardDaysRemain = 0;
		if (true == targetLunaCardData.bPaid) {
			// An unpaid card shows 0. The gap between end time and server time is cut down to
			// whole days: 200000 seconds left gives 2.
			iRewardDaysRemain = (Int32)(targetLunaCardData.iCDEndTime - Singleton<UT_TimeSystem>.Instance().GetServerTime()) / 60 / 60 / 24;
		}
		_setNumber(m_spriteRewardDaysNum, iRewardDaysRemain, MAX_CNT_DAYSNUM);
		_setNumber(m_spriteLunaCardDaysNum, actItem.nParam3, MAX_CNT_DAYSNUM);
		this.gameObject.SetActive(true);
		return true;
	}

	private void _setNumber(UISprite[] rSprNumList, Int32 iValue, Int32 maxNumCount) {
		foreach (UISprite eachSpriteNum in rSprNumList) {
			eachSpriteNum.gameObject.SetActive(false);
		}
		// With maxNumCount 2 the limit is 10^2 - 1 = 99, so 100 or any negative value leaves every
		// sprite hidden.
		if (iValue > (Int32)Math.Pow(10.0, maxNumCount) - 1 || iValue < 0) {
			return;
		}

		string strNum = iValue.ToString();
		// Digits fill sprites from index 0, so 7 lights only the first sprite and 42 shows '4'
		// then '2'.
		for (Int32 i = 0; i < (Int32)strNum.Length; ++i) {
			rSprNumList[i].spriteName = _getNumSprString(strNum[i]);
			rSprNumList[i].gameObject.SetActive(true);
		}
	}

	private string _getNumSprString(char cNum) {
		switch(cNum) {
			case '0':
				return "Zero0_Tex";
			case '1':
				return "One1_Tex";
			case '2':
				return "Two2_Tex";
			case '3':
				return "Three3_Tex";
			case '4':
				return "Four4_Tex";
			case '5':
				return "Five5_Tex";
			case '6':
				return "Six6_Tex";
			case '7':
				return "Seven7_Tex";
			case '8':
				return "Eight8_Tex";
			case '9':
				return "Nine9_Tex";
			default:
				return "Zero0_Tex";
		}
	}



}
