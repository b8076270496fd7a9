/*
 * A confirm and cancel dialog. Init sets the message and, if a label is given, the confirm button
 * text. Clicking either button raises that button's event and then destroys the dialog. Start sets
 * the UI-shown flag in SYSInfoSystem, and OnDestroy clears it and notifies UIManager.
 */
using UnityEngine;

public class UIMessageBoxConfirm : MonoBehaviour
{
	public UILabel m_message;
	public GameObject m_kChoosePanel;
	public GameObject m_confirmBtn;
	public GameObject m_cancelBtn;
	public UILabel m_kconfirmTxt;

	public delegate void OnConfirm();
	public delegate void OnCancel();
	public event OnConfirm m_eventOnConfirm;
	public event OnCancel m_eventOnCancel;
	
	void Start()
	{
		SYSInfoSystem.Instance().SetShowUIManage( true );
		if( CSVUtility.IsKakao() )
		{
			// 按钮位置互换
			Vector3 vTemp = m_confirmBtn.transform.localPosition;
			m_confirmBtn.transform.localPosition = m_cancelBtn.transform.localPosition;
			m_cancelBtn.transform.localPosition = vTemp;
		}
		UIEventListener.Get(m_confirmBtn).onClick += onConfirm;
		UIEventListener.Get(m_cancelBtn).onClick += onCancel;
	}
	
	public void Init ( string strMainMessage, string strBtnMessage, int nType )
	{
		string strMesssage = strMainMessage;
		m_message.text = strMesssage;
		
		// 采用制定的按钮文字
		if ( strBtnMessage != string.Empty ) 
		{
			m_kconfirmTxt.text = strBtnMessage;	
		}
	}
	
	void Update()
	{
		
	}
	
	void OnDestroy()
	{
		Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
		SYSInfoSystem.Instance().SetShowUIManage( false );
	}
	
	private void onConfirm(GameObject go)
	{
		if ( m_eventOnConfirm != null ) 
		{
			m_eventOnConfirm();			
		}
		
		// The event runs before Destroy, which Unity defers to the end of the frame.
		Destroy(gameObject);
	}
	
	private void onCancel(GameObject go)
	{
		if ( m_eventOnCancel != null ) 
		{
			m_eventOnCancel();
		}
		
		Destroy(gameObject);
	}

	private void OnReturn()
	{
		Destroy(gameObject);
	}
}
