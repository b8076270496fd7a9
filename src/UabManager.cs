/*
 * Keeps a local cache of asset bundles in step with bundle lists fetched per list type.
 * DownloadUabInfoLists loads a server list, compares each entry with the list saved under the
 * temporary cache path by version and the isDownLoad flag, records matching entries in _cachedUabs
 * and adds the sizes of the rest to a per-type pending total. DownloadUabsInList then downloads
 * the pending bundles in descending priority, retrying failures, and saves the local list during
 * and after the run. TryLoadCachedUab, GetCachedUabsPath and GetUabVersionByPathName read the
 * state those passes build. The Dynamic type goes through InitDynamicUab and SaveDynamic instead,
 * and DecompressAllAssetBundle unpacks .compress files on its own.
 */
using ProtoBuf;
using SyncOperation = Sanguo.Core.AsyncOperation.SyncOperation;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class UabManager : Singleton<UabManager>
{
	/// <summary>
	/// Local, server and pending-size arrays are parallel: the int value of a UabInfoListType
	/// indexes all three and UAB_LIST_FILENAMES.
	/// </summary>
	private UabInfoList[] _localUabInfoLists;
	private UabInfoList[] _serverUabInfoLists;
	/// <summary>
	/// Bytes still to download per list type; only ever added to, so repeated list passes for the
	/// same type accumulate.
	/// </summary>
	private long[] _newUabTotalSize;

	/// <summary>
	/// Five groups, the same count as UAB_LIST_FILENAMES; each entry stores a directory name, a
	/// number kept as _priority, and a work folder that defaults to AssetBundles unless
	/// ExternalResource is given.
	/// </summary>
	public static readonly List<UabSubDirectoryInfo>[] UAB_SUB_DIRECTIES = new List<UabSubDirectoryInfo>[]
	{
		/* critical */
		new List<UabSubDirectoryInfo>() {
			new UabSubDirectoryInfo(UAB_CRITICAL_DIRECTORY			, 30 * 1024    ),
		},
		/* uab */
		new List<UabSubDirectoryInfo>() {
			new UabSubDirectoryInfo(UAB_CSV_DIRECTORY				, 28 * 1024    ),
			new UabSubDirectoryInfo(UAB_INI_DIRECTORY				, 28 * 1024    ),
			new UabSubDirectoryInfo(UAB_LUA_DIRECTORY				, 28 * 1024	   ),
			new UabSubDirectoryInfo(UAB_ESSENTIAL_DIRECTORY			, 28 * 1024	   , EXTERNALRESOURCE_FOLDER_NAMAE ),
		},
		/* res */
		new List<UabSubDirectoryInfo>() {
			new UabSubDirectoryInfo(UAB_DEFERRED_DIRECTORY			, 24 * 1024	   , EXTERNALRESOURCE_FOLDER_NAMAE ),		
		},
		new List<UabSubDirectoryInfo>() {
			new UabSubDirectoryInfo(UAB_DYNAMIC_DIRECTORY			, 24 * 1024	   , EXTERNALRESOURCE_FOLDER_NAMAE ),		
		},
		new List<UabSubDirectoryInfo>() {
			new UabSubDirectoryInfo(UAB_COMPRESS_DIRECTORY			, 36 * 1024	   , EXTERNALRESOURCE_FOLDER_NAMAE ),		
		},
	};

	public const string UAB_CRITICAL_DIRECTORY	= "Critical";

	public const string UAB_CSV_DIRECTORY		= "CSV";
	public const string UAB_INI_DIRECTORY		= "INI";
	public const string UAB_LUA_DIRECTORY		= "LUA";
	public const string UAB_ESSENTIAL_DIRECTORY = "Essential";

	public const string UAB_DEFERRED_DIRECTORY	= "Deferred";

	public const string UAB_DYNAMIC_DIRECTORY = "Dynamic";

	//just used for decompress assetbundle
	public const string UAB_COMPRESS_DIRECTORY	= "Compress";	

	public const string EXTERNALRESOURCE_FOLDER_NAMAE = "ExternalResource";
	public const string ASSETBUNDLES_FOLDER_NAME = "AssetBundles";
	public const string UABS_FOLDER_NAME = "_UABs";

	/// <summary>
	/// Number of automatic retries per bundle before a retry dialog is shown, when that dialog is
	/// enabled.
	/// </summary>
	private const int AUTO_RETRY_TIMES = 5;
	private const float AUTO_RETRY_DELTATIME = 5f;

	/// <summary>
	/// Derives one local list path per file name under temporaryCachePath/_UABs and fills every
	/// slot with an empty list and a zero total, so indexing by type never meets null before any
	/// list is loaded.
	/// </summary>
	public UabManager()
	{
		string	localUabInfoListDirPath	= Path.Combine(Application.temporaryCachePath, UABS_FOLDER_NAME);
		LocalUabInfoListPaths = new string[UAB_LIST_FILENAMES.Length];
		for (int i = 0; i < UAB_LIST_FILENAMES.Length; i++)
		{
			LocalUabInfoListPaths[i] = Path.Combine(localUabInfoListDirPath, UAB_LIST_FILENAMES[i]);
		}

		_localUabInfoLists = new UabInfoList[UAB_LIST_FILENAMES.Length];
		_serverUabInfoLists = new UabInfoList[UAB_LIST_FILENAMES.Length];
		_newUabTotalSize = new long[UAB_LIST_FILENAMES.Length];
		for (int i = 0, iMax = _localUabInfoLists.Length; i < iMax; ++i)
		{
			_localUabInfoLists[i] = new UabInfoList();
			_serverUabInfoLists[i] = new UabInfoList();
			_newUabTotalSize[i] = 0;
		}

		IsHolding = false;
	}

	/// <summary>
	/// Version and size of a bundle found or made present locally; stored in _cachedUabs keyed by
	/// bundle path.
	/// </summary>
	private class CachedUabInfo
	{
		public CachedUabInfo() { }

		public int Version { get; set; }

		public long Size { get; set; }
	}

	public string[] LocalUabInfoListPaths { get; private set; }

	/// <summary>
	/// Set while a failed download waits for the user; the download coroutine spins on it and the
	/// dialog callback clears it.
	/// </summary>
	public bool IsHolding {get;private set;}

	public static readonly string[] UAB_LIST_FILENAMES = new string[] 
	{
		"U.lst",
		"Uab.lst",
		"Uab2.lst",
		"Dynamic.lst",
		"Compress.lst",
	};

	public class UabSubDirectoryInfo
	{
		public UabSubDirectoryInfo(string path, int priority, string workDir = ASSETBUNDLES_FOLDER_NAME)
		{
			_path = path;
			_priority = priority;
			_workDir = workDir;
		}

		public string _path;
		public int _priority;
		public string _workDir;
	}


	/// <summary>
	/// Keyed by full bundle path; TryLoadCachedUab refuses names missing here when
	/// UabInfoList.UAB_ENABLED is set.
	/// </summary>
	private Dictionary<string, CachedUabInfo> _cachedUabs = new Dictionary<string, CachedUabInfo>();
	/// <summary>
	/// Maps a bare file name to the first full path registered for it, so later paths with the same
	/// file name are ignored.
	/// </summary>
	private Dictionary<string, string> _cachedUabsPathInfo = new Dictionary<string, string>();
    
    //Load UabsInfoList From Disk or Network

	public IEnumerator DownloadUabInfoLists(UabInfoListType[] types, SyncOperation syncOperation = null)
	{
		// Dynamic lists are delegated to InitDynamicUab; every other type is fetched, polled until
		// IsLoading clears, and diffed against the local copy.
		for (int i = 0; i < types.Length; i++)
		{
			if(types[i] == UabInfoListType.Dynamic){
				yield return Game.Instance().StartCoroutine(InitDynamicUab());
			}else{
				int uabListIndex = (int)types[i];

				Debug.Log(string.Format("Updating UAB list {0}...", UAB_LIST_FILENAMES[uabListIndex]));

				_serverUabInfoLists[uabListIndex] = new UabInfoList(UAB_LIST_FILENAMES[uabListIndex]);
				while (_serverUabInfoLists[uabListIndex].IsLoading)
					yield return null;
				if (!_serverUabInfoLists[uabListIndex].IsLoaded)
				{
					Debug.LogError(string.Format("Failed to download UAB list {0}!", UAB_LIST_FILENAMES[uabListIndex]));
					// This type is skipped; later types are still processed and syncOperation is
					// still marked done.
					continue;
				}

				_localUabInfoLists[uabListIndex] = new UabInfoList();
				_localUabInfoLists[uabListIndex].LoadFromLocal(LocalUabInfoListPaths[uabListIndex]);

				List<string> newUabNames = new List<string>();
				foreach (KeyValuePair<string, UabVersionInfo> serverUabInfo in _serverUabInfoLists[uabListIndex].UABs)
				{
					UabVersionInfo localUvi;
					// An entry needs downloading when it is absent locally, its version differs,
					// or it was never flagged as downloaded; its size goes to the pending total
					// and the entry is left for DownloadUabsInList to pick up again by the same
					// test.
					if (!_localUabInfoLists[uabListIndex].UABs.TryGetValue(serverUabInfo.Key, out localUvi) || localUvi.Version != serverUabInfo.Value.Version || localUvi.isDownLoad != 1)
					{
						_newUabTotalSize[uabListIndex] += serverUabInfo.Value.Size;
					}
					else
					{
						CachedUabInfo cui = new CachedUabInfo();
						cui.Version = serverUabInfo.Value.Version;
						cui.Size = serverUabInfo.Value.Size;
						_cachedUabs.Add(serverUabInfo.Key, cui);
						AddCachedUabsPathInfo(serverUabInfo.Key);

						//pre-cache lua file
						if(serverUabInfo.Key.Contains(".lua"))
						{
							AssetResource newAb = Singleton<AssetLoader>.Instance().TryLoadAssetEx(serverUabInfo.Key);
							while (newAb.IsLoading)
								yield return null;
							if(newAb.IsLoaded && newAb.Asset != null)
							{
								TextAsset textAsset = newAb.Asset as TextAsset;
								if(textAsset != null)
								{
									Singleton<ScriptMgr>.Instance().AddScriptContent(serverUabInfo.Key, textAsset.text);
								}
							}
							newAb.Unload();
						}

						Debug.Log(string.Format("LocalUabsInList Uab {0}!", serverUabInfo.Key));
					}
				}
			}
		}
		if (syncOperation != null)
			syncOperation.IsDone = true;
	}

    //Download Uabs From Netwaork

	public long GetNewUabTotalSize(UabInfoListType type)
	{
		return _newUabTotalSize[(int)type];
	}

	/// <summary>
	/// Returns at once while the work runs as a coroutine on Game; expects DownloadUabInfoLists to
	/// have loaded the server list for this type, since the coroutine reads that same slot.
	/// </summary>
	public UpdateUabsInListAsyncOperation DownloadUabsInList(UabInfoListType type)
	{
		Debug.Log("Start Update Uabs in List! type : " + type);
		int uabListIndex = (int)type;

		var asyncOp = new UpdateUabsInListAsyncOperation();
		asyncOp.IsUpdating = true;
		if (ConstString.Initialized)
			asyncOp.UpdatingDescription = ConstString.InitializationDescUpdatingUabList;
		else
		{
			// Essential may run before ConstString is ready, so only other types log an error; the
			// progress text is simply left unset.
			if(type != UabInfoListType.Essential){
				Debug.LogError(string.Format("ConstString must be initialized before using. Happen in DownloadUabsInList({0})", type));   
			}
		}
		Game.Instance().StartCoroutine(_DownloadUabsInList(uabListIndex, asyncOp));
		return asyncOp;
	}

	private IEnumerator _DownloadUabsInList(int uabListIndex, UpdateUabsInListAsyncOperation asyncOp)
	{
		while (_serverUabInfoLists[uabListIndex].IsLoading)
			yield return null;
		if (!_serverUabInfoLists[uabListIndex].IsLoaded)
		{
			asyncOp.IsUpdating = false;
			if (ConstString.Initialized)
				asyncOp.UpdatingDescription = ConstString.InitializationDescUpdateUabListFailed;
			yield break;
		}
		//List all files
		List<KeyValuePair<string, UabVersionInfo>> serverUabs = new List<KeyValuePair<string, UabVersionInfo>>();
		foreach (KeyValuePair<string, UabVersionInfo> uabInfo in _serverUabInfoLists[uabListIndex].UABs)
			serverUabs.Add(uabInfo);
		//Sort by priority

		serverUabs.Sort((KeyValuePair<string, UabVersionInfo> firstPair, KeyValuePair<string, UabVersionInfo> nextPair) =>
		{
			// Compares the second against the first, giving descending priority: entries at 30 and
			// 24 come out 30 first.
			return nextPair.Value.Priority.CompareTo(firstPair.Value.Priority);
		});

		List<string> newUabNames = new List<string>();		
		//Check all files about cachelist
		foreach (KeyValuePair<string, UabVersionInfo> serverUabInfo in serverUabs)
		{ 
			UabVersionInfo localUvi;
			if (!_localUabInfoLists[uabListIndex].UABs.TryGetValue(serverUabInfo.Key, out localUvi) || localUvi.Version != serverUabInfo.Value.Version || localUvi.isDownLoad != 1)
			{
				// Compress entries that were downloaded once stay skipped even when the server
				// version changes, because only the isDownLoad flag is checked here.
				if(uabListIndex == (int)UabInfoListType.Compress)
				{
					if(localUvi != null && localUvi.isDownLoad == 1)
					{
						continue;
					}
					else
					{
						newUabNames.Add(serverUabInfo.Key);
					}
				}
				else
				{
					newUabNames.Add(serverUabInfo.Key);
				}
			}
		}

        

		int uabIndex = 0;
		int iDownLoadCount = 0;
		if (newUabNames.Count > 0)
			Debug.Log(string.Format("Updating UABs in {0}...", UAB_LIST_FILENAMES[uabListIndex]));

		// Bundles already present still count toward progress: with 100 server entries and 20 new,
		// 80 steps of 0.01 bring Progress to 0.8, yielding a frame every fifth step.
		for (int i = 0; i < (serverUabs.Count - newUabNames.Count); ++i)
		{
			asyncOp.Progress += 1.0f / serverUabs.Count;
			if (i % 5 == 0)
				yield return null;
		}
        int tUabCount = 0;

		string lastUpdatingDescription = null;
		// Deferred lists never show the retry dialog and keep retrying automatically every five
		// seconds.
		bool showRetryConfirm = (uabListIndex != (int)UabInfoListType.Deferred);
		foreach (string newUabName in newUabNames)
		{
			bool retry = true;
			int autoRetryTimes = AUTO_RETRY_TIMES;
			while (retry)
			{
				Debug.Log("_DownloadUabsInList newUabName:"+newUabName+"|retryTimes:"+autoRetryTimes);
				retry = false;
				lastUpdatingDescription = null;
                // Each attempt, retries included, counts toward the report cycle; when the count
                // reaches m_urlReportCycle it resets and the progress so far is sent as an
                // EssentialState event.
                if (tUabCount >= Singleton<BS_DataBase>.Instance().m_urlReportCycle)
                {
                    tUabCount = 0;
                    Singleton<BS_DataBase>.Instance().SetUABStateCount(iDownLoadCount, newUabNames.Count);
                    Singleton<BS_DataBase>.Instance().Event(DataBaseEventType.EssentialState, string.Empty);
                }

                tUabCount++;
				UabVersionInfo newUabInfo = null;
				_serverUabInfoLists[uabListIndex].UABs.TryGetValue(newUabName, out newUabInfo);
				// Incremented on every attempt and decremented on every failure, so a retried
				// bundle keeps the same "n of total" number.
				uabIndex += 1;
				if (ConstString.Initialized)
				{
					string initial = string.Empty;
					switch (uabListIndex)
					{
						case (int)UabInfoListType.Compress:
							initial = ConstString.Downloading_Compress_File;
							break;
						default:
							initial = ConstString.InitializationDescUpdatingUab;
							break;
					}
                    switch (Singleton<SdkInterface>.Instance().Data.Language)
                    {
                        case RegionLanguage.Thailand:
                            // Thai text shows a percentage instead of counts: bundle 3 of 12 gives
                            // 25 with a "%" argument.
                            float precent = (float)uabIndex / (float)newUabNames.Count;
                            asyncOp.UpdatingDescription = string.Format(initial, precent*100 , "%");
                            break;
                        default:
                            // Size is shown in megabytes with two decimals, so 1572864 bytes reads
                            // as 1.50.
                            asyncOp.UpdatingDescription = string.Format(initial, uabIndex, newUabNames.Count, (newUabInfo.Size / (1024.0f * 1024.0f)).ToString("#0.00"));
                            break;
                    }  
					
					asyncOp.LoadFileCount = uabIndex;
				}

				AssetBundleResource newAb = new AssetBundleResource(newUabName, newUabInfo.Version);
				newAb.Download();
				float baseProgress = asyncOp.Progress;
				// Keeps waiting while the bundle loads and also while the current scene lies
				// between LOADING_DEFAULT inclusive and LOADING_FORMAL exclusive, even after the
				// download ends.
				while (newAb.IsLoading || (int)Game.Instance().GetCurScene() >= GAME_SCENE.LOADING_DEFAULT && (int)Game.Instance().GetCurScene() < GAME_SCENE.LOADING_FORMAL)
				{
					if (newAb.hd != null)
					{
						// Each bundle fills at most one share of the bar: with 50 server entries,
						// half a download adds 0.01 to the base.
						asyncOp.Progress = baseProgress + newAb.hd.Progress * 1.0f / serverUabs.Count;
					}
					yield return null;
				}
				if (newAb.IsLoaded || newAb.IsDownloadSuccess)
				{
					// Bundles over 100 KB get one extra frame before they are recorded.
					if(newUabInfo.Size > 100 * 1024)
					{
						yield return null;
					}
					CachedUabInfo cui = new CachedUabInfo();
					cui.Version = newUabInfo.Version;
					cui.Size = newUabInfo.Size;
					_cachedUabs.Add(newUabName, cui);
					AddCachedUabsPathInfo(newUabName);

					//pre-cache lua file
					if(newUabName.Contains(".lua"))
					{
						TextAsset textAsset = newAb.LoadMainAsset() as TextAsset;
						if(textAsset != null)
						{
							Singleton<ScriptMgr>.Instance().AddScriptContent(newUabName, textAsset.text);
						}
					}
				
                    // Sets rather than adds, so the partial progress reported while downloading is
                    // not counted twice.
                    asyncOp.Progress = baseProgress + 1.0f / serverUabs.Count;
					Debug.Log(string.Format("_DownloadUabsInList {0}!", newUabName));
					newAb.Unload(false);

					UabVersionInfo tmpUab = _localUabInfoLists[uabListIndex].GetUabInfo(newUabName);
					if(tmpUab != null)
					{
						Debug.Log("tmpUab.isDownLoad = 1");
						tmpUab.isDownLoad = 1;
					}
					else
					{
						Debug.Log(String.Format("_DownloadUabsInList New Uab DownLoad  {0}!", newUabName));
						UabVersionInfo tmpUabInfo = new UabVersionInfo();
						// The server's own entry object is flagged and inserted, so the local and
						// server lists share it from here on.
						tmpUabInfo = newUabInfo;
						tmpUabInfo.isDownLoad = 1;
						_localUabInfoLists[uabListIndex].UABs.Add(newUabName,tmpUabInfo);
					}

					++iDownLoadCount;
				    //avoid high frequency IO read/write
					if (iDownLoadCount % 5 == 0 || uabListIndex == (int)UabInfoListType.Compress)
				       _localUabInfoLists[uabListIndex].Save(LocalUabInfoListPaths[uabListIndex]);
				}
				else
				{
					if(ConstString.Initialized)
					{
						string downloadError = null;
						switch(newAb.downloadError)
						{
							case HttpDownloader.ERROR.NetworkFailuer:
								downloadError = string.Format(ConstString.DownloadUabNetworkFailure, newUabName);
								break;
							case HttpDownloader.ERROR.Other:
								downloadError = string.Format(ConstString.DownloadUabOther, newUabName);
								break;
							default:
								downloadError = ConstString.DownloadUabOther;
								break;
						}

						// Keeps the pre-failure text so it can be restored after the wait or
						// dialog; meanwhile the failure text is shown.
						lastUpdatingDescription = asyncOp.UpdatingDescription;
						asyncOp.UpdatingDescription = string.Format(ConstString.InitializationDescUpdateUabFailed, uabIndex, newUabNames.Count);

						MessageHelper.Broadcast(MessageName.MN_DownloadFailUabNtf,newUabName);

						IsHolding = true;
						// With autoRetryTimes starting at five, failures one to five each wait
						// five seconds and count down to zero; the sixth opens a dialog whose
						// retry button resets the count and releases the hold.
						if(showRetryConfirm && autoRetryTimes <= 0)
						{
							// Runs from the dialog button; setting retry here is read by the while
							// loop once the hold at IsHolding ends.
							void MsgBack()
							{
								IsHolding = false;
								retry = true;
								uabIndex -= 1;
								autoRetryTimes = AUTO_RETRY_TIMES;
							}
							Singleton<UIManager>.Instance().ShowMessageUI(downloadError, null, MsgBack, ConstString.DownloadUabRetryBtn, false, UIMessageBox.Direction.Right);
						}
						else
						{
							retry = true;
							IsHolding = false;
							uabIndex -= 1;
							yield return new WaitForSeconds(AUTO_RETRY_DELTATIME);
							autoRetryTimes -= 1;
						}
					}
					else
					{
						// Without localized strings there is no dialog, so failures retry every
						// five seconds with no limit.
						retry = true;
						IsHolding = false;
						lastUpdatingDescription = null;
						uabIndex -= 1;
						yield return new WaitForSeconds(AUTO_RETRY_DELTATIME);
						autoRetryTimes -= 1;
					}
				}
				while(IsHolding)
				{
					yield return null;
				}

				if(!string.IsNullOrEmpty(lastUpdatingDescription)){
					asyncOp.UpdatingDescription = lastUpdatingDescription;
				}
			}
		}
		// On completion every server entry is flagged downloaded and the server list object itself
		// becomes the local list and is saved, replacing any partial saves made above.
		if (asyncOp.IsUpdating)
		{
			asyncOp.IsUpdating = false;
			asyncOp.IsDone = true;
			foreach (KeyValuePair<string, UabVersionInfo> serverUabInfo in _serverUabInfoLists[uabListIndex].UABs)
			{
				serverUabInfo.Value.isDownLoad = 1;
			}
			_localUabInfoLists[uabListIndex] = _serverUabInfoLists[uabListIndex];
			_localUabInfoLists[uabListIndex].Save(LocalUabInfoListPaths[uabListIndex]);
		}
	}

	/// <summary>
	/// With UAB_ENABLED the bundle must be registered in _cachedUabs, otherwise null is returned;
	/// without it version -1 is passed. The resource is downloaded and loaded before being
	/// returned.
	/// </summary>
	public AssetBundleResource TryLoadCachedUab(string uabName)
	{
		int version = -1;
		if (UabInfoList.UAB_ENABLED)
		{
			CachedUabInfo cui;
			if (!_cachedUabs.TryGetValue(uabName, out cui))
			{
				Debug.LogWarning(string.Format("{0} doesn't exist in _cachedUabs", uabName));
				return null;
			}
			version = cui.Version;
		}
		AssetBundleResource ret = new AssetBundleResource(uabName, version);
		ret.Download();
		ret.Load();
		return ret;
	}

	/// <summary>
	/// Takes the text after the last forward or back slash: "a/b\\c.ab" registers "c.ab". Paths
	/// with no separator are only warned about and not registered.
	/// </summary>
	private void AddCachedUabsPathInfo(string uabPath)
	{
		int forwardIndex = uabPath.LastIndexOf('/');
		int reverseIndex = uabPath.LastIndexOf('\\');
		int index = forwardIndex > reverseIndex ? forwardIndex : reverseIndex;
		if (index != -1)
		{
			string uabName = uabPath.Substring(index + 1);
			string uabPathExit = string.Empty;
			if (_cachedUabsPathInfo.TryGetValue(uabName, out uabPathExit)) {
				Debug.LogWarning(string.Format("{0}  exist in _cachedUabsPathInfo {1}", uabPath,uabPathExit));
				return;
			}
			Debug.Log(string.Format("AddCachedUabsPathInfo {0} | {1}",uabName, uabPath));
			_cachedUabsPathInfo.Add(uabName,uabPath);
		}
		else
		{
			Debug.LogWarning(string.Format("{0} _uabPath is error", uabPath));
		}
	}

	/// <summary>
	/// Strips directories the same way but also accepts a bare name; unknown names give an empty
	/// string rather than null.
	/// </summary>
	public string GetCachedUabsPath(string uabPath)
	{
		string uabName = string.Empty;
		int forwardIndex = uabPath.LastIndexOf('/');
		int reverseIndex = uabPath.LastIndexOf('\\');
		int index = forwardIndex > reverseIndex ? forwardIndex : reverseIndex;
		if (index != -1)
		{
			uabName = uabPath.Substring(index + 1);
		}
		else
		{
			uabName = uabPath;
		}
		string uabPathExit = string.Empty;
		if (_cachedUabsPathInfo.TryGetValue(uabName, out uabPathExit)) {
			return uabPathExit;
		}
		return string.Empty;
	}

	public void CollecttLocalCachedUabsPath()
	{

	}

	/// <summary>
	/// Searches local lists in type order and stops at the first version of zero or more; an entry
	/// with version -1, as InitDynamicUab writes, lets the search continue. Returns -1 when nothing
	/// matches.
	/// </summary>
	public int GetUabVersionByPathName(string assetBundlePathName)
	{
		int version = -1;
		foreach (var info in _localUabInfoLists)
		{
			if (info == null)
			{
				continue;
			}
			UabVersionInfo uvi;
			if (info.UABs.TryGetValue(assetBundlePathName, out uvi))
			{
				version = uvi.Version;
			}
			if (version >= 0)
			{
				break;
			}
		}
		return version;
	}

	//动态资源加载
	public IEnumerator InitDynamicUab(){
		// The server list is not checked for IsLoaded here; whatever entries it holds are
		// processed.
		int uabListIndex = (int)UabInfoListType.Dynamic;
		_serverUabInfoLists[uabListIndex] = new UabInfoList(UAB_LIST_FILENAMES[uabListIndex]);
		while (_serverUabInfoLists[uabListIndex].IsLoading)
			yield return null;

		_localUabInfoLists[uabListIndex] = new UabInfoList();
		_localUabInfoLists[uabListIndex].LoadFromLocal(LocalUabInfoListPaths[uabListIndex]);
						
		List<string> newUabNames = new List<string>();
		foreach (KeyValuePair<string, UabVersionInfo> serverUabInfo in _serverUabInfoLists[uabListIndex].UABs)
		{
			UabVersionInfo localUvi;
			// Out-of-date or missing dynamic entries are replaced by a copy of the server entry
			// with version -1, marking them as not yet fetched until SaveDynamic records a real
			// version.
			if (!_localUabInfoLists[uabListIndex].UABs.TryGetValue(serverUabInfo.Key, out localUvi) || localUvi.Version != serverUabInfo.Value.Version || localUvi.isDownLoad != 1)
			{
				localUvi = new UabVersionInfo();
				localUvi.Version = -1;
				localUvi.MD5 = serverUabInfo.Value.MD5;
				localUvi.Size = serverUabInfo.Value.Size;
				localUvi.Priority = serverUabInfo.Value.Priority;
				localUvi.DateTime = serverUabInfo.Value.DateTime;
				localUvi.SrcMD5 = serverUabInfo.Value.SrcMD5;
				localUvi.isDownLoad = serverUabInfo.Value.isDownLoad;
				if(_localUabInfoLists[uabListIndex].UABs.ContainsKey(serverUabInfo.Key)){
					_localUabInfoLists[uabListIndex].UABs.Remove(serverUabInfo.Key);
				}
				_localUabInfoLists[uabListIndex].UABs.Add(serverUabInfo.Key,localUvi);
			}

			// Every server entry is registered as cached under the server version, even those just
			// marked with version -1.
			CachedUabInfo cui = new CachedUabInfo();
			cui.Version = serverUabInfo.Value.Version;
			cui.Size = serverUabInfo.Value.Size;
			_cachedUabs.Add(serverUabInfo.Key, cui);
			AddCachedUabsPathInfo(serverUabInfo.Key);

			Debug.Log(string.Format("LocalUabsInList Uab {0}!", serverUabInfo.Key));
		}
		_localUabInfoLists[uabListIndex].Save();
	}

	//保存动态资源
	public void SaveDynamic(string key,int version){
		Debug.Log("SaveDynamic version :" +version+"|key:"+key);
		UabVersionInfo localUvi;
		int uabListIndex = (int)UabInfoListType.Dynamic;
		if (_localUabInfoLists[uabListIndex].UABs.TryGetValue(key, out localUvi))
		{
			localUvi.Version = version;
			localUvi.isDownLoad = 1;
		}

		_localUabInfoLists[uabListIndex].Save();
	}

	//获取文件大小
	public float GetUabSize(string uabName)
	{
		// Returns the size from the first server list holding the name, or 0 if none does or the
		// name is null.
		UabVersionInfo info = null;
		if (_serverUabInfoLists != null && uabName != null)
		{
			foreach (UabInfoList uabInfoList in _serverUabInfoLists)
			{
				if (uabInfoList != null && uabInfoList.UABs != null)
				{
					if (uabInfoList.UABs.TryGetValue(uabName, out info))
					{
						break;
					}
				}
			}
		}
		if (info != null)
			return info.Size;

		return 0;
	}

	/// <summary>
	/// Deletes the directory recursively if present, then recreates it; any exception yields false.
	/// </summary>
	private bool CreateEmptyDirectory(string path)
	{
		bool ret = false;
		try
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
			Directory.CreateDirectory(path);
			ret = true;
		}
		catch
		{
			ret = false;
		}
		return ret;		
	}

	/// <summary>
	/// Returns immediately; callers poll IsDone on the returned operation while the coroutine runs
	/// on Game.
	/// </summary>
	public UpdateUabsInListAsyncOperation DecompressAllAssetBundle()
	{
		var asyncOp = new UpdateUabsInListAsyncOperation();
		Game.Instance().StartCoroutine(_DecompressAllAssetBundle(asyncOp));
		return asyncOp;
	}
        
	private IEnumerator _DecompressAllAssetBundle(UpdateUabsInListAsyncOperation asyncOp)
	{
		asyncOp.IsUpdating = true;
		asyncOp.IsDone = false;

		string localUabInfoListDirPath = Path.Combine(Application.temporaryCachePath, UABS_FOLDER_NAME);

		string compressPath = Path.Combine(localUabInfoListDirPath, UAB_COMPRESS_DIRECTORY);
		if (!Directory.Exists(compressPath))
		{
			Debug.Log("compressFile does not exist! compressPath:"+compressPath);
		}

		// If the directory is missing, there are no files and the operation is simply marked done.
		string[] files = Directory.Exists(compressPath) ? Directory.GetFiles(compressPath,"*.compress") : null;
		yield return null;
		if (files != null)
		{
			var index = 0;
			asyncOp.LoadFileCount = files.Length;
			foreach (var file in files)
			{
				Debug.Log("Start Decompress : "+file);
				index ++;
				if (ConstString.Initialized)
				{
					asyncOp.UpdatingDescription = string.Format(ConstString.Decompressing,index,files.Length);
				}
				// Progress is set before each file is worked on: the second of four files shows
				// 0.5.
				asyncOp.Progress = (float)index / (float)files.Length;


				// Directory.GetFiles returns paths that already include compressPath, so this
				// resolves to that same absolute path.
				string compressFilePath = Path.Combine(compressPath,file);
				if (!File.Exists(compressFilePath))
				{
					continue;
				}
					
				UabInfoListType listType;
				// The list type is chosen from the file name; files naming neither Essential nor
				// Deferred are skipped and left in place.
				if (file.Contains(UabInfoListType.Essential.ToString()))
				{
					listType = UabInfoListType.Essential;
				}
				else if (file.Contains(UabInfoListType.Deferred.ToString()))
				{
					listType = UabInfoListType.Deferred;
				}
				else
				{
					continue;
				}
					
				DecompressAssetbundle decompress = new DecompressAssetbundle(compressFilePath);
				yield return Game.Instance().StartCoroutine(decompress.StartDecompress(listType));
				switch (decompress.state)
				{
					// Only a successful decompress deletes the archive; a failed one stays on disk
					// to be tried again on a later run.
					case DecompressAssetbundle.DecompressState.Successed:
					//删除压缩文件
					File.Delete(compressFilePath);
					Debug.Log("Decompress successed! compressFilePath:"+compressFilePath);
					break;
					default:
					Debug.Log("Decompress falied! compressFilePath:"+compressFilePath);
					break;

				}
			}
		}

		asyncOp.IsUpdating = false;
		asyncOp.IsDone = true;
		if (ConstString.Initialized)
		{
			asyncOp.UpdatingDescription = ConstString.Decompressed;
		}
	}
}
