// Stand-in for NGUI's UISprite: keeps the name of its atlas sprite and its colour; there is no atlas and nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";

	public string spriteName {
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	// NGUI sizes the widget to its atlas sprite's pixel size; with no atlas the size stays.
	public void MakePixelPerfect()
	{
	}
}
