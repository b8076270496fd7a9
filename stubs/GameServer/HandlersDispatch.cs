// Stands in for the game's server: dispatch (cards sent to CSVAccreditMap maps, each meeting a CSVEvent event there), the event record and the CSVAccreditEventCountReward staged rewards.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's dispatch: the cards out (with their events), the finished event count and claimed rewards, and the record.</summary>
    public class DispatchState
    {
        public SCAccreditCardInfo m_kInfo = new SCAccreditCardInfo();
        public SCAccreditEventList m_kRecord = new SCAccreditEventList();
    }

    // SysDispatch's caps: cards out at once, and records kept.
    const int ms_nDispatchCards = 20;
    const int ms_nDispatchRecords = 40;

    public readonly Dictionary<int, DispatchState> m_kDispatchStates = new Dictionary<int, DispatchState>();
    readonly Random m_kDispatchRandom = new Random();

    /// <summary>Called at the end of RegisterHandlers; the enter-game handler already there still runs, then the dispatch is sent.</summary>
    void RegisterDispatchHandlers()
    {
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            SendDispatch(s);
        });
        Register(ProtocolType.CS_REQ_ACCREDIT_CARDS_INFO, (s, b) => SendDispatch(s));
        Register(ProtocolType.CS_REQ_ACCREDIT_CARD, OnAccreditCard);
        Register(ProtocolType.CS_REQ_ACCREDIT_EVENT_LIST, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                s.Send(ProtocolType.SC_ACCREDIT_EVENT_LIST, Dispatch(s.m_kPlayer).m_kRecord);
            }
        });
        Register(ProtocolType.CS_REQ_COMPLETE_EVENT_REWARD, OnDispatchReward);
    }

    public DispatchState Dispatch(PlayerState p)
    {
        return StateOf(m_kDispatchStates, p);
    }

    void SendDispatch(Session s)
    {
        if (s.m_kPlayer != null)
        {
            s.Send(ProtocolType.SC_ACCREDIT_CARDS_INFO, Dispatch(s.m_kPlayer).m_kInfo);
        }
    }

    /// <summary>
    /// Each owned card not out yet goes to its map while fewer than 20 are out, and meets one of the map's
    /// CSVEvent rows (nChapterID), picked by nProbability: the event counts as finished and is recorded.
    /// </summary>
    void OnAccreditCard(Session s, MemoryStream b)
    {
        CSReqAccreditCard kReq = s.Read<CSReqAccreditCard>(b);
        PlayerState p = s.m_kPlayer;
        if (p == null)
        {
            return;
        }
        DispatchState k = Dispatch(p);
        int nSent = 0;
        foreach (AccreditCardRequestNode n in kReq.AccreditRequests)
        {
            SCDataCards.OneCard c = Card(p, (int)n.card_guid);
            List<string[]> kEvents = Table("CSVEvent").Where(x => N(x, 4) == n.map_id).ToList();
            if (c == null || !HasRow("CSVAccreditMap", (int)n.map_id) || k.m_kInfo.AccreditCards.Count >= ms_nDispatchCards
                || k.m_kInfo.AccreditCards.Any(x => x.card_guid == n.card_guid))
            {
                continue;
            }
            int nRoll = m_kDispatchRandom.Next(Math.Max(kEvents.Sum(x => N(x, 8)), 1));
            string[] r = kEvents.FirstOrDefault(x => (nRoll -= N(x, 8)) < 0) ?? kEvents.FirstOrDefault();
            uint nEvent = r == null ? 0 : (uint)N(r, 0);
            k.m_kInfo.AccreditCards.Add(new AccreditCardNode { map_id = n.map_id, card_id = (uint)c.cardID, card_guid = n.card_guid, event_id = nEvent });
            if (nEvent != 0)
            {
                k.m_kInfo.event_count++;
                k.m_kRecord.events.Add(nEvent);
                if (k.m_kRecord.events.Count > ms_nDispatchRecords)
                {
                    k.m_kRecord.events.RemoveAt(0);
                }
            }
            nSent++;
        }
        SendDispatch(s);
        if (nSent > 0)
        {
            GameEvent e = new GameEvent { eventtype = GameEventType.GameEvent_AccrediteEvent };
            e.intparam.Add(0);
            s.Send(ProtocolType.SC_GAME_EVENT, e);
        }
    }

    /// <summary>The reward row of the asked count, once, when that many events are finished ("type,amount" or "type,id,amount", | between).</summary>
    void OnDispatchReward(Session s, MemoryStream b)
    {
        CSReqGetCompleteEventRewards kReq = s.Read<CSReqGetCompleteEventRewards>(b);
        PlayerState p = s.m_kPlayer;
        if (p == null)
        {
            return;
        }
        SCAccreditCardInfo k = Dispatch(p).m_kInfo;
        string[] r = Table("CSVAccreditEventCountReward").FirstOrDefault(x => N(x, 1) == kReq.event_count);
        if (r != null && k.event_count >= kReq.event_count && !k.rewards.Contains(kReq.event_count))
        {
            k.rewards.Add(kReq.event_count);
            foreach (string strReward in r[2].Split('|'))
            {
                string[] kParts = strReward.Trim().Split(',');
                int nCount = N(kParts, kParts.Length - 1);
                switch ((ERewardType)N(kParts, 0))
                {
                    case ERewardType.RT_Money: p.m_kAssets.money += nCount; break;
                    case ERewardType.RT_CardSoul: p.m_kAssets.cardsoul += nCount; break;
                    case ERewardType.RT_Junling: p.m_kAssets.nMilitaryOrder += nCount; break;
                    case ERewardType.RT_GoldCoin: p.m_kAssets.nGoldCoin += nCount; break;
                    case ERewardType.RT_SilverCoin: p.m_kAssets.nSilverCoin += nCount; break;
                    default: continue;
                }
                GameEvent e = new GameEvent { eventtype = GameEvent.EID_AddAsset };
                e.intparam.AddRange(new int[] { N(kParts, 0), nCount, (int)ERewardSrcType.RST_DispatchReward });
                s.Send(ProtocolType.SC_GAME_EVENT, e);
            }
            s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        SendDispatch(s);
    }
}
