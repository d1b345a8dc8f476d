// Stand-in for NGUI's UILabel: keeps its text and colour; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text {
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
