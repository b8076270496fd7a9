/*
 * Shows a loading screen whose bar and label follow the level-load progress broadcast on
 * MN_LevelLoadedPercent. SetType must be called first: it stores the type, and InitUI picks a
 * random CSVLoading entry for UILoadingType2, arranges the panels for type 0 or type 1 and starts
 * the timer. Update then caps the shown value at the last reported progress and activates the
 * scene's init objects once progress passes Game.LOAD_SCENE_RATIO. It ends through
 * ClearLoadingObject, directly for type 0 or after the LoadingFinish effect sequence for type 1.
 */
using UnityEngine;

using System.Collections;

using System;
public class UILoading : MonoBehaviour
{
    public GameObject m_kFullScreenCollider;
    public GameObject m_kContinue;
    public UILabel m_kPercent;
    public UILoadingType2 m_kType2;
    public GameObject m_kPanel3;

	public GameObject m_kObjContinue;

    public GameObject m_kObjPanelSP;

    public GameObject m_kObjBgCity;

    public GameObject m_kObjBgBroder;

    public GameObject m_kFx01;

    public GameObject m_kFx02;

    public GameObject m_kFx03;

    private bool m_bAutoDestroy = false;

    private int m_nType = 0;

    /// <summary>
    /// Set by SetAniFinish, which InitUI invokes 1.5 s after start for type 1; until then Update
    /// holds the shown value at 0 once the scene ratio is passed.
    /// </summary>
    private bool bAniFinish = false;

    /// <summary>
    /// Time in seconds for the timed bar to reach 100%; at 0.0001 s, any measurable elapsed time
    /// gives a ratio far above 1 (0.016 s gives 160), so in practice the reported load progress
    /// alone limits the bar.
    /// </summary>
    float m_fBaseTime = 0.0001f;
    float m_fStartTime = 0;

    bool m_bFinish = false;

