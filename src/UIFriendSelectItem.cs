/*
 * One row of the select or request panel. Init binds it to its panel, index and add-button mode.
 * SetData fills the name, card, skill, portrait, head texture and, in Kakao mode, a nickname line
 * from a friend record. The add and refuse buttons send requests for the stored player ID. The
 * select button reports the row to the panel, which then calls SetSelectData to move the
 * highlight. Layout and label markup vary with the region language.
 */
using UnityEngine;

public class UIFriendSelectItem : MonoBehaviour {
    UIFriendSelectPanel m_kPanel;
    int m_iIndex = 0;
    /// <summary>
    /// True when the panel shows add buttons; it also keeps the friend-value label hidden in
    /// SetData.
    /// </summary>
    bool m_bShowAddBtn = false;
    /// <summary>
    /// Reset to 0 at the start of SetData and set only after the card lookup succeeds, so the add
    /// and refuse buttons and the Kakao lookup see 0 for an incomplete row.
    /// </summary>
    int m_iPlayerID = 0;

    public UILabel m_kLabPlayerName;
    public UILabel m_kLabZhanliLevel;
    public UILabel m_kLabCardName;
    public UILabel m_kLabSkillDes;
    public UILabel m_kLabFriendValue;
    UIPortraitById m_kHead;

    public UIFont m_kSkillLableFont = null;
    public GameObject m_kBtnAdd = null;
    public GameObject m_kBtnRefuse = null;
    public UISprite m_kSprSelect;

    public UITexture m_kTexHead;
	
    /// <summary>
    /// Name of the head texture last loaded, so the same texture is not loaded again.
    /// </summary>
    string m_strTextureHead = string.Empty;
    public GameObject m_kBtnChick;//点击按钮
    private UILabel m_kKakaoName;//kakao 名字

	// Use this for initialization
	void Start () {
        // For CAH_America both buttons shrink by 0.2 on every axis and move up 10, so a scale of 1
        // becomes 0.8.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            this.m_kBtnAdd.transform.localScale = this.m_kBtnAdd.transform.localScale - new UnityEngine.Vector3(0.2f, 0.2f, 0.2f);
            this.m_kBtnAdd.transform.localPosition = this.m_kBtnAdd.transform.localPosition + new UnityEngine.Vector3(0f, 10f, 0f);
            if (this.m_kBtnRefuse != null)
            {
                this.m_kBtnRefuse.transform.localScale = this.m_kBtnRefuse.transform.localScale - new UnityEngine.Vector3(0.2f, 0.2f, 0.2f);
                this.m_kBtnRefuse.transform.localPosition = this.m_kBtnRefuse.transform.localPosition + new UnityEngine.Vector3(0f, 10f, 0f);
            }
        }

        // Also refreshed from SetData, so rows filled after the first activation get the Kakao name line.
        RefreshKakaoName();
        

