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
    }

    void Start()
    {
        StartCoroutine(Initialise());
    }

    void Update()
    {
        downloadDeltaTime += Time.deltaTime;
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
        Singleton<SdkInterface>.Instance().Data.ResetUrlInfo(SdkDataBase.HostUrl);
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
        Singleton<BS_DataBase>.Instance().Init();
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

    void OnDestroy()
    {
        if (ms_kInstance == this)
        {
            ms_kInstance = null;
        }
    }
}
