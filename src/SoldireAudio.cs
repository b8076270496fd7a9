using UnityEngine;

/// <summary>
/// A troop's soldier sounds (SoldireAudioPrefab): one source per sound, started when the troop's
/// action asks for it unless it is still playing.
/// </summary>
public class SoldireAudio : MonoBehaviour
{
    public enum AudioType
    {
        AT_BOW,
        AT_SPEAR_FIGHTING,
        AT_CAVALRY_MOVE,
    }

    public AudioSource[] m_kSources;

    public void PlaySound(AudioType eType)
    {
        AudioSource kSource = m_kSources[(int)eType];
        if (!kSource.isPlaying)
        {
            kSource.Play();
        }
    }
}
