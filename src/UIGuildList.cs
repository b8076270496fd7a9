/*
 * Shows the paged list of guilds and the panel for creating one. Awake builds ten reusable row
 * objects under the grid. Start wires the buttons and requests the full list. Update polls
 * PlayerData dirty flags each frame. A list change triggers RefreshUI, which fills the rows of the
 * current page. A create change opens the confirm dialog for entering the guild. Paging and the
 * create flow both work from m_nCurPageNum, m_nMaxPageNum and nCreateType, which are kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGuildList : MonoBehaviour
{
    public GameObject m_kItem;
    public GameObject m_kGrid;
    public GameObject m_kHelp;
    public GameObject m_kClose1;
    public GameObject m_kClose2;
    public GameObject m_kGoCreateGuild;
    public GameObject m_kCreateGuild;
    public GameObject m_kCreatePanel;
    public UILabel m_kNeedSoul;
    public UILabel m_kNeedDiamond;
    public UIInput m_kGuildName;
    public GameObject m_kUseSoul;
    public GameObject m_kUseDiamond;
    public UISprite spriteL;
    public UISprite spriteR;
    public UILabel m_kPageNum;
    public GameObject m_kLeftPage;
    public GameObject m_kRightPage;
    public SpringPanel m_kSpring;

    public GameObject m_kLabLoading;
    public GameObject m_kLabNotice;

    /// <summary>
    /// Creation cost type sent with the create request: 1 after the soul button is chosen, 2 after
    /// the diamond button. It starts at 1.
    /// </summary>
    private int nCreateType = 1;
    /// <summary>
    /// Passed to every row's HideBtn on refresh, so a row's apply button is active only while this
    /// is true.
    /// </summary>
    private bool bCallType = false;

    /// <summary>
    /// These flags are read once, when the component is created, so only data changes after that
    /// point count as new in Update.
    /// </summary>
    private int m_nSGuildListFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildList);
    private int m_nGuildCreateFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildCreate);

    //申请加入公会
    private int m_nGuildApplyResultFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyResult);

    private int m_nCurPageNum = 0;
    private int m_nMaxPageNum = 0;

    /// <summary>
    /// Rows per page, and also the number of row objects built in InitGuildList. RefreshUI reads
    /// exactly this many grid children.
    /// </summary>
    private const int Default_ItemNum = 10;

    /*******************************************************************************************/

	void Awake()
    {   
        // Pages are numbered from 1. RefreshUI turns the page into a start index as (page-1)*10.
        m_nCurPageNum = 1;
        //! 设置深度
        this.gameObject.transform.localPosition = new Vector3(0, 0, -1f);

        // Builds the rows in Awake so RefreshUI and HideAllItem have children to work on before
        // Start sends the list request.
        InitGuildList();
	}
	
    void Start()
    {
        m_kNeedSoul.text = Singleton<SYSGuild>.Instance().GetCreateGuildCardSoul().ToString();
        m_kNeedDiamond.text = Singleton<SYSGuild>.Instance().GetCreateGuildDiamond().ToString();

        UIEventListener.Get(m_kCreateGuild).onClick += OnBtnCreate;
        UIEventListener.Get(m_kGoCreateGuild).onClick += OnBtnCreate;
        UIEventListener.Get(m_kClose1).onClick += OnClose;
        UIEventListener.Get(m_kClose2).onClick += OnClose;
        UIEventListener.Get(m_kUseSoul).onClick += OnChangeType;
        UIEventListener.Get(m_kUseDiamond).onClick += OnChangeType;
        UIEventListener.Get(m_kHelp).onClick += OnHelp;
        UIEventListener.Get(m_kLeftPage).onClick += OnChangePage;
        UIEventListener.Get(m_kRightPage).onClick += OnChangePage;

        m_kLabLoading.SetActive(true);
        // The request is sent here, but the reply arrives later. The DTI_GuildList flag changes
        // when it does, and Update then redraws the list.
        Singleton<SYSGuild>.Instance().ReqAllGuildList();
        sanguoprotocol.SCGuildBaseInfo kMsg = Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo();
        // A guild id of 0 in the base info shows the create button and the notice. Any other id
        // hides them.
        if (kMsg.guild_info.id == 0)
        {
            m_kGoCreateGuild.SetActive(true);
            m_kLabNotice.SetActive(true);
        }
        else
        {
            m_kGoCreateGuild.SetActive(false);
            m_kLabNotice.SetActive(false);
        }

        //! 公会名称限制
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            // Guild names are limited to 12 characters only for the American region. Other regions
            // keep the input's configured limit.
            m_kGuildName.maxChars = 12;
        }
    }

    void Update()
    {
        // The page label is rewritten every frame, so it follows changes made by RefreshUI and
        // OnChangePage without further calls.
        m_kPageNum.text = m_nCurPageNum.ToString() + "/" + m_nMaxPageNum.ToString();
        int nFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildList);
        if (m_nSGuildListFlag != nFlag)
        {
			RefreshUI();
			m_nSGuildListFlag = nFlag;
        }

        int nCreateFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildCreate);
        if (m_nGuildCreateFlag != nCreateFlag)
        {
            // A change in the create flag asks the player whether to enter the guild scene.
            OnEnterGuildConfirm();
            m_nGuildCreateFlag = nCreateFlag;
        }

        int nApplyResultFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyResult);
        if (m_nGuildApplyResultFlag != nApplyResultFlag)
        {
            // The apply result flag is only tracked here. Rows get their new button state on the
            // next list refresh.
            m_nGuildApplyResultFlag = nApplyResultFlag;
        }
    }

    //设置类型
    public void SetType(bool bType)
    {
        bCallType = bType;
    }

    void OnTitleReturn()
    {

    }

    void InitGuildList()
    {
		for (int i=0;i<Default_ItemNum;i++)
		{
			// Clones the template row under the grid. Each clone starts hidden until RefreshUI
			// gives it data.
			GameObject kItem = NGUITools.AddChild(m_kGrid, m_kItem);
			kItem.SetActive(false);
		}
		// The template itself is hidden so it never shows as an extra row.
		m_kItem.SetActive(false);

		RefreshUI();
	}

	//刷新
	void RefreshUI()
	{
        // Springs the scroll view back to its top on every redraw.
        m_kSpring.target.y = 0f;
        m_kSpring.enabled = true;
        HideAllItem();
		sanguoprotocol.SCGuildList kMsg = Singleton<SYSGuild>.Instance().GetGuildList();

        // A missing or empty list hides all rows and reuses the loading label to show the no-guild
        // text. The page count is left as it was.
        if (kMsg == null || kMsg.guild_infos == null || kMsg.guild_infos.Count == 0)
        {
            m_kLabLoading.GetComponent<UILabel>().text = ConstString.UI_Guild_NoGuild;
            m_kLabLoading.SetActive(true);
            return;
        }
        m_kLabLoading.SetActive(false);

        int nNum = kMsg.guild_infos.Count;
        m_nMaxPageNum = 0;
        // Fewer than 10 guilds give exactly 1 page. For more, the count rounds up: 25 guilds make
        // (25+9)/10 = 3 pages, and 20 make 2.
        if (nNum/Default_ItemNum == 0)
        {
            m_nMaxPageNum = nNum/Default_ItemNum;
            if (m_nMaxPageNum == 0)
            {
                m_nMaxPageNum = 1;
            }
        }
        else
        {
            m_nMaxPageNum = (nNum + Default_ItemNum - 1)/Default_ItemNum;
        }

        List<uint> kApplys = kMsg.applied_guilds;

        for (int i = 0; i < Default_ItemNum; i++)
        {
            UIGuildListItem kItem = m_kGrid.transform.GetChild(i).GetComponent<UIGuildListItem>();
            if (kItem != null)
            {
                // Example: page 2, slot 3 gives index 13. The loop stops at the first index past
                // the list end, so the last page can show fewer rows.
                int nIndex = (m_nCurPageNum - 1) * Default_ItemNum + i;
                if (nIndex >= kMsg.guild_infos.Count)
                {
                    break;
                }
                kItem.SetParam(kMsg.guild_infos[nIndex]);

				// Rows for guilds the player has applied to get state 1, which offers a cancel.
				// The others get state 0.
				if (kApplys != null && kApplys.Contains(kMsg.guild_infos[nIndex].id))
                {
                    kItem.SetBtnState(1);
                }
                else
                {
                    kItem.SetBtnState(0);
                }

                CSVGuildLevel.Item pkLevelData = CSVGuildLevel.Instance().GetItem((int)kMsg.guild_infos[nIndex].level);
                if (pkLevelData == null)
                {
                    return;
                }
                // A full guild overrides the earlier state with 2, even when the player has an
                // application there.
                if ((int)kMsg.guild_infos[nIndex].mem_count >= pkLevelData.nMemCount)
                {
                    kItem.SetBtnState(2);
                }
                kItem.HideBtn(bCallType);
                kItem.gameObject.SetActive(true);
            }
        }

        // Asks the grid to lay out its visible rows again after their active states changed.
        m_kGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    //隐藏所有item
    public void HideAllItem()
    {
        for (int i = 0; i < m_kGrid.transform.childCount; i++)
        {
            m_kGrid.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    //打开创建公会界面
    void OnBtnCreate(GameObject kGo)
    {
        // The first click only opens the create panel. Later clicks, while the panel is open, run
        // the checks and then the confirm dialog.
        if (!m_kCreatePanel.activeSelf)
        {
            m_kCreatePanel.SetActive(true);
            return;
        }

        // An empty string from either check means it passed. Any other text is shown as a notice
        // and the flow stops.
        string strErr = Singleton<SYSGuild>.Instance().CheckCreateCondition(nCreateType);
        if (strErr != string.Empty)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(strErr);
            return;
        }

        string strNameErr = Singleton<SYSGuild>.Instance().OnCheckName(m_kGuildName.text);
        if (strNameErr != string.Empty)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(strNameErr);
            return;
        }
        GameObject kItem = Singleton<UIManager>.Instance().ShowConfirmAskUI(string.Format(ConstString.UI_Guild_Msg_CreateConfirm, m_kGuildName.text));
        // Moves the dialog one unit toward the camera so it draws in front of this panel.
        kItem.transform.localPosition += new Vector3(0, 0, -1f);
        kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnCreateGuild;
        kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
    }

    void OnCreateGuild()
    {
        // Sends the name and cost type and closes the panel. The result comes back through the
        // create dirty flag polled in Update.
        Singleton<SYSGuild>.Instance().OnReqCreateGuild(m_kGuildName.text, nCreateType);
        m_kCreatePanel.SetActive(false);
    }

    void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
    }

    void OnChangeType(GameObject kGo)
    {
        if (kGo == m_kUseSoul)        //luoc
        {
            // Swaps the two sprites to highlight the chosen option and sets the matching cost
            // type.
            spriteL.spriteName = "ChooseButton01_Atlas";
            spriteR.spriteName = "ChooseButton02_Atlas";
            nCreateType = 1;
        }
        else if (kGo == m_kUseDiamond)    //zuan
        {
            spriteL.spriteName = "ChooseButton02_Atlas";
            spriteR.spriteName = "ChooseButton01_Atlas";
            nCreateType = 2;
        }
    }

    void OnClose(GameObject kGo)
    {
        // The first close button closes the whole guild list. The second only hides the create
        // panel.
        if (kGo == m_kClose1)
        {
            Singleton<UIManager>.Instance().CloseGuildList();
        }
        else if (kGo == m_kClose2)
        {
            m_kCreatePanel.SetActive(false);
        }
    }

    //帮助
    void OnHelp(GameObject kGo)
    {
        GameObject kHelpItem = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_GuildList);
        // Adds this panel's position plus one unit toward the camera, so help opens in front of
        // the list.
        kHelpItem.transform.localPosition += this.gameObject.transform.localPosition + new Vector3(0, 0, -1);
    }

    //确认进入
    void OnEnterGuildConfirm()
    {
        string strName = Singleton<SYSGuild>.Instance().GetCreateGuildName();
        GameObject kItem = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Guild_Msg_EnterConfirm);
        kItem.transform.localPosition += new Vector3(0, 0, -1f);
        // Confirming enters the guild scene. Cancelling closes the whole guild list, not just the
        // dialog.
        kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += EnterGuild;
        kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseUI;
    }
    void OnCloseUI()
    {
        Singleton<UIManager>.Instance().CloseGuildList();
    }
    void EnterGuild()
    {
        Singleton<SYSGuild>.Instance().EnterGuildScene(false);
    }

    //切换页面
    void OnChangePage(GameObject kGo)
    {
        // The left button never goes below page 1. Any other sender counts as the right button,
        // which never goes above m_nMaxPageNum. For example, with 3 pages, a right click on page 3
        // does nothing.
        if (kGo == m_kLeftPage)
        {
            if (m_nCurPageNum - 1 < 1)
            {
                return;
            }
            m_nCurPageNum--;
			RefreshUI();
        }
        else
        {
            if (m_nCurPageNum + 1 > m_nMaxPageNum)
            {
                return;
            }
            m_nCurPageNum++;
			RefreshUI();
        }
    }
}
