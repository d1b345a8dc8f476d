// Stand-in for NGUI's UIButton: an enabled flag mirrored on the collider, and the onClick delegates run when the object is clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled {
		get {
			if (!enabled || !mIsEnabled) {
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set {
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) {
				col.enabled = value;
			}
		}
	}

	void OnClick()
	{
		if (isEnabled) {
			EventDelegate.Execute(onClick);
		}
	}
}
