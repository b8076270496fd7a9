/*
 * Drives one store tile, set up either as game goods bought with in-game money or as a diamond
 * pack bought through a payment request. A caller uses SetParam to pick the mode and index,
 * SetGoodType to pick the layout, then SetItem or SetDiamondItem to fill in images and numbers.
 * Clicking opens a confirm dialog, and confirming runs OnSendPayRequest, which checks the stored
 * index and type and sends the matching buy request. For diamond packs, Update watches the
 * recharge-back data and toggles the recharge-back badges.
 */
using UnityEngine;
using sanguoprotocol;
using System.Collections.Generic;

public class UIStoreItem : MonoBehaviour {

	public UITexture m_kTitle;
	public UITexture m_kTopDiamondIcon;
	public UITexture m_kCenter;
	public UITexture m_kPrice; // price message image
    public UITexture m_kDiamondIcon;
	public UITextureNumber m_kTextureNumberPrice;
	public UITextureNumber m_kTextureNumberTitle;
	public UITexture m_kTextureRechargeBackFirst;
	public UITexture m_kTextureRechargeBack;
	public GameObject m_kTextureMostPopular;
	public GameObject m_kTextureBestValue;
	public UILabel m_kLabelExtraPersent;
	public GameObject m_kPercent;
	public UITexture m_kPercentBg;
	public UITexture m_kTextureBg;
	public UILabel m_kLableDiamondNum;
	public UILabel m_kLableTitleDiamond;
	public UITexture m_kTextureButtonPrice;
	public UITexture m_kTextureTitle;
	public UIGrid m_kGridBanner;


	public int m_nIndex = -1;
    public int m_nType = -1;

    /// <summary>
    /// Last seen recharge-back dirty flag. Because it starts at -1, the first Update in diamond
    /// mode refreshes the badges unless the flag itself reads -1.
    /// </summary>
    public int m_iRechargeDirtyFlag = -1;

