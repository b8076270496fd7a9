/*
 * Downloads a URL with Unity's WWW inside coroutines, retrying failed attempts and reporting
 * progress, speed and an error code. Each Download or LoadOrDownload overload sets Name and
 * IsBigFile. For each attempt it creates a new _www and runs _DoDownload through Game's coroutine
 * runner, waiting for it to end. _DoDownload polls _www each frame, updates Progress, stops
 * stalled transfers and sets Error. The caller then reads the result through the GetData methods,
 * which return nothing until IsDone, and Dispose only raises a flag that the running loops check
 * on the next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

public class HttpDownloader : IDisposable
{	
	/// <summary>
	/// Outcome of the last _DoDownload run: Success needs isDone with progress exactly 1, and
	/// Dispose takes precedence over the other outcomes.
	/// </summary>
	public enum ERROR{
		Success,
		NetworkFailuer,
		Dispose,
		Other,
		None
	}

	public WWW _www;

	/// <summary>
	/// Seconds the transfer has gone without any change in _www.progress; _DoDownload compares it
	/// against TIMEOUT.
	/// </summary>
	private float _timeOut;
	private bool _doDispose;
	/// <summary>
	/// TIMEOUT is the stall limit in seconds and can be changed through SetTimeOut. RETRYTIMEOUT is
	/// the pause between attempts, and MAXTOTAL is the number of seconds over which the placeholder
	/// progress climbs.
	/// </summary>
	private float TIMEOUT = 20;
	private const int TRY_TIMES = 3;
	private float RETRYTIMEOUT = 5;
	private float MAXTOTAL = 90;
		
	/// <summary>
	/// True only when an attempt finished and left no error string.
	/// </summary>
	public bool IsDone{
		get { return _www != null && _www.error == null && _www.isDone; }
	}

	public float Progress { get; private set; }

	public ERROR Error { get; private set; }

    public string Name { get; private set; }

	public bool IsBigFile { get; private set; }

    public IEnumerator Download(string url, bool useTimestamp = true, string name = null, bool isBigFile = false)
    {
		if (Game.Instance ().PrintLogInBegining) {
			Debug.Log (string.Format ("start download {0}: {1}", url, Platform.GetSystemTime ()));
		}
        Name = name;
		IsBigFile = isBigFile;
		// This makes up to 3 attempts with RETRYTIMEOUT (5 s) between them, and stops early when
		// the request succeeds (no error) or Dispose was called.
		for (int i = 0; i < TRY_TIMES; i++) {
			// Each retry strips the previous ?V= suffix before appending a fresh one, so x?V=100
			// becomes, for example, x?V=105 on the next attempt.
			if(useTimestamp){
				// 强制重新下载
				url = (i > 0 ? url.Remove(url.LastIndexOf("?V=")) : url) + _GetWwwDownloadTimestamp();
			}
			_www = new WWW (url);
			yield return Game.Instance().StartCoroutine(_DoDownload());//开始下载
			if (IsDone || _doDispose)
			{
				//下载成功 或 WWW取消
				break;
			}
			yield return new WaitForSeconds(RETRYTIMEOUT);//间隔RETRYTIMEOUT s后重试
		}
		// Reached after success, disposal or the last failed attempt; a _www that is still
		// unfinished raises the dispose flag.
		if (!_www.isDone)
		{
			Dispose();
		}
		if (Game.Instance().PrintLogInBegining)
		{
			Debug.Log(string.Format("{0} end download {1}:{2}", Platform.GetSystemTime(), url, _www.error));
		}
    }

    public IEnumerator Download(string url, byte[] postData, string name = null, bool isBigFile = false)
    {
		if (Game.Instance ().PrintLogInBegining) {
			Debug.Log (string.Format ("start download {0}: {1}", url, Platform.GetSystemTime ()));
		}
        Name = name;
		IsBigFile = isBigFile;
		for (int i = 0; i < TRY_TIMES; i++) {
			
			// The stored url is never reassigned, so each attempt carries exactly one ?V= suffix,
			// the first attempt included.
			_www = new WWW(url + _GetWwwDownloadTimestamp() , postData);
			yield return Game.Instance ().StartCoroutine (_DoDownload ());//开始下载
			if (IsDone || _doDispose)
			{
				//下载成功 或 WWW取消
				break;
			}
			yield return new WaitForSeconds (RETRYTIMEOUT);//间隔RETRYTIMEOUT s后重试
		}
		if (!_www.isDone)
		{
			Dispose();
		}
		if (Game.Instance().PrintLogInBegining)
		{
			Debug.Log(string.Format("{0} end download {1}:{2}", Platform.GetSystemTime(), url, _www.error));
		}
    }
    /**
     * 获取当前时间戳
     */
    private string _GetWwwDownloadTimestamp(){
       TimeSpan timeSpan = DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1,0,0,0,DateTimeKind.Utc));
       Int32 timestamp = Convert.ToInt32(timeSpan.TotalSeconds);
        return "?V=" + timestamp.ToString();
    }

    public IEnumerator LoadOrDownload(string url, int version, string name = null, bool isBigFile = false)
    {
		if (Game.Instance().PrintLogInBegining)
		{
			Debug.Log(string.Format("start download {0}: {1}", url, Platform.GetSystemTime()));
		}
       Name = name;
		IsBigFile = isBigFile;
		for (int i = 0; i < TRY_TIMES; i++)
		{
			// The Unity cache lookup is keyed by url and version, so the same pair can be served
			// without a new transfer.
			_www = WWW.LoadFromCacheOrDownload (url, version);
			yield return Game.Instance ().StartCoroutine (_DoDownload ());//开始下载
			// Unlike the Download overloads, this loop stops on isDone even when _www.error is
			// set.
			if (_www.isDone || _doDispose)
			{
				//下载成功 或 WWW取消
				break;
			}
			yield return new WaitForSeconds(RETRYTIMEOUT);//间隔RETRYTIMEOUT s后重试
		}
		if (!_www.isDone)
		{
			Dispose();
		}
		if (Game.Instance().PrintLogInBegining)
		{
			Debug.Log(string.Format("{0} end download {1}:{2}", Platform.GetSystemTime(), url, _www.error));
		}
    }

	/// <summary>
	/// All three getters share the IsDone guard: before completion or after a failure they return
	/// null, or an empty string for text.
	/// </summary>
	public AssetBundle GetDataAsAssetBundle(){
		if (!IsDone){
			return null;
		}
		return _www.assetBundle;
	}

	public byte[] GetDataAsBytes(){
		if (!IsDone){
			return null;
		}
		return _www.bytes;
	}

	public string GetDataAsText(){
		if (!IsDone){
			return string.Empty;
		}
		return _www.text;
	}

	/// <summary>
	/// Cancels cooperatively: _DoDownload and the retry loops check _doDispose instead of aborting
	/// _www.
	/// </summary>
	public void Dispose()
	{
		_doDispose = true;
		_timeOut = 0;
	}

	IEnumerator _DoDownload(){
		// There is nothing to poll when no request exists, the request already finished, or its
		// URL is empty; in that case Error keeps its previous value.
		if (_www == null || _www.isDone || string.IsNullOrEmpty(_www.url))
			yield break;

		Progress = 0;

		float deltaProgress = 0;
		float deltaTime = 0;
		float totalTime = 0;
		float lastProgress = 0;
		_timeOut = 0;
		while (! _www.isDone)
		{
			// Stalls never end a big-file transfer; only Dispose or completion does.
			if (_timeOut > TIMEOUT && !IsBigFile)
			{
				Debug.Log("_timeOut : " + _timeOut);
				break;
			}
			if (_doDispose)
				break;
			//没有变化
			if (lastProgress == _www.progress)
			{
				// Stall time grows by the frame time while progress stays flat, and any change
				// resets it, so a TIMEOUT of 20 means 20 seconds without movement, not 20 seconds
				// in total.
				_timeOut += Time.deltaTime;
			}
			else
			{
				_timeOut = 0;
			}
			totalTime += Time.deltaTime;
			deltaTime += Time.deltaTime;
			deltaProgress += _www.progress - lastProgress;
			lastProgress = _www.progress;

			//更新下载速度
			if(Game.Instance().downloadDeltaTime >= 1 && deltaTime != 0){
				float speed = 0;
				float size = Singleton<UabManager>.Instance().GetUabSize(Name) * deltaProgress;
				speed = size / deltaTime;
				if(speed != 0){
				    Game.Instance().SetDownloadSpeed(speed);
				}
				deltaTime = 0;
				deltaProgress = 0;
			}


			//限制在最大值
			if (_www.progress < 0.05) {
				//防止进度返回0卡死
				Progress = totalTime / MAXTOTAL;
				// While real progress is under 0.05, Progress is time based: after 45 s it shows
				// 45/90 = 0.5, and it is capped at 0.95.
				if(Progress > 0.95){
					Progress = 0.95f;
				}
			}else if(Progress < _www.progress){
				// Past 0.05, Progress only moves up, so it never falls below a time-based value
				// already shown.
				Progress = _www.progress;
			}
			yield return null;
		}
		_timeOut = 0;
		
		if (_doDispose)
		{
			Error = ERROR.Dispose;
			Debug.LogWarning(string.Format("HttpDownloader _DoDownload dispose: {0}", _www.url));
			yield break;
		}
		
		// Order of checks: finished with progress 1 is Success; otherwise Game's
		// hasInternetConnect decides between NetworkFailuer and Other.
		if(_www.isDone && _www.progress == 1){
			Error = ERROR.Success;
		}else if(!Game.Instance().hasInternetConnect){
			Error = ERROR.NetworkFailuer;
		}else{
			Error = ERROR.Other;
		}
		Debug.Log("HttpDownloader _DoDownload Error:" + Error);
		if(!string.IsNullOrEmpty(_www.error))
		{
			Debug.LogWarning(string.Format("HttpDownloader _DoDownload error: {0} while downloading {1}", _www.error, _www.url));
		}
		// isDone 后progress不为1表示错误。
		if (_www.isDone && _www.progress != 1)
		{
			Debug.LogWarning(string.Format("HttpDownloader _DoDownload isDone is true, but progress is {0} while downloading {1}", _www.progress, _www.url));
		}
		// This holds here when the loop ended early through the stall timeout.
		if (!_www.isDone)
		{
			Debug.LogError("HttpDownloader _DoDownload 从 " + _www.url + " 下载失败！");
		}
	}

	// 设置超时时间
	public void SetTimeOut(float timeOut){
		// The new limit is read on every loop pass, so it also affects a _DoDownload that is
		// already running.
		TIMEOUT = timeOut;
	}
}