    void Awake()
    {
        // Registered in Awake so progress sent before Start is still caught; OnDestroy removes the
        // same handler.
        MessageHelper.AddListener<float>(MessageName.MN_LevelLoadedPercent, OnMSGLevelLoadedPercent);

		Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.HideNavigationbar);
    }


    /// <summary>
    /// Latest progress from OnMSGLevelLoadedPercent, never above 1; Update treats it as the ceiling
    /// for what is shown.
    /// </summary>
    float m_fRealLoadingPercent = 0;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_kFullScreenCollider).onClick += onClose;
    }

    void OnDestroy()
    {
        // Called here as well, so the scene's init objects are activated even if this object is
        // destroyed before Update reached a branch that activates them.
        Game.Instance().ActivateSceneInitObject();

        MessageHelper.RemoveListener<float>(MessageName.MN_LevelLoadedPercent, OnMSGLevelLoadedPercent);

		Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.ShowNavigationbar);
    }

    // Update is called once per frame
    void Update()
    {
        // One frame after m_bFinish is set, the else branch clears the loading object, so type 0
        // closes the frame after reaching 100%; type 1 is cleared by LoadingFinish.
        if (!m_bFinish)
        {
            float fPercent = Mathf.Abs(Time.time - m_fStartTime) / m_fBaseTime; //读条百分比

            // Finish case: progress has reached 1, compared with Approximately to allow float
            // error, and the timer has run out.
            if (Mathf.Approximately(1.0f, m_fRealLoadingPercent) && fPercent > 1)
            {
                fPercent = 1;
                m_bFinish = true;

                // Type 1 does not close at once: it hides Fx02 and lets LoadingFinish play its
                // ending before clearing.
                if (m_nType == 1)
                {
                    m_kFx02.SetActive(false);

                    StartCoroutine("LoadingFinish");

                    Game.Instance().ActivateSceneInitObject();
                }
            }
            else if (m_fRealLoadingPercent >= 1.0f * Game.LOAD_SCENE_RATIO && fPercent > 1)//加载完场景
            {
                // For any type other than 0, the bar stays at 0 until bAniFinish, so the opening
                // animation plays first; type 0 shows the real value at once. Example: progress
                // 0.9 and at least LOAD_SCENE_RATIO shows 0% for type 1 during the first 1.5 s,
                // then 90%.
                if (m_nType != 0)
                {

                    if (bAniFinish)
                    {

                        fPercent = m_fRealLoadingPercent;

                        Game.Instance().ActivateSceneInitObject();
                    }
                    else
                    {
                        fPercent = 0;
                    }
                }
                else
                {
                    fPercent = m_fRealLoadingPercent;

                    Game.Instance().ActivateSceneInitObject();
                }
            }
            else if (fPercent > m_fRealLoadingPercent)
            {
                fPercent = m_fRealLoadingPercent;
            }


            // The cast truncates rather than rounds, so 0.999 shows 99%.
            m_kPercent.text = "Loading... " + ((int)(fPercent * 100)).ToString() + "%";

            m_kType2.SetPercent(fPercent);
        }
        else if (m_nType != 1)
        {
            m_bFinish = false;
            Game.Instance().ClearLoadingObject();
        }
    }

    /// <summary>
    /// Runs only for type 1; the waits total 1.0 s from start to ClearLoadingObject, hiding the
    /// city background and percent label and showing Fx03 after 0.3 s, then replaying the border
    /// animation after 0.5 s.
    /// </summary>
    IEnumerator LoadingFinish()
    {
        yield return new WaitForSeconds(0.3f);

        m_kObjBgCity.SetActive(false);

        m_kPercent.gameObject.SetActive(false);

        m_kFx03.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        ResourceMgr.ReplayAnimatioinForwards(m_kObjBgBroder, 1.2f);

        yield return new WaitForSeconds(0.5f);

        Game.Instance().ClearLoadingObject();
    }

    void OnMSGLevelLoadedPercent(float fPercent)
    {
        // Clamps overshoot so Update's Approximately(1) check can match: 1.05 is stored as 1.0,
        // while values at or below 1 pass through unchanged.
        if (fPercent > 1.0f)
        {
            m_fRealLoadingPercent = 1.0f;
        }
        else
        {
            m_fRealLoadingPercent = fPercent;
        }
    }

    void InitUI()
    {
	    // Counts consecutive CSVLoading ids from 1; the loop stops at the first missing id and i--
	    // leaves the last present one. Example: ids 1 to 5 exist, the loop exits at 6, i becomes 5
	    // and Next(1, 6) picks 1 to 5.
	    int i = 1;
        for ( ; CSVLoading.Instance().GetItem(i) != null; ++i)
        {

        }
        i--;

        System.Random rd = new System.Random();
        int nIdRnd = rd.Next(1, i + 1);

        m_kType2.Show(nIdRnd);

        m_kType2.SetPercent(0);

        m_kType2.gameObject.SetActive(true);

        // Type 0 shows the percent label and Panel3; type 1 shows the SP panel and Fx02, hides the
        // tip panel and continue object, and moves the percent label.
        if (m_nType == 0)
        {
            m_kPercent.gameObject.SetActive(true);

            m_kObjPanelSP.SetActive(false);

            m_kPanel3.SetActive(true);

        }
        else if (m_nType == 1)
        {
            ShowFx();

            m_kObjPanelSP.SetActive(true);

            m_kType2.gameObject.SetActive(false);

            m_kContinue.SetActive(false);

            m_kPercent.gameObject.SetActive(true);

            m_kPercent.gameObject.transform.localPosition = new Vector3(0.0f, 12.0f, -15.0f);

            // Starts the 1.5 s delay that Update waits on before showing type 1 progress.
            Invoke("SetAniFinish", 1.5f);
        }

        m_fStartTime = Time.time; //开始读条时间

        // Resetting here lets SetType restart the bar even after an earlier load had finished.
        m_bFinish = false;
    }

    void ShowFx()
    {
        m_kFx02.SetActive(true);
    }

    private void SetAniFinish()
    {
        bAniFinish = true;
    }


    /// <summary>
    /// Tap handler on the full-screen collider; taps before loading finishes do nothing.
    /// </summary>
    void onClose(GameObject kGo)
    {

        if (m_bFinish )
        {
            m_bFinish = false;
            Game.Instance().ClearLoadingObject();
        }
    }

    public void EnableAutoDestroy()
    {
        if (!m_bAutoDestroy)
        {
            m_bAutoDestroy = true;
        }
    }

    /// <summary>
    /// Entry point that starts the screen; type 1 also turns on m_bAutoDestroy. A value other than
    /// 0 or 1 skips both layout branches in InitUI, yet Update still handles it as a non-zero type.
    /// </summary>
    public void SetType(int nType = 0)
    {
        m_nType = nType;

        if (m_nType == 1)
        {
            m_bAutoDestroy = true;
        }

        InitUI();
    }

}
