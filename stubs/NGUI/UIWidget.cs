// Stand-in for NGUI's UIWidget: keeps colour, alpha and size; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color {
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha {
		get { return mColor.a; }
		set {
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public int width {
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	public int height {
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; }
	}
}
