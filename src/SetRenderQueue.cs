/*
 * Adds mRendererQueue to each shader's own render queue on every material of the child renderers
 * each frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetRenderQueue : MonoBehaviour {
	
	public int mRendererQueue = 0;
	Renderer[] mRd = null;
	// Use this for initialization
	void Start () {
		// Renderers are collected once, so children added later are not covered.
		mRd = GetComponentsInChildren<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
	
	if(mRd != null && mRd.Length > 0)
	{
		foreach(Renderer rd in mRd)
		{
			if(rd != null && rd.sharedMaterials != null && rd.sharedMaterials.Length > 0)
			{
				foreach(Material mat in rd.sharedMaterials)
				{
					if(mat == null) continue;
					// With shader queue 3000 and offset 5 the value is 3005. sharedMaterials
					// changes every renderer that uses these materials.
					mat.renderQueue = mat.shader.renderQueue + mRendererQueue;
				}
			}
		}
	}
	}
}
