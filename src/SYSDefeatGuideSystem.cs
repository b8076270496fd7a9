using System.Collections.Generic;

/// <summary>
/// The defeat guide: after a lost story battle it opens (once back in the city) with the ways to
/// grow stronger, and tells its screens which guides, pages and items are open.
/// </summary>
public class SYSDefeatGuideSystem : Singleton<SYSDefeatGuideSystem>
{
    private int m_nShowDirtyflag;
    private bool m_bShowPending;

    /// <summary>Called when a battle ends: a lost story battle opens the guide in the city.</summary>
    public void OnBattleEnd(bool bWin, int nBattleType)
    {
        if (!bWin && nBattleType == (int)EBattleType.EBT_PVE)
        {
            m_bShowPending = true;
            m_nShowDirtyflag++;
        }
    }

    public void Update()
    {
        if (m_bShowPending && !Game.Instance().IsLoadingScene() && Singleton<SYSSceneHelp>.Instance().IsInCityScene((int)Game.Instance().GetCurScene()))
        {
            m_bShowPending = false;
            Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_DEFEAT_GUIDE);
        }
    }

    public int GetShowDirtyflag()
    {
        return m_nShowDirtyflag;
    }

    public List<EBattleGuideType> GetDefeatGuideOpenList()
    {
        List<EBattleGuideType> kList = new List<EBattleGuideType>();
        for (EBattleGuideType e = EBattleGuideType.BGT_CardSoul; e < EBattleGuideType.BGT_Count; ++e)
        {
            kList.Add(e);
        }
        return kList;
    }

    public EBattleGuideType GetTopItemType()
    {
        return EBattleGuideType.BGT_CardSoul;
    }

    public string GetDesc(EBattleGuideType eType)
    {
        return ConstString.Lan("DefeatGuideDesc_" + (int)eType);
    }

    public bool IsPageOpen(EResPageType ePage)
    {
        return ePage != EResPageType.RPT_None;
    }

    /// <summary>Items behind a feature are open once the feature is (as UIDefeatRes gates them).</summary>
    public bool IsItemOpen(EResItemType eType)
    {
        switch (eType)
        {
            case EResItemType.RIT_None:
                return false;
            case EResItemType.RIT_Decompose:
                return SYSInfoSystem.Instance().IsOpened(8);
            case EResItemType.RIT_Hero:
                return SYSInfoSystem.Instance().IsOpened(9);
            case EResItemType.RIT_Lottery:
                return SYSInfoSystem.Instance().IsOpened(7);
            case EResItemType.RIT_ResProduce:
                return SYSInfoSystem.Instance().IsOpened(3);
            case EResItemType.RIT_LadderTower:
                return SYSInfoSystem.Instance().IsOpened(12);
            default:
                return true;
        }
    }
}
