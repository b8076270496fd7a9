/*
 * Shows one summary entry of a team battle record as two portraits with names, attacker in slot 0
 * and defender in slot 1, with one side tinted grey and crossed. SetIndex stores the entry's
 * position, and SetCenter then hides the entry unless it lies within two positions of the given
 * center, so SetIndex has to be called first. Fill copies the record's names and head textures
 * into the two slots and keeps the record for later reads.
 */
using UnityEngine;

public class UIRecordAbstract : MonoBehaviour
{
    //插入怪物按钮,用于观看战报
    public GameObject m_kBtnWatch;
    //标注叉叉的数组
    public GameObject[] m_kTexCross = new GameObject[2];
    //头像数据
    public UITexture[] m_kTexHead = new UITexture[2];
    //名字数据
    public UILabel[] m_kName = new UILabel[2];
    //战报中摘要的编号
    private int m_nIndex = -1;
    //战报中摘要的父节点(代表轮次)的编号
    public int m_nRound { get; private set; }
    //战队编号
    public int m_nTeamid  { get; private set; }
    //摘要信息
    public SYSTeamBattleSystem.RecordAbstract m_kRecord { get; private set; }

    //设置战报摘要的索引
    public void SetIndex(int index)
    {
        m_nIndex = index;
    }

    //设置以center为中心
    public void SetCenter(int center)
    {
        // This keeps a five-entry window around the center: with center 7, indexes 5 to 9 stay
        // visible while 4 and 10 are hidden. The default index of -1 hides the entry for any
        // center of 2 or more.
        if ( Mathf.Abs(m_nIndex-center) > 2)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
    
    }

    //填充摘要内容
    public void Fill(SYSTeamBattleSystem.RecordAbstract record)
    {
        m_kRecord = record;         
        //对承载数据赋值
        m_kName[0].text = record.attackname;
        RenderUtility.LoadUITexture(m_kTexHead[0], CSVUtility.GetHeadPath(record.attackavatar), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UITexture/card_list/who_small");         

        m_kName[1].text = record.defencename;
        RenderUtility.LoadUITexture(m_kTexHead[1], CSVUtility.GetHeadPath(record.defenceavatar), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UITexture/card_list/who_small");
       
        //战胜方为正常显示,失败方为灰度
        int nloser = record.win?0:1;
        m_kTexHead[nloser].color = Color.white;
        m_kTexCross[nloser].SetActive(false);        
        m_kTexHead[1-nloser].color = new Color(101/255.0f,101/255.0f,101/255.0f);
        m_kTexCross[1 - nloser].SetActive(true);
    }
    
}
