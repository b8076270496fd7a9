/*
 * Loads and toggles screen weather effects, each made of a main object attached to the main camera
 * and a UI object. The constructor loads all four weather types up front, inactive. Play switches
 * weather by deactivating the current pair and activating the new one with an audio path. Release
 * destroys every loaded object. The current weather starts as None, so the first Play only
 * activates.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager
{
    public enum WeatherType
    {
        None,
        Rain,
        Wind,
        Fog,
        Snow,
    }

    Dictionary<WeatherType, GameObject[]> _weathers;

    WeatherType _currentWeahter;

    public WeatherManager()
    {
        GameObject uiCamera = GameObject.Find("UI_CAMERA_Prefab");
        if(uiCamera == null)
            Debug.LogError("ui Camera is null");
        _weathers = new Dictionary<WeatherType, GameObject[]>();
        _AddWeatherFx(uiCamera, WeatherType.Rain, "Battlefield/UiFxRainMain_Prefab", "Battlefield/UiFxRainUi_Prefab");
        _AddWeatherFx(uiCamera, WeatherType.Wind, "Battlefield/UiFxSanfWindMain_Prefab", "Battlefield/UiFxSanfWindUi_Prefab");
        _AddWeatherFx(uiCamera, WeatherType.Fog, null, "Battlefield/UiFxPoisonFogUi_Prefab");
        _AddWeatherFx(uiCamera, WeatherType.Snow, "Battlefield/UiFxSnowMain_Prefab", "Battlefield/UiFxSnowUi_Prefab");
    }

    /// <summary>
    /// Asking for the weather already shown does nothing, so a new audioPath is ignored then; Play
    /// with None just turns the current weather off.
    /// </summary>
    public void Play(WeatherType weatherType, string audioPath)
    {
        if(_currentWeahter == weatherType) return;

        _SetCurrentWeatherActive(false);

        _currentWeahter = weatherType;

        _SetCurrentWeatherActive(true, audioPath);
    }

    public void Release()
    {
        _SetCurrentWeatherActive(false);

        foreach(var v in _weathers)
        {
            foreach(var s in v.Value)
            {
                if(s != null)
                {
                    s.transform.parent = null;
                    Object.Destroy(s);
                }
            }
        }
        // With the dictionary cleared, Release must be the last call made on this instance.
        _weathers = null;
    }

    /// <summary>
    /// Either path may be null, as for fog's main part; the pair is stored even when a load fails,
    /// with null in that slot.
    /// </summary>
    void _AddWeatherFx(GameObject uiCamera, WeatherType wea, string main, string ui)
    {
        GameObject m = null;
        if(main != null)
        {
            m = ResourceMgr.SyncLoadResource(main, true);
            if(m != null)
            {
                m.SetActive(false);
                m.transform.parent = Camera.main.transform;
            }
        }

        GameObject u = null;
        if(ui != null)
        {
            u = ResourceMgr.SyncLoadResource(ui, true);
            if(u != null)
            {
                u.SetActive(false);
            }
        }
		_weathers.Add(wea, new GameObject[] { m, u });
        int audioCount = 0;
		foreach(var v in new GameObject[]{m, u})
        {
            if(v != null && v.GetComponent<CP_WeatherAudio>() != null)
                ++audioCount;
        }

        // Each weather's two objects should carry exactly one CP_WeatherAudio between them; any
        // other count is logged as an error.
        if(audioCount != 1)
            Debug.LogError(string.Format("There should be only one audio component in a weather {0}, but {1}", wea, audioCount));
    }

    /// <summary>
    /// Only objects with a CP_WeatherAudio get the audio path, and it is assigned before the object
    /// is activated.
    /// </summary>
    void _SetCurrentWeatherActive(bool active, string audioPath = null)
    {
        if(_currentWeahter == WeatherType.None) return;
        GameObject[] gos = null;
        if(_weathers.TryGetValue(_currentWeahter, out gos))
        {
            foreach(var v in gos)
            {
                if(v != null)
                {
                    if(active)
                    {
                        CP_WeatherAudio wa = v.GetComponent<CP_WeatherAudio>();
                        if (wa != null)
                            wa.AudioPath = audioPath;
                        else
                            Debug.Log(string.Format("There is no CP_WeatherAudio in {0}", v.name));
                    }

                    v.SetActive(active);
                }
            }
        }
        else
        {
            Debug.LogError(string.Format("{0} is not contained in weather dictionary", _currentWeahter));
        }
    }
}