	/// <summary>
	/// True for game goods; SetParam changes it. It decides both the purchase path and whether
	/// Update tracks recharge-back data.
	/// </summary>
	bool m_bGameGoods = true;
	/// <summary>
	/// Starts in the goods layout with the title, center, price and number widgets hidden. The
	/// recharge-back textures are loaded here but stay hidden until _refreshRechargeBack decides
	/// which one to show.
	/// </summary>
	void Awake()
	{
		DisableDiamondUI();
		if (m_kTitle != null) {
			m_kTitle.gameObject.SetActive(false);
		}
		if (m_kCenter != null) {
			m_kCenter.gameObject.SetActive(false);
		}
		if (m_kPrice != null) {
			m_kPrice.gameObject.SetActive(false);
		}
		m_kTopDiamondIcon.gameObject.SetActive(true);

		m_kDiamondIcon.gameObject.SetActive(false);
		m_kTextureNumberPrice.gameObject.SetActive(false);
		m_kTextureNumberTitle.gameObject.SetActive(false);
		RenderUtility.LoadUITexture(m_kTextureRechargeBackFirst, "Essential/UI/Store/firstdouble_tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		RenderUtility.LoadUITexture(m_kTextureRechargeBack, "Essential/UI/Store/ChargeReward_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		m_kTextureRechargeBackFirst.gameObject.SetActive(false);
		m_kTextureRechargeBack.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () 
	{
        int nTmp = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_RechargeBackAsset);
		if(m_iRechargeDirtyFlag != nTmp && !m_bGameGoods)
		{
			_refreshRechargeBack();
			m_iRechargeDirtyFlag = nTmp;
		}
	}
	/// <summary>
	/// Ignores a null widget or path; otherwise loads the texture and makes the widget visible, so
	/// callers that want it hidden must deactivate it afterwards.
	/// </summary>
	void loadTexture(UITexture uiTexture, string texturePath)
    {
        if (uiTexture == null || texturePath == null)
            return;
		RenderUtility.LoadUITexture(uiTexture, texturePath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
        uiTexture.gameObject.SetActive(true);
    }

	public void SetCenterTexture(string spriteCenter)
	{
		loadTexture(m_kCenter, spriteCenter);
	}
	public void SetParam(int index,bool bGameGoods)
	{
		m_bGameGoods = bGameGoods;
		m_nIndex = index;
	}
	
    public void SetGoodType(int nType)
    {
        m_nType = nType;
        // RT_Money switches to the diamond layout; RT_Card gets the shop background with its
        // resource icon at the top; any other type gets the shop background with the top icon
        // hidden.
        switch (m_nType)
        {
           
            case (int)ERewardType.RT_Money:
                EnableDiamondUI();
                break;
			case (int)ERewardType.RT_Card:
				RenderUtility.LoadUITexture(m_kTextureBg, "Essential/UI/Store/btm_shop_bg1", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
				loadTexture(m_kTopDiamondIcon, SYSInfoSystem.Instance().GetResourceTextureName((ERewardType)m_nType,0));
				m_kTopDiamondIcon.gameObject.SetActive(true);
				break;
            default:
				RenderUtility.LoadUITexture(m_kTextureBg, "Essential/UI/Store/btm_shop_bg1", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
				m_kTopDiamondIcon.gameObject.SetActive(false);
                break;
        }
    }


	public void SetItem(string spriteCenter, int nTitleNumber, int nPriceNumber
        , int nExtraNum = 0)
	{
		SetCenterTexture(spriteCenter);
		MakePixelPerfect();
		
		// Number
		SetTitleNumber(nTitleNumber, -0.24f);
		SetPriceNumber(nPriceNumber, -0.45f);
	}

    public void SetDiamondItem(string spriteCenter,string PriceIconName,int bShowBestValue,int bShowMostPopular,float nPercent,int nMoneyValue)
    {
        SetCenterTexture(spriteCenter);
        MakePixelPerfect();
        SetPriceIcon(PriceIconName);

        ShowFlagItem(bShowBestValue, m_kTextureBestValue, "Essential/UI/Store/bestvalue_tex");
        ShowFlagItem(bShowMostPopular, m_kTextureMostPopular, "Essential/UI/Store/mostpolular_tex");

        SetDiamondData(nPercent, nMoneyValue);
    }
	public void SetTitle(string spriteTitle)
	{
		if(m_kTitle != null)
		{
			loadTexture(m_kTitle,"UI/Store/" + spriteTitle);
			m_kTitle.gameObject.SetActive(true);
			m_kTopDiamondIcon.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Tints every active child label, sprite and texture white when enabled or grey when disabled.
	/// </summary>
	public void SetEnable(bool bEnable)
	{
		Color cEnable = Color.white;
		Color cDisable = Color.gray;
		Color cColor;
		if(bEnable)
		{
			cColor = cEnable;
		}
		else
		{
			cColor = cDisable;
		}
		
		UILabel []uiLabels = gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel uiLabel in uiLabels)
		{
			uiLabel.color = cColor;
		}
		UISprite []sprites = gameObject.GetComponentsInChildren<UISprite>();
		foreach(UISprite sprite in sprites)
		{
			sprite.color = cColor;
		}
		UITexture[] textures = gameObject.GetComponentsInChildren<UITexture>();
		foreach(UITexture texture in textures)
		{
			texture.color = cColor;
		}
		// GetComponentsInChildren skips inactive objects, so the number widgets and the top icon
		// are tinted directly to keep their colour right if they are shown later.
		m_kTextureNumberPrice.SetColor(cColor);
		m_kTextureNumberTitle.SetColor(cColor);
        m_kTopDiamondIcon.color = cColor;
	}

	void MakePixelPerfect()
	{
	}

	/// <summary>
	/// Called by NGUI when the tile's collider is clicked; nothing is bought until the dialog is
	/// confirmed.
	/// </summary>
	void OnClick()
	{

		GameObject obj = null;

		obj = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Store_Comfirm);

		UIMessageBoxConfirm confirmMsgBox = obj.GetComponent<UIMessageBoxConfirm>();
		confirmMsgBox.m_eventOnConfirm += OnSendPayRequest;
		confirmMsgBox.m_eventOnCancel += OnCloseAskUI;
	}

	void OnCloseAskUI()
	{
		Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
	}
	void OnSendPayRequest()
	{
		CSVShop.Item itemInfo;

        if (m_bGameGoods)
        {
            itemInfo = CSVShop.Instance().GetItem(m_nIndex);
			// The already-bought check runs before the money check, and goods of nType 1 get their
			// own notice.
			if(SYSShopSystem.Instance().GetUsedGoods().Contains(m_nIndex))
			{
				if(itemInfo.nType == 1 ) //all tech
				{
					SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.AllTechBought);
				}
				else
				{
					SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.BoughtAlready);
				}
				
				return;
			}
            if (itemInfo == null)
            {
                return;
            }

			if (SYSInfoSystem.Instance().GetMoney() < itemInfo.nPrice)
			{
				SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
				return;
			}
        }
		GameEvent msg = new GameEvent();
		// The request carries the item index followed by the reward type.
		msg.intparam = new List<int>();
        msg.intparam.Add(m_nIndex);
        msg.intparam.Add(m_nType);
        if (m_bGameGoods)
        {// 购买物品类型

			// Card purchases stop once the card count is within 50 of MAX_CARD_COUNT, e.g. with a
			// maximum of 500, holding 450 cards blocks the purchase.
			if(m_nType == (int)ERewardType.RT_Card && SYSCardSystem.Instance().GetAllCardGuid().Count>=SYSCardSystem.MAX_CARD_COUNT-50)
			{
                Singleton<UIManager>.Instance().ShowMessageUI(ConstString.CardCopiesFull);
				return;
			}
            Game.Instance().GetNetMsgSender().Send(msg, ProtocolType.CS_REQ_SHOP_BUY);
			Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForEvent(sanguoprotocol.EventTypeId.EVENT_SHOP_BUY, 0.0f, 5.0f);
        }
        else
        {// 购买钻石类型
			Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg((int)ProtocolType.MG_CG_RLT_BUY, 0.0f, 5.0f);
			Singleton<SYSShopSystem>.Instance().SendBuyMoneyReq(m_nIndex, 1, " ");
        }
	}
	void SetTitleNumber(int nNumber, float fGapPercent)
	{
		if(m_kTextureNumberTitle != null)
		{
			m_kTextureNumberTitle.SetNumber(nNumber, fGapPercent);
			m_kTextureNumberTitle.gameObject.SetActive(true);
		}
	}
	// Price
	void SetPriceNumber(int nNumber, float fGapPercent)
	{
		if(m_kTextureNumberPrice != null)
		{
			m_kTextureNumberPrice.SetNumber(nNumber, fGapPercent);
			m_kTextureNumberPrice.gameObject.SetActive(true);
		}
        // For game goods, the price number is shown next to the money icon.
        if (m_kDiamondIcon != null)
        {
            loadTexture(m_kDiamondIcon, SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_Money, 0));
            m_kDiamondIcon.gameObject.SetActive(true);
        }
	}


    void SetPriceIcon(string iconName)
    {
        if (m_kPrice != null)
        {
            loadTexture(m_kPrice, "UI/Store/" + iconName);
            m_kPrice.gameObject.SetActive(true);
        }
        if (m_kDiamondIcon != null)
        {
            loadTexture(m_kDiamondIcon, SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_Money, 0));
            // Diamond packs show the price image instead, so the money icon is loaded but kept
            // hidden.
            m_kDiamondIcon.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Hides both badges, then shows at most one of them. The first-recharge badge wins when its
	/// activity is open and the player has not recharged; otherwise the normal badge follows
	/// CanRechargeBack for this tile's index while that activity is open.
	/// </summary>
	public void _refreshRechargeBack()
	{
		m_kTextureRechargeBackFirst.gameObject.SetActive(false);
		m_kTextureRechargeBack.gameObject.SetActive(false);
        SCRechargeBackAsset asset = PlayerData.Instance().GetDataObject<SCRechargeBackAsset>(DataTypeIndex.DTI_RechargeBackAsset);
        if (asset == null)
        {
            return;
        }
        SYSAcivityBase acFirst = Singleton<SYSActivitySystem>.Instance().GetAcivity(asset.iFirstActivityID);
        if (acFirst != null && !asset.bRecharged && acFirst.IsOpen())
        {
            m_kTextureRechargeBackFirst.gameObject.SetActive(true);
            return;
        }

		SYSActivityNormalRechargeBack ac = (SYSActivityNormalRechargeBack)Singleton<SYSActivitySystem>.Instance().GetAcivity(asset.iAcitivityID);
        if (ac != null && ac.IsOpen())
        {
            m_kTextureRechargeBack.gameObject.SetActive(ac.CanRechargeBack(m_nIndex));
            return;
        }
		
	}

    void ShowFlagItem(int flag, GameObject go, string sPath)
    {
        if (null == go)
        {
            return;
        }

        // Only a flag of 1 loads and shows the marker; any other value leaves its active state
        // unchanged.
        if (1 == flag)
        {
            UITexture tex = go.GetComponent<UITexture>();
            if (tex != null)
            {
                RenderUtility.LoadUITexture(tex, sPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                go.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    void SetDiamondData(float fPersent, int nDiamondNum)
    {
        RenderUtility.LoadUITexture(m_kPercentBg, "Essential/UI/Store/bg_discount_tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);


        // E.g. 60 diamonds show as "x60".
        m_kLableDiamondNum.text = "x" + nDiamondNum;
        // The bonus marker appears only above 0.01, and the value uses float formatting, e.g. 0.5
        // shows as "0.5".
        if (fPersent > 0.01f)
        {
            m_kLabelExtraPersent.text = fPersent + "";
            m_kPercent.gameObject.SetActive(true);
        }
        else
        {
            m_kPercent.gameObject.SetActive(false);
        }

    }

    void EnableDiamondUI()
    {
		
		RenderUtility.LoadUITexture(m_kTextureBg, "Essential/UI/Store/bg_shop_bg", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		// The background is rescaled and the tile's BoxCollider is resized to 245 by 200 so that
		// the click area matches the larger diamond card.
		m_kTextureBg.transform.localScale = new Vector3(278, 200 , 1);
        gameObject.GetComponent<BoxCollider>().size = new Vector3(245, 200, 0);

        m_kTextureNumberTitle.gameObject.SetActive(false);
        m_kTopDiamondIcon.gameObject.SetActive(false);

        m_kLableDiamondNum.gameObject.SetActive(true);
        
        m_kLableTitleDiamond.gameObject.SetActive(false);
        m_kTextureButtonPrice.gameObject.SetActive(true);
        m_kTextureTitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the diamond-only widgets; Awake calls this so that every tile starts in the goods
    /// layout.
    /// </summary>
    void DisableDiamondUI()
    {
        m_kLableDiamondNum.gameObject.SetActive(false);
        m_kLableTitleDiamond.gameObject.SetActive(false);
        m_kTextureButtonPrice.gameObject.SetActive(false);
        m_kTextureTitle.gameObject.SetActive(false);
    }
}
