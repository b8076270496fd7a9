/*
 * Entry panel for a gold-card activity that shows four cards. Awake creates four remote-card views
 * under the root and places them at fixed positions and a fixed scale. SetActivity reads the
 * activity by id and fills each slot's portrait, name, remote card and description, then the time
 * label. Start wraps the card names and title in a color tag for one region language.
 */
using UnityEngine;

public class UIGoldCardEntryItem : MonoBehaviour
{
    public GameObject m_kRoot;

    public UILabel m_kLableTitle;
    public UIPortraitById[] m_kUIPortrait = new UIPortraitById[CARD_COUNT];
    public UILabel[] m_kCardName = new UILabel[CARD_COUNT];
    /// <summary>
    /// Created in Awake, not assigned in the inspector.
    /// </summary>
    private UIRemoteCard[] m_kUIRemoteCard = new UIRemoteCard[CARD_COUNT];
    public UILabel[] m_kLabelDes = new UILabel[CARD_COUNT];
    public UILabel m_kTime = new UILabel();

    /// <summary>
    /// One local position per card. Each sits about 324 units below the one before.
    /// </summary>
    Vector3[] m_kCardPositon = new Vector3[]
    {
        new Vector3(-98.5f, -388.5f, -10.0f),
        new Vector3(-98.5f, -712.9f, -10.0f),
        new Vector3(-98.5f, -1037.4f, -10.0f),
        new Vector3(-98.5f, -1362.9f, -10.0f),
    };

    Vector3 m_kCardScale = new Vector3(0.64f, 0.64f, 1f);

    /// <summary>
    /// The loops use this count to index m_kCardPositon and the card arrays, so every array needs
    /// at least four entries.
    /// </summary>
    private static int CARD_COUNT = 4;

    private int m_nActivityID;
	
	void Awake()
	{
		for (int i = 0; i < CARD_COUNT; ++i)
		{
            m_kUIRemoteCard[i] = UICardFactory.GetUIRemoteCard();
			UIManager.AddChild(m_kRoot, m_kUIRemoteCard[i].gameObject);
			m_kUIRemoteCard[i].gameObject.SetActive(true);
            m_kUIRemoteCard[i].transform.localPosition = m_kCardPositon[i];
            m_kUIRemoteCard[i].transform.localScale = m_kCardScale;
		}
	}
	// Use this for initialization
	void Start () 
	{
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            for (int i = 0; i < m_kCardName.Length; ++i)
            {
                // NGUI color markup: the hex tag sets a color and "[-]" restores the previous one.
                m_kCardName[i].text = "[230700]" + m_kCardName[i].text + "[-]";
            }

            m_kLableTitle.text = "[230700]" + m_kLableTitle.text + "[-]";
        }
	}

    public void SetActivity(int nActivityID)
    {
        m_nActivityID = nActivityID;
        SYSActivityGoldCard kActivity = Singleton<SYSActivitySystem>.Instance().GetAcivity(m_nActivityID) as SYSActivityGoldCard;
        if (kActivity == null)
        {
            // If the id is missing or is not a gold-card activity, the panel is left unchanged.
            return;
        }

        for (int i = 0; i < CARD_COUNT; ++i)
        {
            int nCsvId = kActivity.GetCardCsvID(i);
            m_kUIPortrait[i].SetId(nCsvId);
            CSVCard.Item kCsvItem = CSVCard.Instance().GetItem(nCsvId);
            m_kCardName[i].text = kCsvItem.strName;
            Card kCard = new Card(nCsvId, 1, 0);
            m_kUIRemoteCard[i].SetReomoteCard(kCard);
            // Slot i takes its card id and description from the same activity index i.
            m_kLabelDes[i].text = kActivity.GetCardDes(i);
        }

        m_kTime.text = kActivity.m_strTime;
    }
}
