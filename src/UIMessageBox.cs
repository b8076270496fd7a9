/*
 * A message popup with a main button and an optional extra button, each of which can run a
 * callback. The Init overloads set the text and the callbacks, and the extra button shows only
 * when it has a callback. onConfirm destroys the popup and then runs the callback for the button
 * that was clicked. OnDestroy tells UIManager and SYSInfoSystem that the popup has closed.
 */
using UnityEngine;

public class UIMessageBox : MonoBehaviour 
{
	public delegate void OnExternMsgBtnClick();
	private OnExternMsgBtnClick m_kExternMsgFunc;
	private OnExternMsgBtnClick m_kMainBtnFunc;
	public UILabel m_mainMessage;
	public GameObject m_Button;
	public GameObject m_kExternMsgBtn;
	public UILabel m_kBtnText;
	public GameObject m_kPanel;
	private Vector3 vSpeed = new Vector3(0,0,0);

	// 主按钮是否关闭弹窗 为true是点击前关闭 为false时不关闭
	private bool mainBtnClose = true;

	void Awake()
	{
	}

	void Start()
	{
		UIEventListener.Get(m_Button).onClick += onConfirm;
		UIEventListener.Get(m_kExternMsgBtn).onClick += onConfirm;
	}

	public enum Direction
	{
		Left = 0,
		Middle,
		Right
	}

	public void Init(string strMainMessage)
	{
		// This shows the text with no extra button and leaves the main button's callback
		// unchanged.
		Init( strMainMessage, null, string.Empty, Direction.Right );
	}

	public void Init(string strMainMessage, OnExternMsgBtnClick kBtnFunc, OnExternMsgBtnClick kExternFunc, string strExternText, bool btnClose = true, Direction defaultDT = Direction.Right )
	{
		string strMesssage = strMainMessage;
		m_mainMessage.text = strMesssage;
		
		m_kMainBtnFunc = kBtnFunc;
		m_kExternMsgFunc = kExternFunc;
		m_kExternMsgBtn.SetActive( m_kExternMsgFunc != null );
		m_kBtnText.text = strExternText;

        InitExternMsgBtnPos(defaultDT);

		mainBtnClose = btnClose;
	}


	public void Init(string strMainMessage, OnExternMsgBtnClick kExternFunc, string strExternText, Direction defaultDT = Direction.Right )
	{
		string strMesssage = strMainMessage;
		m_mainMessage.text = strMesssage;
		
		m_kExternMsgFunc = kExternFunc;
		m_kExternMsgBtn.SetActive( m_kExternMsgFunc != null );
		m_kBtnText.text = strExternText;

        InitExternMsgBtnPos(defaultDT);
	}

    public void Init(string strMainMessage, OnExternMsgBtnClick kBtnFunc, Direction defaultDT = Direction.Right)
    {
        // This hides the extra button but leaves m_kExternMsgFunc and mainBtnClose as they were.
        m_kExternMsgBtn.SetActive(false);
        m_mainMessage.text = strMainMessage;
        m_kMainBtnFunc = kBtnFunc;
        InitExternMsgBtnPos(defaultDT);
    }

	void OnDestroy()
	{
		Singleton<UIManager>.Instance().OnCloseMessageUI();
		SYSInfoSystem.Instance().SetShowUIManage(false);
	}

	private void onConfirm(GameObject go)
	{
		// The extra button always closes the popup; the main button closes it only when
		// mainBtnClose is true. Unity defers Destroy to the end of the frame, so the callback
		// below still runs.
		if( ( go == m_Button && mainBtnClose ) || go == m_kExternMsgBtn )
		{
			Destroy(gameObject);
		}

		if( go == m_kExternMsgBtn 
			&& m_kExternMsgFunc != null )
		{
 			m_kExternMsgFunc();
			// Each callback is cleared after it runs, so a repeat click on a popup that stays open
			// does nothing.
			m_kExternMsgFunc = null;
		}
		else if( go == m_Button 
			&& m_kMainBtnFunc != null )
		{
			m_kMainBtnFunc();
			m_kMainBtnFunc = null;
		}
	}
	
	void Update()
	{
		
	}	
	
	private void OnReturn()
	{
		Destroy(gameObject);
	}

    /// <summary>
    /// Only x depends on the direction: -167, 0 or 167, with y fixed at -57.
    /// </summary>
    private void InitExternMsgBtnPos(Direction dt)
    {
        Direction type = dt;
        switch (type)
        {
        case Direction.Left:
            m_kExternMsgBtn.transform.localPosition = new Vector3(-167, -57, -1);
            break;
        case Direction.Middle:
            m_kExternMsgBtn.transform.localPosition = new Vector3(0, -57, -1);
            break;
        case Direction.Right:
            m_kExternMsgBtn.transform.localPosition = new Vector3(167, -57, -1);
                break;
        }
    }
}
