using System.Collections;
using UnityEngine;

/// <summary>
/// The game's root component, added once by GameCreate. It lives across scene loads, owns the
/// connection to the game server and runs the start-up.
/// </summary>
public class Game : MonoBehaviour
{
    private static Game ms_kInstance = null;

    public int m_iUID = 0;
    public int m_iUID_DEBUG = 0;

    private NetConnector m_kConnector;
    private NetReciever m_kReciever;
    private NetSender m_kSender;
    private UIGuideManager m_kGuide;

    public bool IsInitialized
    {
        get;
        private set;
    }

    // Start-up progress, shown by the login screen: the whole (0..1), the current step's text and,
    // when not negative, that step's own share done (0..1); files downloaded so far.
    public float InitializationPercentage = 0f;
    public string InitializationDesc = string.Empty;
    public float InitializationDescPercentage = -1f;
    public int LoadFileCount = 0;

    // Seconds since the download speed was last set; HttpDownloader sets it about once a second.
    public float downloadDeltaTime = 0f;
    private float m_fDownloadSpeed = 0f;

    private ELevel m_eCurScene = ELevel.LVL_Start;

    // The bundle lists updated at start, in order: Essential holds the string table, which the
    // others' texts need.
    private static readonly UabInfoListType[] ms_kStartLists = { UabInfoListType.Essential, UabInfoListType.Critical, UabInfoListType.Compress };

    public bool PrintLogInBegining
    {
        get { return !IsInitialized; }
    }

    public bool hasInternetConnect
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public bool IsUTF8StringReady
    {
        get { return ConstString.Initialized; }
    }

    public static Game Instance()
    {
        return ms_kInstance;
    }

    void Awake()
    {
        ms_kInstance = this;
        DontDestroyOnLoad(gameObject);
        Singleton<SdkInterface>.Instance().Data.ResetUrlInfo(SdkDataBase.HostUrl);

        m_kConnector = new NetConnector();
        m_kReciever = new NetReciever();
        m_kSender = new NetSender();
        m_kConnector.SetReciever(m_kReciever);
        m_kReciever.SetConnector(m_kConnector);
        m_kSender.SetConnector(m_kConnector);
    }

    void Start()
    {
        Singleton<SdkInterface>.Instance().InitSdk();
        GTHttp.Init(this);
        PushInterface kPush = Singleton<PushInterface>.Instance();
        kPush.InitPush();
        kPush.BindPush();
        ActivateSceneInitObject();
        StartCoroutine(Initialise());
    }

    void Update()
    {
        downloadDeltaTime += Time.deltaTime;
        m_kConnector.Update();
        m_kReciever.Update();
        m_kSender.Update();
        Singleton<UIManager>.Instance().Update();
        Singleton<QualityManager>.Instance().Update();
        if (m_bConnectionLost)
        {
            ShowConnectionLost();
        }
        if (IsInitialized)
        {
            UpdateSystems();
        }
    }

    // The game's systems, once the tables are loaded: each registers for its messages and events.
    void InitSystems()
    {
        PlayerData.Instance().Init();
        SYSInfoSystem.Instance().Init();
        Singleton<SYSActivitySystem>.Instance().Init();
        Singleton<SYSBattleSystem>.Instance().Init();
        Singleton<SYSLevelSystem>.Instance().Init();
        Singleton<SYSTaskSystem>.Instance().Init();
        Singleton<SYSLotteryCard>.Instance().Init();
        Singleton<SYSShopSystem>.Instance().Init();
        Singleton<SYSGiftPackageSystem>.Instance().Init();
        Singleton<SYSMagicWeapon>.Instance().Init();
        Singleton<SYSGuild>.Instance().Init();
        Singleton<SysDispatch>.Instance().Init();
        Singleton<SysResProduce>.Instance();
        SYSAdventureSystem.Init();
    }

