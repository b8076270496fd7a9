/*
 * A card-shop entry for one draw type. It shows the type's texture, how many draws the player can
 * afford and the price of one draw, with both numbers drawn as digit sprites. Start lays out the
 * digit sprites for the region language. SetParam works out the count and price from the lottery
 * table, an activity or the player's currencies, then passes them to SetPrice and SetCount.
 * OnEnable calls SetParam again with the stored type, so the numbers are refreshed each time the
 * entry becomes active. OnClick uses the stored count and type to pick which lottery UI to open.
 */
using UnityEngine;
using ProtoBuf;

public class UICardShopListItem : MonoBehaviour {

    #region 成员变量

    public UITexture        m_kTexLotType;      //抽卡方式贴图
    /// <summary>
    /// Index 0 holds the ones digit, 1 the tens and 2 the hundreds. SetCount writes only indices 0
    /// to 2, while Start positions every element.
    /// </summary>
    public UISprite[]       m_kCountSpr = new UISprite[4];        //抽卡次数
    /// <summary>
    /// Uses the same digit order as m_kCountSpr. SetPrice writes only indices 0 to 2.
    /// </summary>
    public UISprite[]       m_kPriceSpr = new UISprite[4];        //抽卡价格
    public UISprite         m_kExtraBgSpr;      //附加信息背景图
    public UISprite         m_kExtraText;       //附加信息文字
    public GameObject       m_kGoldCoin;        //金币资源
    public GameObject       m_kSilverCoin;      //银币资源
    /// <summary>
    /// Toggled through ShowFx, which only the free-draw case calls.
    /// </summary>
    public GameObject       m_kFx;
    /// <summary>
    /// Holds the id passed to SetParam, not the type an activity maps to. OnEnable and OnClick read
    /// it back.
    /// </summary>
    private int             m_kLotteryType;     //抽卡类型
    /// <summary>
    /// The count shown on screen; OnClick refuses the draw when it is zero or less.
    /// </summary>
    private int             m_kLotteryCount;    //次数

    /// <summary>
    /// Each language has three vectors: Num places the ones digit of the count, Price places the
    /// ones digit of the price, and Offset is the step to each higher digit.
    /// </summary>
    private Vector3         vPos_ChineseNum = new Vector3(-113f, 19.5f, 0f);
    private Vector3         vPos_ChinesePrice = new Vector3(185, -22f, 0f);
    private Vector3         vPos_ChineseOffset = new Vector3(-9f, 0, 0);

    private Vector3         vPos_KoreaNum = new Vector3(-146.5f, 19, 0f);
    private Vector3         vPos_KoreaPrice = new Vector3(185f, -22f, 0f);
    private Vector3         vPos_KoreaOffset = new Vector3(-9f, 0f, 0f);

    private Vector3         vPos_JapanNum = new Vector3(-115f, 18f ,0f);
    private Vector3         vPos_JapanPrice = new Vector3(185f, -24f, 0f);
    private Vector3         vPos_JapanOffset = new Vector3(-9f, 0, 0);

    private Vector3         vPos_ThailandNum = new Vector3(-105f, 18f, 0f);
    private Vector3         vPos_ThailandPrice = new Vector3(185f, -25f, 0);
    private Vector3         vPos_ThailandOffset = new Vector3(-9f, 0, 0);

    #endregion

    // Use this for initialization
    void    Start () {

        Vector3 vNum;
        Vector3 vPrice;
        Vector3 vOffset;

        // Any language other than Korean, Japanese or Thai gets the Chinese layout.
        switch (Singleton<SdkInterface>.Instance().Data.Language)
        {
            case RegionLanguage.Korean:
                vNum = vPos_KoreaNum;
                vPrice = vPos_KoreaPrice;
                vOffset = vPos_KoreaOffset;
                break;
            case RegionLanguage.Japanese:
                vNum = vPos_JapanNum;
                vPrice = vPos_JapanPrice;
                vOffset = vPos_JapanOffset;
                break;
            case RegionLanguage.Thailand:
                vNum = vPos_ThailandNum;
                vPrice = vPos_ThailandPrice;
                vOffset = vPos_ThailandOffset;
                break;
            default:
                vNum = vPos_ChineseNum;
                vPrice = vPos_ChinesePrice;
                vOffset = vPos_ChineseOffset;
                break;
        }

        for (int i = 0; i < m_kCountSpr.Length; i++)
        {
            // Example with the Chinese layout: digit i sits at x = -113 - 9i, so the tens digit is
            // at -122 and the hundreds digit at -131. Higher digits grow to the left.
            m_kCountSpr[i].transform.localPosition = vNum + vOffset * i;
        }

        for (int i = 0; i < m_kPriceSpr.Length; i++)
        {
            m_kPriceSpr[i].transform.localPosition = vPrice + vOffset * i;
        }

    }

