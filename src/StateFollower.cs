/*
 * Mirrors this object's enabled state onto every m_kFollowers object: enabling activates them and
 * disabling deactivates them. A null array is skipped.
 */
using UnityEngine;

public class StateFollower : MonoBehaviour {

	public GameObject[] m_kFollowers;

	void OnEnable()
	{
		if( m_kFollowers != null )
		foreach(GameObject kGameObject in m_kFollowers )
		{
			kGameObject.SetActive(true);
		}
	}

	void OnDisable()
	{
		if( m_kFollowers != null )
		foreach(GameObject kGameObject in m_kFollowers )
		{
			kGameObject.SetActive(false);
		}
	}
}
