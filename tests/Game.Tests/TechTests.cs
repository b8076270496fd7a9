using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Troop tech: its items, paid with the tech power of levels won, and the soldier level that opens a troop's tactics (issue 32); in a class of its own, whose player has cleared no level yet.</summary>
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

    /// <summary>The tech screen from the main screen's tech button, the spearmen's items open, showing this tech power.</summary>
    void OpenTech(int nTechPower)
    {
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnTech") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_TECH), 10));
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strTech + "m_kOverview/m_kItem(Clone)/m_kEnterBtn")));
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strTech + "m_kLabTechPower \"" + nTechPower + "\"")));
    }

    /// <summary>Clicks a spearmen's item up to its top, each level shown after the reply.</summary>
    void UpgradeToTop(int nItem)
    {
        for (int nLevel = 1; nLevel <= SoldierTechDef.TECH_MAX_LEVEL; nLevel++)
        {
            Assert.True(m_kCity.Click(ms_strTech + "m_kBtnUpgrade" + nItem));
            Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strTech + "m_kItemLabels" + nItem + " \"Lv." + nLevel)));
        }
    }

    /// <summary>
    /// The tech screen, from the main screen's tech button that the first cleared level opens: the tech power of the first wins (1000 a
    /// section) pays the spearmen's items up to their top, one unpaid is refused with the message; the items at their top raise the
    /// soldier level, and a spear troop's tactic opens on the formation screen and leads it in the next level won.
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
        OpenTech(1000);
        UpgradeToTop(0);
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strTech + "m_kLabTechPower \"0\"")));
        Assert.True(m_kCity.Click(ms_strTech + "m_kBtnUpgrade1"));
        TroopTests.CloseMessage(m_kCity, ConstString.TechPowerNotEnough);
        Assert.True(m_kCity.UntilServer(p => p.m_kTech.soldires[0].itemsLevel.SequenceEqual(new[] { 4, 0, 0, 0 }) && p.m_kAssets.nTechPower == 0));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_TECH);

        BattleTests.ClearLevels(m_kCity, 3);
        OpenTech(5000);
        for (int nItem = 1; nItem < SoldierTechDef.TECH_COUNT; nItem++)
        {
            UpgradeToTop(nItem);
        }
        Assert.True(m_kCity.Click(ms_strTech + "UI_Title_Prefab(Clone)/m_kRetBtnR"));
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strTech + "m_kOverview/m_kItem(Clone)/m_kSoldierUpgradeBtn")));
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strTech + "m_kOverview/m_kItem(Clone)/m_kLevel \"lv.2\"")));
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
