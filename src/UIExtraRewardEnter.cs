/*
 * Fills an activity panel for an extra-reward activity. It shows the reward icon, the reward
 * amount and lottery count drawn as digit sprites, the time text, and one badge for each lottery
 * type the activity enables. Awake precomputes ten vertical slot positions from the template badge
 * and hides the template. SetActivity then clears the grid and clones the template for each
 * enabled lottery type into the next slot, choosing the badge texture by type.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIExtraRewardEnter : MonoBehaviour
{
    public List<Vector3> m_kDefaultPos;                         //位置数组
    public Vector3 m_kOffsetpos;                                //两个位置的偏移量

    public UITexture m_kRewardTex;                              //奖励图标
    public UISprite[] m_nSpriteNum;                             //奖励数量
    public UISprite[] m_nLotCount;                              //次数

    public UILabel   m_labTime = null;                          //时间

    public UITexture m_kDefaultTex;                             //可抽卡类型（默认隐藏）
    public UIGrid    m_kGrid;

    private int m_nActivityID;                                  //活动ID
    
    void Awake()
    {
        //初始化位置
        m_kOffsetpos = new Vector3(0.0f, -70.0f, 0.0f);
        // Slot 0 is the template's own position, and each further slot steps 70 units down. So
        // slot 3 sits 210 units below the template.
        m_kDefaultPos.Add(m_kDefaultTex.transform.localPosition);
        for (int i = 1; i < 10; ++i)
        {
            m_kDefaultPos.Add(m_kDefaultPos[0] + m_kOffsetpos * i);
        }

        m_kDefaultTex.gameObject.SetActive(false);
    }

    private void _setNumber(UISprite[] rSprNumList, int iValue)
    {
        for (int i = 0; i < rSprNumList.Length; ++i)
        {
            rSprNumList[i].gameObject.SetActive(false);
        }

        // Values outside 0..99999999, which covers anything over eight digits or negative, show a
        // single zero instead.
        if (iValue < 0 || iValue > 99999999)
        {
            rSprNumList[0].spriteName = SYSInfoSystem.Instance().GetNumSprString('0');
            rSprNumList[0].gameObject.SetActive(true);
            return;
        }

        // One sprite is used per decimal digit, left to right. For example, 250 lights sprites 0
        // to 2 with '2', '5' and '0' and keeps the rest hidden.
        string numString = iValue.ToString();
        for (int i = 0; i < numString.Length; ++i)
        {
            rSprNumList[i].spriteName = SYSInfoSystem.Instance().GetNumSprString(numString[i]);
            rSprNumList[i].gameObject.SetActive(true);
        }
    }
    public int GetActivity()
    {
        return m_nActivityID;
    }
    public void SetActivity(int nActivityID)
    {
        m_nActivityID = nActivityID;
        var extraReward = Singleton<SYSActivitySystem>.Instance().GetAcivity(m_nActivityID) as SYSActivityExtraReward;
        // If the ID is not an extra-reward activity, the panel stays unchanged apart from the
        // stored ID.
        if (null == extraReward)
        {
            return;
        }
        CSVActivity.Item item = CSVActivity.Instance().GetItem(m_nActivityID);
        m_labTime.text = item.strDefaultTimeDes;

        //获取类型和奖励
        int rewardType = extraReward.GetRewardType();
        int rewardValue = extraReward.GetRewardNum();

        //显示数量
        _setNumber(m_nSpriteNum, rewardValue);

        //显示次数
        int lotCount = extraReward.GetLotCount();
        _setNumber(m_nLotCount, lotCount);

        //显示图标
        string temName = SYSInfoSystem.Instance().GetResourceTextureName((ERewardType)rewardType,0,-1);      //类型统一
        // The icon is looked up by reward type alone, with item ID -1.
        RenderUtility.LoadUITexture(m_kRewardTex, temName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        m_kRewardTex.gameObject.SetActive(true);

        int index = 0;
        // Destroy is deferred to the end of the frame, so the old badges are still grid children
        // while the new ones are added.
        for (int i = 0; i < m_kGrid.transform.childCount; ++i)
        {
            var obj = m_kGrid.transform.GetChild(i).gameObject;
            GameObject.Destroy(obj);
        }
        foreach (var e in System.Enum.GetValues(typeof(ECardLotteryType)))
        {
            // A state of 1 marks the lottery type as enabled. Slots are taken in enum order, so
            // the third enabled type lands at slot position 2.
            if (extraReward.GetLotTypeState((int)e) == 1)
            {
                GameObject gameObj = NGUITools.AddChild(m_kGrid.gameObject, m_kDefaultTex.gameObject);
                UITexture lotTex = gameObj.GetComponent<UITexture>();
                if (null == lotTex)
                {
                    // A clone without a texture component ends setup early, which skips the
                    // remaining types and the final template hide.
                    return;
                }
                RenderUtility.LoadUITexture(lotTex, _getLotTexName((ECardLotteryType)e), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                gameObj.transform.localPosition = m_kDefaultPos[index];
                lotTex.MakePixelPerfect();
                gameObj.SetActive(true);
                index++;
            }
        }
        m_kDefaultTex.gameObject.SetActive(false);
    }


    //类型对应显示图片
    private string _getLotTexName(ECardLotteryType eType)
    {
        // Unlisted types return an empty path.
        string strTexName = string.Empty;
        switch (eType)
        {
            case ECardLotteryType.CLT_Normal:
                strTexName = "UI/Activity/Activity_ExtraReward/Free";
                break;
            case ECardLotteryType.CLT_RMB:
                strTexName = "UI/Activity/Activity_ExtraReward/Diamond";
                break;
            case ECardLotteryType.CLT_GOD:
                strTexName = "UI/Activity/Activity_ExtraReward/God";
                break;
            case ECardLotteryType.CLT_Wei:
                strTexName = "UI/Activity/Activity_ExtraReward/WeiState";
                break;
            case ECardLotteryType.CLT_Shu:
                strTexName = "UI/Activity/Activity_ExtraReward/ShuState";
                break;
            case ECardLotteryType.CLT_Wu:
                strTexName = "UI/Activity/Activity_ExtraReward/WuState";
                break;
            case ECardLotteryType.CLT_Qun:
                strTexName = "UI/Activity/Activity_ExtraReward/Warlords";
                break;
            case ECardLotteryType.CLT_Weapon:
                strTexName = "UI/Activity/Activity_ExtraReward/WeaponTreasure";
                break;

        }
        return strTexName;
    }

}
