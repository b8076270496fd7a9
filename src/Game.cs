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

    IEnumerator Initialise()
    {
        IsInitialized = false;
        yield return null;
        IsInitialized = true;
    }

    void OnDestroy()
    {
        if (ms_kInstance == this)
        {
            ms_kInstance = null;
        }
    }
}
