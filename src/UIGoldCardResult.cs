/*
 * Shows the outcome of a gold-card draw. Init must run first: it creates the won-card view and
 * wires the change, continue and confirm buttons. WaitResult stores the activity id and arms
 * polling. Update then checks the activity each frame, takes the result, deletes it and calls
 * showResult. That shows the card and starts a coroutine that raises the displayed percent step by
 * step. Change and confirm send the parent back to its title, while continue re-selects the drawn
 * card.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGoldCardResult : MonoBehaviour
{
    public UIActivityGoldCard m_kParent;
    public UICardShow m_kCardShowUI;
    public GameObject m_kGotCardPanel;
    private UIRemoteCard m_kGotCard;
    public GameObject m_kGotDesc;
    public UILabel m_lblGetDesc;
    public GameObject m_kChangeBtn;
    public GameObject m_kContinueBtn;
    public GameObject m_kConfirm;
    public UILabel m_lblGotPercent;
    public UITexture m_kGotPercentTex;

    /// <summary>
    /// Armed by WaitResult and cleared as soon as one result is taken.
    /// </summary>
    private bool m_bWatingResult = false;
    private int m_nActivityID;
    private GoldCardResult m_kResult;

    void Start()
    {

    }

    public void Init()
    {
        // Each Init call creates another card view and adds the button handlers again.
        initCardUI();
        uiListen();
    }

    void initCardUI()
    {
        m_kGotCard = UICardFactory.GetUIRemoteCard();
        UIManager.AddChild(m_kGotCardPanel, m_kGotCard.gameObject);
        m_kGotCard.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        m_kGotCard.gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    void uiListen()
    {
        UIEventListener.Get(m_kChangeBtn).onClick += onChange;
        UIEventListener.Get(m_kContinueBtn).onClick += onContinue;
        // Confirm takes the same path as change.
        UIEventListener.Get(m_kConfirm).onClick += onChange;
    }

    void onChange(GameObject kGo)
    {
        m_kParent.OnTitleReturnL();

        gameObject.SetActive(false);
    }

    void onContinue(GameObject kGo)
    {
        // Reopens select mode centred on the card that was just drawn.
        m_kParent.SetSelectIndex(m_kResult.m_nCardIndex);
        m_kParent.SetPanelSelectMode();
        m_kCardShowUI.CenterToIndex(m_kResult.m_nCardIndex);

        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!m_bWatingResult)
        {
            return;
        }

        SYSActivityGoldCard kActivity = Singleton<SYSActivitySystem>.Instance().GetAcivity(m_nActivityID) as SYSActivityGoldCard;
        if (kActivity != null)
        {
            GoldCardResult kResult = kActivity.GetResult();
            if (kResult != null)
            {
                m_kResult = kResult;
                // The result is deleted from the activity so it is not picked up a second time.
                kActivity.DeleteResult();
                m_bWatingResult = false;
                showResult();
            }
        }
        
    }

    public void WaitResult(int nActivityID)
    {
        m_nActivityID = nActivityID;
        m_bWatingResult = true;
    }

    void showResult()
    {
        if (m_kResult == null)
        {
            return;
        }

        SYSActivityGoldCard kActivity = Singleton<SYSActivitySystem>.Instance().GetAcivity(m_nActivityID) as SYSActivityGoldCard;
        if (kActivity == null)
        {
            return;
        }

        int nCsvId = kActivity.GetCardCsvID(m_kResult.m_nCardIndex);
        Card kCard = new Card(nCsvId, 1, 0);
        m_kGotCard.SetReomoteCard(kCard);
        m_kGotCard.gameObject.SetActive(true);

        m_lblGotPercent.gameObject.SetActive(true);
        m_kGotPercentTex.gameObject.SetActive(true);

        m_lblGetDesc.text = ConstString.CongratulationsToGet + kCard.Name();

        Debug.Log("ori percent: " + m_kResult.m_nOriPercent);
        Debug.Log("cur percent: " + m_kResult.m_nCurPercent);

        StartCoroutine(_playPercentAnim(m_kResult.m_nOriPercent, m_kResult.m_nCurPercent));
    }

    System.Collections.IEnumerator _playPercentAnim(int nOriPercent, int nCurPercent)
    {
        // The starting percent is shown at once, and the coroutine waits one frame before
        // stepping.
        setPercentDisplay(nOriPercent);

        yield return null;

        int nCurAnimPercent = nOriPercent;

        while (true)
        {
            // Raises the percent by one every half second. Example: from 40 to 43 it shows 41, 42
            // and 43, and the fourth wait ends the loop, about 2 seconds in all. If the current
            // value is not above the original, it waits once and stops.
            yield return new WaitForSeconds(0.5f);

            if (nCurAnimPercent < nCurPercent)
            {
                ++nCurAnimPercent;
                setPercentDisplay(nCurAnimPercent);
            }
            else
            {
                break;
            }
        }

        // At 100 or more, the percent display is swapped for the got description and only confirm
        // is offered. Below that, change and continue are shown.
        if (nCurPercent >= 100)
        {
            m_kGotDesc.SetActive(true);
            m_kGotPercentTex.gameObject.SetActive(false);
            m_lblGotPercent.gameObject.SetActive(false);

            m_kConfirm.SetActive(true);
            m_kContinueBtn.SetActive(false);
        }
        else
        {
            m_kGotDesc.SetActive(false);
            m_kChangeBtn.SetActive(true);
            m_kContinueBtn.SetActive(true);
        }
    }

    void setPercentDisplay(int nPercent)
    {
        m_lblGotPercent.text = UTF8String.ActivityGoldCardPercentDesc(nPercent);
        // The shader cutoff follows the percent: for example, 75 sets _AlphaCutoff to 0.75.
        m_kGotPercentTex.material.SetFloat("_AlphaCutoff", nPercent / 100f);
    }
}
