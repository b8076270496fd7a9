/*
 * Rolls a list of strings through a clipped panel, one entry at a time. Each entry gets m_kTime
 * seconds, during which the label rises along an ease curve from below the clip area to above it.
 * SetData replaces the list and restarts the timer. When the total time runs out, the list is
 * dropped and updates stop.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollText : MonoBehaviour 
{	
	public UILabel m_kLabel;
	public float m_kTime;

	private AnimationCurve m_Curve;
	private float timer;
	private float m_kLabelDistance;
	private Vector3 m_kLabPos = Vector3.zero;

	List<string> mContents = new List<string>();
	private bool mHasData;

	void Start()
	{
		// Slope 3 at both ends and 0 in the middle makes the label enter fast, slow near the
		// centre and leave fast.
		Keyframe[] ks = new Keyframe[3];

		ks[0] = new Keyframe(0f,0f);
		ks[0].outTangent = 3f;
		
		ks[1] = new Keyframe(0.5f,0.5f);
		ks[1].outTangent = 0f;
		ks[1].inTangent = 0f;
		
		ks[2] = new Keyframe(1f,1f);
		ks[2].inTangent = 3f;
		
		m_Curve = new AnimationCurve(ks);

		float n_LableHalfHeight = m_kLabel.transform.localScale.y/2;
		float n_BorderHalfHeight = gameObject.GetComponent<UIPanel>().clipRange.w/2;
		float n_YOffset = n_LableHalfHeight + n_BorderHalfHeight;

		// Starts just below the clip area and travels twice the offset. For example, label height
		// 20 and clip height 60 give offset 40: start at -40, then rise 80 to +40.
		m_kLabPos.Set(m_kLabel.transform.localPosition.x,-n_YOffset,m_kLabel.transform.localPosition.z);
		m_kLabelDistance = n_YOffset*2;

		// The sample entries are used only if SetData ran before Start.
		if(!mHasData)
		{
			mContents.Add("1杀");
			mContents.Add("+100");
			mContents.Add("2杀");
			mContents.Add("+200");
			mContents.Add("3杀");
			mContents.Add("+300");
		}
	}
	
	void Update ()
	{
		if(mContents == null)
			return;

		timer+= Time.deltaTime;

		if(timer<m_kTime*mContents.Count)
		{
			float timeIndex = timer/m_kTime;
			// The integer part of timeIndex selects the entry and its fraction gives progress
			// within it. With m_kTime 2 and timer 5, entry 2 is shown at 0.5 progress.
			m_kLabel.transform.localPosition = m_kLabPos+new Vector3(0,m_Curve.Evaluate(timeIndex-(int)timeIndex)*m_kLabelDistance,0);
			m_kLabel.text = mContents[(int)timeIndex];
		}
		else
		{
			mContents = null;
		}
	}

	public void SetData(List<string> data)
	{
		mContents = data;
		mHasData = true;
		timer = 0;
	}
}
