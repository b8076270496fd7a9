/*
 * Tracks one asset bundle by path name and version, setting its sync, dynamic and compressed flags
 * from substrings of that path. Download chooses how to fetch it. Plain bundles go through
 * HttpDownloader.LoadOrDownload and are built from its data. Sync, dynamic and compressed ones are
 * written by _SyncDownload to a file under the temporary cache's _UABs folder, and _SyncLoad later
 * builds the bundle from the cached .uab file. Callers poll IsLoading, IsDownloading,
 * IsDownloadSuccess and downloadError while the coroutines, started on the Game instance, run.
 * Unload drops the bundle so IsLoaded turns false again.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class AssetBundleResource {
	public static readonly string[] SRC_FILE_EXT_NAMES = {".jpg", ".txt", ".png",".wav",".mp3",".ogg",".prefab",".tga",".anim",".mat",".controller",".fbx",".bmp",".ttf"};
	public const string FILE_EXT_NAME = ".uab";
	public const string FILE_COMPRESS_EXT_NAME = ".compress";
	public static readonly string SYNC_DIRECTORY_NAME = "_Sync";
	AssetBundle _assetBundle;
	public bool IsSync;
	public bool IsDynamic;
	public bool IsCompress;
	public bool IsDownloadSuccess;
	public string PathName {
		get;
		private set;
	}
	public bool IsLoading {
		get;
		private set;
	}
	public bool IsLoaded {
		get
		{
			return _assetBundle != null;
		}
	}
	public HttpDownloader.ERROR downloadError {
		get;
		private set;
	}
     
	int _version;

	/// <summary>
	/// Flags are case-sensitive substring matches anywhere in the path, so "UI_Sync/Dynamic_x" sets
	/// both IsSync and IsDynamic. IsLoading starts true until a download or load path clears it.
	/// </summary>
	public AssetBundleResource(string assetBundlePathName, int version) {
		PathName = assetBundlePathName;
		IsLoading = true;
		IsSync = false;
		if (assetBundlePathName.Contains("_Sync")) {
			IsSync = true;
		}
		IsDynamic = false;
		if (assetBundlePathName.Contains("Dynamic")) {
			IsDynamic = true;
		}
		IsCompress = assetBundlePathName.Contains("Compress");
		_version = version;
		downloadError = HttpDownloader.ERROR.None;
	}

	public HttpDownloader hd { get; private set; }
	/// <summary>
	/// The downloader stays reachable through hd while this runs. The bundle is taken only when the
	/// downloader reports IsDone, so IsDownloadSuccess means a non-null bundle came back. The URL
	/// always uses the .uab extension with the version as query, e.g. base + "ui/main" +
	/// ".uab?V=3".
	/// </summary>
	IEnumerator _LoadOrDownload(string assetBundlePathName, int version){
		IsDownloading = true;

		using (HttpDownloader _hd = new HttpDownloader())
		{
			hd = _hd;
			string url = string.Format("{0}{1}.uab?V={2}" ,SdkInterface.Instance().Data.AssetBundlesUrl, assetBundlePathName, version);
			
			// Waits on the downloader's own coroutine, so the lines below run only after it has
			// finished.
			yield return Game.Instance().StartCoroutine(hd.LoadOrDownload(url,version,PathName,false));
            
            downloadError = hd.Error;
            if (hd.IsDone) {
                _assetBundle = hd.GetDataAsAssetBundle();
            }
            if (UabInfoList.UAB_ENABLED && _assetBundle == null)
            {
                Debug.Log(string.Format("loadOrDownload, {0} is null", assetBundlePathName));
            }

            if (_assetBundle != null)
            {
                IsDownloadSuccess = true;
            }

			IsLoading = false;
		}
		IsDownloading = false;
	}

	public bool IsDownloading;

	/// <summary>
	/// Downloads to disk instead of memory. The extension is .compress when IsCompress and .uab
	/// otherwise, and the raw response bytes go to
	/// temporaryCachePath/_UABs/&lt;PathName&gt;&lt;ext&gt;. No bundle is created here; _SyncLoad
	/// does that.
	/// </summary>
	IEnumerator _SyncDownload() {

		IsDownloading = true;

		string extName = IsCompress ?  FILE_COMPRESS_EXT_NAME : FILE_EXT_NAME;
		string url = string.Format("{0}{1}{2}?V={3}" ,SdkInterface.Instance().Data.AssetBundlesUrl, PathName,extName,_version);
        hd = new HttpDownloader();
                Debug.Log("-------_SyncDownload url:"+url);
		yield return Game.Instance().StartCoroutine(hd.Download(url, false, PathName, IsCompress));
		
		downloadError = hd.Error;
		// When the download fails, this branch clears IsLoading and IsDownloading. downloadError already holds
		// the reason.
		if (!hd.IsDone) {
			IsLoading = false;
			IsDownloading = false;
			yield break;
		}

		// dir is the path name without an extension. Its parent is the folder that gets created,
		// which is the same folder the file below is written to.
		string dir = Path.Combine(Application.temporaryCachePath, "_UABs/"+PathName);
		dir = Path.GetFullPath(dir);
		Debug.Log("-------_SyncDownload dir:"+dir);
		if(!Directory.Exists(dir)) {
			Directory.CreateDirectory(Path.GetDirectoryName(dir));
		}

		string filePath = Path.Combine(Application.temporaryCachePath, "_UABs/" + PathName + extName);
		Debug.Log("file path: " + filePath);
		// The old file is deleted first because FileMode.OpenOrCreate does not truncate, so a
		// shorter new download would otherwise keep the old file's trailing bytes.
		if(File.Exists(filePath)) {
			File.Delete(filePath);
		}
		FileStream fs = new FileStream(filePath,FileMode.OpenOrCreate);
		fs.Write(hd._www.bytes, 0, hd._www.bytes.Length);
		fs.Close();

		Debug.Log(string.Format("_DownloadUabsInList {0}!", PathName));

		//保存动态文件,下次游戏启动的时候可以直接从本地拿
		if(IsDynamic) {
			Singleton<UabManager>.Instance().SaveDynamic(PathName, _version);
		}

		IsDownloadSuccess = true;

		IsLoading = false;
		IsDownloading = false;
	}

	/// <summary>
	/// Reads the whole cached .uab file into memory and builds the bundle synchronously. It always
	/// looks for the .uab extension, never .compress. It returns false and leaves IsLoading
	/// untouched when the file is missing or the bytes do not form a bundle.
	/// </summary>
	bool _SyncLoad(){
		string filePath = Path.Combine(Application.temporaryCachePath, "_UABs/" + PathName + FILE_EXT_NAME);
		Debug.Log("_SyncLoad path: " + filePath);
		if(!File.Exists(filePath)){
			Debug.Log(string.Format("_SyncLoad Error File not Exists {0}!", PathName));
			return false;
		}
		
		FileStream fs = new FileStream(filePath,FileMode.Open,FileAccess.Read);
		//读取文件内容
		byte[] bytes = new byte[fs.Length];
		//从这个文件流的头部开始读取
		fs.Read(bytes,0,(int)fs.Length);
		fs.Close();
		_assetBundle = AssetBundle.CreateFromMemoryImmediate(bytes);
		if (_assetBundle == null)
		{
			Debug.Log(string.Format("_SyncLoad Error CreateFromFile Fail Exists {0}!", PathName));
			return false;
		}
		Debug.Log(string.Format("_DownloadUabsInList {0}!", PathName));
		IsLoading = false;


		return true;
	}

	/// <summary>
	/// Network work is skipped when UabManager's recorded version equals _version and the bundle is
	/// sync or dynamic and not compressed: success is marked at once, and dynamic bundles load the
	/// cached file. Otherwise, compressed bundles go to _SyncDownload, dynamic ones download and
	/// then load, plain ones use _LoadOrDownload, and sync ones use _SyncDownload. For example,
	/// "Dynamic/hero" loads from disk when the versions match and downloads first when they differ.
	/// </summary>
	public void Download(){
		// Calls made while a download is running are ignored.
		if (IsDownloading) {
			return;
		}
		
		int version = Singleton<UabManager>.Instance().GetUabVersionByPathName(PathName);
		if (version == _version){
			if (IsSync || IsDynamic) {
				if(!IsCompress) {
					IsDownloadSuccess = true;
					IsLoading = false;
					IsDownloading = false;
					if (IsDynamic) {
						_SyncLoad();
					}
					return;
				}
			}
		}

		// Set before the coroutine starts so that an immediate second call returns early.
		IsDownloading = true;
		if (IsCompress) {
			Game.Instance().StartCoroutine(_SyncDownload());
		} else if(IsDynamic) {
			Game.Instance().StartCoroutine(_DownloadAndLoadDynamicAsset());
		} else if (!IsSync) {
			Game.Instance().StartCoroutine(_LoadOrDownload(PathName, _version));
		} else {
			Game.Instance().StartCoroutine(_SyncDownload());
		}
	}


	/// <summary>
	/// _SyncLoad runs even when the download failed, in which case it reads whatever .uab file is
	/// already cached, if any.
	/// </summary>
	IEnumerator _DownloadAndLoadDynamicAsset(){
		yield return Game.Instance().StartCoroutine(_SyncDownload());
		_SyncLoad();
	}

	/// <summary>
	/// Dynamic bundles are never loaded here; Download loads them. Non-sync bundles start
	/// _LoadOrDownload unless a download is running, so the bundle appears later. Sync bundles read
	/// their cached file immediately.
	/// </summary>
	public void Load() {
		if (IsLoaded) {
			return;
		}
		if (IsDynamic) {
			return;
		}

		if (!IsSync) {
			if (!IsDownloading) {
				Game.Instance().StartCoroutine(_LoadOrDownload(PathName, _version));
			}
		} else {
			_SyncLoad();
		}
	}

	/// <summary>
	/// Returns null until a bundle has been loaded.
	/// </summary>
	public Object LoadMainAsset() {
		if (_assetBundle == null) {
			return null;
		}

		return _assetBundle.mainAsset;
	}

	/// <summary>
	/// Clearing the field makes IsLoaded false and turns repeat calls into no-ops.
	/// </summary>
	public void Unload(bool unloadLoadedAsset) {
		if (_assetBundle != null) {
			_assetBundle.Unload(unloadLoadedAsset);
			_assetBundle = null;
		}
	}
}