    void UpdateSystems()
    {
        SYSInfoSystem.Instance().Update();
        Singleton<SYSActivitySystem>.Instance().Update();
        Singleton<SYSBattleSystem>.Instance().Update();
        Singleton<SYSLevelSystem>.Instance().Update();
        Singleton<SYSTaskSystem>.Instance().Update();
        Singleton<SYSLotteryCard>.Instance().Update();
        Singleton<SYSGiftPackageSystem>.Instance().Update();
        Singleton<SYSDefeatGuideSystem>.Instance().Update();
    }

    // The debug console and the traffic overlay draw with GUI, so only from OnGUI.
    void OnGUI()
    {
        Singleton<DebugOutput>.Instance().Update();
    }

    public NetConnector GetNetConnector()
    {
        return m_kConnector;
    }

    public NetSender GetNetMsgSender()
    {
        return m_kSender;
    }

    public void Disconnect()
    {
        m_kConnector.Disconnect();
    }

    /// <summary>Opens the debug command panel unless it is open.</summary>
    public void OpenHelperLog()
    {
        if (GameObject.Find("UI_CommandHelper_Prefab(Clone)") == null)
        {
            ResourceMgr.LoadUIResources("UI/UI_CommandHelper_Prefab");
        }
    }

    // Set from the connection's read thread; the notice is shown on the next frame.
    private volatile bool m_bConnectionLost = false;

    public void OnConnectionLost()
    {
        m_bConnectionLost = true;
    }

