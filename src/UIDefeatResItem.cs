/*
 * Drives one slot on the defeat resource page. It shows the description and icon for its type when
 * that type is set and SYSDefeatGuideSystem reports it open, and hides the slot otherwise. Its
 * button opens the screen tied to the type. UIDefeatRes calls Init once and SetType on each page
 * change.
 */
using UnityEngine;

public class UIDefeatResItem : MonoBehaviour
{
    public UILabel m_kDesc;
    public UISprite m_kIcon;
    public GameObject m_kBtn;

    EResItemType m_eType = EResItemType.RIT_None;

    /// <summary>
    /// RIT_LevelByCardSoul and RIT_LevelByWarrior share one icon, and types with no branch, such as
    /// RIT_LadderTower, get an empty sprite name.
    /// </summary>
    static string GetIconName(EResItemType eType)
    {
        if (eType == EResItemType.RIT_ResProduce)
            return "FengDi";
        else if (eType == EResItemType.RIT_Decompose)
            return "FenJie";
        else if (eType == EResItemType.RIT_LevelByCardSoul)
            return "SaoDang";
        else if (eType == EResItemType.RIT_Lottery)
            return "ChouKa";
        else if (eType == EResItemType.RIT_Challenge)
            return "TiaoZhan";
        else if (eType == EResItemType.RIT_LevelByWarrior)
            return "SaoDang";
        else if (eType == EResItemType.RIT_Hero)
            return "JingYing";
        else if (eType == EResItemType.RIT_Mall)
            return "ShangCheng";

        return string.Empty;
    }

    /// <summary>
    /// Both level types open the Tuitu screen with type 0, and the hero type opens it with type 1.
    /// Types with no branch, such as RIT_None or RIT_LadderTower, open nothing.
    /// </summary>
    static void ShowItemUI(EResItemType eType)
    {
        if (eType == EResItemType.RIT_ResProduce)
        {
            Singleton<UIManager>.Instance().ShowResProduceUI();
        }
        else if (eType == EResItemType.RIT_Decompose)
        {
            GameObject kGo = Singleton<UIManager>.Instance().ShowCardBrowseUI();
            if (kGo != null)
            {
                UICardBrowse kUI = kGo.GetComponent<UICardBrowse>();
                if (kUI != null)
                {
                    // After opening card browse, its decompose action is run at once with a null
                    // sender, so the player lands directly in decompose.
                    kUI.OnDecompose(null);
                }
            }
        }
        else if (eType == EResItemType.RIT_LevelByCardSoul)
        {
            GameObject kGo = Singleton<UIManager>.Instance().ShowTuituUI();
            if (kGo != null)
            {
                kGo.GetComponent<UITuitu>().SetType(0);
            }
        }
        else if (eType == EResItemType.RIT_Lottery)
        {
            Singleton<UIManager>.Instance().ShowCardShopUI();
        }
        else if (eType == EResItemType.RIT_Challenge)
        {
            Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_BOSS_CHALLENGE);
        }
        else if (eType == EResItemType.RIT_LevelByWarrior)
        {
            GameObject kGo = Singleton<UIManager>.Instance().ShowTuituUI();
            if (kGo != null)
            {
                kGo.GetComponent<UITuitu>().SetType(0);
            }
        }
        else if (eType == EResItemType.RIT_Hero)
        {
            GameObject kGo = Singleton<UIManager>.Instance().ShowTuituUI();
            if (kGo != null)
            {
                kGo.GetComponent<UITuitu>().SetType(1);
            }
        }
        else if (eType == EResItemType.RIT_Mall)
            Singleton<SYSShopSystem>.Instance().ShowStoreUI(3, false);
    }

    public void Init()
    {
        UIEventListener.Get(m_kBtn).onClick += onBtnClick;
    }

    public void SetType(EResItemType eType)
    {
        m_eType = eType;
        refreshUI();
    }

    /// <summary>
    /// Reads m_eType at click time, so the click follows the latest SetType.
    /// </summary>
    void onBtnClick(GameObject kGo)
    {
        ShowItemUI(m_eType);
    }

    void refreshUI()
    {
        if (m_eType == EResItemType.RIT_None)
        {
            gameObject.SetActive(false);
        }
        else if (Singleton<SYSDefeatGuideSystem>.Instance().IsItemOpen(m_eType) == true)
        {
            m_kDesc.text = UTF8String.GetItemDesc(m_eType);
            m_kIcon.spriteName = GetIconName(m_eType);
            // Resizes the icon to its sprite's native size, since the icons differ.
            m_kIcon.MakePixelPerfect();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
