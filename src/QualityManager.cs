using UnityEngine;

// Manager to manage global quality level and to execute approximation of optimal quality level
internal class QualityManager : Singleton<QualityManager>
{
    public int AcceptableFramerate = 15; // framerate no less than this value is acceptable, otherwise we try to lower quality level
    public int MaxActivePlayer = 15;

    public QualityLevel CurrentQualityLevel;

    private bool m_firstScene = true;

    private int m_frameCount;
    private float m_enterTime;

    private bool _needToApproxQualityLevel;

    public QualityManager()
    {
        // Reads the saved quality; 0 means none has been saved yet.
        QualityLevel ql = (QualityLevel)Singleton<ConfigSystem>.Instance().GetInt(ConfigSystem.ConfigType.Effect_Quality);

        // if we didn't store any quality info, we need to do approximation to get quality level
        if((int)ql == 0)
        {
            // Approximation by framerate stays off, so the frame counter and averaging never run
            // from this path.
            _needToApproxQualityLevel = false;
            int graphicsMemory = SystemInfo.graphicsMemorySize;
            int processcorCount = SystemInfo.processorCount;
            // A device with at least 4 cores and 512 MB of graphics memory starts on High,
            // otherwise Medium.
            if(processcorCount >= 4 && graphicsMemory >= 512)
            {
                ql = QualityLevel.High;
            }
            else
            {
                ql = QualityLevel.Medium;
            }
        }

        Debug.Log("Screen Width: " + Screen.width + " Screen Height: " + Screen.height +
            " Fillrate: " + SystemInfo.graphicsPixelFillrate + " Shader Level: " + SystemInfo.graphicsShaderLevel +
            " Memory Size: " + SystemInfo.graphicsMemorySize + " Processor Count: " + SystemInfo.processorCount +
            " Quality: " + (int)ql);

        // enable or disable shader keywords to further scale quality
        SetQualityLevel(ql);

        MessageHelper.AddListener(MessageName.MN_SceneChanged, () => OnSceneChange(Game.Instance().GetCurScene()));
    }

    public void Update()
    {
        if (_needToApproxQualityLevel)
        {
            m_frameCount++;
        }
    }

    // Get current quality level
    public QualityLevel GetQualityLevel()
    {
        return CurrentQualityLevel;
    }

    // Set quality level
    public void SetQualityLevel(QualityLevel quality)
    {
        // Setting the same level again skips every side effect, including saving.
        if(quality != CurrentQualityLevel)
        {
            CurrentQualityLevel = quality;

            // switch shader keywords as needed
            switch(CurrentQualityLevel)
            {
                case QualityLevel.Low:
                {
                    Shader.EnableKeyword("LOW_QUALITY");
                    Shader.DisableKeyword("MID_QUALITY");
                    Shader.DisableKeyword("HIGH_QUALITY");
                    break;
                }
                case QualityLevel.Medium:
                {
                    Shader.DisableKeyword("LOW_QUALITY");
                    Shader.EnableKeyword("MID_QUALITY");
                    Shader.DisableKeyword("HIGH_QUALITY");
                    break;
                }
                case QualityLevel.High:
                {
                    Shader.DisableKeyword("LOW_QUALITY");
                    Shader.EnableKeyword("MID_QUALITY");
                    // High enables both the MID and HIGH keywords, while the other levels enable
                    // only one.
                    Shader.EnableKeyword("HIGH_QUALITY");
                    break;
                }
                default:
                {
                    Debug.LogError("Current quality level is not supported!");
                    Shader.EnableKeyword("LOW_QUALITY");
                    Shader.DisableKeyword("MID_QUALITY");
                    Shader.DisableKeyword("HIGH_QUALITY");
                    break;
                }
            }
            
            // Unity's quality index is the level minus one; High leaves the project's current
            // Unity setting untouched.
            if (quality != QualityLevel.High && (int)CurrentQualityLevel >= (int)QualityLevel.Low && (int)CurrentQualityLevel <= (int)QualityLevel.High
                && ((int)CurrentQualityLevel - 1) < QualitySettings.names.Length) {
                QualitySettings.SetQualityLevel((int)CurrentQualityLevel - 1, true);        
            }
            
            // Set frame rate, update max active player and set environment quality according to layer
            switch(quality)
            {
                case QualityLevel.Low:
                case QualityLevel.Medium:
                {
                    // Low and Medium cap at 30 fps with 15 active players; High allows 48 fps and
                    // 30.
                    Application.targetFrameRate = 30;
                    MaxActivePlayer = 15;
                    break;
                }
                case QualityLevel.High:
                {
                    Application.targetFrameRate = 48;
                    MaxActivePlayer = 30;
                    break;
                }
            }

            // Save quality level into user setting
            Singleton<ConfigSystem>.Instance().SetInt(ConfigSystem.ConfigType.Effect_Quality, (int)CurrentQualityLevel);
        }
    }