    // The lost-connection notice: confirm logs in again, cancel returns to the start scene.
    void ShowConnectionLost()
    {
        m_bConnectionLost = false;
        Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Disconnect_Notice01,
            () => Singleton<SYSLogin>.Instance().Login((int)LoginType.ELT_Reconnection),
            () => LoadScene(ELevel.LVL_Start, true, true, 0));
    }

    /// <summary>The guide runner, a component on the game's object (it uses Invoke).</summary>
    public UIGuideManager GetGuide()
    {
        if (m_kGuide == null)
        {
            m_kGuide = gameObject.AddComponent<UIGuideManager>();
        }
        return m_kGuide;
    }

    public ELevel GetCurScene()
    {
        return m_eCurScene;
    }

    /// <summary>Bytes a second of the bundle being downloaded.</summary>
    public void SetDownloadSpeed(float fSpeed)
    {
        m_fDownloadSpeed = fSpeed;
        downloadDeltaTime = 0f;
    }

    /// <summary>
    /// Updates the bundles from the bundle host (the Deferred ones go on in the background), then
    /// loads the string table, the tables and the ini.
    /// </summary>
    IEnumerator Initialise()
    {
        IsInitialized = false;
        ConstString.InitialiseLocalText();
        InitializationDesc = ConstString.InitializationDescUpdatingUabList;
        SYSServerSystem kServers = SYSServerSystem.Instance();
        UabManager kUab = Singleton<UabManager>.Instance();
        yield return StartCoroutine(kUab.DownloadUabInfoLists(new UabInfoListType[] { UabInfoListType.Essential, UabInfoListType.Critical,
            UabInfoListType.Compress, UabInfoListType.Deferred, UabInfoListType.Dynamic }));
        for (int i = 0; i < ms_kStartLists.Length; ++i)
        {
            int nFiles = LoadFileCount;
            UpdateUabsInListAsyncOperation kOp = kUab.DownloadUabsInList(ms_kStartLists[i]);
            while (kOp.IsUpdating)
            {
                ShowProgress(kOp, (i + kOp.Progress) / ms_kStartLists.Length * 0.8f);
                LoadFileCount = nFiles + kOp.LoadFileCount;
                yield return null;
            }
            if (!kOp.IsDone)
            {
                InitializationDesc = ConstString.InitializationDescUpdateUabListFailed;
                yield break;
            }
            if (ms_kStartLists[i] == UabInfoListType.Essential)
            {
                yield return StartCoroutine(ConstString.Initialise());
            }
        }
        if (kUab.GetNewUabTotalSize(UabInfoListType.Compress) > 0)
        {
            UpdateUabsInListAsyncOperation kOp = kUab.DecompressAllAssetBundle();
            while (!kOp.IsDone)
            {
                ShowProgress(kOp, 0.8f);
                InitializationDescPercentage = kOp.Progress;
                yield return null;
            }
            InitializationDescPercentage = -1f;
        }
        kUab.DownloadUabsInList(UabInfoListType.Deferred);

        InitializationPercentage = 0.8f;
        Coroutine kCsv = StartCoroutine(CsvManager.PreloadAssets());
        while (CsvManager.LoadedCount + CsvManager.FailedCount < CsvManager.TableCount)
        {
            InitializationPercentage = 0.8f + 0.15f * (CsvManager.LoadedCount + CsvManager.FailedCount) / CsvManager.TableCount;
            yield return null;
        }
        yield return kCsv;

        UT_IniConfigSystem kIni = Singleton<UT_IniConfigSystem>.Instance();
        kIni.Load("INI/config");
        while (!kIni.Update())
        {
            yield return null;
        }
        while (kServers.IsLoadingList)
        {
            yield return null;
        }
        Singleton<BS_DataBase>.Instance().Init();
        InitSystems();
        InitializationPercentage = 1f;
        IsInitialized = true;
    }

    // The operation's text (with the download speed, once known) and the whole's progress.
    void ShowProgress(UpdateUabsInListAsyncOperation kOp, float fPercentage)
    {
        InitializationPercentage = fPercentage;
        if (!string.IsNullOrEmpty(kOp.UpdatingDescription))
        {
            InitializationDesc = kOp.UpdatingDescription;
            if (m_fDownloadSpeed > 0f)
            {
                InitializationDesc += " " + string.Format(ConstString.DownloadSpeed, (m_fDownloadSpeed / 1024f).ToString("0.0"));
            }
        }
    }

    /// <summary>The share of the loading bar that switching the scene fills; the scene's set-up fills the rest.</summary>
    public const float LOAD_SCENE_RATIO = 0.7f;

    private GameObject m_kLoadingObject = null;
    private bool m_bSceneInitActivated = false;

    /// <summary>True from LoadScene until the loading screen is cleared.</summary>
    public bool IsLoadingScene()
    {
        return m_kLoadingObject != null;
    }

    /// <summary>
    /// Shows the loading screen (UILoading of type nLoadingType) and switches to eLevel's scene; the screen
    /// activates the scene's view (ActivateSceneInitObject) and is cleared when the scene is up.
    /// bReleaseRes drops the unused assets, bClearUI closes the open screens.
    /// </summary>
    public void LoadScene(ELevel eLevel, bool bReleaseRes, bool bClearUI, int nLoadingType = 0)
    {
        if (bClearUI)
        {
            Singleton<UIManager>.Instance().ClearUI();
        }
        if (m_kLoadingObject == null)
        {
            m_kLoadingObject = ResourceMgr.LoadUIResources("UI/UI_Loading_Prefab");
            DontDestroyOnLoad(m_kLoadingObject);
            m_kLoadingObject.GetComponent<UILoading>().SetType(nLoadingType);
        }
        m_eCurScene = eLevel;
        m_bSceneInitActivated = false;
        Application.LoadLevel(eLevel.ToString());
        if (bReleaseRes)
        {
            Resources.UnloadUnusedAssets();
        }
        MessageHelper.Broadcast(MessageName.MN_SceneChanged);
        MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, LOAD_SCENE_RATIO);
    }

    /// <summary>
    /// Once per scene: makes the scene's view (Resources/Scenes/<ELevel name>, if there is one); a player without cards picks the first one in the city. A battle
    /// scene's Battlefield reports its own set-up; any other scene is then up.
    /// </summary>
    public void ActivateSceneInitObject()
    {
        if (m_bSceneInitActivated)
        {
            return;
        }
        m_bSceneInitActivated = true;
        GameObject kView = ResourceMgr.SyncLoadResource("Scenes/" + m_eCurScene, true);
        if (kView != null)
        {
            kView.name = m_eCurScene.ToString();
        }
        if (Singleton<SYSSceneHelp>.Instance().IsInCityScene((int)m_eCurScene))
        {
            Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_MAIN);
            if (Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == 0)
            {
                Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_PICK_FIRST_CARD, true);
            }
        }
        if (m_eCurScene < ELevel.LVL_BattleField_0 || m_eCurScene > ELevel.LVL_BattleField_3)
        {
            MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, 1f);
        }
    }

    /// <summary>Ends the loading screen.</summary>
    public void ClearLoadingObject()
    {
        if (m_kLoadingObject != null)
        {
            Destroy(m_kLoadingObject);
            m_kLoadingObject = null;
        }
    }

    /// <summary>
    /// The player's data has arrived (each time it does): ends the login wait and, from the login or the
    /// character-creation scene, goes to character creation while the player has no character, else to the city.
    /// </summary>
    public void OnLoginSuccessed()
    {
        MessageDispatcher.Instance().ProcessEvent((int)EEventType.ET_Login);
        ELevel eNext = PlayerData.Instance().GetCharAvatarID() == SanguoDef.INVALID_CHARID ? ELevel.LVL_CharCreate : ELevel.LVL_Jinzhou;
        if ((m_eCurScene == ELevel.LVL_Start || m_eCurScene == ELevel.LVL_CharCreate) && eNext != m_eCurScene)
        {
            LoadScene(eNext, true, true, 0);
        }
    }

    private Battlefield m_kBattlefield = null;
    private ShadowPool m_kShadowPool = new ShadowPool();

    public Battlefield GetBattlefield()
    {
        return m_kBattlefield;
    }

    public void SetBattlefield(Battlefield kBattlefield)
    {
        m_kBattlefield = kBattlefield;
    }

    public ShadowPool GetShadowPool()
    {
        return m_kShadowPool;
    }

    /// <summary>Goes to the battle scene (the module has been fed by SYSBattleSystem.Fight); BattleStateExit returns to the scene left here.</summary>
    public void LoadBattleScene()
    {
        if (m_eCurScene < ELevel.LVL_BattleField_0 || m_eCurScene > ELevel.LVL_BattleField_3)
        {
            SYSInfoSystem.Instance().SetLastScene(m_eCurScene);
        }
        LoadScene(ELevel.LVL_BattleField_0, true, true, 0);
    }

    /// <summary>Posts the client log of this type to the log host (nothing when the log is empty), spaces as '*'.</summary>
    public void ReportLog(EClientLogType eType)
    {
        string strUrl = SYSInfoSystem.Instance().GetClientLogURL(eType);
        if (!string.IsNullOrEmpty(strUrl))
        {
            StartCoroutine(PostLog(strUrl.Replace(" ", "*")));
        }
    }

    private IEnumerator PostLog(string strUrl)
    {
        yield return new WWW(strUrl);
    }

    // In Initialise, after the CSV tables have loaded (the battle module gets its tables once, and the level
    // and battle events/messages are registered):
    //     Singleton<SYSBattleSystem>.Instance().Init();
    //     Singleton<SYSLevelSystem>.Instance().Init();
    // In Game.Update (the restart prompt, the level reward list, the defeat guide once back in the city):
    //     Singleton<SYSBattleSystem>.Instance().Update();
    //     Singleton<SYSLevelSystem>.Instance().Update();
    //     Singleton<SYSDefeatGuideSystem>.Instance().Update();
    // stubs/GameServer: at the end of RegisterHandlers, RegisterBattleHandlers(); (stubs/GameServer/HandlersBattle.cs).

    void OnDestroy()
    {
        if (ms_kInstance == this)
        {
            ms_kInstance = null;
        }
    }
}
