// Stand-in for NGUI's UISprite: keeps the name of its atlas sprite and its colour; there is no atlas and nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";

	public string spriteName {
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}
