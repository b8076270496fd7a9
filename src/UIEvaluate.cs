/*
 * Shows a rating prompt that lists up to five rewards from the first evaluate config entry and has
 * a two-stage OK button. The first press opens the platform market and rewires the same button to
 * the claim handler. The second press sends the evaluate game event, sets the evaluate flags on
 * the info system and closes the screen. Cancel closes without claiming.
 */
using UnityEngine;

public class UIEvaluate : MonoBehaviour {

    public GameObject m_kBtnOK;
    public GameObject m_kBtnCancel;
    public UILabel m_kBtnLab;
    public GameObject[] m_kReward;
    public UITexture[] m_kRewardTexBG;
    public UITexture[] m_kRewardTex;
    public UILabel[] m_kRewardNum;
    public UILabel[] m_kRewardName;
	// Use this for initialization
	void Start ()
    {
        // The reward slots are filled before the listeners are attached, and the label set
        // afterward is the first-stage text.
        InitUI();
        UIEventListener.Get(m_kBtnOK).onClick += Goto;
        UIEventListener.Get(m_kBtnCancel).onClick += onCancel;
        m_kBtnLab.text = ConstString.UI_Evaluate_Goto;
	}
    void InitUI()
    {
        // All slots start hidden, and only slots that receive a parsed reward are shown again.
        foreach (GameObject obj in m_kReward)
        {
            obj.SetActive(false);
        }
        CSVEvaluateConfig.Item cfg = CSVEvaluateConfig.Instance().GetItem(0);
        // The reward string is a '|'-separated list, and each entry splits on spaces into type,
        // count and item ID. For example, "1 100 5|2 3 7" fills two slots showing counts "100" and
        // "3". An entry with a single token is skipped without using a slot.
        string[] rewards = cfg.strReward.Split('|');
        int index = 0;
        foreach (string str in rewards)
        {
            string[] reward = str.Split(' ');
            if (reward.Length > 1)
            {
                // At most five slots are filled, and a sixth valid entry ends parsing.
                if(index < 5)
                {
                    m_kReward[index].SetActive(true);
                }
                else
                {
                    break;
                }
                int rewardType = System.Convert.ToInt32(reward[0]);
                int rewardItemID = System.Convert.ToInt32(reward[2]);
                string iconTextureName = SYSInfoSystem.Instance().GetResourceTextureName((ERewardType)rewardType, 0, rewardItemID);
                // The same lookup is called with 0 for the icon and 10 for the background. A null
                // name leaves that texture as it was.
                string bgTextureName = SYSInfoSystem.Instance().GetResourceTextureName((ERewardType)rewardType, 10, rewardItemID);
                string textureName = SYSInfoSystem.Instance().GetResourceName((ERewardType)rewardType, rewardItemID);

                m_kRewardNum[index].text = reward[1];
                m_kRewardName[index].text = ConstString.Lan(textureName);
                if (bgTextureName != null)
                {
                    RenderUtility.LoadUITexture(m_kRewardTexBG[index], bgTextureName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                }
                if (iconTextureName != null)
                {
                    RenderUtility.LoadUITexture(m_kRewardTex[index], iconTextureName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                }
                index++;
            }
        }
    }
    void Goto(GameObject go)
    {
        Platform.GoToMarket();
        // Swapping the handler makes the next press on this button claim the reward instead of
        // opening the market again.
        UIEventListener.Get(m_kBtnOK).onClick -= Goto;
        UIEventListener.Get(m_kBtnOK).onClick += onOK;
        m_kBtnLab.text = ConstString.UI_Evaluate_Take;
    }
    void onOK(GameObject go)
    {
        Singleton<SYSEventSystem>.Instance().SendGameEvent((int)PlayerData.EventType.ET_Evaluate, SYSInfoSystem.ms_iEvaluate);
        SYSInfoSystem.Instance().m_bEvaluate = true;
        SYSInfoSystem.Instance().m_bEvaluateShow = false;
        gameObject.SetActive(false);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Evaluate);
    }
    void onCancel(GameObject go)
    {
        gameObject.SetActive(false);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Evaluate);
    }
}