    // Update is called once per frame
    void    Update () {
	
	}

    void    ShowFx(bool flag)
    {
        m_kFx.SetActive(flag);
    }

    /// <summary>
    /// Rebuilds price and count for a draw type. Coin icons are hidden first so only the branch
    /// taken can turn one back on. A shorter number hides the higher digits of a longer one.
    /// </summary>
    public void SetParam(int nLotType, bool bHarmonized, string tex)
    {
        // Saved before nLotType may be replaced by the activity's lottery type, so later calls
        // reuse the id the caller gave.
        m_kLotteryType = nLotType;
        int nResPrice = 0;

        m_kSilverCoin.gameObject.SetActive(false);
        m_kGoldCoin.gameObject.SetActive(false);

        // OnEnable passes an empty string, so the current texture stays unless a switch case below
        // loads one.
        if (tex != string.Empty)
            RenderUtility.LoadUITexture(m_kTexLotType, tex);

        SYSActivitySpecialLottery activitySpecialLottery = null;
        CSVLotteryType.Item mItem = CSVLotteryType.Instance().GetItem(nLotType);
        // An id missing from CSVLotteryType is looked up as an activity id. If that also fails,
        // the method returns with both coin icons hidden and the digits left as they were.
        if (mItem == null)
        {
            activitySpecialLottery = Singleton<SYSActivitySystem>.Instance().GetAcivity(nLotType) as SYSActivitySpecialLottery;
            if (activitySpecialLottery == null)
                return;
        }

        if (activitySpecialLottery != null)
        {
            // The activity only supplies a lottery type; the price comes from that type's table
            // row.
            nLotType = activitySpecialLottery.GetLotteryType();
            mItem = CSVLotteryType.Instance().GetItem(nLotType);
            if (mItem == null)
                return;

            // Integer division: money 1000 with nResCount 300 gives 3 draws.
            m_kLotteryCount = SYSInfoSystem.Instance().GetMoney() / mItem.nResCount;
            // A max count of 0 means no cap. Otherwise the count is capped by the draws left: max
            // 5 with 3 used gives 2, so a count of 3 becomes 2.
            if (activitySpecialLottery.GetMaxCount() != 0)
            {
                int iLeftCount = activitySpecialLottery.GetMaxCount() - SYSInfoSystem.Instance().GetLotteryTimes(activitySpecialLottery.m_iAcivityID);
                if (m_kLotteryCount > iLeftCount)
                    m_kLotteryCount = iLeftCount;
            }
            nResPrice = mItem.nResCount;
            m_kGoldCoin.gameObject.SetActive(true);
        }
        else
        {
            // A type that matches no case keeps the previous m_kLotteryCount and shows a price of
            // 0.
            switch (nLotType)
            {
                case (int)ECardLotteryType.CLT_Normal:       //免费牌局
                    RenderUtility.LoadUITexture(m_kTexLotType, ("UI/CardShop/Free_Tex"));
                    // Free draws show a price of 0, and the effect appears only when at least one
                    // free draw remains.
                    m_kLotteryCount = SYSInfoSystem.Instance().GetFreeLotteryCount();
                    nResPrice = 0;
                    ShowFx(m_kLotteryCount > 0);
                    break;
                case (int)ECardLotteryType.CLT_Weapon: //武将卡池
                    RenderUtility.LoadUITexture(m_kTexLotType, "UI/CardShop/WeaponBox_Tex");
                    // When bHarmonized is false, affordable draws and both key kinds are added
                    // together. When it is true, only the keys count and the price is shown as 1.
                    // OnEnable takes this flag from IsOpened(1000).
                    if ( bHarmonized == false )
                    {
                        m_kLotteryCount = (SYSInfoSystem.Instance().GetMoney() / mItem.nResCount) + SYSInfoSystem.Instance().GetGoldKey() + SYSInfoSystem.Instance().GetSilverKey();
                        nResPrice = mItem.nResCount;
                    }
                    else
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetGoldKey() + SYSInfoSystem.Instance().GetSilverKey();
                        nResPrice = 1;
                    }
                    break;
                case (int)ECardLotteryType.CLT_RMB:       //蓝卡牌局
                    RenderUtility.LoadUITexture(m_kTexLotType, "UI/CardShop/Diamond_Tex");
                    if (bHarmonized == false)
                    {
                        // Example: money 500, price 100 and 2 silver coins give 500/100 + 2 = 7.
                        m_kLotteryCount = SYSInfoSystem.Instance().GetMoney() / mItem.nResCount + SYSInfoSystem.Instance().GetSilverCoin();
                        nResPrice = mItem.nResCount;
                    }
                    else
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetSilverCoin();
                        nResPrice = 1;
                        m_kSilverCoin.gameObject.SetActive(true);
                    }
                    break;

                case (int)ECardLotteryType.CLT_GOD:        //上仙
                    RenderUtility.LoadUITexture(m_kTexLotType, "UI/CardShop/God_Tex");
                    // Draws are bought with the god-lottery value, so the price shown is 0.
                    m_kLotteryCount = SYSInfoSystem.Instance().GetGodLotteryValue() / mItem.nResCount;
                    nResPrice = 0;
                    break;

                case (int)ECardLotteryType.CLT_Wei:        //魏系
                    RenderUtility.LoadUITexture(m_kTexLotType, "UI/CardShop/Wei_Tex");
                    if (bHarmonized == false)
                    {
                        // Wei, Shu, Wu and Qun share this formula: money divided by price plus
                        // gold coins, or gold coins alone with the gold icon shown when
                        // bHarmonized is true.
                        m_kLotteryCount = SYSInfoSystem.Instance().GetMoney() / mItem.nResCount + SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = mItem.nResCount;
                    }
                    else
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = 1;
                        m_kGoldCoin.gameObject.SetActive(true);
                    }
                    break;

