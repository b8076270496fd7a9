/*
 * Exposes a UIWidget's colour as four float fields that other animation can drive, copying them
 * into the widget every frame.
 */
using UnityEngine;

// 用于其他动画控制NGUI颜色
[RequireComponent(typeof(UIWidget))]
public class NGUIColorWrapper : MonoBehaviour {

	private UIWidget mWidget;
	public float r = 1;
	public float g = 1;
	public float b = 1;
	public float a = 1;
	
	void Awake()
	{
		mWidget = GetComponent<UIWidget>();
	}

	/// <summary>
	/// Runs every frame, so a change to r, g, b or a appears on the next frame.
	/// </summary>
	void Update(){
		mWidget.color = new Color(r, g, b, a);
	}

	public void SetColor(Color clr){
		r = clr.r;
		g = clr.g;
		b = clr.b;
		a = clr.a;
	}
}
