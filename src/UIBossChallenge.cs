/*
 * Redraws the boss name, progress and challenges left whenever the challenge data's dirty flag
 * changes. Fight opens the formation for the current challenge level.
 */
using UnityEngine;

/// <summary>The boss challenge screen (UI_BOSS_CHALLENGE): the boss, its level progress and the challenges left; Fight opens the formation as a challenge battle (type 7).</summary>
public class UIBossChallenge : MonoBehaviour
{
    public UILabel m_kLabName;
    public UILabel m_kLabProgress;
    public UILabel m_kLabCount;
    public GameObject m_btnFight;
    public GameObject m_btnClose;

    /// <summary>
    /// Starts at -1, so the first Update fills the labels.
    /// </summary>
    private int m_nDirtyflag = -1;

    void Start()
    {
        UIEventListener.Get(m_btnFight).onClick += OnFight;
        UIEventListener.Get(m_btnClose).onClick += OnClose;
    }

    void Update()
    {
        if (m_nDirtyflag == PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Challenge))
        {
            return;
        }
        m_nDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Challenge);
        SYSChallengeSystem kSys = Singleton<SYSChallengeSystem>.Instance();
        ChallengeDataAsset kData = kSys.GetData();
        // Without challenge data or its table row, the name and progress stay empty.
        CSVChallenge.Item kItem = kData == null ? null : CSVChallenge.Instance().GetItem(kData.iChallengeID);
        m_kLabName.text = kItem == null ? string.Empty : CSVUtility.GetWarriorName(kItem.nCardID);
        // E.g. a level index of 3 shows as 3/ followed by LEVEL_COUNT.
        m_kLabProgress.text = kData == null ? string.Empty : kData.iLevelIndex + "/" + SYSChallengeSystem.LEVEL_COUNT;
        m_kLabCount.text = kSys.GetChallengeCount().ToString();
    }

    private void OnFight(GameObject kGo)
    {
        int nLevel = Singleton<SYSChallengeSystem>.Instance().GetCurLevelID();
        // With no current level (0 or less), Fight does nothing.
        if (nLevel <= 0)
        {
            return;
        }
        // The level is stored as the selected one before the formation opens, and it is set again
        // on the formation component.
        Singleton<GameGlobalData>.Instance().SetSelectedLevel(nLevel);
        GameObject kUI = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_BUZHEN);
        dynamic kBuzhen = kUI != null ? kUI.GetComponent("UIBuzhenMain") : null;
        if (kBuzhen != null)
        {
            kBuzhen.m_eBattleType = EBattleType.EBT_Challenge;
            kBuzhen.m_nLevel = nLevel;
        }
    }

    private void OnClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_BOSS_CHALLENGE);
    }
}
