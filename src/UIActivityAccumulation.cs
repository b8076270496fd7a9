using UnityEngine;

/// <summary>
/// Update calls the box, progress bar and reward wall steps every frame, and AddTitle runs in
/// Awake; all of them have empty bodies.
/// </summary>
public class UIActivityAccumulation : MonoBehaviour
{
    public UIButton m_btnReqReward;

    public UILabel m_kLabelNotice1;
    public UILabel m_kLabelNotice2;
    public UILabel m_labelRewardNotice;

    //TreasureBox
    public GameObject m_kTreasureList;
    public GameObject m_kTreasureItem;
    public UIGrid m_kTreasureGrid;

    //CycleBox
    public UIPanel m_kPanelCycle;
    public UILabel m_kLabelCycleNotice1;
    public UILabel m_kLabelCycleNotice2;
    public UILabel m_kLabelCycleNum1;
    public UILabel m_kLabelCycleNum2;
    public UILabel m_kLabelCycleNum3;
    public UILabel m_kLabelCycleBoxName;
    public UITexture m_kTexCycleReceived;
    public GameObject m_kCycleBoxFX;

    //Select
    public UIPanel m_kPanelSelect;
    public GameObject m_kSelectItem;

    // member attributes
    UITitle m_kTitle;
    int m_iAcitivityId;
    int m_iStepNum;

    // Use this for initialization
    void Awake()
    {
        AddTitle();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // treasure chest key update
        _UpdateBox();

        // update step progress bar
        _UpdateProgressBar();

        // update reward wall
        _UpdateRewardWall();
    }

    private void _UpdateBox()
    {

    }

    void _UpdateProgressBar()
    {

    }

    // draw reward wall
    void _UpdateRewardWall()
    {
        
    }

    private void AddTitle()
    {
    }

    /// <summary>
    /// Closes UI_Rebate, the same screen the events list opens for type 9 events.
    /// </summary>
    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Rebate);
    }    
}
