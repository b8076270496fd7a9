/*
 * Reveals a repeated battle's results one entry at a time. Start clones the item template into
 * five rows under the grid, destroys the template and hides the OK button. SetShow arms Update,
 * which reads the result list from player data, fills the rows and starts a chain of _UpdateDetail
 * calls two seconds apart. Each call shows the next row and scrolls the spring panel to it; after
 * the fifth row the OK button appears, and pressing it hides the panel.
 */
using System;
using UnityEngine;
using sanguoprotocol;

public class UITuituRepeatBattleResult : MonoBehaviour {

    public  GameObject  m_btnOK;
    public  GameObject  m_kItem;
    public  GameObject  m_kGrid;
	public GameObject m_kTip;

    private UITuituRepeatBattleResultItem[] m_kItems = new UITuituRepeatBattleResultItem[ms_iRepeatCount];
    public static int ms_iRepeatCount = 5;

    private bool                m_bShow = false;

    private bool                m_bShowDetail = false;
    /// <summary>
    /// Index of the next row to reveal; -1 while no reveal is running.
    /// </summary>
    private int                 m_iIndex = -1;
    private SpringPanel          m_kSpring;
    void Start(){
        UIEventListener.Get( m_btnOK ).onClick += OnClose;

        for( int i = 0; i < ms_iRepeatCount; ++i ){
            GameObject collectGameObject;
            collectGameObject = NGUITools.AddChild(m_kGrid.gameObject, m_kItem);
            m_kItems[i] = collectGameObject.GetComponent<UITuituRepeatBattleResultItem>();
            if(m_kItems[i] != null)
                m_kItems[i].gameObject.SetActive(true);
        }
        Destroy(m_kItem);
        m_kSpring = GetComponentInChildren<SpringPanel>();

        m_btnOK.SetActive( false );
    }

    public void SetShow(){
        m_bShow = true;
        // Hiding OK again keeps the panel from being dismissed before the new reveal finishes.
        m_btnOK.SetActive( false );
    }

    private void Update(){
        // If the data is not there yet, m_bShow stays true and Update retries on the next frame.
        if( m_bShow ){RepeatBattleResultList kList = PlayerData.Instance().GetDataObject<RepeatBattleResultList>( DataTypeIndex.DTI_BattleResultAsset );
            if( kList == null ){
                return;
            }

            // iCount advances only for existing rows, so data fills the non-null rows in order;
            // rows beyond the result count keep whatever data they last had.
            int iCount = 0;
            for( int i = 0; i < ms_iRepeatCount; ++i ){
                if( m_kItems[i] != null ){
                    m_kItems[i].gameObject.SetActive( false );
                    if( iCount < kList.kResult.Count ){
                        m_kItems[i].SetData( kList.kResult[iCount] );
                    }
                    iCount++;
                }
            }

            m_bShowDetail = true;
            m_iIndex = 0;
            Invoke( "_UpdateDetail",2.0f );

            m_bShow = false;
        }
    }

    private void OnClose( GameObject kGo ){
        gameObject.SetActive( false );
    }

    void _UpdateDetail(){
        if( !m_bShowDetail ){
            return;
        }

        if( m_iIndex < 0 ){
            return;
        }
        
        // Rows appear at 2, 4, 6, 8 and 10 seconds and the OK button at 12.
        if( m_iIndex < ms_iRepeatCount ){
            m_kItems[m_iIndex].gameObject.SetActive( true );
            if (m_kSpring != null )
            {
                // Scrolls 370 units per row, offset by -20: row 0 → -20, row 2 → 720.
                m_kSpring.target.y = m_iIndex * 370 - 20;
                m_kSpring.enabled = true;
            }
            m_iIndex++;
            Invoke( "_UpdateDetail",2.0f );
        }else{
            m_iIndex = -1;
            m_bShowDetail = false;
            m_btnOK.SetActive( true );
        }
    }
}
