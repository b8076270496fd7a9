/*
 * Runs the shop's purchase flow and the shop's replies to the server. Init hooks network messages
 * and game events into MessageDispatcher. ShowStoreUI stores tab state in public fields that the
 * shop UI reads. A real-money purchase starts in SendBuyMoneyReq, which checks the goods against
 * CSVShopMoney and sends CSReqBuyGoods. The server reply reaches OnRLTBuyMoney, which drops
 * repeated order serials and passes the order to SdkInterface. The in-game purchase, redeem and
 * money events show notices, and OnBuyOneGood also updates the cached DTI_ShopGameGoods list. The
 * weapon lottery reply is stored as a rotated copy of the server's list.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using ProtoBuf;
using sanguoprotocol;
public class SYSShopSystem : Singleton<SYSShopSystem>
{
	/// <summary>
	/// Must run before any reply arrives: handlers are keyed by protocol type for raw messages and
	/// by game event type for events.
	/// </summary>
	public void Init()
	{
		MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.MG_CG_RLT_BUY, OnRLTBuyMoney);
		//购买游戏内物品返回消息
		MessageDispatcher.Instance().RegeditEventFunc(GameEventType.BUY_ONE_GOOD, OnBuyOneGood);
		//临时礼包兑换返回消息
		MessageDispatcher.Instance().RegeditEventFunc(GameEventType.REDEEM_GOODS, OnRedeemGoods);
		//购买游戏内金钱返回
		MessageDispatcher.Instance().RegeditEventFunc(GameEventType.BUY_GAMEMONEY, OnBuyGameMoney);
		//武器抽奖随机武器序列
		MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.MG_CG_WEAPONRANDSTORE, OnWeaponLottery);
		//规则要求统计支付信息
		MessageDispatcher.Instance().RegeditEventFunc(GameEventType.FL_GAME_PAYSTATISTICS, OnPaySuccess);
	}

	public void Exit()
	{
		MessageDispatcher.Instance().UnRegeditMsgFunc((int)ProtocolType.MG_CG_RLT_BUY, OnRLTBuyMoney);
		MessageDispatcher.Instance().UnRegeditEventFunc(GameEventType.BUY_ONE_GOOD, OnBuyOneGood);
		MessageDispatcher.Instance().UnRegeditEventFunc(GameEventType.REDEEM_GOODS, OnRedeemGoods);
		MessageDispatcher.Instance().UnRegeditEventFunc(GameEventType.BUY_GAMEMONEY, OnBuyGameMoney);
		MessageDispatcher.Instance().UnRegeditMsgFunc((int)ProtocolType.MG_CG_WEAPONRANDSTORE, OnWeaponLottery);
	}

	public void ShowPayment()
	{
		ShowStoreUI(0, true);
	}

	/// <summary>
	/// Sets the tab index and the single-tab flag before opening UI_SHOP, so the UI finds them when
	/// it opens; ShowPayment asks for tab 0 in single style, and ShowStore asks for tab 0 in the
	/// default style.
	/// </summary>
	public void ShowStoreUI(int showTabIdx, bool isShowSingleStyle = false)
	{
		m_bCurrentShowStyleSingleTab = isShowSingleStyle;
		m_eCurrentTabIndex = showTabIdx;
		Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_SHOP);
	}

	public void ShowStore()
	{
		ShowStoreUI(0);
	}
		
	/// <summary>
	/// A count or goods ID of zero or less drops the request without any notice.
	/// </summary>
	public void SendBuyMoneyReq(int iGoodsID,int iCount,string strNote)
	{
		if(iCount <= 0)
			return;
		if(iGoodsID <= 0)
			return;

		int iMoneyNum = 0;
		// For any ID other than 9999 the price comes from CSVShopMoney, for example
		// nPlatformMoneyValue 6 with count 3 gives 18. A missing row, a total of zero or less, or
		// (outside the editor) a row for another SDK platform stops the send. ID 9999 is sent with
		// iPlatformMoney 0.
		if (iGoodsID != 9999)
		{
			CSVShopMoney.Item shopMoney = CSVShopMoney.Instance().GetItem(iGoodsID);
			if(null == shopMoney)
				return;

			//防止多买
			if (!Application.isEditor && shopMoney.nPlatformType != (int)Singleton<SdkInterface>.Instance().Data.SdkType)
			{
				return;
			}

			iMoneyNum = shopMoney.nPlatformMoneyValue *iCount;

			if(iMoneyNum <= 0)
				return;
		}
		
		CSReqBuyGoods op = new CSReqBuyGoods();
		op.iGoodsId = iGoodsID;
		op.iGoodsCount = iCount;
		op.iPlatformMoney = iMoneyNum;
		op.iPlatformType = (int)Singleton<SdkInterface>.Instance().Data.SdkType;
		op.iZoneID = Singleton<SdkInterface>.Instance().Data.ZoneId;
		op.strNote = strNote;
		Game.Instance().GetNetMsgSender().Send(op,ProtocolType.MG_CG_REQ_BUY);
	}

    /// <summary>
    /// Order serial last passed to the SDK, compared with each reply so that a repeated reply does
    /// not place the same order twice.
    /// </summary>
    private string m_strLastCode = string.Empty;
	public void OnRLTBuyMoney(int iMsgType,MemoryStream kStream)
	{
        SCRltBuyGoods op = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCRltBuyGoods)) as SCRltBuyGoods;
		if(null == op)
			return;

        Debug.Log("OnRLTBuyMoney iPlatformMoney " + op.iPlatformMoney + " strCooOrderSerial " + op.strCooOrderSerial + 
                " iGoodsId " +op.iGoodsId + " PlayerID " +PlayerData.Instance().GetPlayerID() + " ZoneId " + Singleton<SdkInterface>.Instance().Data.ZoneId);
		
        if (m_strLastCode == op.strCooOrderSerial)
            return;
        // The serial is recorded before the table lookup, so a repeat is ignored even if this
        // first reply returns early below.
        m_strLastCode = op.strCooOrderSerial;

        int iGoodsTypeID = -1;
        string sGoodsName = string.Empty;
		// For ID 9999 the SDK gets type ID -1 and an empty goods name.
		if( op.iGoodsId != 9999)
        {
            CSVShopMoney.Item shopMoney = CSVShopMoney.Instance().GetItem(op.iGoodsId);
            if (null == shopMoney)
                return;
            iGoodsTypeID = shopMoney.nOperaterID;
            sGoodsName = shopMoney.sGoodsName;
        }        
           
        // PurchaseStart is logged here, and OnPaySuccess logs the matching PurchaseEnd.
        Singleton<BS_DataBase>.Instance().Event(DataBaseEventType.PurchaseStart, string.Empty);

		Singleton<SdkInterface>.Instance().OrderGoods(op.strCooOrderSerial,op.iPlatformMoney, op.iGoodsId.ToString(),iGoodsTypeID, sGoodsName, PlayerData.Instance().GetPlayerID().ToString());
	}
	
	/// <summary>
	/// Rebuilds m_lUsedGoods from the cached DTI_ShopGameGoods event. If that event is missing, the
	/// old list is kept. If the event has no params, the list ends up empty.
	/// </summary>
	public void OnBuyGameGoodsUpdate()
	{
		GameEvent kEvent = PlayerData.Instance().GetDataObject<sanguoprotocol.GameEvent>(DataTypeIndex.DTI_ShopGameGoods);
		if(null == kEvent)
			return;
		m_lUsedGoods.Clear();
		if(null != kEvent.intparam)
		{
            foreach (int entry in kEvent.intparam)
			{
                m_lUsedGoods.Add(entry);
			}
		}
	}
	
    //记录需要显示的商城标签
    public bool m_bCurrentShowStyleSingleTab = false;
    public int m_eCurrentTabIndex = 0;

	//购买游戏内物品返回
	private void OnBuyOneGood()
	{
		GameEvent kEvent = PlayerData.Instance().GetGameEvent();
		if(null == kEvent)
			return;
		
		// intparam[0] holds the goods ID, where zero or less means failure, and intparam[1] holds
		// the goods type; events with fewer than two params stop here.
		if(kEvent.eventtype != GameEventType.BUY_ONE_GOOD && kEvent.intparam.Count > 0)
			return;

        if (kEvent.intparam.Count < 2)
            return;

        m_nShopGoodsType = kEvent.intparam[1];

		GameEvent orgData = PlayerData.Instance().GetDataObject<sanguoprotocol.GameEvent>(DataTypeIndex.DTI_ShopGameGoods);
		if(null == orgData.intparam)
			orgData.intparam = new List<int>();
		if(!orgData.intparam.Contains(kEvent.intparam[0]))//返回物品类型ID
		{
			orgData.intparam.Add(kEvent.intparam[0]);
            // Type 4 goods are added to orgData's list, but they do not go into m_lUsedGoods and
            // are not stored back or flagged dirty.
            if (m_nShopGoodsType != 4)//商城物品不缓存
            {
                m_lUsedGoods.Add(kEvent.intparam[0]);
                PlayerData.Instance().SetDataObject(DataTypeIndex.DTI_ShopGameGoods, orgData);
                PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_ShopGameGoods);
            }
		}
		
		string msg = null;
		// The notice depends only on the sign of the ID, including when the ID was already known.
		if(kEvent.intparam[0] > 0)
		{
			msg = ConstString.BuySuccess;
		}
		else
		{
			msg = ConstString.BuyFail;
		}
		SYSInfoSystem.Instance().AddUIMessageNotice(msg);
	}
	
	public List<int> GetUsedGoods()
	{
		return m_lUsedGoods;
	}

	/// <summary>
	/// GetUsedGoods hands out this list itself, so callers see later changes to it.
	/// </summary>
	private List<int> m_lUsedGoods = new List<int>();

    /// <summary>
    /// Goods type from the latest BUY_ONE_GOOD event; -1 until one arrives.
    /// </summary>
    private int m_nShopGoodsType = -1;

    private void OnRedeemGoods()
	{
		GameEvent kEvent = PlayerData.Instance().GetGameEvent();
		if(null == kEvent)
			return;
		if(kEvent.eventtype != GameEventType.REDEEM_GOODS && kEvent.intparam.Count > 0)
			return;
		string msg = null;
		int ret = kEvent.intparam[0];
		// Server result codes: 0 is success, -2 means already used, and -1 or any other code shows
		// the verification error.
		switch(ret)
		{
		case 0:
			msg = ConstString.ExchangeSuccess;
			break;
		case -2:
			msg = ConstString.UsedAlready;
			break;
		case -1:
			msg = ConstString.VerificationCodeError;
			break;
		default:
			msg = ConstString.VerificationCodeError;
			break;
		}
		
		SYSInfoSystem.Instance().AddUIMessageNotice(msg);
	}
	
	//购买游戏内金钱返回
	private void OnBuyGameMoney()
	{
		GameEvent kEvent = PlayerData.Instance().GetGameEvent();
		if(null == kEvent)
			return;
		if(kEvent.eventtype != GameEventType.BUY_GAMEMONEY && kEvent.intparam.Count > 0)
			return;
		
		string msg = null;
		// A positive first param means success; the notice is prefixed with the money text.
		if(kEvent.intparam[0] > 0)
		{
			msg = ConstString.Money + ConstString.BuySuccess;
		}
		else
		{
			msg = ConstString.Money + ConstString.BuyFail;
		}
		SYSInfoSystem.Instance().AddUIMessageNotice(msg);
	}
	
	//武器抽奖随机武器序列返回
	private void OnWeaponLottery(int iMsgType,MemoryStream kStream)
	{
		GameEvent kEvent = NetReciever.m_kSerializer.Deserialize(kStream,null,typeof(GameEvent)) as GameEvent;
		if(null == kEvent)
			return;
		if(null == kEvent.intparam)
			return;
		// Rotates the list to start at a random position. For example, [a,b,c] with random 1
		// becomes [b,c,a]. An empty list adds nothing.
		int random = UnityEngine.Random.Range(0,kEvent.intparam.Count);
		int iInd = 0;
		m_lLotteryWeapons.Clear();
		for(int i = 0 ; i < kEvent.intparam.Count ; i++)
		{
			iInd = (random + i) % kEvent.intparam.Count;
			m_lLotteryWeapons.Add(kEvent.intparam[iInd]);
		}
	}
	
	/// <summary>
	/// Read by reference through GetWeaponList, and emptied by ClearWeaponList or by the next
	/// lottery reply.
	/// </summary>
	private List<int> m_lLotteryWeapons = new List<int>();
	public List<int> GetWeaponList()
	{
		return m_lLotteryWeapons;
	}
	
	public void ClearWeaponList()
	{
		m_lLotteryWeapons.Clear();
	}

	//规则要求统计支付信息
	private void OnPaySuccess()
	{
		// PurchaseEnd is logged before the event checks, so it is recorded even when no event is
		// found.
		Singleton<BS_DataBase>.Instance().Event(DataBaseEventType.PurchaseEnd, string.Empty);

		GameEvent kEvent = PlayerData.Instance().GetGameEvent();
		if(null == kEvent)
			return;
		if(kEvent.eventtype != GameEventType.FL_GAME_PAYSTATISTICS && kEvent.strparam.Count > 0)
			return;

		// The first string param goes to the SDK's pay statistics call.
		Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.FlGamePayStatistics, kEvent.strparam[0]);
	}
}
