/*
 * Holds one loaded asset and its load state. It either loads synchronously from Resources or waits
 * on an asset bundle in a coroutine. Callers poll IsLoading and IsLoaded before reading Asset.
 */
using System;
using System.Collections;
using UnityEngine;

public class AssetResource
{
	public AssetResource(string pathName)
	{
		PathName = pathName;
		IsLoading = false;
		IsLoaded = true;
		IsLocal = true;
		IsSync = true;
		Asset = Resources.Load(pathName);
	}

	public AssetResource (string pathName, AssetBundleResource assetBundle)
	{
		PathName = pathName;
		IsLoading = true;
		IsLoaded = false;
		IsLocal = false;
		Asset = null;
		IsSync = assetBundle.IsSync;
		// The wait runs as a coroutine on Game's instance, so the flags and Asset change only on
		// later frames.
		Game.Instance().StartCoroutine(_WaitForAssetBundleLoaded(assetBundle));
	}

	public string PathName { get; private set;}

	public bool IsLoading { get; private set; }

	public bool IsLoaded { get; private set; }

	public bool IsLocal { get; private set; }
	
	public bool IsSync{ get; private set; }

	public UnityEngine.Object Asset { get; private set; }
	
	private IEnumerator _WaitForAssetBundleLoaded(AssetBundleResource assetBundle)
	{
		while(assetBundle.IsLoading)
		{
			yield return null;
		}			
		
		IsLoading = false;
		// If the bundle failed, IsLoaded stays false and Asset stays null while IsLoading drops to
		// false.
		if(assetBundle.IsLoaded)
		{
			Asset = assetBundle.LoadMainAsset();
			IsLoaded = true;
		}
		// Passing false releases the bundle but keeps the main asset already taken from it.
		assetBundle.Unload(false);
	}

	public void Unload()
	{
		Resources.UnloadAsset(Asset);
		Asset = null;
		IsLoading = false;
		IsLoaded = false;
		PathName = string.Empty;
	}
}
