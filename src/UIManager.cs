/*
 * Tracks the open screens in parallel lists. m_kTypes and m_kObjs hold the same stack by index,
 * and m_kOverlays names the entries opened over a screen that stays visible. Every query runs
 * Prune first, which closes entries whose objects were destroyed elsewhere, so the stack matches
 * the scene. ShowUI and CloseUI hide or show what lies under the top through ShowFront and
 * broadcast the new top type. The main screen is kept apart from the stack in m_kMain, and pop-ups
 * in m_kPopups are tracked only for the back key and for clearing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the screens from their prefabs (UI/ + the FULLSCREENUI name + _Prefab) onto a stack over the main
/// screen: a screen hides the one below it unless asked to keep it shown, and closing it shows that one
/// again. Pop-ups (dialogs, message boxes, help, tips) lie over everything and take the back key first.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// The screens that AnyNotInListScreenOpen leaves out.
    /// </summary>
    static readonly FULLSCREENUI[] ms_kCityUIs = { FULLSCREENUI.UI_Dialog, FULLSCREENUI.UI_CONVERSATION };

    /// <summary>
    /// The same index in m_kTypes and m_kObjs is the same screen, so every add and remove must
    /// change both lists.
    /// </summary>
    private List<FULLSCREENUI> m_kTypes = new List<FULLSCREENUI>();
    /// <summary>
    /// Types opened with bShowFrontUI; ShowFront looks through them to the screens below.
    /// </summary>
    private List<FULLSCREENUI> m_kOverlays = new List<FULLSCREENUI>();
    private List<GameObject> m_kObjs = new List<GameObject>();
    private List<GameObject> m_kPopups = new List<GameObject>();
    private GameObject m_kMain;
    /// <summary>
    /// The size last seen; Update compares the current size with it to notice a change.
    /// </summary>
    private int m_nScreenWidth = Screen.width;
    private int m_nScreenHeight = Screen.height;

    /// <summary>
    /// Reparents with a reset local transform and the parent's layer, so the child sits at the
    /// parent's origin at unit scale.
    /// </summary>
    public static void AddChild(GameObject kParent, GameObject kChild)
    {
        Transform t = kChild.transform;
        t.parent = kParent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        kChild.layer = kParent.layer;
    }

    public static GameObject GetTitleUI()
    {
        return ResourceMgr.LoadUIResources("UI/UI_Title_Prefab");
    }

    public GameObject ShowUI(FULLSCREENUI eUI, bool bShowFrontUI = false)
    {
        Prune();
        // The main screen is loaded only once and is never pushed on the stack. If a full screen
        // (an open type not in m_kOverlays) is already open, the main screen starts hidden.
        if (eUI == FULLSCREENUI.UI_MAIN)
        {
            if (m_kMain == null)
            {
                m_kMain = ResourceMgr.LoadUIResources("UI/" + eUI + "_Prefab");
                if (m_kMain != null && m_kTypes.Exists(e => !m_kOverlays.Contains(e)))
                {
                    m_kMain.SetActive(false);
                }
            }
            return m_kMain;
        }
        // A screen that is already open is returned as it is, without moving it to the top and
        // without a broadcast.
        int i = m_kTypes.IndexOf(eUI);
        if (i >= 0)
        {
            return m_kObjs[i];
        }
        GameObject go = ResourceMgr.LoadUIResources("UI/" + eUI + "_Prefab");
        // A failed load leaves the stack unchanged.
        if (go == null)
        {
            return null;
        }
        // The current front is hidden before the push, so a full screen replaces what was visible,
        // while an overlay leaves it shown.
        if (!bShowFrontUI)
        {
            ShowFront(false);
        }
        m_kTypes.Add(eUI);
        m_kObjs.Add(go);
        if (bShowFrontUI)
        {
            m_kOverlays.Add(eUI);
        }
        MessageHelper.Broadcast<FULLSCREENUI>(MessageName.MN_CurrentFullscreenUIChanged, eUI);
        return go;
    }

    public void CloseUI(FULLSCREENUI eUI, bool bShowFrontUI = false)
    {
        int i = m_kTypes.IndexOf(eUI);
        if (i < 0)
        {
            return;
        }
        GameObject go = m_kObjs[i];
        m_kTypes.RemoveAt(i);
        m_kObjs.RemoveAt(i);
        m_kOverlays.Remove(eUI);
        UnityEngine.Object.Destroy(go);
        // Only closing the top screen shows the ones below again. Closing the middle of three
        // screens (i = 1, with 2 left) changes nothing on display.
        if (!bShowFrontUI && i == m_kObjs.Count)
        {
            ShowFront(true);
        }
        MessageHelper.Broadcast<FULLSCREENUI>(MessageName.MN_CurrentFullscreenUIChanged, GetStackTopUIType());
    }

    /// <summary>
    /// Drops screens that destroyed themselves; when the top went, the screen below shows again.
    /// </summary>
    private void Prune()
    {
        // Walks from the top down, so a removal never shifts an index still to be checked. A
        // destroyed top screen goes through CloseUI, which shows the screen below and broadcasts
        // the new top.
        for (int i = m_kObjs.Count - 1; i >= 0; --i)
        {
            if (i < m_kObjs.Count && m_kObjs[i] == null)
            {
                CloseUI(m_kTypes[i]);
            }
        }
        // Pop-ups are forgotten only once they are destroyed; nothing here closes them.
        m_kPopups.RemoveAll(go => go == null);
    }

    /// <summary>
    /// Shows or hides the top screen and, under overlays, the screens below down to a full screen or the main screen.
    /// </summary>
    private void ShowFront(bool bShow)
    {
        // From the top down, each screen is shown or hidden, and the walk stops after the first
        // screen that is not an overlay. The main screen changes only when every open screen is an
        // overlay or none is open. For a stack of [A, B as overlay], the walk touches B and A and
        // stops at A.
        for (int i = m_kObjs.Count - 1; i >= 0; --i)
        {
            if (m_kObjs[i] != null)
            {
                m_kObjs[i].SetActive(bShow);
            }
            if (!m_kOverlays.Contains(m_kTypes[i]))
            {
                return;
            }
        }
        if (m_kMain != null)
        {
            m_kMain.SetActive(bShow);
        }
    }

    public bool IsUIOpen(FULLSCREENUI eUI)
    {
        Prune();
        if (eUI == FULLSCREENUI.UI_MAIN)
        {
            // The main screen counts as open only while it is active, not while a full screen
            // above it keeps it hidden.
            return m_kMain != null && m_kMain.activeSelf;
        }
        return m_kTypes.Contains(eUI);
    }

    public bool IsUIOpened(FULLSCREENUI eUI)
    {
        return IsUIOpen(eUI);
    }

    public bool AnyFullSceenUIOpen()
    {
        Prune();
        return m_kTypes.Count > 0;
    }

    /// <summary>
    /// True while a screen other than those talking over the city (story dialog, NPC talk) is open.
    /// </summary>
    public bool AnyNotInListScreenOpen()
    {
        Prune();
        // True when any open type lies outside ms_kCityUIs; with only UI_Dialog open, the result
        // is false.
        return m_kTypes.Exists(e => Array.IndexOf(ms_kCityUIs, e) < 0);
    }

    public FULLSCREENUI GetStackTopUIType()
    {
        Prune();
        return m_kTypes.Count > 0 ? m_kTypes[m_kTypes.Count - 1] : FULLSCREENUI.No_UI;
    }

    public GameObject GetStackTopUIObj()
    {
        Prune();
        return m_kObjs.Count > 0 ? m_kObjs[m_kObjs.Count - 1] : null;
    }

    public bool GetChatUIOpenFlag()
    {
        return IsUIOpen(FULLSCREENUI.UI_CHAT);
    }

    /// <summary>
    /// The back key: OnReturn goes to the newest pop-up, else to the top screen.
    /// </summary>
    public void OnReturn()
    {
        Prune();
        // The newest pop-up takes the back key before any screen. OnReturn goes to the components
        // of that one object, and an object without a receiver is ignored.
        GameObject go = m_kPopups.Count > 0 ? m_kPopups[m_kPopups.Count - 1] : GetStackTopUIObj();
        if (go != null)
        {
            go.SendMessage("OnReturn", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Each frame (from Game): drops closed screens and tells the listeners when the screen size changed.
    /// </summary>
    public void Update()
    {
        Prune();
        // m_kScreenChange runs once for each change of size, not every frame.
        if (m_nScreenWidth != Screen.width || m_nScreenHeight != Screen.height)
        {
            m_nScreenWidth = Screen.width;
            m_nScreenHeight = Screen.height;
            if (MessageDispatcher.Instance().m_kScreenChange != null)
            {
                MessageDispatcher.Instance().m_kScreenChange();
            }
        }
    }

    /// <summary>
    /// On a scene change (from Game): destroys every screen and pop-up and tells the UI kept across scenes.
    /// </summary>
    public void ClearUI()
    {
        // Every object is destroyed and then every list and m_kMain are cleared, so later calls
        // start from an empty stack; no close is broadcast here.
        foreach (GameObject go in m_kObjs)
        {
            UnityEngine.Object.Destroy(go);
        }
        foreach (GameObject go in m_kPopups)
        {
            UnityEngine.Object.Destroy(go);
        }
        UnityEngine.Object.Destroy(m_kMain);
        m_kTypes.Clear();
        m_kOverlays.Clear();
        m_kObjs.Clear();
        m_kPopups.Clear();
        m_kMain = null;
        if (MessageDispatcher.Instance().m_kOnClearUI != null)
        {
            MessageDispatcher.Instance().m_kOnClearUI();
        }
    }

    private GameObject ShowPopup(string strPrefab)
    {
        // Pop-ups leave the screen stack alone and hide nothing. A failed load is not tracked and
        // returns null.
        GameObject go = ResourceMgr.LoadUIResources("UI/" + strPrefab);
        if (go != null)
        {
            m_kPopups.Add(go);
        }
        return go;
    }

    public GameObject ShowConfirmAskUI(string strMsg, UIMessageBoxConfirm.OnConfirm kConfirm = null, UIMessageBoxConfirm.OnCancel kCancel = null)
    {
        GameObject go = ShowPopup("UI_MessageBoxConfirm_Prefab");
        UIMessageBoxConfirm k = go.GetComponent<UIMessageBoxConfirm>();
        k.Init(strMsg, string.Empty, 0);
        // Either callback may be null, since adding null to an event leaves it unchanged.
        k.m_eventOnConfirm += kConfirm;
        k.m_eventOnCancel += kCancel;
        return go;
    }

    public void OnCloseConfirmAskUI()
    {
        // Only prunes: a box drops out of m_kPopups once Unity has actually destroyed it, which
        // can happen on a later Prune than this one.
        Prune();
    }

    public GameObject ShowMessageUI(string strMsg)
    {
        GameObject go = ShowPopup("UI_MessageBox_Prefab");
        go.GetComponent<UIMessageBox>().Init(strMsg);
        return go;
    }

    public GameObject ShowMessageUI(string strMsg, UIMessageBox.OnExternMsgBtnClick kBtnFunc)
    {
        GameObject go = ShowPopup("UI_MessageBox_Prefab");
        go.GetComponent<UIMessageBox>().Init(strMsg, kBtnFunc);
        return go;
    }

    public GameObject ShowMessageUI(string strMsg, UIMessageBox.OnExternMsgBtnClick kBtnFunc, UIMessageBox.OnExternMsgBtnClick kExternFunc, string strExternText, bool bBtnClose, UIMessageBox.Direction eDir)
    {
        GameObject go = ShowPopup("UI_MessageBox_Prefab");
        go.GetComponent<UIMessageBox>().Init(strMsg, kBtnFunc, kExternFunc, strExternText, bBtnClose, eDir);
        return go;
    }

    public void OnCloseMessageUI()
    {
        Prune();
    }

    public GameObject ShowHelpUI(UIHelp.HelpItem eItem)
    {
        GameObject go = ShowPopup(FULLSCREENUI.UI_HELP + "_Prefab");
        go.GetComponent<UIHelp>().Init(eItem);
        return go;
    }

    public GameObject ShowTip()
    {
        return ShowPopup("UI_Tip_Prefab");
    }

    public GameObject ShowWeaponTip()
    {
        return ShowPopup("UI_WeaponTip_Prefab");
    }

    public GameObject ShowSelectCardUI()
    {
        return ShowPopup("UI_SelectCard_Prefab");
    }

    public GameObject ShowSelectWeaponUI()
    {
        return ShowPopup("UI_SelectWeapon_Prefab");
    }

    /// <summary>
    /// Puts a title bar at the top of a screen's panel; a return-only title hides the get-card button.
    /// </summary>
    public GameObject AddTitleToPanel(GameObject kPanel, ETitleButtonType eButtons, bool bReturnOnly)
    {
        GameObject go = GetTitleUI();
        AddChild(kPanel, go);
        // The same fixed offset from the panel origin is used for every screen.
        go.transform.localPosition = new Vector3(0f, 285.2761f, -10f);
        // Only the return-only case changes the title; every other combination keeps the title as
        // loaded.
        if (eButtons == ETitleButtonType.TBT_RETURN && bReturnOnly)
        {
            go.GetComponent<UITitle>().SetGetCardActive(false);
        }
        return go;
    }

    /// <summary>
    /// The formation screen, set to a battle type (and level) before its Start reads them.
    /// </summary>
    private GameObject ShowBuzhen(EBattleType eType, int nLevel, bool bSkillConfig)
    {
        GameObject go = ShowUI(FULLSCREENUI.UI_BUZHEN);
        // The component is found by name and used through dynamic, so its members are bound at run
        // time, and a missing member throws at that point.
        dynamic kBuzhen = go != null ? go.GetComponent("UIBuzhenMain") : null;
        if (kBuzhen != null)
        {
            kBuzhen.m_eBattleType = eType;
            kBuzhen.m_nLevel = nLevel;
            if (bSkillConfig)
            {
                kBuzhen.SetConfigMode();
            }
        }
        return go;
    }

    public GameObject ShowBuzhenUI(int nLevel) { return ShowBuzhen(EBattleType.EBT_PVE, nLevel, false); }
    public GameObject ShowBuzhenPVPUI() { return ShowBuzhen(EBattleType.EBT_PVP, 1, false); }
    public GameObject ShowBuzhenActivityUI(int nLevel) { return ShowBuzhen(EBattleType.EBT_Activity, nLevel, false); }
    public GameObject ShowBuzhenSkillConfig(EBattleType eType = EBattleType.EBT_PVP) { return ShowBuzhen(eType, 1, true); }
    public void CloseBuzhenUI() { CloseUI(FULLSCREENUI.UI_BUZHEN); }

    public GameObject ShowSMarketUI(int nMarket)
    {
        // The tab index is stored in SYSShopSystem before the shop opens as an overlay, so the
        // screen below stays visible.
        Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex = nMarket;
        return ShowUI(FULLSCREENUI.UI_SHOP, true);
    }

    /// <summary>
    /// The event screen opens and closes as an overlay, so the screen below is neither hidden nor
    /// shown again.
    /// </summary>
    public GameObject ShowEventUI() { return ShowUI(FULLSCREENUI.UI_Event, true); }
    public void CloseEventUI() { CloseUI(FULLSCREENUI.UI_Event, true); }
    public GameObject ShowAdvStarUI() { return ShowUI(FULLSCREENUI.UI_AdvStar); }
    public void CloseAdvStarUI() { CloseUI(FULLSCREENUI.UI_AdvStar); }
    public GameObject ShowBuduiUI() { return ShowUI(FULLSCREENUI.UI_BUDUI); }
    public GameObject ShowCardBrowseUI() { return ShowUI(FULLSCREENUI.UI_CARD_BROWSE); }
    public void CloseCardBrowseUI() { CloseUI(FULLSCREENUI.UI_CARD_BROWSE); }
    public GameObject ShowCardShopUI() { return ShowUI(FULLSCREENUI.UI_CARD_SHOP); }
    public void CloseCardShopUI() { CloseUI(FULLSCREENUI.UI_CARD_SHOP); }
    public GameObject ShowCharInfoUI() { return ShowUI(FULLSCREENUI.UI_CHAR_INFO); }
    public void CloseCharInfoUI() { CloseUI(FULLSCREENUI.UI_CHAR_INFO); }
    public GameObject ShowChatUI() { return ShowUI(FULLSCREENUI.UI_CHAT); }
    public GameObject ShowConfigUI() { return ShowUI(FULLSCREENUI.UI_CONFIG); }
    public void CloseConfigUI() { CloseUI(FULLSCREENUI.UI_CONFIG); }
    public GameObject ShowConversationUI() { return ShowUI(FULLSCREENUI.UI_CONVERSATION); }
    public void CloseConversationUI() { CloseUI(FULLSCREENUI.UI_CONVERSATION); }
    /// <summary>
    /// With bShowFrontUI set, the screen closes without showing the screens below again.
    /// </summary>
    public void CloseDefeatUI(bool bShowFrontUI = false) { CloseUI(FULLSCREENUI.UI_DEFEAT_GUIDE, bShowFrontUI); }
    public void CloseActivityOpen() { CloseUI(FULLSCREENUI.UI_ACTIVITY_PROMPT); }
    public void CloseAdventureUI(object kResult) { CloseUI(FULLSCREENUI.UI_ADVENTURE); }
    public GameObject ShowFiveCardsUI() { return ShowUI(FULLSCREENUI.UI_FiveCards); }
    public void CloseFiveStarViewUI() { CloseUI(FULLSCREENUI.UI_FiveStarView); }
    public void CloseGoldCardUI() { CloseUI(FULLSCREENUI.UI_ACTIVITY_GOLD_CARD); }
    public GameObject ShowGuildActivity() { return ShowUI(FULLSCREENUI.UI_Guild_Activity); }
    public GameObject ShowGuildInfo() { return ShowUI(FULLSCREENUI.UI_Guild_Info); }
    public void CloseGuildInfo() { CloseUI(FULLSCREENUI.UI_Guild_Info); }
    public GameObject ShowGuildList() { return ShowUI(FULLSCREENUI.UI_Guild_List); }
    public void CloseGuildList() { CloseUI(FULLSCREENUI.UI_Guild_List); }
    public GameObject ShowGuildMember() { return ShowUI(FULLSCREENUI.UI_Guild_Member); }
    public void CloseGuildMember() { CloseUI(FULLSCREENUI.UI_Guild_Member); }
    public GameObject ShowGuildTech() { return ShowUI(FULLSCREENUI.UI_Guild_Tech); }
    public void CloseGuildTech() { CloseUI(FULLSCREENUI.UI_Guild_Tech); }
    public void CloseGuildWarBattle() { CloseUI(FULLSCREENUI.UI_Guild_War_Battle); }
    public GameObject ShowKakaoRank() { return ShowUI(FULLSCREENUI.UI_Ranking); }
    public GameObject ShowLotteryCardUI() { return ShowUI(FULLSCREENUI.UI_LOTTERY_CARD); }
    public GameObject ShowLotteryModeUI() { return ShowUI(FULLSCREENUI.UI_Lottery_Mode); }
    public void CloseLotteryModeUI() { CloseUI(FULLSCREENUI.UI_Lottery_Mode); }
    public GameObject ShowLotteryStoneUI() { return ShowUI(FULLSCREENUI.UI_LOTTERY_STONE); }
    public GameObject ShowLotteryWeapon() { return ShowUI(FULLSCREENUI.UI_LotteryWeapon); }
    public void ClosePickFirstCardUI() { CloseUI(FULLSCREENUI.UI_PICK_FIRST_CARD); }
    public void CloseRanking() { CloseUI(FULLSCREENUI.UI_Ranking); }
    public GameObject ShowRemotePlayerUI() { return ShowUI(FULLSCREENUI.UI_REMOTE_PLAYER); }
    public void CloseRemotePlayerUI() { CloseUI(FULLSCREENUI.UI_REMOTE_PLAYER); }
    public GameObject ShowResProduceUI() { return ShowUI(FULLSCREENUI.UI_RES_PRODUCE); }
    public void CloseResProduceUI() { CloseUI(FULLSCREENUI.UI_RES_PRODUCE); }
    public GameObject ShowSmritiUI() { return ShowUI(FULLSCREENUI.UI_CARD_SMRITI); }
    public void CloseSmritiUI() { CloseUI(FULLSCREENUI.UI_CARD_SMRITI); }
    public GameObject ShowSoldierTechUI() { return ShowUI(FULLSCREENUI.UI_TECH); }
    public GameObject ShowTuituUI() { return ShowUI(FULLSCREENUI.UI_TUITU); }
    public GameObject ShowWeaponUI() { return ShowUI(FULLSCREENUI.UI_Weapon); }
    public GameObject ShowYellowBattleUI() { return ShowUI(FULLSCREENUI.UI_Activity_YellowBattle); }
    public void CloseYellowBattleUI() { CloseUI(FULLSCREENUI.UI_Activity_YellowBattle); }
}
