/*
 * Loads, caches, instantiates and unloads game assets. External assets go through UabManager
 * bundle loading into a per-path AssetResource cache. Prefabs and UI prefabs are loaded
 * synchronously through ResourceMgr and instantiated. A cache entry whose asset is gone and which
 * is not loading is evicted and loaded again on the next request. When the SDK data marks the
 * command line visible, the names of instantiated objects are tracked in LoadedGameObjList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class AssetLoader : Singleton<AssetLoader>
{
    /// <summary>
    /// Keyed by the requested asset path. Entries are added only when UabManager returns a bundle
    /// resource.
    /// </summary>
    Dictionary<string, AssetResource> _assets = new Dictionary<string, AssetResource>();
    /// <summary>
    /// Filled only while the debug flag is on, and names can repeat. Remove drops only the first
    /// match, so a name stays listed while another object with it remains.
    /// </summary>
    public List<string> LoadedGameObjList = new List<string>();

    private bool ShouldEnableDebugInfo()
    {
        return Singleton<SdkInterface>.Instance().Data.IsCommandLineVisible;
    }

    private UnityEngine.Object LoadAssetLocal(ref string assetPath)
    {
        UnityEngine.Object assetObj = ResourceMgr.SyncLoadResource(assetPath, true);
        if (assetObj == null)
        {
            Debug.LogError("load resource failed: " + assetPath);
        }
        return assetObj;
    }

    private GameObject LoadAndInstantiateAsset(ref string assetPath)
    {
        UnityEngine.Object assetObj = LoadAssetLocal(ref assetPath);

        // The cast throws if the loaded asset is not a GameObject. A failed load yields null after
        // the error is logged.
        GameObject instanceObj = assetObj == null
            ? null : (GameObject)UnityEngine.GameObject.Instantiate(assetObj);
        return instanceObj;
    }

    /// <summary>
    /// 依据路径参数加载实时加载2D图片
    /// </summary>
    /// <param name="texturePath"></param>
    /// <returns></returns>
    public Texture2D LoadTexture2D(string texturePath)
    {
        var asset = TryLoadAssetEx(texturePath);
        // The value is null unless the resource reports loaded and holds an asset. The 'as' cast
        // also gives null when the asset is another type.
        if (asset != null && asset.IsLoaded && asset.Asset != null)
        {
            return asset.Asset as Texture2D;
        }

        return null;
    }

    /// <summary>
    /// 依据路径参数加载实时加载图片
    /// </summary>
    /// <param name="texturePath"></param>
    /// <returns></returns>
    public Texture LoadTexture(string texturePath)
    {
        var asset = TryLoadAssetEx(texturePath);
        if (asset != null && asset.IsLoaded && asset.Asset != null)
        {
            return asset.Asset as Texture;
        }

        return null;
    }

    /// <summary>
    /// 加载预置的模型等。
    /// </summary>
    /// <param name="prefabPath">Prefab path.</param>
    /// <param name="parent">Parent.</param>
    public GameObject LoadPrefab(string prefabPath, GameObject parent)
    {
        // Nothing is loaded or instantiated when the parent is missing.
        if (parent == null)
        {
            Debug.LogError(string.Format("[AssetLoader] Loaded {0} failded, since parent was null", prefabPath));
            return null;
        }

        GameObject go = LoadAndInstantiateAsset(ref prefabPath);
        if (go != null)
        {
            go.transform.parent = parent.transform;
            if (ShouldEnableDebugInfo())
            {
                LoadedGameObjList.Add(go.name);
            }
        }
        return go;
    }

    /// <summary>
    /// 加载UI的Prefab.通过UI的层级结构来管理不同UI的层级关系。
    /// </summary>
    /// <param name="uiPrefabPath">UI prefab path.</param>
    public GameObject LoadUIPrefab(string uiPrefabPath)
    {
        GameObject uiGameObj = LoadAndInstantiateAsset(ref uiPrefabPath);

        if (uiGameObj != null)
        {
            UIRoot ur = uiGameObj.GetComponent<UIRoot>();
            if (ur != null)
            {
                ur.maximumHeight = 4000;  // Scroll FixTD
            }

            UICamera uc = uiGameObj.GetComponentInChildren<UICamera>();
            if (uc != null)
            {
                // Limits UI event handling to the single layer named "UI" by setting only its bit
                // in the mask.
                uc.eventReceiverMask = 1 << LayerMask.NameToLayer("UI");
            }

            if (ShouldEnableDebugInfo())
            {
                LoadedGameObjList.Add(uiGameObj.name);
            }
        }
        return uiGameObj;
    }

    /// <summary>
    /// 卸载图片。
    /// </summary>
    /// <param name="textureObj"></param>
    public void UnLoadTexture(ref Texture2D textureObj)
    {
        if (textureObj != null)
        {
            Resources.UnloadAsset(textureObj);
            // Clears the caller's variable through the ref parameter.
            textureObj = null;
        }
    }

    /// <summary>
    /// 卸载模型
    /// </summary>
    /// <param name="go"></param>
    public void UnloadPrefab(ref GameObject go)
    {
        if (go != null)
        {
            if (ShouldEnableDebugInfo())
            {
                LoadedGameObjList.Remove(go.name);
            }

            // Destroy takes effect at the end of the frame, and the caller's reference is cleared
            // at once.
            GameObject.Destroy(go);
            go = null;
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 销毁UI
    /// </summary>
    /// <param name="uiGameObj"></param>
    public void UnloadUIPrefab(ref GameObject uiGameObj)
    {
        if (uiGameObj != null)
        {
            if (ShouldEnableDebugInfo())
            {
                LoadedGameObjList.Remove(uiGameObj.name);
            }

            GameObject.Destroy(uiGameObj);
            uiGameObj = null;
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }

    /// <summary>
    /// Only checks whether the path is already in the cache. It never starts a load.
    /// </summary>
    public bool IsExternalAssetLoadable(string assetPathName)
    {
        AssetResource asset = null;
        return _assets.TryGetValue(assetPathName, out asset);
    }

    public AssetResource TryLoadExternalAsset(string assetPathName)
    {
        if (assetPathName == null || assetPathName == string.Empty)
        {
            return null;
        }

        AssetResource asset = null;
        _assets.TryGetValue(assetPathName, out asset);

        // An entry with no asset that is not loading is treated as stale and replaced by a fresh
        // load.
        if (asset != null
            && asset.Asset == null
            && !asset.IsLoading)
        {
            _assets.Remove(assetPathName);
            asset = null;
        }

        if (asset == null)
        {
            // The path is passed to UabManager as it stands, unlike TryLoadAssetEx, which first
            // maps it to a cached bundle path.
            AssetBundleResource objRes = Singleton<UabManager>.Instance().TryLoadCachedUab(assetPathName);
            if (objRes != null)
            {
                asset = new AssetResource(assetPathName, objRes);
                _assets.Add(assetPathName, asset);
            }
        }
        return asset;
    }

    public AssetResource TryLoadAssetEx(string assetPathName)
    {
        if (assetPathName == null || assetPathName == string.Empty)
        {
            return null;
        }

        AssetResource asset = null;
        _assets.TryGetValue(assetPathName, out asset);

        if (asset != null
            && asset.Asset == null
            && !asset.IsLoading)
        {
            _assets.Remove(assetPathName);
            asset = null;
        }

        if (asset == null)
        {
            // The asset path is mapped to its cached bundle path. A null or empty result means no
            // cached bundle holds it.
            string objUabPath = Singleton<UabManager>.Instance().GetCachedUabsPath(assetPathName);
            if (objUabPath != null && objUabPath != string.Empty)
            {
                AssetBundleResource objRes = Singleton<UabManager>.Instance().TryLoadCachedUab(objUabPath);
                if (objRes != null)
                {
                    asset = new AssetResource(assetPathName, objRes);
                    _assets.Add(assetPathName, asset);
                }
            }
            //NOTICE:
            //we dont need to load manuary from local resource file, 
            //bundle loading interface needs this.
            else
            {
                // This resource is built from the path alone and is not added to _assets, so each
                // call on such a path creates a new one.
                asset = new AssetResource(assetPathName);
            }
        }
        return asset;
    }

    /// <summary>
    /// Fills objRes through the external-asset cache when it is null. Returns true only when a
    /// resource exists and reports loaded.
    /// </summary>
    static public bool IsAssetPreloaded(ref AssetResource objRes, string strPath)
    {
        if (objRes == null)
        {
            objRes = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(strPath);
            if (objRes == null)
            {
                Debug.LogError("CSVAccreditEventCountReward file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return objRes != null && objRes.IsLoaded;
    }

    /// <summary>
    /// Loads the text asset.
    /// </summary>
    /// <returns>The text asset.</returns>
    /// <param name="strPath">String path.</param>
    public TextAsset LoadTextAsset(string strPath)
    {
        // Follows the same pattern as LoadTexture2D: null unless loaded, and null when the asset
        // is not a TextAsset.
        var asset = TryLoadAssetEx(strPath);
        if (asset != null && asset.IsLoaded && asset.Asset != null)
        {
            return asset.Asset as TextAsset;
        }

        return null;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Loads the audio clip.
    /// </summary>
    /// <returns>The audio clip asset.</returns>
    /// <param name="strPath">String path.</param>
    public AudioClip LoadAudioClip(string strPath)
    {
        var asset = TryLoadAssetEx(strPath);
        if (asset != null && asset.IsLoaded && asset.Asset != null)
        {
            return asset.Asset as AudioClip;
        }

        return null;
    }
}
