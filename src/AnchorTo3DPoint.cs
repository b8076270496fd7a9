/*
 * Keeps UI objects pinned to fixed world-space points by projecting each point through the nearest
 * ancestor UIRoot and the main camera, at most once per m_fSyncTime seconds. On the same tick it
 * shows or hides objects in pairs, depending on whether the camera's local z lies inside each
 * configured range.
 */
using UnityEngine;

public class AnchorTo3DPoint : MonoBehaviour {
	public GameObject[] m_kGos;
	public Vector3[] m_kPoints;
	public float[] m_kRangeZ1;
	public float[] m_kRangeZ2;
	public float m_fSyncTime;

	private UIRoot m_kRoot;
	private float m_fDelta;

	// Use this for initialization
	void Start () {
		// The search starts at the parent, not at this object, and stops at the first UIRoot it
		// finds; if none is found, m_kRoot stays null and Update returns at once.
		Transform kcurTF = transform.parent;
		while(kcurTF != null) {
			if((m_kRoot = kcurTF.GetComponent<UIRoot>()) != null)
				break;

			kcurTF = kcurTF.parent;
		}

		// Each point drives the object with the same index, so a length mismatch disables the
		// component; if either array is null, no check is made.
		if(m_kGos != null && m_kPoints != null) {
			if(m_kGos.Length != m_kPoints.Length) {
				enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(m_kRoot == null)
			return;

		m_fDelta += Time.deltaTime;
		if(m_fDelta > m_fSyncTime) {
			int i = 0, len = 0;
			m_fDelta = 0f;

			for(i = 0, len = m_kPoints.Length; i < len; i++) {
				Vector3 kPos = m_kRoot.TransformToUIPos(Camera.main, m_kPoints[i]);
				m_kGos[i].transform.localPosition = kPos;
			}

			float fZ = Camera.main.transform.localPosition.z;
			for(i = 0, len = m_kRangeZ1.Length; i < len; i++) {
				// Either bound order works: with Z1 = 10 and Z2 = 2, fZ = 5 is inside. A z equal
				// to either bound counts as outside. Range i controls objects 2i and 2i+1.
				if(fZ > m_kRangeZ1[i] && fZ < m_kRangeZ2[i] || fZ < m_kRangeZ1[i] && fZ > m_kRangeZ2[i]) {
					m_kGos[i*2].SetActive(true);
					m_kGos[i*2+1].SetActive(true);
				}
				else {
					m_kGos[i*2].SetActive(false);
					m_kGos[i*2+1].SetActive(false);
				}
			}
		}
	}
}
