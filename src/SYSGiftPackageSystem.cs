/*
 * Builds the client's model of gift packages from the gift package config tables and tracks
 * purchases through server messages. GiftPackage reads one CSVGiftPackage row, turns up to two
 * condition ids into buy conditions and up to six reward slots into parallel lists, and answers
 * buy, countdown and availability questions. A package bought with real money goes through the
 * shop system; any other package sends a GiftPackageReq after the currency check. The
 * SYSGiftPackageSystem singleton must run Init before any lookup: Init creates the packages whose
 * SDK platform type matches and registers the message handlers, and Exit removes them. onAssets
 * replaces the shared asset snapshot that every BoughtCount call reads, and the prompt and
 * DataChanged methods compare each package's availability against the value it last cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime;
using ProtoBuf;
using sanguoprotocol;

/// <summary>
/// Holds one gift package, keyed by its CSVGiftPackage id, with its conditions and rewards resolved
/// once in the constructor.
/// </summary>
public class GiftPackage
{
    /*  判斷是否是禮包類型  */
    public GiftPackage(int nID)
    {
        m_nID       = nID;
        // The row is used without a null check, so the id must exist in CSVGiftPackage. Init only
        // passes keys taken from that table.
        var item    = CSVGiftPackage.Instance().GetItem(m_nID);
        m_nTypeID   = item.nUIType;

        var ndx     = item.nConditionID1;
        // A nonzero shopMoneyID makes this a real-money gift bought through the shop. Zero means
        // the package is paid with in-game currency at Price().
        m_bMoneyGift = !(0 == item.shopMoneyID);
        m_shopMoneyID = item.shopMoneyID;

        // A condition id of zero or less means the slot is empty, so a package has zero, one or
        // two conditions.
        if (ndx > 0)
        {
            var condition = CSVGiftPackageCondition.Instance().GetItem(ndx);
            m_kConditions.Add(BuyConditionBase.Create(condition));
        }

        var ndx2 = item.nConditionID2;

        if (ndx2 > 0)
        {
            var condition = CSVGiftPackageCondition.Instance().GetItem(ndx2);
            m_kConditions.Add(BuyConditionBase.Create(condition));
        }
        // A reward slot is kept only when its type is zero or greater, and all four lists grow
        // together, so index i means the same reward in each. For example, if slots 1 and 3 are
        // set and slot 2 has type -1, index 1 holds slot 3.
        if (item.nRewardType1 >= 0)
        {
            m_kRewardTypes.Add(item.nRewardType1);
            m_kRewardNames.Add(item.strRewardName1);
            m_kRewardCounts.Add(item.nRewardCount1);
            m_kRewardParams.Add(SYSInfoSystem.ExtractString(item.strRewardParam1));
        }
        if (item.nRewardType2 >= 0)
        {
            m_kRewardTypes.Add(item.nRewardType2);
            m_kRewardNames.Add(item.strRewardName2);
            m_kRewardCounts.Add(item.nRewardCount2);
            m_kRewardParams.Add(SYSInfoSystem.ExtractString(item.strRewardParam2));
        }
        if (item.nRewardType3 >= 0)
        {
            m_kRewardTypes.Add(item.nRewardType3);
            m_kRewardNames.Add(item.strRewardName3);
            m_kRewardCounts.Add(item.nRewardCount3);
            m_kRewardParams.Add(SYSInfoSystem.ExtractString(item.strRewardParam3));
        }
        if (item.nRewardType4 >= 0)
        {
            m_kRewardTypes.Add(item.nRewardType4);
            m_kRewardNames.Add(item.strRewardName4);
            m_kRewardCounts.Add(item.nRewardCount4);
            m_kRewardParams.Add(SYSInfoSystem.ExtractString(item.strRewardParam4));
        }
        if (item.nRewardType5 >= 0)
        {
            m_kRewardTypes.Add(item.nRewardType5);
            m_kRewardNames.Add(item.strRewardName5);
            m_kRewardCounts.Add(item.nRewardCount5);
            m_kRewardParams.Add(SYSInfoSystem.ExtractString(item.strRewardParam5));
        }
        if (item.nRewardType6 >= 0)
        {
            m_kRewardTypes.Add(item.nRewardType6);
            m_kRewardNames.Add(item.strRewardName6);
            m_kRewardCounts.Add(item.nRewardCount6);
            m_kRewardParams.Add(SYSInfoSystem.ExtractString(item.strRewardParam6));
        }

        // The result of CheckMoneyGift is discarded. A mismatch between the two tables only writes
        // an error log, and construction goes on.
        if (BeMoneyGift())
        {
            CheckMoneyGift();
        }
    } //GiftPackage

    /// <summary>
    /// These getters return the package's own lists, so a caller that changes a list changes this
    /// package's data.
    /// </summary>
    public List<int> RewardTypes()
    {
        return m_kRewardTypes;
    } //RewardTypes

    public List<int> RewardCounts()
    {
        return m_kRewardCounts;
    } //RewardCounts

    public List<List<int>> RewardParams()
    {
        return m_kRewardParams;
    } //RewardParams

    public List<string> RewardNames()
    {
        return m_kRewardNames;
    } //RewardNames

    public void Buy()
    {
        // The guards run in order: buy conditions, then the purchase limit, then the payment path.
        // For example, with a limit of 1 and 1 already bought, Buy returns without sending
        // anything.
        if (!AllConditionSatisfy())
        {
            return;
        }

        if (BoughtCount() >= BuyCountLimit())
        {
            return;
        }

        if (BeMoneyGift())
        {
            Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(7006, 0f, 5);
            // Real-money path: asks the shop system to buy one unit of the linked shop goods. The
            // in-game currency and card checks below are skipped on this path.
            Singleton<SYSShopSystem>.Instance().SendBuyMoneyReq(m_shopMoneyID, 1, " ");
        }
        else
        {
            if (SYSInfoSystem.Instance().GetMoney() < Price())
            {
                Singleton<UIManager>.Instance().ShowMessageUI(ConstString.MoneyNotEnough);
                return;
            }

            // A package with a reward of type 1 is refused once the player holds 500 or more
            // cards.
            if (RewardTypes().Contains(1)
                && Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count >= 500)
            {
                Singleton<UIManager>.Instance().ShowMessageUI(ConstString.CardCopiesFull);
                return;
            }

            m_fResetWaitBoughtCountTick = 0f;

            GiftPackageReq req = new GiftPackageReq();
            req.nPackageID = m_nID;
            // The server's reply arrives as CS_GIFT_PACKAGE_RSP and is handled by onBuySuccess.
            // Updated bought counts arrive in a later SC_GIFT_PACKAGE snapshot.
            Game.Instance().GetNetMsgSender().Send(req, ProtocolType.SC_GIFT_PACKAGE_REQ);
        }
    } //Buy

    /*  是否滿足所有購買條件  */
    public bool AllConditionSatisfy()
    {
        foreach (BuyConditionBase condition in m_kConditions)
        {
            if (!condition.Satisfy())
            {
                return false;
            }
        }
        return true;
    } //AllConditionSatisfy

    /*  是否是時間限定禮包  */
    public bool HaveCountdown()
    {
        var item = CSVGiftPackage.Instance().GetItem(m_nID);
        if (item == null)
        {
            return false;
        }
        // Only a negative CountdownType means there is no countdown, so 0 also counts as having
        // one.
        if (item.CountdownType < 0)
        {
            return false;
        }
        return true;
    } //HaveCountdown

    /*  購買需要的代幣數額  */
    public int Price()
    {
        var item = CSVGiftPackage.Instance().GetItem(m_nID);
        return item.nPrice;
    } //Price

    public string MoneyPrice()
    {
        var item = CSVShopMoney.Instance().GetItem(GoodsId());

        // When no CSVShopMoney row matches, the error is logged and the string form of NaN is
        // returned instead of a price.
        if (item == null)
        {
            Debug.LogError("failed to find id in CSVShopMoney : " + GoodsId());
            return float.NaN.ToString();
        }
        return item.fActualPrice.ToString();
    } //MoneyPrice

    /*
     * 檢查設置為人民幣購買的禮包是否是正確的禮包
     */
    private bool CheckMoneyGift()
    {
        if (!BeMoneyGift())
        {
            return false;
        }
        var item = CSVGiftPackage.Instance().GetItem(m_nID);
        if (item == null)
        {
            Debug.LogError("failed to find id in CSVGiftPackage : " + m_nID);
            return false;
        }
        if (item.shopMoneyID == 0)
        {
            Debug.LogError(" this is not a money gift package!!!");
            return false;
        }
        var shopMoneyItem = CSVShopMoney.Instance().GetItem(item.shopMoneyID);

        if (shopMoneyItem == null)
        {
            Debug.LogError("failed to find id in CSVShopMoney : " + item.shopMoneyID);
            return false;
        }
        if (shopMoneyItem.giftPackageID == 0)
        {
            Debug.LogError(" this is not a money gift package goods !!!");
            return false;
        }

        return true;
    } //CheckMoneyGift

    public bool BeMoneyGift()
    {
        return m_bMoneyGift;
    } //BeMoneyGift

    public int GoodsId()
    {
        return m_shopMoneyID;
    } //GoodsId

    /// <summary>
    /// Returns the platform type of the linked shop row, or 0 when there is no shop id or no row.
    /// Init keeps packages whose type is 0 or matches the current SDK type.
    /// </summary>
    public int GetSdkType()
    {
        CSVShopMoney.Item item = null;
        if (m_shopMoneyID != 0)
        {
            item = CSVShopMoney.Instance().GetItem(m_shopMoneyID);
        }

        if (item != null)
        {
            return item.nPlatformType;
        }

        return 0;
    }
    /*  限時禮包的倒計時時長  */
    public TimeSpan Countdown()
    {
        var item = CSVGiftPackage.Instance().GetItem(m_nID);
        if (item == null)
        {
            return new TimeSpan(0);
        }
        // Type 1 counts down to the next boundary of a repeating cycle that starts at the refresh
        // row's date and time.
        if (item.CountdownType == 1) // by time
        {
            var refreshItem = CSVGiftPackageRefresh.Instance().GetItem(item.nRefreshID);
            if (refreshItem == null)
            {
                return new TimeSpan(0);
            }
            var cycleBeginTime = new DateTime(refreshItem.nYear, refreshItem.nMonth,
                refreshItem.nDay, refreshItem.nHour, refreshItem.nMinute, refreshItem.nSecond);
            var now = Singleton<UT_TimeSystem>.Instance().GetServerDateTime();
            // Converts seconds to DateTime ticks. A tick is 100 ns, so there are 10,000,000 ticks
            // per second.
            ulong cycleLength = (ulong)refreshItem.nCycleSecond * 1000 * 1000 * 10;
            /*  这次开始的时间和当前时间相隔循环时间的整数倍，因此要向上取整  */
            ulong nextStartTimeTick = 
                (ulong)cycleBeginTime.Ticks + cycleLength * 
                (ulong)(long)Math.Ceiling((double)(now.Ticks - cycleBeginTime.Ticks) / (double)cycleLength);
            return new TimeSpan((long)nextStartTimeTick - now.Ticks);
        }
        else if (item.CountdownType == 2) // by condition
        {
            // Type 2 needs a condition of type 6. That condition's params 7–12 are read as year,
            // month, day, hour, minute and second, and the span becomes negative once that time
            // has passed.
            var condition = CSVGiftPackageCondition.Instance().GetItem(item.CountdownParam);
            if (condition.nType != 6)
            {
                return new TimeSpan(0);
            }
            var beginTime = new DateTime(condition.nParam7, condition.nParam8,
                condition.nParam9, condition.nParam10, condition.nParam11, condition.nParam12);
            var now = Singleton<UT_TimeSystem>.Instance().GetServerDateTime();
            return new TimeSpan(beginTime.Ticks - now.Ticks);
        }
        return new TimeSpan(0);
    } //Countdown

    public int BoughtCount()
    {
        // Reads the latest server snapshot. It returns 0 when no snapshot or list exists, or when
        // the list has no entry for this id.
        SCGiftPackgeAsset asset = Singleton<SYSGiftPackageSystem>.Instance().GetPackageAsset();
        if (asset == null || asset.buyCount == null)
        {
            return 0;
        }
        foreach (var pair in asset.buyCount)
        {
            if (pair.nPackageID == m_nID)
            {
                return (int)pair.BoughtCount;
            }
        }
        return 0;
    }

    public int BuyCountLimit()
    {
        var item = CSVGiftPackage.Instance().GetItem(m_nID);
        return item.nBuyCountLimit;
    }

    public bool DisplayBuyCount()
    {
        var item = CSVGiftPackage.Instance().GetItem(m_nID);
        return item.nDisplayBuyCount == 1;
    } //DisplayBuyCount

    /*  是否满足条件1或者条件2  */
    public bool ShouldHide()
    {
        // A package with no conditions is never hidden.
        foreach (var condition in m_kConditions)
        {
            if (condition.ShouldHide())
            {
                return true;
            }
        }
        return false;
    }

    /*  获取限制战力要求  */
    public int PowerLevelLimit()
    {
        var item = CSVGiftPackage.Instance().GetItem(m_nID);
        if (item != null)
        {
            var condition1 = CSVGiftPackageCondition.Instance().GetItem(item.nConditionID1);
            if (condition1 != null && condition1.nType == 2)
            {
                return condition1.nParam1;
            }
            var condition2 = CSVGiftPackageCondition.Instance().GetItem(item.nConditionID2);
            if (condition2 != null && condition2.nType == 2)
            {
                return condition2.nParam1;
            }
        }
        return -1;
    }

    public int GetUITypeID()
    {
        return m_nTypeID;
    }

    /*  構建出的對象保存著上次刷新狀態  */
    public bool StateChanged(bool resetDataState)
    {
        // A package can be bought when every condition holds, the bought count is under the limit
        // and no condition asks to hide it. This matches the value computed in RefreshDataState.
        bool nowAvailableToBuy = AllConditionSatisfy() && BoughtCount() < BuyCountLimit() && !ShouldHide();
        if (m_bAvailableToBuy != nowAvailableToBuy)
        {
            // With resetDataState false the caller only checks for a change, and the next call
            // reports the same change again. With true, the new value is cached, so later calls
            // return false until availability flips again.
            if (resetDataState)
            {
                m_bAvailableToBuy = nowAvailableToBuy;
            }
            return true;
        }
        return false;
    }

    public void RefreshDataState()
    {
        // Sets the cached baseline that StateChanged compares against, without reporting whether
        // it changed.
        m_bAvailableToBuy = AllConditionSatisfy() && BoughtCount() < BuyCountLimit() && !ShouldHide();
    }

    private int m_nID;      // 禮包ID
    private int m_nTypeID;  // UI、逻辑相关的禮包类型，
    private int m_shopMoneyID;   // 若此禮包是用人民幣购买，那这里就有效
    /// <summary>
    /// Built from nConditionID1 and nConditionID2. When it is empty, AllConditionSatisfy returns
    /// true and ShouldHide returns false.
    /// </summary>
    private List<BuyConditionBase> m_kConditions = new List<BuyConditionBase>();
    private List<int> m_kRewardTypes = new List<int>();
    private List<int> m_kRewardCounts = new List<int>();
    private List<List<int>> m_kRewardParams = new List<List<int>>();
    private List<string> m_kRewardNames = new List<string>();
    private bool m_bAvailableToBuy = false; // 是否可购买

    private bool m_bMoneyGift = false; //是否是用人民币购买的礼包 

    /*  因为购买后等待消息结果，在这等待的阶段应该是 购买条件不满足  */
    private float m_fResetWaitBoughtCountTick;   
} //GiftPackage

