/*
 * Drives the magic-weapon screens end to end against the in-process server held by the shared City
 * fixture. Each test changes the player's server state under the server lock and pushes it to the
 * client with SendTo. It then waits with Until for the client systems to catch up, clicks scene
 * paths, and checks the text dump from Show or the server state through UntilServer. Tests share
 * one City through the "City" collection and weapons pile up across them, so lookups go by guid
 * and each test closes the screen it opened.
 */
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Magic weapons: list, upgrade, smriti, equip.</summary>
[Collection("City")]
public class WeaponTests
{
    /// <summary>
    /// Root path of the weapon screen; every Find, Click and Show path on that screen is this
    /// prefix plus a child path.
    /// </summary>
    const string ms_strWeapon = "UI_Weapon_Prefab(Clone)/";
    readonly City m_kCity;

    /// <summary>The weapon and smriti buttons open once three and four levels are cleared.</summary>
    public WeaponTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
        // Holds the level clearing back until the loading screen object is gone from the scene.
        Assert.True(kCity.Until(() => kCity.Find("UI_Loading_Prefab(Clone)") == null));
        BattleTests.ClearLevels(kCity, 4);
    }

    /// <summary>A main screen's button, clicked until its screen opens.</summary>
    void Open(string strButton, FULLSCREENUI eScreen)
    {
        // Until re-runs the whole condition, so the click is retried; because && short-circuits,
        // IsUIOpen is only asked after a click that found the button.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/" + strButton) && UIManager.Instance().IsUIOpen(eScreen), 10));
    }

    /// <summary>A new Dragon Spear (spear: +2 force per enhance level) on the server, with the given card soul and blood, sent to the game.</summary>
    OneMagicWeapon NewSpear(int nCardSoul, int nBlood)
    {
        PlayerState p = m_kCity.State;
        OneMagicWeapon w;
        // The weapon, the assets and both messages are changed and sent as one step under the
        // server lock.
        lock (m_kCity.m_kServer.m_kLock)
        {
            w = m_kCity.m_kServer.AddWeapon(p, 3);
            p.m_kAssets.cardsoul = nCardSoul;
            p.m_kAssets.nBlood = nBlood;
            // Both the weapon list and the assets are sent, since the wait below checks the client
            // for the new guid and the new card soul.
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_MWEAPON_SYNC_WEAPON, new SCMagicWeapons { weapons = m_kCity.m_kServer.Weapons(p) });
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        // Returns only once the client holds both values, so callers can open screens on current
        // data.
        Assert.True(m_kCity.Until(() => Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(w.guid) != null && SYSInfoSystem.Instance().GetCardSoul() == nCardSoul));
        return w;
    }

    [Fact]
    public void TheWeaponListShowsEachWeaponAndThePickedOnesAttributes()
    {
        OneMagicWeapon w = NewSpear(0, 0);
        Open("m_kBtnWeapon", FULLSCREENUI.UI_Weapon);
        // The grid fills after the screen opens, so its entry for the new weapon is awaited before
        // the dump is read.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strWeapon + "m_kGrid/Weapon" + w.guid) != null));
        lock (m_kCity.m_kServer.m_kLock)
        {
            string strShow = m_kCity.Show();
            foreach (OneMagicWeapon k in m_kCity.m_kServer.Weapons(m_kCity.State))
            {
                // Every weapon the server holds is checked, including those earlier tests left,
                // each labelled with its CSV name.
                Assert.Contains(ms_strWeapon + "m_kGrid/Weapon" + k.guid + "/m_kLabName \"" + CSVMagicWeapon.Instance().GetItem(k.csvid).strName + "\"", strShow);
            }
        }
        Assert.True(m_kCity.Click(ms_strWeapon + "m_kGrid/Weapon" + w.guid));
        Assert.Contains(ms_strWeapon + "m_kLabName \"Dragon Spear\"", m_kCity.Show());
        // Force comes from baseAttr[0] and strength from baseAttr[2], each after a gold-coloured
        // caption.
        Assert.Contains(ms_strWeapon + "m_kPanelUpgrade/m_kLabCurWuli \"[ffd700]" + ConstString.ForceWithColon + "[-]" + w.baseAttr[0] + "\"", m_kCity.Show());
        Assert.Contains(ms_strWeapon + "m_kPanelUpgrade/m_kLabCurBingli \"[ffd700]" + ConstString.StrengthWithColon + "[-]" + w.baseAttr[2] + "\"", m_kCity.Show());
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Weapon);
    }

    [Fact]
    public void AnUpgradeRaisesLevelAndForceAndOneWithoutCardSoulIsRefusedWithTheMessage()
    {
        // 10 card soul and 5 blood pay for exactly one upgrade: the server check below expects
        // both at zero afterwards.
        OneMagicWeapon w = NewSpear(10, 5);
        Open("m_kBtnWeapon", FULLSCREENUI.UI_Weapon);
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strWeapon + "m_kGrid/Weapon" + w.guid)));
        Assert.True(m_kCity.Click(ms_strWeapon + "m_kPanelUpgrade/m_kBtnConfirm"));
        Assert.True(m_kCity.UntilServer(p => w.enhanceLev == 1 && p.m_kAssets.cardsoul == 0 && p.m_kAssets.nBlood == 0));
        // The client must have the new level before the grid entry is clicked again, or the panel
        // would show the old force.
        Assert.True(m_kCity.Until(() => Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(w.guid).GetEnhanceLev() == 1));
        Assert.True(m_kCity.Click(ms_strWeapon + "m_kGrid/Weapon" + w.guid));
        // Level 1 on a spear adds 2 force, so a base of, say, 30 shows 32.
        Assert.Contains(ms_strWeapon + "m_kPanelUpgrade/m_kLabCurWuli \"[ffd700]" + ConstString.ForceWithColon + "[-]" + (w.baseAttr[0] + 2) + "\"", m_kCity.Show());
        // With card soul now 0, a second confirm must bring up the refusal message and leave the
        // server level at 1.
        Assert.True(m_kCity.Click(ms_strWeapon + "m_kPanelUpgrade/m_kBtnConfirm"));
        TroopTests.CloseMessage(m_kCity, ConstString.CardSoulNotEnough);
        Assert.Equal(1, w.enhanceLev);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Weapon);
    }

    void PickWeapon(string strButton, string strLabel)
    {
        // Opens the selection list from a smriti slot button, then clicks the grid child named
        // after the first label with that exact text; First throws if none matches, failing the
        // test.
        Assert.True(m_kCity.Click("UI_CARD_SMRITI_Prefab(Clone)/m_kPanelSmritiWeapon/" + strButton));
        string strItem = m_kCity.Find("UI_SelectWeapon_Prefab(Clone)/m_kGrid").GetComponentsInChildren<UILabel>().First(l => l.text == strLabel).name;
        Assert.True(m_kCity.Click("UI_SelectWeapon_Prefab(Clone)/m_kGrid/" + strItem));
    }

    /// <summary>The smriti scrolls are those of the four first wins (one a section: 7), the diamonds the new player's.</summary>
    [Fact]
    public void SmritiTakesTheCostItShowsAndItsResultArrives()
    {
        PlayerState p = m_kCity.State;
        OneMagicWeapon a, b;
        // The counts are read from the client before the smriti so the server check can subtract
        // the shown cost.
        int nReels = SYSInfoSystem.Instance().GetSmritiReel(), nMoney = SYSInfoSystem.Instance().GetMoney();
        Assert.Equal(7, nReels);
        lock (m_kCity.m_kServer.m_kLock)
        {
            // a becomes "Iron Knife +3" and b "Feather Fan +0" in the selection list.
            a = m_kCity.m_kServer.AddWeapon(p, 1);
            a.enhanceLev = 3;
            b = m_kCity.m_kServer.AddWeapon(p, 5);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_MWEAPON_SYNC_WEAPON, new SCMagicWeapons { weapons = m_kCity.m_kServer.Weapons(p) });
        }
        Assert.True(m_kCity.Until(() => Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(b.guid) != null));
        Open("m_kBtnSmriti", FULLSCREENUI.UI_CARD_SMRITI);
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_CARD_SMRITI_Prefab(Clone)/m_kBtnSmritiWeapon")));
        // The +0 fan goes in the right slot and the +3 knife in the left; the level moves from
        // left to right, leaving a at 0 and b at 3.
        PickWeapon("m_kBtnAddWeaponR", "Feather Fan +0");
        PickWeapon("m_kBtnAddWeaponL", "Iron Knife +3");
        string strShow = m_kCity.Show();
        Assert.Contains("m_kPanelSmritiWeapon/m_kLabSmritiNum \"[FFFFFF]3\"", strShow);
        // The shown cost, 3 scrolls and 30 diamonds, is what the server must take: 7 scrolls
        // become 4.
        Assert.Contains("m_kPanelSmritiWeapon/m_kLabDiamondNum \"[FFFFFF]30\"", strShow);
        Assert.True(m_kCity.Click("UI_CARD_SMRITI_Prefab(Clone)/m_kPanelSmritiWeapon/m_kBtnConfirm"));
        // The smriti only runs after the confirm box is accepted.
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(m_kCity.UntilServer(s => a.enhanceLev == 0 && b.enhanceLev == 3 && s.m_kAssets.nSmritiReel == nReels - 3 && s.m_kAssets.money == nMoney - 30));
        // The result label writes the level as "+ 3" with spaces, unlike the selection list's
        // "+3".
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains("m_kPanelSmritiWeapon/m_kLabWeaponNameR \"Feather Fan + 3\"")));
        Singleton<UIManager>.Instance().CloseSmritiUI();
    }

    /// <summary>A new Dragon Spear (two ultra skills) fed a second one (quality 3: 40 experience for 40 card soul) has its skills at level 2, on the fuse panel and in its text.</summary>
    [Fact]
    public void AFuseRaisesTheSkillsToTheLevelItsExperienceReachesOnThePanelAndInTheWeaponsText()
    {
        // The first spear is the feed; the second call overwrites card soul with 40, enough for
        // one fuse.
        NewSpear(0, 0);
        OneMagicWeapon w = NewSpear(40, 0);
        // Counted after both spears reach the client, so one fewer on the server shows the feed
        // was used up.
        int nWeapons = Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Count;
        Open("m_kBtnWeapon", FULLSCREENUI.UI_Weapon);
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strWeapon + "m_kGrid/Weapon" + w.guid)));
        Assert.True(m_kCity.Click(ms_strWeapon + "m_kBtnTabFuse"));
        Assert.True(m_kCity.Click(ms_strWeapon + "m_kWeaponFuse/m_kBtnFuseSelect"));
        string strItem = m_kCity.Find("UI_SelectWeapon_Prefab(Clone)/m_kGrid").GetComponentsInChildren<UILabel>().First(l => l.text == "Dragon Spear +0").name;
        Assert.True(m_kCity.Click("UI_SelectWeapon_Prefab(Clone)/m_kGrid/" + strItem));
        Assert.True(m_kCity.Click(ms_strWeapon + "m_kWeaponFuse/m_kBtnFuse"));
        // Each of the two ultra skills gets all 40 experience, and the 40 card soul is spent.
        Assert.True(m_kCity.UntilServer(p => w.ultraExp.SequenceEqual(new[] { 40, 40 }) && m_kCity.m_kServer.Weapons(p).Count == nWeapons - 1 && p.m_kAssets.cardsoul == 0));
        string[] kSkills = w.ultraAttr.Select(n => CSVPassiveSkill.Instance().GetItem(n).strName + " Lv 2").ToArray();
        // The attribute text must end with each skill at Lv 2, one per line, in ultraAttr order.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strWeapon + "m_kLabAttr").GetComponent<UILabel>().text.EndsWith(string.Join("\n", kSkills))));
        string strRow = ms_strWeapon + "m_kWeaponFuse/m_kFuseRows/UIWeaponUltarArrItemPrefab(Clone)/";
        // Carriage returns are dropped so the three-line match works; 40 experience shows as level
        // 2 with 10 of 50 toward the next.
        Assert.Contains(strRow + "m_kLevel \"[FFFFFF]2[-]\"\n" + strRow + "m_kCurExp \"10\"\n" + strRow + "m_kMaxExp \"/ 50\"", m_kCity.Show().Replace("\r", ""));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Weapon);
    }

    [Fact]
    public void AWeaponAnotherTroopHasIsRefusedWithTheMessage()
    {
        PlayerState p = m_kCity.State;
        OneMagicWeapon w;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Troops 0 and 1 get commanders; csv id 4 at +7 is "Eagle Bow +7" and is equipped on
            // troop 1.
            p.m_kTroops.troops[0].commandercardguid = p.AddCard(3).guid;
            p.m_kTroops.troops[1].commandercardguid = p.AddCard(5).guid;
            w = m_kCity.m_kServer.AddWeapon(p, 4);
            w.enhanceLev = 7;
            p.m_kTroops.troops[1].magicweaponguid = w.guid;
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_MYCARDS, p.m_kCards);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_MWEAPON_SYNC_WEAPON, new SCMagicWeapons { weapons = m_kCity.m_kServer.Weapons(p) });
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_TROOPS, p.m_kTroops);
        }
        // Troop 1's name is awaited as a sign that the cards and troops reached the client.
        Assert.True(m_kCity.Until(() => SYSBuduiSystem.GetTroopName_UTF_8(1) == "Diamond Lord"));
        Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnCardUpgrade"));
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_BUDUI_Prefab(Clone)/m_kBtnWeapon") && m_kCity.Click("UI_BUDUI_Prefab(Clone)/m_kPanelWeapon/m_kBtnChangeWeapon")));
        // Choosing the bow for the troop on screen must be refused with the already-equipped
        // message.
        string strItem = m_kCity.Find("UI_SelectWeapon_Prefab(Clone)/m_kGrid").GetComponentsInChildren<UILabel>().First(l => l.text == "Eagle Bow +7").name;
        Assert.True(m_kCity.Click("UI_SelectWeapon_Prefab(Clone)/m_kGrid/" + strItem));
        TroopTests.CloseMessage(m_kCity, ConstString.UI_Weapon_IsEquip);
        // The server state is unchanged: troop 0 did not get the bow and troop 1 still has it.
        Assert.True(p.m_kTroops.troops[0].magicweaponguid != w.guid && p.m_kTroops.troops[1].magicweaponguid == w.guid);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_BUDUI);
    }

    /// <summary>A won level 1 (it drops a Steel Sword) gives the player the weapon, shown on the battle result screen; its icon held shows its tip, with its quality's stars and its skill.</summary>
    [Fact]
    public void AWonLevelsWeaponDropShowsOnTheResultScreen()
    {
        const string strResult = "UI_BATTLE_RESULT_Prefab(Clone)/";
        m_kCity.Home();
        int nWeapons;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            for (int i = 0; i < 5; ++i)
            {
                // Troops 0 to 2 get commanders from cards 5, 4 and 3; troops 3 and 4 are emptied.
                p.m_kTroops.troops[i].commandercardguid = i < 3 ? p.AddCard(5 - i).guid : 0;
            }
            p.m_kAssets.nMilitaryOrder = 20;
            nWeapons = m_kCity.m_kServer.Weapons(p).Count;
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_MYCARDS, p.m_kCards);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_TROOPS, p.m_kTroops);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        m_kCity.FinishGuide(GUIDE_TYPE.GT_SKILL);
        // Keeps dismissing activity prompts until a click fails; the result is not asserted
        // because none may appear.
        m_kCity.Until(() => !m_kCity.Click("UI_ACTIVITY_PROMPT_Prefab(Clone)/m_kBtnBG"), 5);
        GameObject kHero = m_kCity.Find("LVL_Jinzhou/Hero");
        // The hero is moved to the origin, then after a short wait to this point, before the level
        // grid is awaited.
        kHero.transform.position = Vector3.zero;
        m_kCity.Wait(0.2f);
        kHero.transform.position = new Vector3(-17.1f, -1.2f, 76.05f);
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_TUITU_Prefab(Clone)/m_kGrid/Level_1"), 5));
        // These clicks are not asserted; the long wait for the result screen below shows whether
        // the battle ran.
        m_kCity.Click("UI_TUITU_Prefab(Clone)/m_kRepeatBattle/m_btnNormalBattle");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK");
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(strResult + "m_kWeapons/m_kBtns0/UIWeaponIconPrefab(Clone)/m_kLabName \"Steel Sword\""), 60));
        // The server must now hold one more weapon, the last being csv id 2.
        Assert.True(m_kCity.UntilServer(p => m_kCity.m_kServer.Weapons(p).Count == nWeapons + 1 && m_kCity.m_kServer.Weapons(p).Last().csvid == 2));
        GameObject kIcon = m_kCity.Find(strResult + "m_kWeapons/m_kBtns0");
        // OnPress true stands for holding the icon, which opens the tip under it; OnPress false
        // releases it.
        kIcon.SendMessage("OnPress", true);
        string strTip = strResult + "m_kWeapons/m_kBtns0/UI_Tip_Prefab(Clone)/m_kPanelWeapon/", strShow = m_kCity.Show();
        Assert.Contains(strTip + "m_kName \"Steel Sword\"", strShow);
        // The trailing newline makes m_kStarList1 match as a whole name; with no m_kStarList2 this
        // means a single star.
        Assert.Contains(strTip + "m_kStarList1\n", strShow.Replace("\r", ""));
        Assert.DoesNotContain(strTip + "m_kStarList2", strShow);
        lock (m_kCity.m_kServer.m_kLock)
        {
            // The skill name is read from the server's newest weapon under the lock.
            Assert.Contains(strTip + "m_kSkillName0 \"" + CSVPassiveSkill.Instance().GetItem(m_kCity.m_kServer.Weapons(m_kCity.State).Last().ultraAttr[0]).strName + "\"", strShow);
        }
        Assert.Contains(strTip + "m_kSkillLevel0 \"Lv 1\"", strShow);
        kIcon.SendMessage("OnPress", false);
        // Clicks OK until the button is gone; the card lottery screen that may follow is dismissed
        // without an assert.
        Assert.True(m_kCity.Until(() => !m_kCity.Click(strResult + "m_kBtnOKWin"), 10));
        m_kCity.Until(() => m_kCity.Click("UI_BATTLE_CARD_LOTTERY_Prefab(Clone)/m_btnOK"), 2);
        Assert.True(m_kCity.Until(() => EngineHost.SceneName == "LVL_Jinzhou" && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN), 20));
    }
}
