/*
 * Lazily asks UIManager for a weapon detail view, parents it under this object at unit scale and z
 * = -5, and refreshes that same view with the weapon on every SetData call.
 */
using UnityEngine;

public class UITuituWeaponTip : MonoBehaviour {
    private UIWeaponSelectDetail    m_kWeapon;

    private void Start(){
        
    }

    public void SetData( MagicWeapon rData ){
        if( m_kWeapon == null ){
            m_kWeapon = Singleton<UIManager>.Instance().ShowWeaponTip().GetComponent<UIWeaponSelectDetail>();
           
            m_kWeapon.transform.parent = gameObject.transform;
            m_kWeapon.transform.localScale = new Vector3( 1.0f,1.0f,1.0f );
            m_kWeapon.transform.localPosition = new Vector3( 0.0f,0.0f,-5.0f );
        }
        m_kWeapon.SetData( rData ,true );
    }
}
