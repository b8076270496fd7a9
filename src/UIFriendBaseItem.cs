/*
 * One row of the friend list. SetData fills labels, portrait and online state from a friend record
 * and shows the row. OnClick reports the row's player ID and index to the owning UIFriend, and
 * SetSelectData swaps the highlight sprite. The portrait is created on first fill and reused
 * afterwards.
 */
using UnityEngine;

public class UIFriendBaseItem : MonoBehaviour {

    public UILabel m_kLabPlayerName;
    public UILabel m_kLabZhanliLevel;
    public UILabel m_kLabGiftCount;
    public UILabel m_kLabCardName;
    public UILabel m_kLabSkillDes;

    UIPortraitById m_kHead = null;
    public UISprite m_kSprState;
    public UISprite m_kSprSelect;

    /// <summary>
    /// Stays 0 until SetData gets past the card lookup, so clicking a row with null data or an
    /// unknown card selects 0, which UIFriend's delete and gift reject.
    /// </summary>
    int m_iPlayerID = 0;
    int m_iIndex = 0;

    UIFriend m_kUIFriend = null;

	// Use this for initialization
	void Start () {
	    
	}

    void OnDestroy()
    {
        this.m_kUIFriend = null;
    }

    public void Init(UIFriend rFriend, int iIndex)
    {
        this.m_kUIFriend = rFriend;
        this.m_iIndex = iIndex;
    }

    public void SetData(sanguoprotocol.FriendData rData)
    {
        this.m_iPlayerID = 0;
        if (rData == null)
        {
            return;
        }
        m_kLabPlayerName.text = rData.strName;
        // Made once per row and kept hidden until the fields below are filled.
        if (this.m_kHead == null)
        {
            this.m_kHead = UICardFactory.GetUIPortraitById();
            this.m_kHead.gameObject.SetActive(false);
            this.m_kHead.transform.parent = this.gameObject.transform;
            this.m_kHead.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
            this.m_kHead.transform.localPosition = new UnityEngine.Vector3(2.8f, 0f, -5f);
        }
        
        var tempSkill = Singleton<SYSBattleSystem>.Instance().GetCSVSkill(rData.iSkill);
        if (tempSkill != null)
        {
            this.m_kLabSkillDes.text = string.Format(ConstString.FriendTroopSkillDesFormat, ConstString.FriendSkill + "\n", tempSkill.strName, string.Empty);
        }

        var item = CSVCard.Instance().GetItem(rData.iCardID);
        // An unknown card ID stops here, so a row hidden by refreshUI stays hidden.
        if (item == null)
        {
            return;
        }
        m_kLabCardName.text = string.Format(ConstString.UI_FRIEND_FriendCard, item.strName);
        // Shows the count of received gifts out of 3.
        m_kLabGiftCount.text = ConstString.UI_Friend_AccessOrder + rData.iReciveGiftCount.ToString() + "/3";

        this.m_kHead.SetId(rData.iCardID);
        this.m_iPlayerID = rData.iPlayerID;
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            this.m_kLabZhanliLevel.text = SYSInfoSystem.Instance().GetZhanliTitle(rData.iZhanli);
        }
        else
        {
            this.m_kLabZhanliLevel.text = ConstString.UI_Friend_ZhanliLv + SYSInfoSystem.Instance().GetZhanliTitle(rData.iZhanli);
        }
        // Any positive bOnLine value picks the online sprite.
        if (rData.bOnLine > 0)
        {
            m_kSprState.spriteName = "friend_btm_01";
        }
        else
        {
            m_kSprState.spriteName = "friend_btm_02";
        }

        // The top-list effect is on only for rank type 100 with rank number 1; otherwise it is
        // switched off, because pooled rows are reused.
        if (rData.iRankType >= 0 && rData.iRankType == 100 && rData.iRankNum == 1)
        {
            UIPortrait portraitCompent = this.m_kHead.GetComponent<UIPortrait>();
            if (portraitCompent == null)
            {
                return;
            }
            portraitCompent.SetTopListFx(true);

        }
        else
        {
            UIPortrait portraitCompent = this.m_kHead.GetComponent<UIPortrait>();
            if (portraitCompent != null)
            {
                portraitCompent.SetTopListFx(false);
            }
        }
        this.m_kHead.gameObject.SetActive(true);
        // Keeps the grid's x and y and sets z to -5.
        this.gameObject.transform.localPosition = new UnityEngine.Vector3(
            this.gameObject.transform.localPosition.x,
            this.gameObject.transform.localPosition.y,
            -5f); 
        this.gameObject.SetActive(true);
    }

    void OnClick()
    {
        if (m_kUIFriend != null)
        {
            this.m_kUIFriend.SetSelectFriend(this.m_iPlayerID, this.m_iIndex);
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
