using System.Linq;
using sanguoprotocol;
using Xunit;

/// <summary>A new player's way on: functions that open as levels are cleared, the jade, tech power, smriti scrolls and stones the first wins bring (issues 26, 32).</summary>
[Collection("City")]
public class ProgressTests
{
    const string ms_strMain = "UI_MAIN_Prefab(Clone)/", ms_strOp = "UI_Card_Operation_Prefab(Clone)/";
    readonly City m_kCity;

    public ProgressTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>Clicks the main screen's unlocks in turn (each new button's copy, from the middle to its place, then once more) until this button's own has come and it shows.</summary>
    void Unlock(string strButton)
    {
        bool bCopy = false;
        Assert.True(m_kCity.Until(() => (bCopy |= m_kCity.ClickUnlock() == strButton + "(Clone)") && m_kCity.Find(ms_strMain + strButton) != null, 20),
            strButton + "\n" + m_kCity.Show());
    }

    /// <summary>
    /// The stones (ELimitIndex 17) are shut to a new player; each cleared level opens the next of the tech, boss, weapon and smriti
    /// buttons, which the main screen unlocks back in the city (its copy clicked into place, once no lesson shows) and whose screen it
    /// opens, and its first win brings, a section, 10 jade, 1000 tech power and a smriti scroll, and a stone of the kind its section
    /// gives; when the stones open the main screen's four-saints lesson sets the red stone in the first troop's card, step by step (the
    /// card soul that costs given).
    /// </summary>
    [Fact]
    public void ClearedLevelsOpenTheTechBossWeaponAndSmritiButtonsInTurnAndBringTheirRewardsAndTheFourSaintsLessonSetsAStone()
    {
        Assert.False(SYSInfoSystem.Instance().IsOpened(17));
        int nGuid;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            p.m_kAssets.cardsoul = 300;
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == 300));
        // The lessons before it ended as their last steps end them.
        foreach (GUIDE_TYPE e in new[] { GUIDE_TYPE.GT_BUDUI, GUIDE_TYPE.GT_WEAPON, GUIDE_TYPE.GT_ADVANCE, GUIDE_TYPE.GT_UPGRADE })
        {
            m_kCity.FinishGuide(e);
        }
        string[] kButtons = { "m_kBtnTech", "m_kBtnChallenge", "m_kBtnWeapon", "m_kBtnSmriti" };
        FULLSCREENUI[] kScreens = { FULLSCREENUI.UI_TECH, FULLSCREENUI.UI_BOSS_CHALLENGE, FULLSCREENUI.UI_Weapon, FULLSCREENUI.UI_CARD_SMRITI };
        int[] kSections = { 1, 2, 3, 1 };
        for (int i = 0; i < kButtons.Length; i++)
        {
            Assert.Null(m_kCity.Find(ms_strMain + kButtons[i]));
            SYSInfoSystem k = SYSInfoSystem.Instance();
            int nJade = k.GetJade(), nTech = k.GetTechPower(), nReels = k.GetSmritiReel(), nGem = kSections[i] % 4, nStones = Singleton<SYSCardSystem>.Instance().GetStoneCount(nGem);
            BattleTests.ClearLevels(m_kCity, i + 1);
            Assert.True(m_kCity.Until(() => m_kCity.Show().Contains("UI_REWARD_MSG_Prefab(Clone)/m_kLabTitle \"" + UTF8String.GetAssetAddTitle((int)ERewardSrcType.RST_Reward) + "\"")));
            Assert.Equal(new[] { nJade + 10 * kSections[i], nTech + 1000 * kSections[i], nReels + kSections[i] }, new[] { k.GetJade(), k.GetTechPower(), k.GetSmritiReel() });
            Assert.Equal(nStones + 1, Singleton<SYSCardSystem>.Instance().GetStoneCount(nGem));
            if (SYSInfoSystem.Instance().IsOpened(17) && !PlayerData.Instance().IsGuideFinish((int)GUIDE_TYPE.GT_SiShengShi))
            {
                GuideTests.Steps(m_kCity, "UI_GuideSiShengShi_Prefab(Clone)/", GUIDE_TYPE.GT_SiShengShi, 4);
                Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strOp + "m_kPanel3/m_kStoneBtn3/m_kLabLevel").GetComponent<UILabel>().text == "1"));
                m_kCity.Home();
            }
            Unlock(kButtons[i]);
            Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strMain + kButtons[i]) && UIManager.Instance().IsUIOpen(kScreens[i]), 10), kButtons[i]);
            m_kCity.Home();
        }
        Assert.True(SYSInfoSystem.Instance().IsOpened(17));
        lock (m_kCity.m_kServer.m_kLock)
        {
            nGuid = m_kCity.State.m_kTroops.troops[0].commandercardguid;
        }
        lock (m_kCity.m_kServer.m_kLock)
        {
            SCDataCards.OneCard c = m_kCity.State.m_kCards.cards.First(x => x.guid == nGuid);
            Assert.Equal(new[] { 0, 1 }, new[] { c.cardAdvLevel, c.stones[3] });
            Assert.Equal(new[] { 0, 0 }, new[] { m_kCity.State.m_kAssets.cardsoul, m_kCity.State.m_kCards.stones[3] });
        }
    }
}
