using UnityEngine;

public class LoopScript : MonoBehaviour {

    public float LoopTime = 5;
    float m_fTmpTime = 0;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (gameObject.activeSelf)
        {
            m_fTmpTime += Time.deltaTime;

            if (m_fTmpTime >= LoopTime)
            {
                // Turning the object off and on runs OnDisable and OnEnable, restarting it every
                // LoopTime seconds (5 by default).
                gameObject.SetActive(false);
                gameObject.SetActive(true);
                m_fTmpTime = 0;
            }
        }
	}
}
