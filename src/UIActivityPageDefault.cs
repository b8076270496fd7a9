/*
 * Fills three labels from an activity's default CSV texts. SetData shows or hides the page
 * according to bShowDefault and returns that flag. A missing CSV row hides the page and returns
 * false. ShowActivityTimeOnly shows only the time label, at a fixed position.
 */
using UnityEngine;

public class UIActivityPageDefault : MonoBehaviour {
    public UILabel m_kLabTime = new UILabel();
    public UILabel m_kLabTital = new UILabel();
    public UILabel m_kLabDes = new UILabel();


	void Start () {
	
	}
	
    /// <summary>
    /// 设置默认数据
    /// </summary>
    /// <returns>返回是否会显示这个,如果返回FALSE,就切换到其他的界面显示,此当就是关了这个文件</returns>
    public bool SetData(int iActivityID, bool bShowDefault)
    {
        CSVActivity.Item kItem = CSVActivity.Instance().GetItem(iActivityID);
        if (null == kItem)
        {
            _setShow(false);
            return false;
        }

        m_kLabTime.text = kItem.strDefaultTimeDes;
        m_kLabTital.text = kItem.strDefaultTitle;
        m_kLabDes.text = kItem.strDefaultDes;

        _setShow(bShowDefault);
        return bShowDefault;
    }

    /// <summary>
    /// Toggles the page root and all three labels together.
    /// </summary>
    private void _setShow(bool bShow)
    {
        base.gameObject.SetActive(bShow);
        m_kLabTime.gameObject.SetActive(bShow);
        m_kLabTital.gameObject.SetActive(bShow);
        m_kLabDes.gameObject.SetActive(bShow);    
    }

    /// <summary>
    /// 只显示开始时间
    /// </summary>
    public void ShowActivityTimeOnly()
    {
        this.gameObject.SetActive(true);

        // The new position is not reset by SetData, so it carries over to later calls.
        m_kLabTime.gameObject.transform.localPosition = new Vector3(240.0f, 100, -1.0f);
        m_kLabTime.gameObject.SetActive(true);
        m_kLabTital.gameObject.SetActive(false);
        m_kLabDes.gameObject.SetActive(false);
    }
}
