using UnityEngine;

/// <summary>
/// Loads prefabs, UI, textures and texts from Resources (or through AssetLoader), and replays a
/// view's animations and particle emitters.
/// </summary>
public static class ResourceMgr
{
    /// <summary>
    /// The prefab at strPath under Resources: taken as a GameObject (or asked for a component) it is a new
    /// instance, taken as an Object the loaded asset, which AssetLoader instantiates itself; null (logged
    /// unless the caller checks for it) when there is none.
    /// </summary>
    public static LoadedPrefab SyncLoadResource(string strPath, bool bMayBeMissing = false)
    {
        LoadedPrefab kLoaded = new LoadedPrefab();
        kLoaded.m_kPrefab = Resources.Load(strPath, typeof(GameObject)) as GameObject;
        if (kLoaded.m_kPrefab == null && !bMayBeMissing)
        {
            Debug.LogError("ResourceMgr: no prefab " + strPath);
        }
        return kLoaded;
    }

    public struct LoadedPrefab
    {
        public GameObject m_kPrefab;

        public static implicit operator GameObject(LoadedPrefab kLoaded)
        {
            return kLoaded.m_kPrefab == null ? null : (GameObject)Object.Instantiate(kLoaded.m_kPrefab);
        }

        public static implicit operator Object(LoadedPrefab kLoaded)
        {
            return kLoaded.m_kPrefab;
        }

        public T GetComponent<T>()
        {
            GameObject kObj = this;
            return kObj == null ? default(T) : kObj.GetComponent<T>();
        }
    }

    /// <summary>The asset of type T at strPath under Resources.</summary>
    public static T SyncLoadResource<T>(string strPath, bool bMayBeMissing = false) where T : Object
    {
        T kAsset = Resources.Load<T>(strPath);
        if (kAsset == null && !bMayBeMissing)
        {
            Debug.LogError("ResourceMgr: no " + typeof(T).Name + " " + strPath);
        }
        return kAsset;
    }

    public static GameObject LoadUIResources(string strPath)
    {
        return Singleton<AssetLoader>.Instance().LoadUIPrefab(strPath);
    }

    public static Texture2D LoadTexture2D(string strPath)
    {
        return Singleton<AssetLoader>.Instance().LoadTexture2D(strPath);
    }

    public static void ReplayAnimation(GameObject kObj)
    {
        ReplayAnimatioinForwards(kObj, 1f);
    }

    public static void ReplayAnimatioinForwards(GameObject kObj, float fSpeed = 1f)
    {
        Replay(kObj, fSpeed, false);
    }

    public static void ReplayAnimatioinBackwards(GameObject kObj, float fSpeed = 1f)
    {
        Replay(kObj, fSpeed, true);
    }

    // Every animation under kObj from its start (or, backwards, from its end) at fSpeed.
    static void Replay(GameObject kObj, float fSpeed, bool bBackwards)
    {
        if (kObj == null)
        {
            return;
        }
        foreach (Animation kAnim in kObj.GetComponentsInChildren<Animation>(true))
        {
            kAnim.Stop();
            foreach (AnimationState kState in kAnim)
            {
                kState.speed = bBackwards ? -fSpeed : fSpeed;
                kState.time = bBackwards && kState.clip != null ? kState.clip.length : 0f;
            }
            kAnim.Play();
        }
    }

    public static void StartParticleEmitters(GameObject kObj)
    {
        SetEmitting(kObj, true);
    }

    public static void StopParticleEmitters(GameObject kObj)
    {
        SetEmitting(kObj, false);
    }

    // Particle systems have no emitting switch here: a system emits while its object is active.
    static void SetEmitting(GameObject kObj, bool bEmit)
    {
        if (kObj == null)
        {
            return;
        }
        foreach (ParticleSystem kSystem in kObj.GetComponentsInChildren<ParticleSystem>(true))
        {
            kSystem.gameObject.SetActive(bEmit);
        }
    }
}