/// <summary>
/// 禮包系統，包括了之前的“精品推薦”和“限時特供”兩大類禮包
/// </summary>
public class SYSGiftPackageSystem : Singleton<SYSGiftPackageSystem>
{
    public SYSGiftPackageSystem()
    {
    }

    public void Init()
    {
        // Starts from an empty snapshot, so every BoughtCount reads 0 until the server sends
        // SC_GIFT_PACKAGE.
        m_kAssets = new SCGiftPackgeAsset();
        m_kGiftPackages.Clear();
        m_kCsvGiftItem.Clear();
        m_kCsvGiftUITypeItem.Clear();

        foreach (var pair in CSVGiftPackage.Instance().m_kItems)
        {
            GiftPackage giftPackage = new GiftPackage(pair.Key);
            int sdkType = giftPackage.GetSdkType();
            // Packages tied to another platform's shop goods are left out of the dictionary.
            if (sdkType == 0 || sdkType == (int)Singleton<SdkInterface>.Instance().Data.SdkType)
            {
                m_kGiftPackages.Add(pair.Key, new GiftPackage(pair.Key));
            }
        }

        // Applies the same filter again, so m_kCsvGiftItem holds exactly the ids in
        // m_kGiftPackages. The loops over m_kCsvGiftItem rely on this, because GetGiftPackage
        // would otherwise fail.
        foreach (var pair in CSVGiftPackage.Instance().m_kItems)
        {
            GiftPackage giftPackage = new GiftPackage(pair.Key);
            int sdkType = giftPackage.GetSdkType();
            if (sdkType == 0 || sdkType == (int)Singleton<SdkInterface>.Instance().Data.SdkType)
            {
                m_kCsvGiftItem.Add(pair.Value);
            }
        }

        foreach (var pair in CSVGiftPackageUIType.Instance().m_kItems)
        {
            m_kCsvGiftUITypeItem.Add(pair.Value);
        }

        // Snapshots go to onAssets and purchase replies go to onBuySuccess. Exit removes both
        // handlers.
        MessageDispatcher.Instance().RegeditMsgFunc(
            (int)ProtocolType.SC_GIFT_PACKAGE,
            onAssets
        );

        MessageDispatcher.Instance().RegeditMsgFunc(
            (int)ProtocolType.CS_GIFT_PACKAGE_RSP,
            onBuySuccess
        );
    } //Init

