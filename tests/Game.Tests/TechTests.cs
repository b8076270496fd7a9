using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Troop tech: its items, paid with the tech power of levels won, and the soldier level that opens a troop's tactics; in a class of its own, whose player has cleared no level yet.</summary>
[Collection("City")]
public class TechTests
{
    const string ms_strBudui = "UI_BUDUI_Prefab(Clone)/", ms_strTech = "UI_TECH_Prefab(Clone)/m_kRoot/";
    readonly City m_kCity;

    public TechTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>The tech screen from the main screen's tech button, a soldier type's items open (its overview row: the spearmen's, or "#3" the cavalry's), showing this tech power.</summary>
    public static void OpenTech(City kCity, int nTechPower, string strRow = "")
    {
        Assert.True(kCity.Until(() => kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnTech") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_TECH), 10));
        Assert.True(kCity.Until(() => kCity.Click(ms_strTech + "m_kOverview/m_kItem(Clone)" + strRow + "/m_kEnterBtn")));
        Assert.True(kCity.Until(() => kCity.Show().Contains(ms_strTech + "m_kLabTechPower \"" + nTechPower + "\"")));
    }

    /// <summary>Clicks an item of the open soldier type up to its top, each level shown after the reply.</summary>
    public static void UpgradeToTop(City kCity, int nItem)
    {
        for (int nLevel = 1; nLevel <= SoldierTechDef.TECH_MAX_LEVEL; nLevel++)
        {
            Assert.True(kCity.Click(ms_strTech + "m_kBtnUpgrade" + nItem));
            Assert.True(kCity.Until(() => kCity.Show().Contains(ms_strTech + "m_kItemLabels" + nItem + " \"Lv." + nLevel)));
        }
    }

    /// <summary>Back to the overview, the soldier type's upgrade button (its items at their top), until its row shows the level.</summary>
    public static void UpgradeSoldier(City kCity, string strRow, int nLevel)
    {
        Assert.True(kCity.Click(ms_strTech + "UI_Title_Prefab(Clone)/m_kRetBtnR"));
        Assert.True(kCity.Until(() => kCity.Click(ms_strTech + "m_kOverview/m_kItem(Clone)" + strRow + "/m_kSoldierUpgradeBtn")));
        Assert.True(kCity.Until(() => kCity.Show().Contains(ms_strTech + "m_kOverview/m_kItem(Clone)" + strRow + "/m_kLevel \"lv." + nLevel + "\"")));
    }

    /// <summary>
    /// The tech screen, from the main screen's tech button that the first cleared level opens: the tech power of the first wins (1000 a
    /// section) pays the spearmen's items up to their top (500 an item), one unpaid is refused with the message; the items at their top
    /// raise the soldier level, and a spear troop's tactic opens on the formation screen and leads it in the next level won.
    /// </summary>
    [Fact]
    public void TechPowerWonInLevelsUpgradesItemsToTheSoldierLevelThatOpensATacticAndOneUnpaidIsRefusedWithTheMessage()
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kTech.soldires[0] = new SCDataSoldiresTech.Soldire { level = 1 };
            m_kCity.m_kServer.SendTo(m_kCity.State, ProtocolType.SC_SOLDIRES, m_kCity.State.m_kTech);
        }
        Assert.True(m_kCity.Until(() => TechSystem.GetSoldierLevel(EMiliType.MT_QiangBing) == 1));
        BattleTests.ClearLevels(m_kCity, 1);
        OpenTech(m_kCity, 1000);
        UpgradeToTop(m_kCity, 0);
        UpgradeToTop(m_kCity, 1);
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strTech + "m_kLabTechPower \"0\"")));
        Assert.True(m_kCity.Click(ms_strTech + "m_kBtnUpgrade2"));
        TroopTests.CloseMessage(m_kCity, ConstString.TechPowerNotEnough);
        Assert.True(m_kCity.UntilServer(p => p.m_kTech.soldires[0].itemsLevel.SequenceEqual(new[] { 4, 4, 0, 0 }) && p.m_kAssets.nTechPower == 0));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_TECH);

        BattleTests.ClearLevels(m_kCity, 3);
        OpenTech(m_kCity, 5000);
        for (int nItem = 2; nItem < SoldierTechDef.TECH_COUNT; nItem++)
        {
            UpgradeToTop(m_kCity, nItem);
        }
        UpgradeSoldier(m_kCity, "", 2);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_TECH);
        Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnCardUpgrade"));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kBtnApplyTroop"));
        UIBuzhenWarriorItem w = null;
        Assert.True(m_kCity.Until(() => (w = m_kCity.Find("UI_BUZHEN_Prefab(Clone)")?.GetComponentsInChildren<UIBuzhenWarriorItem>().FirstOrDefault(x => x.m_kName.text == "Gold General")) != null));
        w.m_kDragBtnObj.SendMessage("OnClick");
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains("m_kZhanfaBtns1/Label \"Long Spears\"")));
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kZhanfaBtns1"));
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kPanelConfig/m_kBtnSave"));
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops.Any(t => t.zhanfa == (int)EZhanfa.ZF_Qiang_Changqiang)));
        Singleton<UIManager>.Instance().CloseBuzhenUI();
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_BUDUI);
        BattleTests.ClearLevels(m_kCity, 4);
    }
}

