/*
 * Shows the dispatch map chosen by m_nCurMapId, which counts from 1, using data from SysDispatch.
 * OnEnable asks for the card data. RefreshUI builds the view again whenever Update sees the
 * DTI_AccreditCard dirty flag change, or when a map button picks another valid map. Each rebuild
 * destroys the card models and event marks and creates one of each again for every card on the
 * current map. The reward items are created only once, in Awake, one for each entry of
 * GetEventRewardCount; after that only their state is updated.
 */
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

/// <summary>
/// The dispatch screen (FULLSCREENUI.UI_Dispatch): a map with the cards sent there and their events,
/// the staged rewards by finished event count, and the card picker, event list and record panels.
/// </summary>
public class UIDispatch : MonoBehaviour
{
    public GameObject m_kBtnClose;
    public GameObject m_kBtnDispatch;
    public GameObject m_kBtnAutoDispatch;
    public GameObject m_kBtnEventList;
    public GameObject m_kBtnRecord;
    public GameObject[] m_kBtnMaps = new GameObject[4];
    public UILabel m_kLabMapName;
    public UILabel m_kLabZhanliLimit;
    public UILabel m_kLabCardNum;
    public UILabel m_kLabEventNum;
    public GameObject m_kMap;
    public DispatchNPCAI m_kNpcSeed;
    public UIDispatchEventPosItem m_kPosSeed;
    public GameObject m_kRewardGrid;
    public UIDispatchRewardItem m_kRewardSeed;
    public UIDispatchSelectCard m_kSelectCard;
    public UIDispatchEventList m_kEventPanel;
    public UIDispatchEventRecord m_kRecord;

    private int m_nCurMapId = 1;
    private int m_nCardFlag = -1;
    private List<DispatchNPCAI> m_kNpcs = new List<DispatchNPCAI>();
    private List<GameObject> m_kMarks = new List<GameObject>();
    private List<UIDispatchRewardItem> m_kRewards = new List<UIDispatchRewardItem>();

    void Awake()
    {
        // The seed objects stay hidden and are only copied; the three panels open when needed.
        m_kSelectCard.gameObject.SetActive(false);
        m_kEventPanel.gameObject.SetActive(false);
        m_kRecord.gameObject.SetActive(false);
        m_kNpcSeed.gameObject.SetActive(false);
        m_kPosSeed.gameObject.SetActive(false);
        m_kRewardSeed.gameObject.SetActive(false);
        // One reward item per entry, with ids from 0 upward; their number stays fixed for the life
        // of this screen.
        for (int i = 0; i < SysDispatch.Instance().GetEventRewardCount().Count; ++i)
        {
            GameObject go = NGUITools.AddChild(m_kRewardGrid, m_kRewardSeed.gameObject);
            go.SetActive(true);
            UIDispatchRewardItem kItem = go.GetComponent<UIDispatchRewardItem>();
            kItem.SetId(i);
            m_kRewards.Add(kItem);
        }
    }

    void Start()
    {
        UIEventListener.Get(m_kBtnClose).onClick += OnClose;
        UIEventListener.Get(m_kBtnDispatch).onClick += OnDispatch;
        UIEventListener.Get(m_kBtnAutoDispatch).onClick += OnAutoDispatch;
        UIEventListener.Get(m_kBtnEventList).onClick += OnEventList;
        UIEventListener.Get(m_kBtnRecord).onClick += OnRecord;
        foreach (GameObject go in m_kBtnMaps)
        {
            UIEventListener.Get(go).onClick += OnMap;
        }
    }

    void OnEnable()
    {
        SysDispatch.Instance().OnReqAccreditCard();
    }