    public void Update()
    {
    } //Update

    public void Exit()
    {
        MessageDispatcher.Instance().UnRegeditMsgFunc(
            (int)ProtocolType.SC_GIFT_PACKAGE,
            onAssets
        );

        MessageDispatcher.Instance().UnRegeditMsgFunc(
            (int)ProtocolType.CS_GIFT_PACKAGE_RSP,
            onBuySuccess
        );
    } //Exit

    public SCGiftPackgeAsset GetPackageAsset()
    {
        return m_kAssets;
    } //GetPackageAsset

    public List<CSVGiftPackageUIType.Item> GetItems_CSVGiftPackageUIType()
    {
        return m_kCsvGiftUITypeItem;

    } //GetItems_CSVGiftPackageUIType

    public List<CSVGiftPackage.Item> GetItems_CSVGiftPackage()
    {
        return m_kCsvGiftItem;

    } //GetItems_CSVGiftPackage

    public GiftPackage GetGiftPackage(int nID)
    {
        // The dictionary indexer throws KeyNotFoundException for an id that is absent, such as a
        // package filtered out by SDK type, rather than returning null.
        return m_kGiftPackages[nID];
    } //GetGiftPackage

    /*  判斷一個界面下，是否當前顯示禮包的物件  */
    public bool AnyGiftPackageDisplay(int nTypeID)
    {
        // Only the UI type and ShouldHide are checked here. Buy limits and the other conditions do
        // not affect whether a package counts as displayed.
        foreach (var item in m_kCsvGiftItem)
        {
            GiftPackage giftPackage = GetGiftPackage(item.id);
            if (giftPackage != null
                && item.nUIType == nTypeID
                && !giftPackage.ShouldHide())
            {
                return true;
            }
        }
        return false;
    }

