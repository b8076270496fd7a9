/*
 * Fills one leaderboard row with the name (cut to 10 characters), power text and rank number. It
 * also parents a new portrait under the head slot and shrinks that slot. The viewing player's own
 * row is drawn in yellow and every other row in white.
 */
using UnityEngine;

public class UIGameRankItem : MonoBehaviour
{
    public GameObject m_kHead;
    public UILabel m_kName;
    public UILabel m_kZhanli;
    public UILabel m_kRank;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Fill(int rank, int csvid, string name, string zhanli, bool bself)
    {
        m_kName.text = CSVUtility.TruncName(name, 10);
        m_kZhanli.text = zhanli;
        m_kRank.text = rank.ToString();

        UIPortraitById i = UICardFactory.GetUIPortraitById();
        UIManager.AddChild(m_kHead, i.gameObject);
        i.gameObject.SetActive(true);
        // A csv id with no card entry falls back to a fixed id, so the portrait is always given
        // some card to show.
        if (CSVCard.Instance().GetItem(csvid) != null)
        {
            i.SetId(csvid);
        }
        else
        {
            i.SetId(15);
        }

        m_kHead.transform.localScale = Vector3.one * 0.64f;

        // The head slot's own UITexture is removed after the portrait has been parented under it.
        GameObject.Destroy(m_kHead.GetComponent<UITexture>());

        if (bself)
        {
            m_kRank.color = Color.yellow;
            m_kName.color = Color.yellow;
            m_kZhanli.color = Color.yellow;
        }
        else
        {
            m_kRank.color = Color.white;
            m_kName.color = Color.white;
            m_kZhanli.color = Color.white;
        }
    }
}
