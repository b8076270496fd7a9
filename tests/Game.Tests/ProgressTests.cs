using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>A new player's way on: functions that open as levels are cleared, the jade and stones the first wins bring (issue 26).</summary>
[Collection("City")]
public class ProgressTests
{
    const string ms_strMain = "UI_MAIN_Prefab(Clone)/", ms_strOp = "UI_Card_Operation_Prefab(Clone)/", ms_strGrid = "UI_CARD_BROWSE_Prefab(Clone)/Camera/Anchor/Window Root/Panel_Drag/UIGrid";
    readonly City m_kCity;

    public ProgressTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>
    /// The stones (ELimitIndex 17) are shut to a new player; each cleared level opens the next of the tech, boss, weapon and smriti
    /// buttons, whose screen it opens, and its first win brings 10 jade a section and a stone of the kind its section gives; with them
    /// the first card is advanced and the four-saints lesson sets its red stone (the card soul that costs given).
    /// </summary>
    [Fact]
    public void ClearedLevelsOpenTheTechBossWeaponAndSmritiButtonsInTurnAndTheirJadeAndStonesAdvanceACard()
    {
        Assert.False(SYSInfoSystem.Instance().IsOpened(17));
        string[] kButtons = { "m_kBtnTech", "m_kBtnChallenge", "m_kBtnWeapon", "m_kBtnSmriti" };
        FULLSCREENUI[] kScreens = { FULLSCREENUI.UI_TECH, FULLSCREENUI.UI_BOSS_CHALLENGE, FULLSCREENUI.UI_Weapon, FULLSCREENUI.UI_CARD_SMRITI };
        int[] kSections = { 1, 2, 3, 1 };
        for (int i = 0; i < kButtons.Length; i++)
        {
            Assert.Null(m_kCity.Find(ms_strMain + kButtons[i]));
            int nJade = SYSInfoSystem.Instance().GetJade(), nGem = kSections[i] % 4, nStones = Singleton<SYSCardSystem>.Instance().GetStoneCount(nGem);
            BattleTests.ClearLevels(m_kCity, i + 1);
            Assert.True(m_kCity.Until(() => m_kCity.Show().Contains("UI_REWARD_MSG_Prefab(Clone)/m_kLabTitle \"" + UTF8String.GetAssetAddTitle((int)ERewardSrcType.RST_Reward) + "\"")));
            Assert.Equal(nJade + 10 * kSections[i], SYSInfoSystem.Instance().GetJade());
            Assert.Equal(nStones + 1, Singleton<SYSCardSystem>.Instance().GetStoneCount(nGem));
            Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strMain + kButtons[i]) && UIManager.Instance().IsUIOpen(kScreens[i]), 10), kButtons[i]);
            m_kCity.Home();
        }
        Assert.True(SYSInfoSystem.Instance().IsOpened(17));

        int nGuid;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            nGuid = p.m_kCards.cards.First(c => c.cardID == 1).guid;
            p.m_kAssets.cardsoul = 100 + 200 + 100 + 300;
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == 700));
        int nJadeLeft = SYSInfoSystem.Instance().GetJade() - 10;
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strMain + "m_kBtnCard") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_CARD_BROWSE), 5));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strGrid).GetComponentsInChildren<UILabel>().Any(l => l.text == "Spear Captain")));
        Transform kItem = m_kCity.Find(ms_strGrid).GetComponentsInChildren<UILabel>().First(l => l.text == "Spear Captain").transform;
        while (!kItem.name.StartsWith("m_kItems"))
        {
            kItem = kItem.parent;
        }
        Assert.True(m_kCity.Click(ms_strGrid + "/" + kItem.parent.name + "/" + kItem.name));
        Assert.True(m_kCity.Until(() => UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_Card_Operation)));
        m_kCity.Click(ms_strOp + "m_kButton1");
        for (int nLevel = 2; nLevel <= 3; nLevel++)
        {
            m_kCity.Click(ms_strOp + "m_kPanel1/m_kBtnUpgrade");
            Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strOp + "m_kPanel1/m_kLabLevel").GetComponent<UILabel>().text == nLevel.ToString()));
        }
        m_kCity.Click(ms_strOp + "m_kButton2");
        m_kCity.Click(ms_strOp + "m_kPanel2/m_kBtnAdvance");
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strOp + "m_kPanel2/m_kLabAdvLevel").GetComponent<UILabel>().text == "1"));
        // The advanced card, leading the first troop, has its stone set by the main screen's four-saints lesson, step by step (the lessons
        // before it ended as their last steps end them).
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(0, ETroopRoles.TR_Chief, nGuid);
        foreach (GUIDE_TYPE e in new[] { GUIDE_TYPE.GT_BUDUI, GUIDE_TYPE.GT_WEAPON, GUIDE_TYPE.GT_ADVANCE })
        {
            m_kCity.FinishGuide(e);
        }
        m_kCity.Home();
        GuideTests.Steps(m_kCity, "UI_GuideSiShengShi_Prefab(Clone)/", GUIDE_TYPE.GT_SiShengShi, 4);
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strOp + "m_kPanel3/m_kStoneBtn3/m_kLabLevel").GetComponent<UILabel>().text == "1"));
        lock (m_kCity.m_kServer.m_kLock)
        {
            SCDataCards.OneCard c = m_kCity.State.m_kCards.cards.First(x => x.guid == nGuid);
            Assert.Equal(new[] { 3, 1, 1 }, new[] { c.cardLevel, c.cardAdvLevel, c.stones[3] });
            Assert.Equal(new[] { nJadeLeft, 0, 0 }, new[] { m_kCity.State.m_kAssets.nJade, m_kCity.State.m_kAssets.cardsoul, m_kCity.State.m_kCards.stones[3] });
        }
    }
}
