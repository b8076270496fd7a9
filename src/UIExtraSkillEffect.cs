/*
 * Shows a card picture for a skill effect and destroys itself once more than 1.5 seconds of frame
 * time have accumulated.
 */
using UnityEngine;

public class UIExtraSkillEffect : MonoBehaviour {

    private const float m_fAutoDestroy = 1.5f;
    public GameObject m_kPanelBigCard = null;           //卡图
    public UITexture m_kSkillName = null;               //技能名称
    UIRemoteCard m_kCard = null;                        //远程卡
    float m_fTime = 0.0f;

    void Start () 
    {
	}

    // Update is called once per frame
    void Update()
    {
        m_fTime += Time.deltaTime;
        if(m_fTime > m_fAutoDestroy)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    public void Init(int nCardID)
    {
        //设置卡图
        Card cardInfo = new Card(nCardID, 1, 0);
        // Each call fetches a new remote card from the factory and parents it under the card
        // panel.
        m_kCard = UICardFactory.GetUIRemoteCard();
        m_kCard.SetReomoteCard(cardInfo);
        m_kCard.gameObject.SetActive(true);
        UIManager.AddChild(m_kPanelBigCard, m_kCard.gameObject);
    }
}
