/*
 * Plays sounds on a fixed set of channels, one Unity AudioSource per AUDIO_TYPE value, all on one
 * GameObject that the lazily created singleton keeps across scene loads. Play first tries a clip
 * loaded synchronously through AssetLoader. If that fails, it uses an external asset resolved
 * through UabManager, which loads asynchronously in a coroutine run on the Game instance. Clips
 * are cached by name in m_kAudioClipInfoMap and can be shared between channels. While an external
 * clip loads, its channel holds the cache entry with a null source clip, and Stop, Resume and
 * IsPlaying act on the _willPlay flag instead of the AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayer
{
	/// <summary>
	/// Cache entry for one clip name: _clip is set directly by an internal load, or _asset holds an
	/// external resource whose clip is filled in when its load finishes.
	/// </summary>
	private class AudioClipInfo
	{
		public AudioClip _clip;

		public AssetResource _asset;

		/// <summary>
		/// Set when a release is requested during loading, so the coroutine releases the clip
		/// instead of playing it.
		/// </summary>
		public bool _willRelease;

		public AudioClipInfo(AssetResource asset)
		{
			_asset = asset;
		}

		public AudioClipInfo(AudioClip clip)
		{
			_clip = clip;
		}
	}

	/// <summary>
	/// Per-channel state; _clipInfo is only set for clips that come from external assets.
	/// </summary>
	private class AudioSourceInfo
	{
		public AudioSource _source;

		public AudioClipInfo _clipInfo;

		public bool _willPlay;

		public AudioSourceInfo(AudioSource source)
		{
			_source = source;
		}
	}

	private static AudioPlayer ms_kAudioPlayer = null;

	private Dictionary<string, AudioClipInfo> m_kAudioClipInfoMap = new Dictionary<string, AudioClipInfo>();

	/// <summary>
	/// Filled in the constructor for AUDIO_TYPE values 0 to 23; indexing with any other value
	/// throws KeyNotFoundException.
	/// </summary>
	private Dictionary<AUDIO_TYPE, AudioSourceInfo> m_kAudioSourceInfoMap = new Dictionary<AUDIO_TYPE, AudioSourceInfo>();

	private AudioPlayer()
	{
		GameObject gameObject = new GameObject("AudioPlayer");
		Object.DontDestroyOnLoad(gameObject);
		for (int i = 0; i < 24; i++)
		{
			m_kAudioSourceInfoMap[(AUDIO_TYPE)i] = new AudioSourceInfo(gameObject.AddComponent<AudioSource>());
		}
	}

	public static AudioPlayer Instance()
	{
		if (ms_kAudioPlayer == null)
		{
			ms_kAudioPlayer = new AudioPlayer();
		}
		return ms_kAudioPlayer;
	}

	public void PlayExternal(AUDIO_TYPE eAudioType, string clipName, bool bLoop = false, float fVolume = 1f, string defaultAudio = null)
	{
		Play(eAudioType, clipName, bLoop, fVolume, defaultAudio);
	}

	/// <summary>
	/// If the channel is already bound to the same asset path, it is reused. Otherwise its old clip
	/// is freed, then a cached entry is played or a new asynchronous load is started.
	/// </summary>
	public void _playExternal(AUDIO_TYPE eAudioType, string clipName, bool bLoop, float fVolume = 1f, string defaultAudio = null)
	{
		AudioSourceInfo audioSourceInfo = m_kAudioSourceInfoMap[eAudioType];
		SetAudioSourceCommonProperty(audioSourceInfo._source, bLoop, fVolume);
		// Set before the early return, so a load still in progress starts playback when it
		// completes.
		audioSourceInfo._willPlay = true;
		if (audioSourceInfo._clipInfo != null && audioSourceInfo._clipInfo._asset != null && audioSourceInfo._clipInfo._asset.PathName == clipName)
		{
			// A null clip means the asset is still loading; the coroutine will play it.
			if (audioSourceInfo._source.clip != null)
			{
				audioSourceInfo._source.Play();
			}
			return;
		}
		ReleaseSourceInfo(audioSourceInfo);
		AudioClipInfo value;
		if (!m_kAudioClipInfoMap.TryGetValue(clipName, out value))
		{
			// The default clip is tried once. That Play call passes no default of its own, so the
			// fallback cannot chain.
			if (!LoadClipAndPlay(clipName, audioSourceInfo) && defaultAudio != null)
			{
				Play(eAudioType, defaultAudio, bLoop, fVolume);
			}
		}
		else
		{
			audioSourceInfo._clipInfo = value;
			audioSourceInfo._source.clip = value._clip;
			audioSourceInfo._source.Play();
		}
	}

	/// <summary>
	/// Returns false, making Play fall back to the external route, when a cached external path
	/// exists for the name, when no internal clip loads, or when the cached entry has no clip, as
	/// after Load found nothing.
	/// </summary>
	public bool _playInternal(AUDIO_TYPE eAudioType, string clipName, bool bLoop, float fVolume = 1f)
	{
		string cachedUabsPath = Singleton<UabManager>.Instance().GetCachedUabsPath(clipName);
		if (!string.IsNullOrEmpty(cachedUabsPath))
		{
			return false;
		}
		AudioClipInfo value;
		if (!m_kAudioClipInfoMap.TryGetValue(clipName, out value))
		{
			AudioClip audioClip = Singleton<AssetLoader>.Instance().LoadAudioClip(clipName);
			if (audioClip == null)
			{
				return false;
			}
			value = new AudioClipInfo(audioClip);
			m_kAudioClipInfoMap.Add(clipName, value);
		}
		if (value == null)
		{
			Debug.LogError(string.Format("clipInfo of {0} is null in map", clipName));
			return false;
		}
		if (value._clip == null)
		{
			Debug.LogError("load resouce: [" + clipName + "] failed");
			return false;
		}
		AudioSourceInfo audioSourceInfo = m_kAudioSourceInfoMap[eAudioType];
		// Frees the channel's previous clip first; that may stop and unload it if no other channel
		// shares it.
		ReleaseSourceInfo(audioSourceInfo);
		audioSourceInfo._source.clip = value._clip;
		SetAudioSourceCommonProperty(audioSourceInfo._source, bLoop, fVolume);
		audioSourceInfo._source.Play();
		return true;
	}

	public void Play(AUDIO_TYPE eAudioType, string clipName, bool bLoop = false, float fVolume = 1f, string defaultAudio = null)
	{
		if (!_playInternal(eAudioType, clipName, bLoop, fVolume))
		{
			_playExternal(eAudioType, clipName, bLoop, fVolume, defaultAudio);
		}
	}

	/// <summary>
	/// Length in seconds, or 0 while the channel has no clip, including while an external clip is
	/// still loading.
	/// </summary>
	public float getAudioLength(AUDIO_TYPE eAudioType)
	{
		AudioSourceInfo audioSourceInfo = m_kAudioSourceInfoMap[eAudioType];
		AudioClip clip = audioSourceInfo._source.clip;
		if (clip == null)
		{
			return 0f;
		}
		return clip.length;
	}

	public void Stop(AUDIO_TYPE eAudioType)
	{
		AudioSourceInfo audioSourceInfo = m_kAudioSourceInfoMap[eAudioType];
		if (audioSourceInfo == null || audioSourceInfo._source == null)
		{
			return;
		}
		if (audioSourceInfo._source.isPlaying)
		{
			audioSourceInfo._source.Stop();
		}
		else if (audioSourceInfo._clipInfo != null)
		{
			// Clearing the flag keeps the loading coroutine from starting playback later.
			audioSourceInfo._willPlay = false;
		}
	}

	public void Resume(AUDIO_TYPE eAudioType)
	{
		AudioSourceInfo audioSourceInfo = m_kAudioSourceInfoMap[eAudioType];
		// With a pending load, this only marks the channel to play when the clip arrives.
		if (audioSourceInfo._source.clip == null)
		{
			if (audioSourceInfo._clipInfo != null)
			{
				audioSourceInfo._willPlay = true;
			}
		}
		else
		{
			audioSourceInfo._source.Play();
		}
	}

	/// <summary>
	/// The entry is cached even when the loader returns null. _playInternal then logs a failure for
	/// that name and defers to the external route.
	/// </summary>
	public void Load(string clipName)
	{
		AudioClipInfo value;
		if (m_kAudioClipInfoMap.TryGetValue(clipName, out value))
		{
			return;
		}
		AudioClip clip = Singleton<AssetLoader>.Instance().LoadAudioClip(clipName);
		m_kAudioClipInfoMap.Add(clipName, new AudioClipInfo(clip));
	}

	/// <summary>
	/// For a name already cached, cancels any deferred release so the clip survives its load.
	/// </summary>
	public void LoadExternal(string clipName)
	{
		AudioClipInfo value;
		if (m_kAudioClipInfoMap.TryGetValue(clipName, out value))
		{
			value._willRelease = false;
		}
		else
		{
			LoadClipAndPlay(clipName);
		}
	}

	public bool IsPlaying(AUDIO_TYPE eAudioType)
	{
		AudioSourceInfo audioSourceInfo = m_kAudioSourceInfoMap[eAudioType];
		bool result = false;
		// While a clip is pending, reports the intended state from _willPlay.
		if (audioSourceInfo._source.clip == null)
		{
			if (audioSourceInfo._clipInfo != null)
			{
				result = audioSourceInfo._willPlay;
			}
		}
		else
		{
			result = audioSourceInfo._source.isPlaying;
		}
		return result;
	}

	/// <summary>
	/// While the asset is still loading, the clip is only marked; the coroutine releases it
	/// afterwards.
	/// </summary>
	public void Release(string clipName)
	{
		AudioClipInfo value;
		if (!m_kAudioClipInfoMap.TryGetValue(clipName, out value))
		{
			return;
		}
		if (value._asset != null && value._asset.IsLoading)
		{
			value._willRelease = true;
			return;
		}
		foreach (KeyValuePair<AUDIO_TYPE, AudioSourceInfo> kAudioSourceInfoMap in m_kAudioSourceInfoMap)
		{
			if (kAudioSourceInfoMap.Value._clipInfo != null && kAudioSourceInfoMap.Value._clipInfo._asset != null && kAudioSourceInfoMap.Value._clipInfo._asset.PathName == clipName)
			{
				kAudioSourceInfoMap.Value._clipInfo = null;
			}
			// Channels holding the clip are stopped and emptied before it is unloaded.
			if (kAudioSourceInfoMap.Value._source.clip == value._clip)
			{
				if (kAudioSourceInfoMap.Value._source.isPlaying)
				{
					kAudioSourceInfoMap.Value._source.Stop();
				}
				kAudioSourceInfoMap.Value._source.clip = null;
			}
		}
		m_kAudioClipInfoMap.Remove(clipName);
		// AT_AUDIO_COUNT means no channel was found by the search below. A channel found still
		// holding the clip is emptied after the unload.
		AUDIO_TYPE key = AUDIO_TYPE.AT_AUDIO_COUNT;
		foreach (KeyValuePair<AUDIO_TYPE, AudioSourceInfo> kAudioSourceInfoMap2 in m_kAudioSourceInfoMap)
		{
			AudioSourceInfo value2 = kAudioSourceInfoMap2.Value;
			if (value2._source.clip == value._clip)
			{
				key = kAudioSourceInfoMap2.Key;
				break;
			}
		}
		if (value._asset != null)
		{
			value._asset.Unload();
		}
		else
		{
			Resources.UnloadAsset(value._clip);
		}
		if (key != AUDIO_TYPE.AT_AUDIO_COUNT)
		{
			AudioSourceInfo audioSourceInfo = m_kAudioSourceInfoMap[key];
			audioSourceInfo._source.clip = null;
		}
	}

	/// <summary>
	/// A loading asset is marked for deferred release, and a clip shared with another channel is
	/// only detached from this one. Otherwise the clip is released by its asset path or, for
	/// internal clips, by the clip's name.
	/// </summary>
	private void ReleaseSourceInfo(AudioSourceInfo sourceInfo)
	{
		if (sourceInfo._clipInfo != null)
		{
			if (sourceInfo._clipInfo._asset != null)
			{
				if (sourceInfo._clipInfo._asset.IsLoading)
				{
					sourceInfo._clipInfo._willRelease = true;
				}
				else if (!DetachIfShared(sourceInfo))
				{
					Release(sourceInfo._clipInfo._asset.PathName);
				}
			}
		}
		else if (sourceInfo._source.clip != null && !DetachIfShared(sourceInfo))
		{
			sourceInfo._source.Stop();
			Release(sourceInfo._source.clip.name);
		}
	}

	/// <summary>
	/// Returns true, after stopping and emptying only this channel, if another channel refers to
	/// the same cache entry or AudioClip, so the shared clip stays loaded.
	/// </summary>
	private bool DetachIfShared(AudioSourceInfo sourceInfo)
	{
		foreach (KeyValuePair<AUDIO_TYPE, AudioSourceInfo> pair in m_kAudioSourceInfoMap)
		{
			AudioSourceInfo other = pair.Value;
			if (other != sourceInfo && ((sourceInfo._clipInfo != null && other._clipInfo == sourceInfo._clipInfo) || (sourceInfo._source.clip != null && other._source.clip == sourceInfo._source.clip)))
			{
				sourceInfo._source.Stop();
				sourceInfo._source.clip = null;
				sourceInfo._clipInfo = null;
				return true;
			}
		}
		return false;
	}

	private void SetAudioSourceCommonProperty(AudioSource source, bool loop, float volume = 1f)
	{
		source.loop = loop;
		// A spatialised source keeps full volume until the listener is beyond 1000 units.
		source.minDistance = 1000f;
		source.maxDistance = 20000f;
		source.volume = volume;
	}

	/// <summary>
	/// Returns false if no external load could be started. Callers check the cache first, since Add
	/// throws for a name already present.
	/// </summary>
	private bool LoadClipAndPlay(string clipName, AudioSourceInfo sourceInfo = null)
	{
		string cachedUabsPath = Singleton<UabManager>.Instance().GetCachedUabsPath(clipName);
		AssetResource assetResource = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(cachedUabsPath);
		if (assetResource == null)
		{
			return false;
		}
		AudioClipInfo audioClipInfo = new AudioClipInfo(assetResource);
		// Cached immediately, so requests made during the load find this entry instead of loading
		// again.
		m_kAudioClipInfoMap.Add(clipName, audioClipInfo);
		if (sourceInfo != null)
		{
			sourceInfo._clipInfo = audioClipInfo;
			sourceInfo._source.clip = null;
		}
		Game.Instance().StartCoroutine(_LoadExternalAudioAndPlay(audioClipInfo, sourceInfo));
		return true;
	}

	private IEnumerator _LoadExternalAudioAndPlay(AudioClipInfo clipInfo, AudioSourceInfo sourceInfo)
	{
		while (clipInfo._asset.IsLoading)
		{
			yield return null;
		}
		// On failure the entry stays cached with no clip.
		if (!clipInfo._asset.IsLoaded)
		{
			Debug.LogWarning("loading is done, but asset.IsLoaded is also false");
			yield break;
		}
		clipInfo._clip = (clipInfo._asset.Asset as AudioClip);
		if (clipInfo._clip == null)
		{
			Debug.LogError(string.Format("fail to get audioClip {0}", clipInfo._asset.PathName));
			yield break;
		}
		if (clipInfo._willRelease)
		{
			Release(clipInfo._clip.name);
		}
		else if (sourceInfo != null)
		{
			sourceInfo._source.clip = clipInfo._clip;
			// _willPlay may have been cleared by Stop during the load.
			if (sourceInfo._willPlay)
			{
				sourceInfo._source.Play();
			}
		}
	}
}