    // Increase quality one level, if already max level, then do nothing
    public void IncreaseQualityLevel(bool applyExpensiveChanges = true)
    {
        QualityLevel curQuality = GetQualityLevel();
        if(curQuality < QualityLevel.High)
        {
            SetQualityLevel(curQuality + 1);
        }
    }

    // Decrease quality one level, if already lowest level, then do nothing
    public void DecreaseQualityLevel(bool applyExpensiveChanges = true)
    {
        QualityLevel curQuality = GetQualityLevel();
        if(curQuality > QualityLevel.Low)
        {
            SetQualityLevel(curQuality - 1);
        }
    }

    // Approximate current quality level and change quality level accordingly
    private void ApproxQualityLevel()
    {
        // Average fps over the time since the last scene entry; e.g. 600 frames in 50 s gives 12,
        // below the acceptable 15.
        float averageFramerate = (float)m_frameCount / (Time.time - m_enterTime);
        if(averageFramerate < AcceptableFramerate)
        {
            DecreaseQualityLevel();
        }
        Debug.Log("Average Framerate: " + averageFramerate);
        Debug.Log("Frame Count: " + m_frameCount);
    }

    private void OnSceneChange(ELevel eLevel)
    {
        // Only the game-world scenes, from the town up to, not including, the transition scene, are adjusted.
        if (eLevel < ELevel.LVL_Town || eLevel >= ELevel.LVL_ScenesTransition)
            return;
        // enable / disable fog by level
        {
            switch (CurrentQualityLevel)
            {
                case QualityLevel.Low:
                case QualityLevel.Medium:
                {
                    RenderSettings.fog = false;
                    break;
                }
                case QualityLevel.High:
                {
                    RenderSettings.fog = true; 
                    break;
                }
            }
        }
        // 公会战 开启雾
        if (eLevel == ELevel.LVL_Guild_Battle)
            RenderSettings.fog = true;

        // change water mode
        Water[] waters = Object.FindObjectsOfType(typeof(Water)) as Water[];
        foreach (Water w in waters)
        {
            switch (CurrentQualityLevel)
            {
                case QualityLevel.Low:
                {
                    w.m_WaterMode = Water.WaterMode.Simple;
                    break;
                }
                case QualityLevel.Medium:
                {
                    w.m_WaterMode = Water.WaterMode.Reflective;
                    break;
                }
                case QualityLevel.High:
                {
                    w.m_WaterMode = Water.WaterMode.Refractive;
                    break;
                }
            }            
        }

        // The first scene has no previous measurement window, so it only starts the timer.
        if (m_firstScene)
        {
            m_firstScene = false;
            return;
        }

        if (_needToApproxQualityLevel)
        {
            ApproxQualityLevel();           
        }
        // Resets the window so each scene is measured on its own.
        m_frameCount = 0;
        m_enterTime = Time.time;
    }
}
