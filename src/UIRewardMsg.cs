using UnityEngine;

/// <summary>
/// The reward notice: a title and either a text or a reward's icon, name and amount; it hides itself
/// after a while or when clicked, which lets the next notice show.
/// </summary>
public class UIRewardMsg : MonoBehaviour
{
    public UILabel m_kLabTitle;
    public UILabel m_kLabContent;
    public UITexture m_kTexIcon;
    public float m_fShowTime = 2f;
    private float m_fLeft;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += go => gameObject.SetActive(false);
    }

    void Update()
    {
        m_fLeft -= Time.deltaTime;
        if (m_fLeft <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetRewardText(string strTitle, string strContent)
    {
        m_kLabTitle.text = strTitle;
        m_kLabContent.text = strContent;
        m_kTexIcon.gameObject.SetActive(false);
        Show();
    }

    public void SetRewardInfo(string strTitle, int iRewardType, int iRewardValue, int iSubType)
    {
        ERewardType eType = (ERewardType)iRewardType;
        m_kLabTitle.text = strTitle;
        m_kLabContent.text = SYSInfoSystem.Instance().GetResourceName(eType, iSubType) + " x" + iRewardValue;
        m_kTexIcon.gameObject.SetActive(true);
        RenderUtility.LoadUITexture(m_kTexIcon, SYSInfoSystem.Instance().GetResourceTextureName(eType, (int)EResIconType.EBI_Small, iSubType), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        Show();
    }

    void Show()
    {
        m_fLeft = m_fShowTime;
        gameObject.SetActive(true);
    }
}
