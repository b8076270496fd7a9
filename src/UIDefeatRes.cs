/*
 * Shows the resource-help page of the defeat screen, with three page buttons and three item slots.
 * Init shows each page button only if SYSDefeatGuideSystem reports that page open. It then
 * initialises the slots, hooks the page clicks and redraws. A page click calls SetPageType, which
 * stores the page and redraws. The redraw picks a background per page and assigns a type to each
 * slot, where some slots also need a SYSInfoSystem.IsOpened check.
 */
using UnityEngine;

public class UIDefeatRes : MonoBehaviour
{
    public UISprite m_kBg;

    public UIDefeatResItem[] m_kResItem = new UIDefeatResItem[3];
    public GameObject m_kBtnCard;
    public GameObject m_kBtnCardCoul;
    public GameObject m_kBtnTech;

    /// <summary>
    /// Not initialised, so it holds the enum's zero value until SetPageType. If that value is none
    /// of the three pages, refreshUI leaves the background alone and hides every slot.
    /// </summary>
    EResPageType m_ePageType;

    public void Init()
    {
        m_kBtnCard.SetActive(Singleton<SYSDefeatGuideSystem>.Instance().IsPageOpen(EResPageType.RPT_Card));
        m_kBtnCardCoul.SetActive(Singleton<SYSDefeatGuideSystem>.Instance().IsPageOpen(EResPageType.RPT_CardSoul));
        m_kBtnTech.SetActive(Singleton<SYSDefeatGuideSystem>.Instance().IsPageOpen(EResPageType.RPT_Tech));

        foreach (var kItem in m_kResItem)
        {
            kItem.Init();
        }
        // Handlers are added with +=, so calling Init again adds duplicate handlers and one click
        // then runs onPageChange more than once.
        UIEventListener.Get(m_kBtnCard).onClick += onPageChange;
        UIEventListener.Get(m_kBtnCardCoul).onClick += onPageChange;
        UIEventListener.Get(m_kBtnTech).onClick += onPageChange;

        refreshUI();
    }

    void onPageChange(GameObject kGo)
    {
        if (kGo == m_kBtnCard)
            SetPageType(EResPageType.RPT_Card);
        else if (kGo == m_kBtnCardCoul)
            SetPageType(EResPageType.RPT_CardSoul);
        else if (kGo == m_kBtnTech)
            SetPageType(EResPageType.RPT_Tech);
    }

    public void SetPageType(EResPageType ePageType)
    {
        m_ePageType = ePageType;
        refreshUI();
    }

    void refreshUI()
    {
        // 刷新图片
        if (m_ePageType == EResPageType.RPT_Card)
        {
            m_kBg.spriteName = "lose_bg3_1";
        }
        else if (m_ePageType == EResPageType.RPT_CardSoul)
        {
            m_kBg.spriteName = "lose_bg3_2";
        }
        else if (m_ePageType == EResPageType.RPT_Tech)
        {
            m_kBg.spriteName = "lose_bg3_3";
        }

        // 刷新Item
        foreach (var kItem in m_kResItem)
        {
            kItem.SetType(EResItemType.RIT_None);
        }
        if (m_ePageType == EResPageType.RPT_Card)
        {
            m_kResItem[0].SetType(EResItemType.RIT_LevelByWarrior);
            // When IsOpened is false the slot gets RIT_None and hides, so a page can show as few
            // as one item.
            m_kResItem[1].SetType(SYSInfoSystem.Instance().IsOpened(8) ? EResItemType.RIT_Decompose : EResItemType.RIT_None);
            m_kResItem[2].SetType(SYSInfoSystem.Instance().IsOpened(9) ? EResItemType.RIT_Hero : EResItemType.RIT_None);
        }
        else if (m_ePageType == EResPageType.RPT_CardSoul)
        {
            m_kResItem[0].SetType(EResItemType.RIT_LevelByCardSoul);
            m_kResItem[1].SetType(SYSInfoSystem.Instance().IsOpened(7) ? EResItemType.RIT_Lottery : EResItemType.RIT_None);
            m_kResItem[2].SetType(SYSInfoSystem.Instance().IsOpened(3) ? EResItemType.RIT_ResProduce : EResItemType.RIT_None);
        }
        else if (m_ePageType == EResPageType.RPT_Tech)
        {
            m_kResItem[0].SetType(EResItemType.RIT_Mall);
            m_kResItem[1].SetType(SYSInfoSystem.Instance().IsOpened(12) ? EResItemType.RIT_LadderTower : EResItemType.RIT_None);
        }
    }
}