/// <summary>The cavalry's tech by play, in a class of its own, whose player has cleared no level yet.</summary>
[Collection("City")]
public class CavalryTechTests
{
    const string ms_strTech = "UI_TECH_Prefab(Clone)/m_kRoot/";
    readonly City m_kCity;

    public CavalryTechTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>
    /// The tech power of the first three levels' wins (6000) raises the cavalry's items to their top at soldier levels 1, 2 and 3
    /// (2000 a level), and each time the soldier level, up to 4: the cavalry troop's four tactics show on the formation screen, and
    /// the fourth, picked, leads the troop.
    /// </summary>
    [Fact]
    public void TheTechPowerOfLevelsWonRaisesTheCavalryToTheSoldierLevelThatOpensItsFourthTactic()
    {
        BattleTests.ClearLevels(m_kCity, 3);
        TechTests.OpenTech(m_kCity, 6000, "#3");
        for (int nLevel = 2; nLevel <= 4; nLevel++)
        {
            for (int nItem = 0; nItem < SoldierTechDef.TECH_COUNT; nItem++)
            {
                TechTests.UpgradeToTop(m_kCity, nItem);
            }
            TechTests.UpgradeSoldier(m_kCity, "#3", nLevel);
            Assert.True(m_kCity.Click(ms_strTech + "m_kOverview/m_kItem(Clone)#3/m_kEnterBtn"));
            Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strTech + "m_kLabDetailName \"Cavalry Lv." + nLevel + "\"")));
        }
        Assert.True(m_kCity.UntilServer(p => p.m_kTech.soldires[(int)EMiliType.MT_QiBing].level == 4 && p.m_kAssets.nTechPower == 0));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_TECH);
        Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnCardUpgrade"));
        Assert.True(m_kCity.Click("UI_BUDUI_Prefab(Clone)/m_kBtnApplyTroop"));
        UIBuzhenWarriorItem w = null;
        Assert.True(m_kCity.Until(() => (w = m_kCity.Find("UI_BUZHEN_Prefab(Clone)")?.GetComponentsInChildren<UIBuzhenWarriorItem>().FirstOrDefault(x => x.m_kName.text == "Diamond Lord")) != null));
        w.m_kDragBtnObj.SendMessage("OnClick");
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains("m_kZhanfaBtns2/Label \"Left Flank\"") && m_kCity.Show().Contains("m_kZhanfaBtns3/Label \"Right Flank\"")));
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kZhanfaBtns3"));
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kPanelConfig/m_kBtnSave"));
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops.Any(t => t.zhanfa == (int)EZhanfa.ZF_Qi_Tuji_You)));
        Singleton<UIManager>.Instance().CloseBuzhenUI();
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_BUDUI);
    }
}
