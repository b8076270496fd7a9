/*
 * Drives one purchase option in the lottery mode screen, for either card or weapon draws taken
 * once or several times. Setdata must run first: it stores the draw type and multiplier, computes
 * the price and bonus count, and picks every texture from them. A click re-checks capacity and
 * funds against that stored state. A single card draw opens the card screen directly. A multi card
 * draw asks for confirmation, sends the request, and waits on the lottery dirty counter before
 * switching screens. A weapon draw hands its one-or-ten choice to the weapon lottery UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILotteryModeItem : MonoBehaviour
{
    public UITexture m_kTexBg;

    public UITexture m_kTexTitle;
    public UITexture m_kTexCenter;
    public GameObject m_kGiveIcon;

    public UITexture m_kTexCountry;

    public UITexture m_kTexSmallIcon;
    public GameObject m_kObjContent;
    public UIAtlasTypography m_kAtlasResNum;

    public UILabel m_kLabCount;
    public UILabel m_kLabPrice;

    //这个奖励次数
    int m_nExtraCount = 0;
    /// <summary>
    /// Total cost shown on the label and compared against the player's money in CheckWeapon and
    /// CheckCard; stays 0 until Setdata finds a table row.
    /// </summary>
    float m_fPrice = 0f;


    /// <summary>
    /// Draw type and multiplier stored by Setdata; every texture choice, price check and click
    /// branch reads them, so Setdata must run before any click.
    /// </summary>
    ECardLotteryType m_eType;
    int m_nMilt;
    /// <summary>
    /// Dirty counter read again just before each five-card request; ShowFiveCardUI waits for it to change
    /// as the sign that the draw result has arrived.
    /// </summary>
    int m_nDirty = Singleton<SYSLotteryCard>.Instance().GetDirty();
    /// <summary>
    /// Stores type and multiplier before the table lookup, so they are kept even when the row is
    /// missing and the method returns early with the price and labels untouched.
    /// </summary>
    public void Setdata(ECardLotteryType eType, int nMilt)
    {
        m_eType = eType;
        m_nMilt = nMilt;
        CSVLotteryType.Item kItem = CSVLotteryType.Instance().GetItem((int)m_eType);
        if (kItem == null)
            return;
        int nResCount = kItem.nResCount;

        // Price scales with the multiplier; only a weapon draw of exactly 10 gets the 0.9 factor,
        // e.g. 280 per draw gives 2800, then 2520.
        m_fPrice = nResCount * nMilt;//多抽打折
        if (m_eType == ECardLotteryType.CLT_Weapon && nMilt == 10)
            m_fPrice *= 0.9f;

        // The label truncates the float price toward zero, so a discounted 2519.9 would show as
        // 2519.
        m_kLabPrice.text = ((int)m_fPrice).ToString();
        m_kLabCount.text = "x " + nMilt;

        // The bonus count has to be set before the Set* calls below, because the background, title
        // and center textures all branch on whether it is zero.
        m_nExtraCount = kItem.nExtraResCount * nMilt;

        SetBgTex();
        SetTitle();
        SetCenter();
        SetCountry();
        SetSmallCountry();

        // Splits the bonus count into decimal digits for the digit atlas, least significant first.
        // For 15: "5" is added, then "1", then the list is reversed to "1","5". A count of 0 gives
        // an empty list.
        List<string> resCount = new List<string>();
        int _targetNumber = m_nExtraCount;
        while (_targetNumber != 0)
        {
            resCount.Add((_targetNumber % 10).ToString());
            _targetNumber /= 10;

        }
        resCount.Reverse();

        m_kAtlasResNum.Show(resCount, 6f);

    }

    /// <summary>
    /// Only a non-weapon draw with a nonzero bonus uses boxes 01/02. Every other case uses 03 for a
    /// single draw and 04 for a multi draw.
    /// </summary>
    void SetBgTex()
    {
        if (m_nExtraCount != 0)
        {
            if (m_eType != ECardLotteryType.CLT_Weapon)
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
            else
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_04_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
        }
        else
        {
            if (m_eType != ECardLotteryType.CLT_Weapon)
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_04_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
            else
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexBg, "UI/CardShop/Bg_box_04_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
        }
    }

    /// <summary>
    /// With a bonus, the title is chosen by type: weapon (01 or x10), RMB (02 or x5), or other (03
    /// or x5). Without a bonus, it uses the plain card or weapon titles. The single-draw variant is
    /// used only when the multiplier is exactly 1.
    /// </summary>
    void SetTitle()
    {
        if (m_nExtraCount != 0)
        {
            if (m_eType == ECardLotteryType.CLT_Weapon)
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotTitle01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotTitle01_x10_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);

            }
            else if (m_eType == ECardLotteryType.CLT_RMB)
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotTitle02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotTitle02_x5_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
            else
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotTitle03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotTitle03_x5_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
        }
        else
        {
            if (m_eType != ECardLotteryType.CLT_Weapon)
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotCardTitle01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotCardTitle02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);

            }
            else
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotWeaponTitle01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexTitle, "UI/CardShop/icon_LotWeaponTitle02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
        }
        // Resizes the widget to the newly loaded texture, since the title images differ in size.
        m_kTexTitle.MakePixelPerfect();
    }

    void SetCenter()
    {
        if (m_nExtraCount != 0)
        {
            // The give icon is visible only when a bonus count exists; the center texture set also
            // switches between 01/02 and 03/04 on that same condition.
            m_kGiveIcon.gameObject.SetActive(true);
            if (m_eType != ECardLotteryType.CLT_Weapon)
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotCardCenter01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotCardCenter02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
            else
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotCardCenter01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotCardCenter02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
        }
        else
        {
            m_kGiveIcon.gameObject.SetActive(false);
            if (m_eType != ECardLotteryType.CLT_Weapon)
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotCardCenter03_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotCardCenter04_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
            else
            {
                if (m_nMilt == 1)
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotWeaponCenter01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
                else
                    RenderUtility.LoadUITexture(m_kTexCenter, "UI/CardShop/icon_LotWeaponCenter02_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            }
        }
        m_kTexCenter.MakePixelPerfect();
    }

    /// <summary>
    /// Faction types load their emblem and leave the content at x 0. RMB and weapon draws have no
    /// emblem, so they shift the content 22 units left to close the gap.
    /// </summary>
    void SetCountry()
    {
        string setCountryTexPath = string.Empty;
        switch (m_eType)
        {
            case ECardLotteryType.CLT_RMB:
                {
                    setCountryTexPath = string.Empty;
                    m_kObjContent.transform.localPosition = new Vector3(-22.0f, 0, 0);
                }
                break;
            case ECardLotteryType.CLT_Wei:
                {
                    setCountryTexPath = "UI/CardShop/icon_Wei_Tex";
                     m_kObjContent.transform.localPosition = new Vector3(0, 0, 0);
                }
                break;
            case ECardLotteryType.CLT_Shu:
                 {
                     setCountryTexPath = "UI/CardShop/icon_Shu_Tex";
                     m_kObjContent.transform.localPosition = new Vector3(0, 0, 0);
                 }
                break;

            case ECardLotteryType.CLT_Wu:
                 {
                     setCountryTexPath = "UI/CardShop/icon_Wu_Tex";
                     m_kObjContent.transform.localPosition = new Vector3(0, 0, 0);
                 }
                break;

            case ECardLotteryType.CLT_Qun:
                {
                    setCountryTexPath = "UI/CardShop/icon_Qun_Tex";
                    m_kObjContent.transform.localPosition = new Vector3(0, 0, 0);
                }
                break;

            case ECardLotteryType.CLT_Weapon:
                m_kObjContent.transform.localPosition = new Vector3(-22.0f, 0, 0);
                setCountryTexPath = string.Empty;
                break;
            default:
                break;

        }
        // Any type without a path, including unlisted types that hit default, deactivates the
        // emblem; default also leaves the content position as it was.
        if (setCountryTexPath != string.Empty)
            RenderUtility.LoadUITexture(m_kTexCountry, setCountryTexPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
        else
            m_kTexCountry.gameObject.SetActive(false);
    }
    /// <summary>
    /// Picks the small currency icon beside the price: a weapon icon for weapon draws, a card icon
    /// for everything else.
    /// </summary>
    void SetSmallCountry()
    {
        if (m_eType != ECardLotteryType.CLT_Weapon)
        {
            RenderUtility.LoadUITexture(m_kTexSmallIcon, "Common/ResouceIcon/Small/icon_small_card_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
        }
        else
        {
            RenderUtility.LoadUITexture(m_kTexSmallIcon, "Common/ResouceIcon/Small/icon_small_weapon_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
        }
    }
    /// <summary>
    /// NGUI click message handler. Every path runs its capacity and funds check first and returns
    /// without side effects when that check fails.
    /// </summary>
    void OnClick()
    {
        if (m_eType == ECardLotteryType.CLT_Weapon)
        {
            if (CheckWeapon() == false)
            {
                return;
            }
            GameObject kGo = Singleton<UIManager>.Instance().ShowLotteryWeapon();
            // Moves the freshly shown weapon lottery UI one unit along z from wherever it was
            // placed.
            kGo.transform.localPosition += new Vector3(0, 0, -1);
            UILotteryWeapon kUI = kGo.GetComponent<UILotteryWeapon>();
            if (kUI == null)
            {
                return;
            }
            ELotterWeaponType _eType;
            string kAudio = string.Empty;
            // A multiplier of 1 maps to ELW_One and the single sound; any other multiplier maps to
            // ELW_Ten and the multiple sound.
            if (m_nMilt == 1)
            {
                _eType = ELotterWeaponType.ELW_One;
                kAudio = "UIAudio/MWSingle";
            }
            else
            {
                _eType = ELotterWeaponType.ELW_Ten;
                kAudio = "UIAudio/MWMultiple";
            }
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Use_Once, kAudio, false, 1.0f);
            kUI.SetData((int)_eType);
        }
        else
        {
            if (CheckCard() == false)
            {
                return;
            }

            // A single card draw opens the card lottery screen right away. A multi draw only asks
            // for confirmation here; OnConfirm starts the actual purchase.
            if (m_nMilt == 1)
            {
                MessageHelper.Broadcast<int>(MessageName.MN_LotteryTimesChange, 1);
                Singleton<UIManager>.Instance().ShowLotteryCardUI();
                Singleton<UIManager>.Instance().CloseLotteryModeUI();
            }
            else
            {
                Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.BUY_FIVE_CARDS, OnConfirm, null);
            }
        }
    }
    /// <summary>
    /// Weapons are capped at 100. With a multiplier of 10, a count of 91 exceeds 90 and is refused,
    /// while 90 passes and can reach 100.
    /// </summary>
    bool CheckWeapon()
    {
        int _targetNumber = Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Count;
        if (_targetNumber > 100 - m_nMilt)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(string.Format(ConstString.WeaponFull, 100 - m_nMilt));
            return false;
        }
        if (m_nMilt == 1)
        {
            // Refusal needs both a shortfall in money and no key. One silver key (single draw) or
            // gold key (multi draw) lets the draw proceed whatever the money.
            if (SYSInfoSystem.Instance().GetMoney() < m_fPrice && SYSInfoSystem.Instance().GetSilverKey() < 1)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
                return false;
            }
            return true;
        }
        else
        {
            if (SYSInfoSystem.Instance().GetMoney() < m_fPrice && SYSInfoSystem.Instance().GetGoldKey() < 1)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
                return false;
            }
            return true;
        }


    }
    /// <summary>
    /// Cards are capped at 500 in the same way. The fallback item is a silver coin for RMB draws
    /// and a gold coin for every other card type, whatever the multiplier.
    /// </summary>
    bool CheckCard()
    {
        int _targetNumber = Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count;
        if (_targetNumber > 500 - m_nMilt)
        {
            Singleton<UIManager>.Instance().ShowMessageUI(ConstString.CardCopiesFull);
            return false;
        }


        if (m_eType == ECardLotteryType.CLT_RMB)
        {
            if (SYSInfoSystem.Instance().GetMoney() < m_fPrice && SYSInfoSystem.Instance().GetSilverCoin() < 1)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
                return false;
            }
            return true;
        }
        else
        {
            if (SYSInfoSystem.Instance().GetMoney() < m_fPrice && SYSInfoSystem.Instance().GetGoldCoin() < 1)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
                return false;
            }
            return true;
        }


    }
    /// <summary>
    /// Callback for the five-card confirmation dialog. It starts the coroutine, so the wait for the
    /// draw result runs over frames instead of blocking.
    /// </summary>
    void OnConfirm()
    {
        StartCoroutine(ShowFiveCardUI());

    }
    /// <summary>
    /// A null return from the request means it was sent. Any string is an error text, which is
    /// shown as a notice and reported as failure.
    /// </summary>
    bool BuyOne()
    {
        string _targetString = MessageDispatcher.Instance().FireSendLotteryRequest();
        if (_targetString != null)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(_targetString);
            return false;
        }
        return true;

    }
    /// <summary>
    /// Broadcasts the five draw count, sends the purchase, then polls each frame until the lottery
    /// dirty counter moves off the value captured just before the request, then switches screens.
    /// </summary>
    IEnumerator ShowFiveCardUI()
    {
        // The five-times broadcast goes out before the request, so it has already been sent even
        // when BuyOne fails and the coroutine stops.
        MessageHelper.Broadcast<int>(MessageName.MN_LotteryTimesChange, 5);
        // Captured just before sending, so any change seen in the loop comes after this request.
        m_nDirty = Singleton<SYSLotteryCard>.Instance().GetDirty();
        if (!BuyOne())
            yield break;
        // Polls once per frame. Unity stops the coroutine if this object is destroyed or
        // deactivated, and then the screens are not switched.
        while (m_nDirty == Singleton<SYSLotteryCard>.Instance().GetDirty())
        {
            yield return null;
        }
        Singleton<UIManager>.Instance().ShowFiveCardsUI();
        Singleton<UIManager>.Instance().CloseLotteryModeUI();
    }
}
