/*
 * Walks the player through the troop-setup tutorial. Each click on the highlighted step object
 * first drives the matching real screen (main UI, troop screen or card select), then hides that
 * step and shows the next. Update looks up those screens by type every frame until it finds them.
 * The first time it finds the main UI, it places step 0 over that UI's troop button. After the
 * last step, or after enough background clicks, GuideFinish reports completion to the server,
 * closes the guide and destroys this object.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Budui : UIGuideBase
{
    /// <summary>
    /// One highlight object per step, indexed by m_nCurStep. Awake subscribes every entry, so all
    /// of them must be assigned in the Inspector.
    /// </summary>
    public GameObject[] m_kGoList = new GameObject[4];
    public GameObject m_kBtnBuidui;
    public GameObject m_kBtn;
    UIMain m_kUIMain;
    UIBudui m_kUIBudui;
    UICardSelect m_kUICardSelect;
    /// <summary>
    /// Index of the highlighted step; only OnBtnClick advances it.
    /// </summary>
    int m_nCurStep = 0;
    int m_nTestStep = 0;//临时代码控制
    // Use this for initialization
    void Awake()
    {
        for (int i = 0; i < m_kGoList.Length; i++)
        {
            UIEventListener.Get(m_kGoList[i]).onClick += OnBtnClick;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // The two-part test makes this setup run once, on the first frame in which a UIMain
        // exists.
        if (m_kUIMain == null && FindObjectOfType<UIMain>() != null)
        {
            m_kUIMain = FindObjectOfType<UIMain>();
            // NGUITools.AddChild clones the troop button under the step-0 object and puts the copy
            // at the button's x/y, with z = -1 so it sits in front.
            Transform kTrans = NGUITools.AddChild(m_kGoList[0], m_kUIMain.m_kBtnTroop).transform;
            kTrans.localPosition = new Vector3(m_kUIMain.m_kBtnTroop.transform.localPosition.x, m_kUIMain.m_kBtnTroop.transform.localPosition.y, -1);
            m_kGoList[0].SetActive(true);
            // Moving the collider centre to the same spot keeps the clickable area over the copied
            // button.
            m_kGoList[0].GetComponent<BoxCollider>().center = kTrans.localPosition;
            m_kBtnBuidui.transform.localPosition = kTrans.localPosition;
        }
        if (m_kUIBudui == null)
        {
            m_kUIBudui = FindObjectOfType<UIBudui>();
        }
        if (m_kUICardSelect == null)
        {
            m_kUICardSelect = FindObjectOfType<UICardSelect>();
        }
    }

    public override void Show(GameObject kParent)
    {
        m_kParent = kParent;
        UIEventListener.Get(m_kBtn).onClick += OnBtnBGClick; //临时代码控制
        gameObject.SetActive(true);
    }

    void OnBtnBGClick(GameObject go) //临时代码控制 
    {
        m_nTestStep++;
        // With four entries the guide ends on the ninth background click, because 9 > 4 * 2.
        if(m_nTestStep > m_kGoList.Length * 2)
        {
            GuideFinish();
        }
    }
    void OnBtnClick(GameObject kGo)
    {
        // A click that arrives at or past the end only repeats the finish call and never indexes
        // the list.
        if (m_nCurStep >= m_kGoList.Length)
        {
            GuideFinish();
            return;
        }
        switch (m_nCurStep)
        {
            case 0:
                m_kUIMain.GuideBuduiSelect(0);
                break;
            case 1:
                // m_kUIBudui and m_kUICardSelect come from the Update lookups, so those screens
                // must already exist when steps 1–3 are clicked.
                m_kUIBudui.GuideBuduiSelect(m_nCurStep);
                break;
            case 2:
            case 3:
                m_kUICardSelect.GuideBuduiSelect(m_nCurStep);
                m_kUIBudui.GuideBuduiSwitchCard(m_nCurStep);
                break;
            default:
                break;
        }
        // Hides the current highlight and advances. From step 3 with four entries the index
        // becomes 4, so nothing more is shown and the guide finishes.
        m_kGoList[m_nCurStep++].SetActive(false);
        if (m_nCurStep < m_kGoList.Length)
        {
            m_kGoList[m_nCurStep].SetActive(true);
        }
        else
        {
            GuideFinish();
        }
    }

    void GuideFinish()
    {
        CSFinishGuide kMsg = new CSFinishGuide();
        kMsg.prototype = 301;
        kMsg.eGuideType = 4;
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
        Game.Instance().GetGuide().Close();
        Destroy(gameObject);
    }
}
