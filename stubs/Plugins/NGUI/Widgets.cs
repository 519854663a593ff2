// Stand-in for the NGUI plug-in: the widgets (UIWidget, UILabel, UISprite, UI2DSprite) as plain components holding their state.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }

	// NGUI sizes the widget to its art; there is no art here.
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D { get; set; }
}
