/*
 * Drives a robot's visual pieces. Paired Run and Hide methods switch child objects and effects on
 * and off and play UI sounds through AudioPlayer. SetLevel picks which entries of m_kFxs are
 * visible; Start shows level 2 at spawn, and Awake hides the decompose effect. The big animation
 * is toggled by a coroutine after m_fDelay seconds, so it lags behind the brick and the sound,
 * which RunBigBlood and HideBigBlood switch at once.
 */
using UnityEngine;
using System.Collections;

public class RobotAniController : MonoBehaviour {
    
    public GameObject m_kSmallAni;
    public GameObject m_kBigAni;
    public GameObject m_kBrick;
    public GameObject m_kBrickFx;
    public GameObject[] m_kFxs;
    public GameObject m_kFxDecompose;
    /// <summary>
    /// Seconds BigBlood waits before toggling m_kBigAni. With 1.5, a Run followed 0.5 s later by a
    /// Hide shows it at 1.5 s and hides it at 2.0 s.
    /// </summary>
    public float m_fDelay = 1.5f;

    void Awake()
    {
        if (m_kFxDecompose != null)
        {
            m_kFxDecompose.SetActive(false);
        }
    }

    // Use this for initialization
	void Start () 
    {
        SetLevel(2);
	}

    void PlayTreeBranch()
    {
        // Objects tagged NPC stay silent here and in RunSmallBlood, though the brick, big blood
        // and decompose methods play their sounds for any tag.
        if (gameObject.tag != "NPC")
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "UIAudio/Robot/Robotaudio01", false, 1.0f, null);
        }
    }

    void StopTreeBranch()
    {

    }

    void RunSmallBlood()
    {
        m_kSmallAni.SetActive(true);
        if (gameObject.tag != "NPC")
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "UIAudio/Robot/Robotaudio02", false, 1.0f, null);
        } 
    }

    void HideSmallBlood()
    {
        m_kSmallAni.SetActive(false);
    }

    void RunBrick()
    {
        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "UIAudio/Robot/Robotaudio04", false, 1.0f, null);
        if (m_kBrick != null)
        {
            m_kBrick.SetActive(true);
            // Turning the effect off before on makes it re-enable even when it is already active,
            // so it starts again from the beginning.
            m_kBrickFx.SetActive(false);
            m_kBrickFx.SetActive(true);
        }
        
    }

    void HideBrick()
    {
        if (m_kBrick != null)
        {
            m_kBrick.SetActive(false);
            m_kBrickFx.SetActive(false);
        }
    }

    void RunBigBlood()
    {
       
        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "UIAudio/Robot/Robotaudio04", false, 1.0f, null);

        StartCoroutine(BigBlood(true));


        if (m_kBrick != null)
        {
            m_kBrick.SetActive(true);
            m_kBrickFx.SetActive(false);
            m_kBrickFx.SetActive(true);
        }
    }

    void HideBigBlood()
    {
        StartCoroutine(BigBlood(false));

        if (m_kBrick != null)
        {
            m_kBrick.SetActive(false);
            m_kBrickFx.SetActive(false);
        }
    }

    IEnumerator BigBlood(bool benable)
    {
        yield return new WaitForSeconds(m_fDelay);

        if (m_kBigAni != null)
        {
            m_kBigAni.SetActive(benable);
        }
    }

    void RunDecompose()
    {
        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "UIAudio/Robot/Robotaudio03", false, 1.0f, null);

        if (m_kFxDecompose != null)
        {
            m_kFxDecompose.SetActive(false);
            m_kFxDecompose.SetActive(true);
        }
    }

    void HideDecompose()
    {
        if (m_kFxDecompose != null)
        {
            m_kFxDecompose.SetActive(false);
        }
    }

    public void SetLevel(int level)
    {
        // Only indices level*2 and level*2+1 stay active. Level 2 enables entries 4 and 5, and a
        // level whose pair lies past the array end disables every entry.
        for (int i = 0; i < m_kFxs.Length; ++i)
        {
            if (i >= level * 2 && i <= level * 2 + 1)
            {
                m_kFxs[i].SetActive(true);
            }
            else
            {
                m_kFxs[i].SetActive(false);
            }
        }
    }
}