    void Update()
    {
        int nFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_AccreditCard);
        // RefreshUI runs only when the flag differs from the one drawn last.
        if (m_nCardFlag != nFlag)
        {
            m_nCardFlag = nFlag;
            RefreshUI();
        }
    }

    public int GetCurMapId()
    {
        return m_nCurMapId;
    }

    public string GetCurMapName()
    {
        List<string> kNames = SysDispatch.Instance().GetMapNameList();
        // Map ids count from 1, so map 2 reads kNames[1]; an id past the end of the list gives an
        // empty name.
        return m_nCurMapId <= kNames.Count ? kNames[m_nCurMapId - 1] : "";
    }

    public int GetCurMapZhanliLimit()
    {
        return SysDispatch.Instance().GetMapZhanLiLimit(m_nCurMapId);
    }

    void MoveToMapById(int nMapId)
    {
        // Ids outside 1 to the map count are ignored. This includes 0, which OnMap produces for a
        // button that is not in m_kBtnMaps.
        if (nMapId >= 1 && nMapId <= SysDispatch.Instance().GetMapNameList().Count)
        {
            m_nCurMapId = nMapId;
            RefreshUI();
        }
    }

    void HideAllTitle()
    {
        foreach (UIDispatchRewardItem kItem in m_kRewards)
        {
            kItem.HidTitle();
        }
    }

    void HideAllDialog()
    {
        foreach (DispatchNPCAI kNpc in m_kNpcs)
        {
            kNpc.HideMyDialog();
        }
    }

    /// <summary>Shows the current map's cards (a model, and the event's icon where one happened) and the reward states.</summary>
    void RefreshUI()
    {
        SysDispatch kSys = SysDispatch.Instance();
        SCAccreditCardInfo kInfo = kSys.GetAccreditCardInfo();
        m_kLabMapName.text = GetCurMapName();
        m_kLabZhanliLimit.text = string.Format(ConstString.UI_DispatchMapLimit, GetCurMapZhanliLimit());
        m_kLabCardNum.text = kSys.GetAccreditCardNum() + "/" + kSys.GetMaxCardCount();
        m_kLabEventNum.text = kSys.GetFinishEventNum().ToString();
        foreach (UIDispatchRewardItem kItem in m_kRewards)
        {
            // The rewards are updated before the early return, so with no card info they get null
            // rewards.
            kItem.SetBgState(kSys.GetFinishEventNum(), kInfo == null ? null : kInfo.rewards);
        }
        // Every model and mark from the previous draw is destroyed and made again, so the click
        // handlers added to the heads do not pile up.
        foreach (DispatchNPCAI kNpc in m_kNpcs)
        {
            Destroy(kNpc.gameObject);
        }
        foreach (GameObject go in m_kMarks)
        {
            Destroy(go);
        }
        m_kNpcs.Clear();
        m_kMarks.Clear();
        // Without card info the map stays empty.
        if (kInfo == null)
        {
            return;
        }
        List<Vector3> kPos = kSys.GetEventPosList(m_nCurMapId);
        // Grid positions and a random order over them, used once the map's event positions run
        // out.
        Vector3[] kGrid = kSys.CreatePos();
        int[] kIndex = kSys.CreateRandomPosIndex();
        foreach (AccreditCardNode kNode in kInfo.AccreditCards)
        {
            // Cards on other maps are skipped, and at most kIndex.Length cards are placed.
            if (kNode.map_id != m_nCurMapId || m_kNpcs.Count >= kIndex.Length)
            {
                continue;
            }
            // The nth card placed takes event position n while the map still has one, and grid
            // slot kIndex[n] after that; with 3 event positions, the fourth card goes to
            // kGrid[kIndex[3]].
            Vector3 vPos = kPos != null && m_kNpcs.Count < kPos.Count ? kPos[m_kNpcs.Count] : kGrid[kIndex[m_kNpcs.Count]];
            GameObject go = NGUITools.AddChild(m_kMap, m_kNpcSeed.gameObject);
            go.transform.localPosition = vPos;
            go.SetActive(true);
            DispatchNPCAI kNpc = go.GetComponent<DispatchNPCAI>();
            kNpc.n_Guid = kNode.card_guid;
            kNpc.n_CardCsvId = kNode.card_id;
            kNpc.n_EventId = kNode.event_id;
            kNpc.SetData((int)kNode.card_guid, (int)kNode.card_id, (int)kNode.event_id);
            // An event_id of 0 means no event: the head and its effect are hidden and get no click
            // handler.
            bool bEvent = kNode.event_id != 0;
            kNpc.m_kHead.SetActive(bEvent);
            kNpc.m_kFxHead.SetActive(bEvent);
            if (bEvent)
            {
                UIEventListener.Get(kNpc.m_kHead).onClick += OnNpcHead;
                kNpc.Appear();
            }
            m_kNpcs.Add(kNpc);

            GameObject kMark = NGUITools.AddChild(m_kMap, m_kPosSeed.gameObject);
            kMark.transform.localPosition = vPos;
            kMark.SetActive(true);
            CSVEvent.Item kEvent = CSVEvent.Instance().GetItem((int)kNode.event_id);
            CSVEventShow.Item kShow = kEvent == null ? null : CSVEventShow.Instance().GetItem(kEvent.nSuccessShowID);
            // A mark without an event show row gets type 0, effect 0 and no icon; with a row it
            // gets type 1 and the row's effect and icon.
            kMark.GetComponent<UIDispatchEventPosItem>().SetType(kShow == null ? 0 : 1, kShow == null ? 0 : kShow.nEffectType, kShow == null ? "" : kShow.strEventIcon);
            m_kMarks.Add(kMark);
        }
    }

    void OnNpcHead(GameObject kGo)
    {
        // The clicked head object identifies the card, so every head belongs to exactly one model
        // in m_kNpcs.
        DispatchNPCAI kNpc = m_kNpcs.Find(x => x.m_kHead == kGo);
        if (kNpc != null)
        {
            m_kEventPanel.gameObject.SetActive(true);
            m_kEventPanel.HeadRefreshUI(kNpc.n_Guid, kNpc.n_CardCsvId, kNpc.n_EventId);
        }
    }

    void OnMap(GameObject kGo)
    {
        // The button's position plus one gives the map id, so the first button is map 1.
        MoveToMapById(System.Array.IndexOf(m_kBtnMaps, kGo) + 1);
    }

    void OnDispatch(GameObject kGo)
    {
        m_kSelectCard.gameObject.SetActive(true);
        m_kSelectCard.SetData(m_nCurMapId);
    }

    void OnAutoDispatch(GameObject kGo)
    {
        SysDispatch.Instance().OnReqAutoDispatch();
    }

    void OnEventList(GameObject kGo)
    {
        m_kEventPanel.gameObject.SetActive(true);
        m_kEventPanel.RefreshUI();
    }

    void OnRecord(GameObject kGo)
    {
        m_kRecord.gameObject.SetActive(true);
    }

    void OnClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Dispatch);
    }
}
