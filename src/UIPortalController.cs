using UnityEngine;

public class UIPortalController : MonoBehaviour 
{
	public GameObject m_kPanel;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
		// The panel is shown only while the collect count is above zero, checked every frame.
		if(Singleton<SYSCardSystem>.Instance().CollectCount() > 0)
		{
			if(!m_kPanel.activeSelf)
			{
				m_kPanel.SetActive(true);
			}
		}
		else
		{
			if(m_kPanel.activeSelf)
			{
				m_kPanel.SetActive(false);
			}
		}
	}
}