    private void onAssets(int iMsgType, MemoryStream kStream)
    {
        // The whole snapshot is replaced. If deserialization does not produce an
        // SCGiftPackgeAsset, the as cast yields null, and BoughtCount then treats every count as
        // 0.
        m_kAssets =
            NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCGiftPackgeAsset)) as SCGiftPackgeAsset;
    } //onAssets

    private void onBuySuccess(int iMsgType, MemoryStream kStream)
    {
        Singleton<UIManager>.Instance().ShowMessageUI(ConstString.BuySuccess);
    } //onBuySuccess

    /*  主界面按钮提醒用  */
    public bool ShouldShowMainGiftPrompt()
    {
        // Returns true at the first package whose UI type has prompts enabled and that is visible,
        // under its limit and meets all its conditions.
        foreach (var item in m_kCsvGiftItem)
        {
            var package = GetGiftPackage(item.id);
            if (package != null
                && ShouldShowOneGiftPrompt(item.nUIType)
                && !package.ShouldHide()
                && package.BoughtCount() < package.BuyCountLimit()
                && package.AllConditionSatisfy())
            {
                return true;
            }
        }
        return false;
    } //ShouldShowMainGiftPrompt

    /*  单次打开的的提醒  */
    public bool ShouldShowOneGiftPrompt(int nUITypeID)
    {
        var item = CSVGiftPackageUIType.Instance().GetItem(nUITypeID);
        /*  01 表示需要提醒，02 表示不需要提醒  */
        if (item != null && item.showPrompt == 1)
        {
            return true;
        }
        return false;
    } //ShouldShowOneGiftPrompt

    public void ShowBuyPrompt(GameObject go, int nUITypeID)
    {
        bool alert = false;
        // Looks for any package of this UI type that is under its limit, meets its conditions and
        // has prompts enabled.
        foreach (var item in m_kCsvGiftItem)
        {
            var package = GetGiftPackage(item.id);
            if (
                package != null
                && package.GetUITypeID() == nUITypeID
                && package.BoughtCount() < package.BuyCountLimit()
                && package.AllConditionSatisfy()
                && ShouldShowOneGiftPrompt(nUITypeID)
            )
            {
                alert = true;
                break;
            }
        }
        // Binds the prompt to the button, then finds the prompt instance by its child name and
        // moves it to a fixed offset on the button.
        UIPromptManager.BindPrompt(go, alert);
        var promptTransform = go.transform.Find("UI_Prompt_Prefab(Clone)");
        var prompt = promptTransform != null ? promptTransform.gameObject : null;
        if (prompt != null)
        {
            prompt.transform.localPosition = new Vector3(38f, 40f, -10f);
        }
    } //ShowBuyPrompt

    public bool DataChanged(bool resetDataState = true)
    {
        // Stops at the first package whose availability changed. With resetDataState true, only
        // that package's cache is updated, and the others keep their old baseline for later calls.
        foreach (var item in m_kCsvGiftItem)
        {
            var package = GetGiftPackage(item.id);
            if (package != null
                && ShouldShowOneGiftPrompt(item.nUIType)
                && package.StateChanged(resetDataState))
            {
                return true;
            }
        }
        return false;
    }

    public void RefreshAllGiftState()
    {
        // Resets the baseline for every package, including UI types with prompts disabled, so
        // DataChanged then reports only changes made after this call.
        foreach (var item in m_kCsvGiftItem)
        {
            var package = GetGiftPackage(item.id);
            if (package != null)
            {
                package.RefreshDataState();
            }
        }
    }

    private SCGiftPackgeAsset m_kAssets = new SCGiftPackgeAsset();

    private Dictionary<int, GiftPackage> m_kGiftPackages = new Dictionary<int, GiftPackage>();

    private List<CSVGiftPackage.Item> m_kCsvGiftItem = new List<CSVGiftPackage.Item>();

    private List<CSVGiftPackageUIType.Item> m_kCsvGiftUITypeItem = new List<CSVGiftPackageUIType.Item>();
} //SYSGiftPackgeSystem

