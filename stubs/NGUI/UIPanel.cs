// Stand-in for NGUI's UIPanel: keeps its depth, clipping rectangle and alpha; nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange;
	[SerializeField] float mAlpha = 1f;

	public int depth {
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector4 clipRange {
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
