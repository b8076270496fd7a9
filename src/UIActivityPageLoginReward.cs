/*
 * Login reward page. SetData first hides every icon and digit, then hides the page for anything
 * but EAT_LoginReward rows. For those rows it shows the three type icons and writes
 * nParam1..nParam3 as digit sprites, one sprite slot per decimal digit.
 */
using UnityEngine;

/// <summary>
/// 签到送钻石的界面的表现
/// </summary>
public class UIActivityPageLoginReward : MonoBehaviour {
    public static int MAX_VALUE_NUM_COUNT = 6;    // 最多显示6位数
    public static int MAX_TYPE_COUNT = 3;         // 配置表里只配置了三种类型的数据

    public UISprite[] m_kSprTime = new UISprite[SYSActivityLoginReward.MAX_TIME_NUM_COUNT];// 显示时间 0 开始时间 1 - 2 结束时间
    public GameObject[] m_kTypeIcon = new GameObject[MAX_TYPE_COUNT];// 来自表格的SYSActivityLoginReward类型数据
    public UISprite[] m_kSprValue1 = new UISprite[MAX_VALUE_NUM_COUNT];// 第一个数字
    public UISprite[] m_kSprValue2 = new UISprite[MAX_VALUE_NUM_COUNT];
    public UISprite[] m_kSprValue3 = new UISprite[MAX_VALUE_NUM_COUNT];
    public UILabel m_kLabTime = new UILabel();

    void Start()
    {
    }

    public void SetData(int iActivityID)
    {
        // Hiding first clears digits left from a longer earlier value, e.g. 80 after 12345 would
        // otherwise leave the last three digits visible.
        _hide();
        CSVActivity.Item kItem = CSVActivity.Instance().GetItem(iActivityID);
        if (kItem.nType != (int)EActivityType.EAT_LoginReward)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
        m_kLabTime.text = kItem.strDefaultTimeDes;

        m_kTypeIcon[0].gameObject.SetActive(true);
        m_kTypeIcon[1].gameObject.SetActive(true);
        m_kTypeIcon[2].gameObject.SetActive(true);

        _setNumber(m_kSprValue1, kItem.nParam1);
        _setNumber(m_kSprValue2, kItem.nParam2);
        _setNumber(m_kSprValue3, kItem.nParam3);
    }

    private void _hide()
    {
        for (int i = 0; i < MAX_TYPE_COUNT; i++)
        {
            m_kTypeIcon[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < MAX_VALUE_NUM_COUNT; i++)
        {            
            m_kSprValue1[i].gameObject.SetActive(false);
            m_kSprValue2[i].gameObject.SetActive(false);
            m_kSprValue3[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置数字
    /// </summary>
    /// <param name="rSprNumList">数字数组,长度至少为6,因为数字最大是6位的</param>
    /// <param name="iValue">任意一个数字,只能是个正数或者0,如果大于100万则值显示一个0</param>
    private void _setNumber(UISprite[] rSprNumList, int iValue)
    {
        // Values outside 0..999999 do not fit six slots, so a single zero sprite is shown.
        if (iValue < 0 || iValue >= 1000000)
        {
            rSprNumList[0].spriteName = _getNumSprString('0');
            rSprNumList[0].gameObject.SetActive(true);
            return;
        }

        // For example, 2500 fills slots 0..3 with Two2_Tex, Five5_Tex, Zero0_Tex and Zero0_Tex,
        // and slots 4 and 5 stay hidden.
        string strNum = iValue.ToString();
        for (int i = 0; i < strNum.Length; i++)
        {
            rSprNumList[i].spriteName = _getNumSprString(strNum[i]);
            rSprNumList[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Any character other than '1' to '9' falls through to the zero sprite.
    /// </summary>
    private string _getNumSprString(char cNum)
    {
        switch (cNum)
        {
            case '1': return "One1_Tex";
            case '2': return "Two2_Tex";
            case '3': return "Three3_Tex";
            case '4': return "Four4_Tex";
            case '5': return "Five5_Tex";
            case '6': return "Six6_Tex";
            case '7': return "Seven7_Tex";
            case '8': return "Eight8_Tex";
            case '9': return "Nine9_Tex";

            case '0':
            default:
                return "Zero0_Tex";
        }
    }
}
