/*
 * Drives the dispatch screen through the shared City fixture and checks both what the client shows
 * and what the in-process server records. Each test calls Arrange first. Under the server lock,
 * Arrange replaces the player's cards and dispatch state. It then closes the event and dispatch
 * screens, sends an empty card-decompose request and waits for the client's cards to match before
 * reopening the dispatch screen from the city. Label, Items and Names read UI text below the
 * screen root, while Out reads the server's dispatched cards under the same lock.
 */
using System.Collections.Generic;
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Dispatch: cards sent to map events, auto-dispatch, the record, the staged rewards and the event window.</summary>
[Collection("City")]
public class DispatchTests
{
    /// <summary>
    /// Root path of the dispatch screen; every Find and Click path in these tests is built by
    /// appending a child path to it.
    /// </summary>
    const string ms_strScreen = "UI_Dispatch_Prefab(Clone)/m_kDispatch/";
    readonly City m_kCity;

    /// <summary>
    /// xUnit builds a new instance per test and passes the collection's shared City, so Home runs
    /// on it before each test.
    /// </summary>
    public DispatchTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>The player holds these cards (csv ids) and the server's dispatch state as given; the dispatch screen is open.</summary>
    int[] Arrange(int[] kCsvIds, System.Action<GameServer.DispatchState, int[]> kState = null)
    {
        int[] kGuids;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            // The card list is cleared first so the cards added below are the player's only cards.
            p.m_kCards.cards.Clear();
            // Guids keep the order of kCsvIds, so kGuids[i] belongs to kCsvIds[i]; for { 5, 1 },
            // kGuids[0] is card 5's guid.
            kGuids = kCsvIds.Select(n => p.AddCard(n).guid).ToArray();
            // The old dispatch entry is dropped so nothing from an earlier test remains. The state
            // Dispatch then returns is handed to kState with the guids, for seeding dispatched
            // cards, records or counts.
            m_kCity.m_kServer.m_kDispatchStates.Remove(p.m_nUid);
            kState?.Invoke(m_kCity.m_kServer.Dispatch(p), kGuids);
        }
        // Closing both screens makes the click on the main dispatch button below open the screen
        // again.
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_Event);
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_Dispatch);
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        // Holds once the client has exactly kCsvIds.Length cards, e.g. two for { 5, 1 }.
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == kCsvIds.Length));
        // The button click is retried until it succeeds and the card-count label exists.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnDispatch") && Label("m_kLabCardNum") != null, 5));
        // Ready only once the client's accredited guids equal, in order, the server's dispatched
        // guids from Out; with nothing seeded both lists are empty.
        Assert.True(m_kCity.Until(() => SysDispatch.Instance().GetAccreditCardInfo().AccreditCards.Select(n => n.card_guid).SequenceEqual(Out().Select(n => n[0]))));
        return kGuids;
    }

    /// <summary>
    /// Text of the UILabel at a path below the screen root, or null while that object is not found.
    /// </summary>
    string Label(string strPath)
    {
        GameObject go = m_kCity.Find(ms_strScreen + strPath);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Only children active in the hierarchy are kept, so rows the grid has hidden are not counted.
    /// </summary>
    List<GameObject> Items(string strGrid)
    {
        Transform t = m_kCity.Find(ms_strScreen + strGrid).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(g => g.activeInHierarchy).ToList();
    }

    List<string> Names(string strGrid, string strLabel)
    {
        // Label texts of a grid's visible rows in child order; each row must have the named child.
        return Items(strGrid).Select(g => g.transform.Find(strLabel).GetComponent<UILabel>().text).ToList();
    }

    List<uint[]> Out()
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Dispatched cards as [card guid, map id] pairs in the server list's order.
            return m_kCity.m_kServer.Dispatch(m_kCity.State).m_kInfo.AccreditCards.Select(n => new[] { n.card_guid, n.map_id }).ToList();
        }
    }

    [Fact]
    public void PickedCardGoesOutWithItsEventOnTheMapAndIsNotOfferedAgain()
    {
        int[] kGuids = Arrange(new[] { 5, 1 });
        Assert.True(m_kCity.Click(ms_strScreen + "m_kBtnDispatch"));
        // Both free cards are offered; the first row, clicked next, is the one the server then
        // records as kGuids[0] on map 1.
        Assert.Equal(new[] { "Diamond Lord", "Spear Captain" }, Names("m_kSelectCard/m_kGrid", "m_kLabName"));
        Assert.True(m_kCity.Click(ms_strScreen + "m_kSelectCard/m_kGrid/UIBigCard_Prefab(Clone)(Clone)"));
        Assert.True(m_kCity.Click(ms_strScreen + "m_kSelectCard/m_kConfirm"));
        // Dispatch asks for confirmation in a message box; the click is retried until the box is
        // there.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"), 5));

        Assert.True(m_kCity.Until(() => Label("m_kLabCardNum") == "1/20" && Label("m_kLabEventNum") == "1"));
        Assert.Equal(new[] { new uint[] { (uint)kGuids[0], 1 } }, Out());
        // The map shows a head and an event flag on the NPC marker and an icon on the position
        // marker.
        Assert.NotNull(m_kCity.Find(ms_strScreen + "m_kMap/m_kNpcSeed(Clone)/m_kHead"));
        Assert.NotNull(m_kCity.Find(ms_strScreen + "m_kMap/m_kNpcSeed(Clone)/m_kEventFlag"));
        Assert.NotNull(m_kCity.Find(ms_strScreen + "m_kMap/m_kPosSeed(Clone)/m_kIcon"));
        Assert.True(m_kCity.Click(ms_strScreen + "m_kBtnDispatch"));
        // Reopening the picker offers only the card that is still free.
        Assert.Equal(new[] { "Spear Captain" }, Names("m_kSelectCard/m_kGrid", "m_kLabName"));
    }

    [Fact]
    public void AutoDispatchSendsEachFreeCardToTheHighestMapItsPowerOpens()
    {
        // Card 5 is already on map 1, so auto-dispatch has only cards 4 and 1 to send.
        int[] kGuids = Arrange(new[] { 5, 4, 1 }, (k, g) => k.m_kInfo.AccreditCards.Add(new AccreditCardNode { card_guid = (uint)g[0], card_id = 5, map_id = 1 }));
        Assert.True(m_kCity.Click(ms_strScreen + "m_kBtnAutoDispatch"));

        Assert.True(m_kCity.Until(() => Label("m_kLabCardNum") == "3/20"));
        // The existing pair stays first; the new ones follow in card order, card 4 to map 3 and
        // card 1 to map 1.
        Assert.Equal(new[] { new uint[] { (uint)kGuids[0], 1 }, new uint[] { (uint)kGuids[1], 3 }, new uint[] { (uint)kGuids[2], 1 } }, Out());
    }

    [Fact]
    public void TheRecordListsPastEvents()
    {
        Arrange(new[] { 5 }, (k, g) =>
        {
            // One card on map 2 at event 201, and a record of events 201 then 101; the rows list
            // their names in that order.
            k.m_kInfo.AccreditCards.Add(new AccreditCardNode { card_guid = (uint)g[0], card_id = 5, map_id = 2, event_id = 201 });
            k.m_kRecord.events.AddRange(new uint[] { 201, 101 });
        });
        Assert.True(m_kCity.Click(ms_strScreen + "m_kBtnRecord"));

        Assert.True(m_kCity.Until(() => Items("m_kRecord/m_kGrid").Count == 2));
        Assert.Equal(new[] { "Flooded Ford", "Lost Merchant" }, Names("m_kRecord/m_kGrid", "m_kEventName"));

        // A row opened, then the record closed and opened again: its rows come back closed.
        Assert.True(m_kCity.Click(ms_strScreen + "m_kRecord/m_kGrid/m_kItem(Clone)"));
        Assert.NotNull(m_kCity.Find(ms_strScreen + "m_kRecord/m_kGrid/m_kItem(Clone)/m_kEventDesc"));
        // The record's dirty flag is taken before reopening, so the wait below holds only once the
        // record data has changed, not while the old rows are still shown.
        int nFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_DispatchEventRecord);
        Assert.True(m_kCity.Click(ms_strScreen + "m_kRecord/m_kClose"));
        Assert.True(m_kCity.Click(ms_strScreen + "m_kBtnRecord"));
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_DispatchEventRecord) != nFlag && Items("m_kRecord/m_kGrid").Count == 2));
        // Gives the reopened list time to rebuild before checking that no row is expanded.
        m_kCity.Wait(0.2f);
        Assert.Null(m_kCity.Find(ms_strScreen + "m_kRecord/m_kGrid/m_kItem(Clone)/m_kEventDesc"));
    }

    [Fact]
    public void AStagedRewardIsClaimedOnceItsCountIsReachedAndNotBefore()
    {
        // Set inside the arrange callback, under the server lock, to the money held before any
        // reward is claimed.
        int nMoney = 0;
        Arrange(new[] { 5 }, (k, g) =>
        {
            k.m_kInfo.AccreditCards.Add(new AccreditCardNode { card_guid = (uint)g[0], card_id = 5, map_id = 1, event_id = 101 });
            // Two events counted so far, which reaches the first staged reward but not the second.
            k.m_kInfo.event_count = 2;
            nMoney = m_kCity.State.m_kAssets.money;
        });
        const string strRewards = ms_strScreen + "m_kRewardGrid/m_kRewardSeed(Clone)";
        // The second seed carries a #2 suffix; clicking it only shows its tips, and after a wait
        // the server still lists no claimed rewards.
        Assert.True(m_kCity.Click(strRewards + "#2"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strRewards + "#2/m_kTips") != null, 5));
        m_kCity.Wait(1);
        lock (m_kCity.m_kServer.m_kLock)
        {
            Assert.Empty(m_kCity.m_kServer.Dispatch(m_kCity.State).m_kInfo.rewards);
        }

        // The first seed is reached: claiming it adds 100 money on the client and records reward 1
        // on the server.
        Assert.True(m_kCity.Click(strRewards));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == nMoney + 100));
        lock (m_kCity.m_kServer.m_kLock)
        {
            Assert.Equal(new uint[] { 1 }, m_kCity.m_kServer.Dispatch(m_kCity.State).m_kInfo.rewards);
        }
    }

    [Fact]
    public void OpeningAnEventShowsItsDialog()
    {
        // One card on map 3 at event 301, listed by its name in the event panel.
        Arrange(new[] { 5 }, (k, g) => k.m_kInfo.AccreditCards.Add(new AccreditCardNode { card_guid = (uint)g[0], card_id = 5, map_id = 3, event_id = 301 }));
        Assert.True(m_kCity.Click(ms_strScreen + "m_kBtnEventList"));
        Assert.Equal(new[] { "Burning Camp" }, Names("m_kEventPanel/m_kGrid", "m_kEventName"));
        // The event button opens the separate event screen, whose dialog text and name come from
        // that event.
        Assert.True(m_kCity.Click(ms_strScreen + "m_kEventPanel/m_kGrid/m_kItem(Clone)/m_kBtnEvent"));

        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_Event_Prefab(Clone)/m_kPanelDia/m_kDiaText") != null, 5));
        Assert.Equal("The fire is out. No one was hurt.", m_kCity.Find("UI_Event_Prefab(Clone)/m_kPanelDia/m_kDiaText").GetComponent<UILabel>().text);
        Assert.Equal("Burning Camp", m_kCity.Find("UI_Event_Prefab(Clone)").GetComponent<UIEvent>().GetEventName());
    }
}
