/*
 * Checks client behaviour after log-in through the shared City fixture. It confirms that the first
 * card is already picked and agrees with the server, and that heartbeats go out only after a quiet
 * period. Heartbeats are counted in the server's received list under the server lock.
 */
using System.Linq;
using Xunit;

/// <summary>After log-in: the first card and the heartbeat.</summary>
[Collection("City")]
public class CityNetTests
{
    readonly City m_kCity;

    public CityNetTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    [Fact]
    public void TheFirstCardPickedInTheCityIsThePlayers()
    {
        Assert.Null(m_kCity.Find("UI_PICK_FIRST_CARD_Prefab(Clone)"));
        // The smallest client guid is taken to be the first card; both client and server must say
        // it came from csv 1.
        int nGuid = Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Min();
        Assert.Equal(1, Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid).GetCsvId());
        Assert.Contains(m_kCity.State.m_kCards.cards, c => c.guid == nGuid && c.cardID == 1);
    }

    int HeartBeats()
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            return m_kCity.m_kServer.m_kReceived.Count(t => t == (int)ProtocolType.CS_HEART_BEAT);
        }
    }

    [Fact]
    public void TheHeartbeatGoesOutAfterTenSecondsWithoutASend()
    {
        int nFirst = HeartBeats();
        // Waits for one new heartbeat so the quiet period below is measured from a fresh send.
        Assert.True(m_kCity.Until(() => HeartBeats() > nFirst, 10));
        int nLast = HeartBeats();
        // Read as 30 frames to a second, this is nine quiet seconds; the sleep lets any send reach
        // the server before counting, and none may have arrived.
        m_kCity.m_kPlayer.RunFrames(30 * 9);
        System.Threading.Thread.Sleep(300);
        Assert.Equal(nLast, HeartBeats());
        // Two more seconds pass the ten-second mark, so exactly one more heartbeat is expected.
        m_kCity.m_kPlayer.RunFrames(30 * 2);
        Assert.True(m_kCity.Until(() => HeartBeats() == nLast + 1, 5));
    }
}
