// Stand-in for NGUI's UIPanel: keeps its depth and clipping rectangle; nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange;

	public int depth {
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector4 clipRange {
		get { return mClipRange; }
		set { mClipRange = value; }
	}
}
