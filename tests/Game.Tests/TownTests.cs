using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Town and story (issue 17): the story's Go, NPCs and portals, adventures, the rating reward, Facebook invites.</summary>
[Collection("City")]
public class TownTests
{
    const string ms_strMain = "UI_MAIN_Prefab(Clone)/";
    readonly City m_kCity;

    public TownTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    static UIManager UI
    {
        get { return UIManager.Instance(); }
    }

    static int Task
    {
        get { return Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex(); }
    }

    /// <summary>Closes what other tests left open, down to the city's main screen.</summary>
    void Home()
    {
        Assert.True(m_kCity.Until(() =>
        {
            UI.CloseUI(UI.GetStackTopUIType());
            return UI.GetStackTopUIType() == FULLSCREENUI.No_UI && UI.IsUIOpen(FULLSCREENUI.UI_MAIN);
        }, 10));
    }

    [Fact]
    public void GoWalksToTheStoryNpcWhoseTalkFinishesTheTaskAndTheLevelTaskLeadsToTheLevels()
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kTasks.finishedtaskid = 0;
        }
        Singleton<SYSTaskSystem>.Instance().Clear();
        Game.Instance().GetNetMsgSender().Send(new CSTaskFinished(), ProtocolType.CS_TASK_FINISHED);
        Assert.True(m_kCity.Until(() => Task == 1));
        Home();
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnTask"));
        Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_Dialog)));
        CSVNPC.Item kNpc = CSVNPC.Instance().GetItem(31);
        Assert.True(m_kCity.Until(() =>
        {
            CSMove kMove = m_kCity.m_kServer.Town(m_kCity.State).m_kMove;
            return kMove != null && CityHelper.GetHorizontalDistance(new Vector3(kMove.destposx, 0, kMove.destposz), new Vector3(kNpc.fX, 0, kNpc.fZ)) < CityHelper.m_fValidNpcInteractDistance;
        }, 5));
        Assert.True(m_kCity.Until(() =>
        {
            m_kCity.Click("UI_Dialog_Prefab(Clone)/m_kBackGround");
            return Task == 3;
        }));
        Assert.Equal(2, m_kCity.State.m_kTasks.finishedtaskid);
        Assert.False(UI.IsUIOpen(FULLSCREENUI.UI_Dialog));
        Assert.StartsWith(ConstString.ToBattle, m_kCity.Find(ms_strMain + "m_kGoLabel").GetComponent<UILabel>().text);
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnTask"));
        Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_TUITU)));
    }
}
