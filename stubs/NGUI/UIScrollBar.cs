// Stand-in for NGUI's UIScrollBar: keeps its value (0 to 1); it moves no panel.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mScroll = 0f;

	public float value {
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}
}