                case (int)ECardLotteryType.CLT_Shu:        //蜀系
                    RenderUtility.LoadUITexture(m_kTexLotType, "UI/CardShop/Shu_Tex");
                    if (bHarmonized == false)
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetMoney() / mItem.nResCount + SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = mItem.nResCount;
                    }
                    else
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = 1;
                        m_kGoldCoin.gameObject.SetActive(true);
                    }
                    break;

                case (int)ECardLotteryType.CLT_Wu:         //吴系
                    RenderUtility.LoadUITexture(m_kTexLotType, "UI/CardShop/Wu_Tex");
                    if (bHarmonized == false)
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetMoney() / mItem.nResCount + SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = mItem.nResCount;
                    }
                    else
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = 1;
                        m_kGoldCoin.gameObject.SetActive(true);
                    }
                    break;

                case (int)ECardLotteryType.CLT_Qun:      //群雄
                    RenderUtility.LoadUITexture(m_kTexLotType, "UI/CardShop/Qun_Tex");
                    if (bHarmonized == false)
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetMoney() / mItem.nResCount + SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = mItem.nResCount;
                    }
                    else
                    {
                        m_kLotteryCount = SYSInfoSystem.Instance().GetGoldCoin();
                        nResPrice = 1;
                        m_kGoldCoin.gameObject.SetActive(true);
                    }
                    break;
            }
        }

            // The price and the count go through the same digit logic but use separate sprite
            // arrays.
            SetPrice(nResPrice);
            SetCount(m_kLotteryCount);


    }



    /// <summary>
    /// Maps a special type to one label sprite and shows the label with its background. The text
    /// names are not in the same order as the cases. A type that matches no case still activates
    /// both objects.
    /// </summary>
    public void SetExtra(int nType)
    {
        string strSprName = string.Empty;
        string[] arName = new string[]{ "Text01", "Text02", "Text03", "Text04", "Text05",
                                        "Text06", "Text07", "Text08", "Text09", "Text10",
                                        "Text11", "Text12", "Text13", "Text14" };

        switch (nType)
        {
            case (int)ECardShopSpecialType.ECSST_ChaosKingdom:
                strSprName = arName[12];
                break;
            case (int)ECardShopSpecialType.ECSST_InciteJapan:
                strSprName = arName[11];
                break;
            case (int)ECardShopSpecialType.ECSST_Redjuice:
                strSprName = arName[9];
                break;
            case (int)ECardShopSpecialType.ECSST_ExcitingMelee:
                strSprName = arName[8];
                break;
            case (int)ECardShopSpecialType.ECSST_RopesPulling:
                strSprName = arName[10];
                break;
            case (int)ECardShopSpecialType.ECSST_Spring:
                strSprName = arName[6];
                break;
            case (int)ECardShopSpecialType.ECSST_Summer:
                strSprName = arName[5];
                break;
            case (int)ECardShopSpecialType.ECSST_Autumn:
                strSprName = arName[4];
                break;
            case (int)ECardShopSpecialType.ECSST_Winter:
                strSprName = arName[3];
                break;
            case (int)ECardShopSpecialType.ECSST_Cleaning:
                strSprName = arName[2];
                break;
            case (int)ECardShopSpecialType.ECSST_LandBonus:
                strSprName = arName[13];
                break;
            case (int)ECardShopSpecialType.ECSST_GoldCurrency:
                strSprName = arName[7];
                break;
            case (int)ECardShopSpecialType.ECSST_BreathYuan:
                strSprName = arName[1];
                break;
            case (int)ECardShopSpecialType.ECSST_Lover:
                strSprName = arName[0];
                break;
        }

        // Nothing in this class hides these two objects again.
        m_kExtraBgSpr.gameObject.SetActive(true);
        m_kExtraText.spriteName = strSprName;
        m_kExtraText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills digits from right to left: 250 gives [0]=0, [1]=5 and [2]=2. Unused higher digits are
    /// hidden. A value of 1000 or more matches no branch and leaves the sprites as they were.
    /// </summary>
    private void    SetPrice(int nNum)
    {
        if (nNum < 10)
        {
            m_kPriceSpr[0].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum);
            m_kPriceSpr[0].gameObject.SetActive(true);
            m_kPriceSpr[1].gameObject.SetActive(false);
            m_kPriceSpr[2].gameObject.SetActive(false);
        }
        else if (nNum >= 10 && nNum < 100)
        {
            m_kPriceSpr[0].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum % 10);
            m_kPriceSpr[1].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum / 10);
            m_kPriceSpr[0].gameObject.SetActive(true);
            m_kPriceSpr[1].gameObject.SetActive(true);
            m_kPriceSpr[2].gameObject.SetActive(false);
        }
        else if (nNum >= 100 && nNum < 1000)
        {
            m_kPriceSpr[0].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum % 10);
            m_kPriceSpr[1].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum % 100 / 10);
            m_kPriceSpr[2].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum / 100);
            m_kPriceSpr[0].gameObject.SetActive(true);
            m_kPriceSpr[1].gameObject.SetActive(true);
            m_kPriceSpr[2].gameObject.SetActive(true);
        }
    }

    private void    SetCount(int nNum)
    {
        if (nNum < 10)
        {
            m_kCountSpr[0].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum);
            m_kCountSpr[0].gameObject.SetActive(true);
            m_kCountSpr[1].gameObject.SetActive(false);
            m_kCountSpr[2].gameObject.SetActive(false);
        }
        else if (nNum >= 10 && nNum < 100)
        {
            // Example: 47 gives [0]=7 and [1]=4, and the hundreds digit is hidden.
            m_kCountSpr[0].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum % 10);
            m_kCountSpr[1].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum / 10);
            m_kCountSpr[0].gameObject.SetActive(true);
            m_kCountSpr[1].gameObject.SetActive(true);
            m_kCountSpr[2].gameObject.SetActive(false);
        }
        else if (nNum >= 100 && nNum < 1000)
        {
            m_kCountSpr[0].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum % 10);
            m_kCountSpr[1].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum % 100 / 10);
            m_kCountSpr[2].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(nNum / 100);
            m_kCountSpr[0].gameObject.SetActive(true);
            m_kCountSpr[1].gameObject.SetActive(true);
            m_kCountSpr[2].gameObject.SetActive(true);
        }
        else{//999以上显示999
            m_kCountSpr[0].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(9);
            m_kCountSpr[1].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(9);
            m_kCountSpr[2].spriteName = SYSInfoSystem.Instance().GetNumSet04Atlas(9);
            m_kCountSpr[0].gameObject.SetActive(true);
            m_kCountSpr[1].gameObject.SetActive(true);
            m_kCountSpr[2].gameObject.SetActive(true);
        }
    }

    void     OnEnable()
    {
        // Recomputes from the stored type so that money or keys spent elsewhere show up when the
        // entry is shown again.
        SetParam(m_kLotteryType, SYSInfoSystem.Instance().IsOpened(1000),string.Empty);
    }

    void    OnClick()
    {
        // Shows a notice instead of opening any lottery UI.
        if (m_kLotteryCount <= 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_LotCard_NoCount);
            return;
        }

        // Both messages go out before either UI is opened, with 1 as the draw count.
        MessageHelper.Broadcast<int>(MessageName.MN_LotteryTypeChange, m_kLotteryType);
        MessageHelper.Broadcast<int>(MessageName.MN_LotteryTimesChange, 1);

        // The listed ids open the mode-selection UI; every other type goes straight to the card
        // UI.
        if (m_kLotteryType == 1000 || m_kLotteryType == 2 || m_kLotteryType == 4 || m_kLotteryType == 5 || m_kLotteryType == 6 || m_kLotteryType == 7 )
        {
            GameObject go = Singleton<UIManager>.Instance().ShowLotteryModeUI();
            UILotteryMode mode = go.GetComponent<UILotteryMode>();
            // The mode UI is already shown by this point, so a missing UILotteryMode only skips
            // SetData.
            if (mode == null)
                return;

            mode.SetData((ECardLotteryType)m_kLotteryType);
        }
        else
        {
            Singleton<UIManager>.Instance().ShowLotteryCardUI();
        }
    }

}