        UIEventListener.Get(this.m_kBtnChick).onClick += OnBtnSelectClick;
        UIEventListener.Get(this.m_kBtnAdd).onClick += OnBtnAddClick;
        if (this.m_kBtnRefuse != null)
        {
            UIEventListener.Get(this.m_kBtnRefuse).onClick += OnBtnRefuse;
        }
	
	}

    /// <summary>
    /// In Kakao mode, shows the Kakao nickname of the row's player above the power label, or hides
    /// that line when no account matches m_iPlayerID.
    /// </summary>
    private void RefreshKakaoName()
    {
        if (!CSVUtility.IsKakao())
        {
            return;
        }
        Friend_KK kFriend = Singleton<SYSFriendSystemKK>.Instance().GetFriendAccountByPid(this.m_iPlayerID);
        if (kFriend == null)
        {
            if (m_kKakaoName != null && m_kKakaoName.gameObject.activeSelf)
            {
                // Moves the power label back to the nickname's spot before hiding it, undoing the
                // 30-unit shift.
                m_kLabZhanliLevel.transform.localPosition = m_kKakaoName.transform.localPosition;
                m_kKakaoName.gameObject.SetActive(false);
            }
            return;
        }
        if (m_kKakaoName == null)
        {
            // The first time, a copy of the power label takes the power label's place and the
            // power label moves down 30: from y 20, the nickname sits at 20 and the power label at
            // -10.
            m_kKakaoName = NGUITools.AddChild(m_kLabZhanliLevel.transform.parent.gameObject, m_kLabZhanliLevel.gameObject).GetComponent<UILabel>();
            UnityEngine.Vector3 kv = m_kLabZhanliLevel.transform.localPosition;
            m_kKakaoName.transform.localPosition = kv;
            m_kKakaoName.transform.localScale = m_kLabZhanliLevel.transform.localScale;
            kv.y -= 30;
            m_kLabZhanliLevel.transform.localPosition = kv;
        }
        else if (!m_kKakaoName.gameObject.activeSelf)
        {
            // Showing a hidden nickname again shifts the power label 30 below it once more.
            m_kKakaoName.gameObject.SetActive(true);
            UnityEngine.Vector3 kv = m_kKakaoName.transform.localPosition;
            kv.y -= 30;
            m_kLabZhanliLevel.transform.localPosition = kv;
        }
        m_kKakaoName.text = ConstString.UI_KAKAOSELECT_KAKAO + kFriend.nickname;
    }

    public void Init(UIFriendSelectPanel rPanel, int iIndex, bool bShowAddBtn)
    {
        this.m_kPanel = rPanel;
        this.m_iIndex = iIndex;
        this.m_bShowAddBtn = bShowAddBtn;

        // The add button and friend-value label follow the mode here; SetData may show the label
        // again for existing friends.
        this.m_kBtnAdd.SetActive(bShowAddBtn);
        this.m_kLabFriendValue.gameObject.SetActive(bShowAddBtn);
    }

    public void SetData(sanguoprotocol.FriendData rData)
    {
        this.m_iPlayerID = 0;
        if (rData == null)
        {
            return;
        }
        switch (Singleton<SdkInterface>.Instance().Data.Language)
        {
            case RegionLanguage.CAH_America:
                m_kLabPlayerName.text = "[eadebe]" + rData.strName + "[-]";
                break;
            default:
                m_kLabPlayerName.text = rData.strName;
                break;
        }

        CSVCard.Item item = CSVCard.Instance().GetItem(rData.iCardID);
        if (item == null)
        {
            return;
        }
 

        switch (Singleton<SdkInterface>.Instance().Data.Language)
        {
            case RegionLanguage.Japanese:
                this.m_kLabCardName.text = item.strName;
                break;
            case RegionLanguage.CAH_America:
                this.m_kLabCardName.text = "[eadebe]" + item.strName + "[eadebe]";
                break;
            default:
                this.m_kLabCardName.text = "[fedc6f]" + ConstString.CharInfContent24 + "[-]" + item.strName;
                break;
        }

        var tempSkill = Singleton<SYSBattleSystem>.Instance().GetCSVSkill(rData.iSkill);
        if (tempSkill != null)
        {
            switch (Singleton<SdkInterface>.Instance().Data.Language)
            {
                case RegionLanguage.CAH_America:
                    m_kLabSkillDes.text = ConstString.FriendSkill+": [c8864f]" + tempSkill.strName + "[-]" + "\n" + tempSkill.strBrife;
                    // The wider line width is set only for the CAH_America layout.
                    m_kLabSkillDes.lineWidth = 285;

                    break;
                default:
                    m_kLabSkillDes.text = "[fedc6f]" + ConstString.FriendSkill +"[-]"+ tempSkill.strName+"\n"+tempSkill.strBrife;
                    break;
            }

        }
        
        // Created once and reused; later calls only change its card ID.
        if (this.m_kHead == null)
        {
            this.m_kHead = UICardFactory.GetUIPortraitById();
            this.m_kHead.transform.parent = this.gameObject.transform;
            this.m_kHead.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
            this.m_kHead.transform.localPosition = new UnityEngine.Vector3(10f, 0f, -1f);
        }
        this.m_kHead.SetId(rData.iCardID);
        this.m_kHead.gameObject.SetActive(true);

        UIPortrait portraitCompent = this.m_kHead.GetComponent<UIPortrait>();
        // The top-list effect is on only for rank type 100 with rank number 1, and cleared
        // otherwise because rows are reused.
        if (rData.iRankType >= 0 && rData.iRankType == 100 && rData.iRankNum == 1)
        {
            if (portraitCompent == null)
            {
                return;
            }
            portraitCompent.SetTopListFx(true);

        }
        else if (portraitCompent != null)
        {
            portraitCompent.SetTopListFx(false);
        }

        // Must be set before RefreshKakaoName, which looks up the account by this ID.
        this.m_iPlayerID = rData.iPlayerID;
        RefreshKakaoName();
        if (SYSInfoSystem.Instance().GetZhanliTitle(rData.iZhanli) != string.Empty)
        {
            switch (Singleton<SdkInterface>.Instance().Data.Language)
            {
                case RegionLanguage.CAH_America:
                    this.m_kLabZhanliLevel.text =  SYSInfoSystem.Instance().GetZhanliTitle(rData.iZhanli);
                    break;
                default:
                    this.m_kLabZhanliLevel.text = "[fedc6f]" + ConstString.UI_Friend_ZhanliLv + "[-]" + SYSInfoSystem.Instance().GetZhanliTitle(rData.iZhanli);
                    break;
            }

        }
        else
        {
            this.m_kLabZhanliLevel.text = string.Empty;
        }

        string strHeadTex = GetHeadTexString(rData.iCharType);
        // Loads the texture only when its name differs from the one last loaded.
        if (this.m_strTextureHead != strHeadTex)
        {
            RenderUtility.LoadUITexture(m_kTexHead, strHeadTex, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
            this.m_strTextureHead = strHeadTex;
        }

        // Outside add mode, rows for players who are already friends show the friend-value label;
        // every other row hides it.
        if (!this.m_bShowAddBtn && Singleton<SYSFriendSystem>.Instance().IsFriend(m_iPlayerID))
        {
            this.m_kLabFriendValue.gameObject.SetActive(true);
            this.m_kLabFriendValue.text = ConstString.FriendSelectValue;
        }
        else {
            this.m_kLabFriendValue.gameObject.SetActive(false);
        }
        // Keeps x and y and sets z to -15.
        this.gameObject.transform.localPosition = new UnityEngine.Vector3(
            this.gameObject.transform.localPosition.x, 
            this.gameObject.transform.localPosition.y,
            -15f);
    }

    string GetHeadTexString(int iCharType)
    {
        var strHeadTex = SYSInfoSystem.Instance().GetCharBigTexName(iCharType);
        return strHeadTex;
    }

    void OnBtnSelectClick(GameObject go)
    {
        if (this.m_kPanel != null)
        {
            m_kPanel.SetSelectFriend(m_iPlayerID, m_iIndex);
        }
    }

    void OnBtnAddClick(GameObject go)
    {
        // A request is sent only when the row holds a positive player ID.
        if (this.m_iPlayerID > 0)
        {
            Singleton<SYSFriendSystem>.Instance().ReqConfirmAddFriend(this.m_iPlayerID);
        }
    }

    void OnBtnRefuse(GameObject go)
    {
        if (this.m_iPlayerID > 0)
        {
            Singleton<SYSFriendSystem>.Instance().ReqRefuseFriend(this.m_iPlayerID);
        }
    }

    public void SetSelectData(bool bSelect)
    {
        if (bSelect)
        {
            this.m_kSprSelect.spriteName = "friend_btm_bg_03";
        }
        else
        {
            this.m_kSprSelect.spriteName = "friend_btm_bg_04";
        }
    }
}
