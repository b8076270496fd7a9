/*
 * One row in the event record, showing an event's name and short description, with a full
 * description that opens on click. SetData fills the labels from the event table and sizes the
 * background to the text. OnClick toggles the description and rotates the arrow icon. It tells the
 * owning record to shift the later rows by the background height.
 */
using UnityEngine;

public class UIDispatchEventRecordItem : MonoBehaviour
{
    public UILabel m_kEventName;

    public UILabel m_kEventDesc;

    public UILabel m_kSimpleEventDesc;

    public UISprite m_kDescSprite;
	
	public GameObject m_kIcon;
	
	public UIDispatchEventRecord m_kRecord;

    private int m_nIndex;

    private float m_nBg;

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(int nEventId, int nIndex)
    {
        CSVEvent.Item kItem = CSVEvent.Instance().GetItem(nEventId);
        if(kItem == null)
        {
            return;
        }

        string strDesc = kItem.desc;
        string strName = kItem.name;

        m_kEventName.text = strName;
        
        m_kEventDesc.text = strDesc;

        m_kSimpleEventDesc.text = kItem.strSimpleDesc;

        m_nIndex = nIndex;

        // A row refilled by the record's refresh starts closed, as the grid puts it back in place.
        if (m_kDescSprite.gameObject.activeSelf)
        {
            m_kDescSprite.gameObject.SetActive(false);
            m_kEventDesc.gameObject.SetActive(false);
            m_kIcon.transform.Rotate(0.0f, 0.0f, -90.0f);
        }

        // The background height grows with the description's line count; for example, a relative
        // height of 3 gives 35 + 3 × 22 = 101.
        m_nBg = 35 + m_kEventDesc.relativeSize.y * 22;
		
        m_kDescSprite.transform.localScale = new Vector3(m_kDescSprite.transform.localScale.x, m_nBg, m_kDescSprite.transform.localScale.z);
    }
	
	/// <summary>
	/// Opening passes +m_nBg and turns the icon 90°; closing passes -m_nBg and turns it back, so
	/// alternating clicks return the rows to their starting positions.
	/// </summary>
	void OnClick()
	{
		if (m_kDescSprite.gameObject.activeSelf)
		{
			m_kDescSprite.gameObject.SetActive(false);
						
			m_kEventDesc.gameObject.SetActive(false);
			
			m_kIcon.transform.Rotate( 0.0f , 0.0f , -90.0f);
			
			m_kRecord.ShowDetail(m_nIndex , -m_nBg);
		}
		else
		{
			m_kDescSprite.gameObject.SetActive(true);

			m_kEventDesc.gameObject.SetActive(true);
            
            m_kRecord.ShowDetail(m_nIndex, m_nBg);
			
			m_kIcon.transform.Rotate( 0.0f , 0.0f , 90.0f);
		}
	}
}
