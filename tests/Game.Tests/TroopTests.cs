/*
 * Checks the troop, formation and skill-order screens against the server's player state. Tests set
 * cards, troops, soldiers and weapons on the server under its lock and send them to the game as
 * server messages. They wait for the client to take them in, then click through the screens and
 * poll the server with UntilServer for the saved result. OpenFormation sets up two led troops and
 * opens the formation screen. CloseFormation closes it and the troop screen, so the next test
 * starts at home.
 */
using System.Collections.Generic;
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Troops, formation and skill order.</summary>
[Collection("City")]
public class TroopTests
{
    const string ms_strBudui = "UI_BUDUI_Prefab(Clone)/";
    readonly City m_kCity;

    public TroopTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
        // Also waits until no loading screen is left from a scene change.
        Assert.True(kCity.Until(() => kCity.Find("UI_Loading_Prefab(Clone)") == null));
    }

    /// <summary>Three level-20 cards and the given weapons more on the server, sent to the game as the server's card and weapon lists.</summary>
    public static PlayerState AddCards(City kCity, params int[] kWeapons)
    {
        PlayerState p = kCity.State;
        // The expected count is the client's current cards plus the three added; the wait ends
        // when the client holds exactly that many.
        int nCards = Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count + 3;
        lock (kCity.m_kServer.m_kLock)
        {
            p.AddCard(1);
            p.AddCard(2);
            p.AddCard(3);
            // Sets every card, old and new, to level 20.
            p.m_kCards.cards.ForEach(c => c.cardLevel = 20);
            kCity.m_kServer.SendTo(p, ProtocolType.SC_MYCARDS, p.m_kCards);
            foreach (int n in kWeapons)
            {
                kCity.m_kServer.AddWeapon(p, n);
            }
            // Weapons are added one by one, then the whole weapon list is sent in one message.
            kCity.m_kServer.SendTo(p, ProtocolType.SC_MWEAPON_SYNC_WEAPON, new SCMagicWeapons { weapons = kCity.m_kServer.Weapons(p) });
        }
        Assert.True(kCity.Until(() => Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == nCards));
        return p;
    }

    /// <summary>Waits for the message box with the text and closes it, so that the next message can show.</summary>
    public static void CloseMessage(City kCity, string strText)
    {
        Assert.True(kCity.Until(() => kCity.Show().Contains("UI_MessageBox_Prefab(Clone)/m_mainMessage \"" + strText + "\"")));
        // Clicking closes the box, so a following message box can show and be matched.
        Assert.True(kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button"));
    }

    [Fact]
    public void TroopCommanderRetinuePlanAndWeaponChangeOnTheServerAndTheScreen()
    {
        // The weapon tab opens with the weapon function, at three cleared levels.
        BattleTests.ClearLevels(m_kCity, 3);
        // Weapons 2, 3 and 4 are added with the cards, so the weapon list has something to select.
        AddCards(m_kCity, 2, 3, 4);
        // Troop 0's old chief guid is kept so that the wait ends on any change.
        int nOld = SYSBuduiSystem.GetChiefGUID(0);
        Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnCardUpgrade"));
        // Retries until the troop screen's commander slot button can be clicked.
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strBudui + "m_kBtnWarriorSelectList0")));
        Assert.True(m_kCity.Click("UI_SelectCard_Prefab(Clone)/m_kGrid/Card1"));
        Assert.True(m_kCity.Until(() => SYSBuduiSystem.GetChiefGUID(0) != nOld));
        int nChief = SYSBuduiSystem.GetChiefGUID(0);
        // The server must store the same chief, and the big card must show troop 0's name.
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops[0].commandercardguid == nChief));
        Assert.Contains(ms_strBudui + "m_kGrid/UIBigCard_Prefab(Clone)/m_kLabName \"" + SYSBuduiSystem.GetTroopName_UTF_8(0) + "\"", m_kCity.Show());

        Assert.True(m_kCity.Click(ms_strBudui + "m_kBtnSuiCong"));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kPanelSuiCong/m_kAddCardBtn0"));
        Assert.True(m_kCity.Click("UI_SelectCard_Prefab(Clone)/m_kGrid/Card1"));
        // Adds a retinue card in slot 0 and waits for the server's xianfengcardguid to be set.
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops[0].xianfengcardguid != 0));

        // Plan 2 opens at the second power tier: the most power the server keeps for the player (reserved 0) reaches it.
        lock (m_kCity.m_kServer.m_kLock)
        {
            List<int> kReserved = m_kCity.m_kServer.Town(m_kCity.State).m_kReserved.Int32Data;
            // Max keeps any higher value already stored. The whole reserved record is resent so
            // the client can compute the new tier.
            kReserved[0] = System.Math.Max(kReserved[0], CSVZhanliLevel.Instance().GetItem(2).nZhanliLimit);
            m_kCity.m_kServer.SendTo(m_kCity.State, ProtocolType.SC_RESERVED_ASSET, m_kCity.m_kServer.Town(m_kCity.State).m_kReserved);
        }
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetZhanliLevel() >= 2));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kChangeTroopList1"));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kBtnApplyTroop"));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        // Applying plan 2 (list 1) leaves troop 0 with no chief on both server and client.
        // Switching back to plan 0 brings nChief back.
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops[0].commandercardguid == 0));
        Assert.True(m_kCity.Until(() => Singleton<SYSBuduiSystem>.Instance().GetUsingPlan() == 1 && SYSBuduiSystem.GetChiefGUID(0) == 0));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kChangeTroopList0"));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kBtnApplyTroop"));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(m_kCity.Until(() => Singleton<SYSBuduiSystem>.Instance().GetUsingPlan() == 0 && SYSBuduiSystem.GetChiefGUID(0) == nChief));

        Assert.True(m_kCity.Click(ms_strBudui + "m_kBtnWeapon"));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kPanelWeapon/m_kBtnChangeWeapon"));
        Assert.True(m_kCity.Click("UI_SelectWeapon_Prefab(Clone)/m_kGrid/Weapon0"));
        // Choosing Weapon0 equips it on troop 0 and shows its name in the detail. Choosing it
        // again below unequips it, back to guid 0.
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops[0].magicweaponguid != 0));
        string strWeapon = Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_kCity.State.m_kTroops.troops[0].magicweaponguid).GetName();
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strBudui + "m_kPanelWeapon/m_kPanelWeaponDetail/m_kLabName \"" + strWeapon + "\"")));
        // The detail's skill line: its skill rows add each skill's current description.
        CSVPassiveSkill.Item kSkill = CSVPassiveSkill.Instance().GetItem(Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(m_kCity.State.m_kTroops.troops[0].magicweaponguid).GetUltraAttr(0));
        // The expected text is the label's color tags, the passive skill from GetUltraAttr(0) at
        // level 1, then its description. \r is removed so that line ends match.
        Assert.Contains(ms_strBudui + "m_kPanelWeapon/m_kPanelWeaponDetail/m_kLabSkillDesc \"[ffd700]" + ConstString.UI_Weapon_SkillDescCur + "[-] " + kSkill.strName + "  Lv. [ffd700]1[-]\n\n" + kSkill.strDesc, m_kCity.Show().Replace("\r", ""));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kPanelWeapon/m_kBtnChangeWeapon"));
        Assert.True(m_kCity.Click("UI_SelectWeapon_Prefab(Clone)/m_kGrid/Weapon0"));
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops[0].magicweaponguid == 0));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_BUDUI);
    }

    /// <summary>Troop 0 led by a new Horse Lady (cavalry, skill morale 4), troop 1 by a new Gold General (spear, 5), two cells apart; soldier level 2; then the formation screen in skill-order mode from the troop screen.</summary>
    UIBuzhenWarriorItem[] OpenFormation()
    {
        PlayerState p = m_kCity.State;
        int nChief1;
        lock (m_kCity.m_kServer.m_kLock)
        {
            SCDataTroops.OneTroop t0 = p.m_kTroops.troops[0], t1 = p.m_kTroops.troops[1];
            t0.commandercardguid = p.AddCard(3).guid;
            t1.commandercardguid = nChief1 = p.AddCard(4).guid;
            // Positions are fractions of an 11 by 7 grid at cell centres: troop 0 at (1.5, 1.5)
            // and troop 1 at (3.5, 1.5), two cells apart in x.
            t0.fx = 1.5f / 11;
            t1.fx = 3.5f / 11;
            t0.fy = t1.fy = 1.5f / 7;
            // Every other troop loses its chief, so only these two are led.
            p.m_kTroops.troops.Skip(2).ToList().ForEach(t => t.commandercardguid = 0);
            p.m_kTech.soldires.ForEach(k => k.level = 2);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_MYCARDS, p.m_kCards);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_SOLDIRES, p.m_kTech);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_TROOPS, p.m_kTroops);
        }
        // Troop 1's chief is the sign that the troop message was handled before the screens are
        // opened.
        Assert.True(m_kCity.Until(() => SYSBuduiSystem.GetChiefGUID(1) == nChief1));
        Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnCardUpgrade"));
        Assert.True(m_kCity.Click(ms_strBudui + "m_kBtnApplyTroop"));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kWarriorItem(Clone)") != null));
        // The short wait lets all warrior items be created before they are collected.
        m_kCity.Wait(0.2f);
        return m_kCity.Find("UI_BUZHEN_Prefab(Clone)").GetComponentsInChildren<UIBuzhenWarriorItem>();
    }

    void CloseFormation()
    {
        Singleton<UIManager>.Instance().CloseBuzhenUI();
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_BUDUI);
    }

    [Fact]
    public void FormationRefusesAnOccupiedCellSavesPositionAndTacticAndPreviewsTheLevelsThreeOpponents()
    {
        UIBuzhenWarriorItem w = OpenFormation().First(x => x.m_kName.text == "Horse Lady");
        Vector3 kStart = w.m_kIconBlockObj.transform.localPosition;
        w.m_kDragBtnObj.SendMessage("OnClick");
        // m_kMatCell2UI maps cell coordinates to UI space. Cell (3.5, 1.5) is held by troop 1, so
        // the drop is refused and the icon stays at its start.
        w.m_kDragBtnObj.transform.localPosition = w.m_kMatCell2UI.MultiplyPoint(new Vector3(3.5f, 1.5f, 0));
        m_kCity.Wait(0.2f);
        Assert.Equal(kStart, w.m_kIconBlockObj.transform.localPosition);
        // The free cell (5.5, 4.5) is accepted, and after saving the server holds fx 5.5/11 and fy
        // 4.5/7.
        w.m_kDragBtnObj.transform.localPosition = w.m_kMatCell2UI.MultiplyPoint(new Vector3(5.5f, 4.5f, 0));
        m_kCity.Wait(0.2f);
        Assert.NotEqual(kStart, w.m_kIconBlockObj.transform.localPosition);
        Assert.Contains("m_kZhanfaBtns1/Label \"Charge\"", m_kCity.Show());
        // Tactic button 1, labelled Charge, is saved as ZF_Qi_Min + 1.
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kZhanfaBtns1"));
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kPanelConfig/m_kBtnSave"));
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops[0].zhanfa == (int)EZhanfa.ZF_Qi_Min + 1 && p.m_kTroops.troops[0].fx == 5.5f / 11 && p.m_kTroops.troops[0].fy == 4.5f / 7));
        CloseMessage(m_kCity, ConstString.SaveSuccess);
        CloseFormation();
        // ShowBuzhenUI(2) opens the formation as a preview, which must show exactly three active
        // opponent items.
        Singleton<UIManager>.Instance().ShowBuzhenUI(2);
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kOpponentItem(Clone)") != null));
        Assert.Equal(3, m_kCity.Find("UI_BUZHEN_Prefab(Clone)").GetComponentsInChildren<UIBuzhenOpponentItem>().Count(o => o.gameObject.activeInHierarchy));
        Singleton<UIManager>.Instance().CloseBuzhenUI();
    }

    /// <summary>Clicks the skill slot, then the listed card of that name; false when the list lacks it (the list is then cancelled).</summary>
    bool PickForSlot(int nSlot, string strName)
    {
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kPanelConfig/m_kBtnHeadRoot" + nSlot));
        // Matches by label prefix, since a listed card's label starts with its name.
        UILabel kItem = m_kCity.Find("UI_SelectCard_Prefab(Clone)/m_kGrid").GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.text.StartsWith(strName));
        bool bListed = kItem != null;
        // When the card is not listed, cancel closes the list so that the next slot click works.
        Assert.True(m_kCity.Click(bListed ? "UI_SelectCard_Prefab(Clone)/m_kGrid/" + kItem.name : "UI_SelectCard_Prefab(Clone)/m_kBtnCancel"));
        return bListed;
    }

    [Fact]
    public void SkillOrderKeepsEachGroupInItsMoraleBudgetAndRoundTripsAsOneMaskPerTroop()
    {
        OpenFormation();
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kPanelConfig/m_kBtnOpenConfig"));
        Assert.True(PickForSlot(0, "Gold General"));
        Assert.True(PickForSlot(1, "Gold General"));
        // After two Gold General picks, slot 2 does not list the Horse Lady; the test name ties
        // this to the group's morale budget.
        Assert.False(PickForSlot(2, "Horse Lady"));
        Assert.True(PickForSlot(3, "Horse Lady"));
        Assert.True(PickForSlot(4, "Horse Lady"));
        Assert.True(PickForSlot(5, "Horse Lady"));
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kPanelConfig/m_kBtnInSave"));
        CloseMessage(m_kCity, ConstString.SaveSuccess);
        // Stores one mask per troop, with bit i for slot i. Troop 0 (Horse Lady) has slots 3, 4, 5
        // as 8|16|32 = 56, troop 1 (Gold General) has slots 0 and 1 as 1|2 = 3, and the others are
        // 0.
        Assert.True(m_kCity.UntilServer(p => m_kCity.m_kServer.Budui(p).m_kSkillConfigs.GetValueOrDefault((int)EBattleType.EBT_PVP)?.SequenceEqual(new[] { 8 | 16 | 32, 1 | 2, 0, 0, 0 }) == true));
        CloseFormation();
        // Reopening reads the saved config back. Each slot label shows its card's morale cost: 5
        // for the two Gold General slots, 4 for the three Horse Lady slots, 0 for empty ones.
        OpenFormation();
        string strShow = m_kCity.Show();
        for (int i = 0; i < 7; i++)
        {
            Assert.Contains("m_kBtnHeadRoot" + i + "/Label \"" + ConstString.CostMorale + new[] { 5, 5, 0, 4, 4, 4, 0 }[i] + "\"", strShow);
        }
        CloseFormation();
    }

    [Fact]
    public void AutoBattleAndSpeedSettingsTakeEffectAfterTheServersReply()
    {
        OpenFormation();
        SCAckBattleSetting k = PlayerData.Instance().GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
        bool bAuto = k.autoBattle;
        // The target speed is the other of 1 and 2, so the click must change it.
        int nSpeed = k.battleSpeed == 1 ? 2 : 1;
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kAutoBtn"));
        // Auto is toggled; the server value is checked before the speed click, and both values are
        // checked after it.
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.autoBattle == !bAuto));
        Assert.True(m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kSpeedBtn"));
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.battleSpeed == nSpeed && p.m_kTroops.autoBattle == !bAuto));
        // The client's speed must end at the m_fBattleSpeedArray entry for the new index, read
        // after the server's reply.
        Assert.True(m_kCity.Until(() => PlayerData.Instance().m_fBattleSpeed == PlayerData.Instance().m_fBattleSpeedArray[nSpeed]));
        CloseFormation();
    }
}
