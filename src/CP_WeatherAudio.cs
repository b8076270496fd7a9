using UnityEngine;

/// <summary>
/// A weather effect's sound: loops the clip at AudioPath while the effect is shown.
/// </summary>
public class CP_WeatherAudio : MonoBehaviour
{
    public string AudioPath;

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(AudioPath))
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Weather, AudioPath, true);
        }
    }

    void OnDisable()
    {
        AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_Weather);
    }
}
