// Stand-in for NGUI's UIInput: keeps the typed value; typed text arrives as NGUI's OnInput message and Enter submits it.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";

	public string value {
		get { return mValue; }
		set { mValue = value ?? ""; }
	}

	void OnInput(string input)
	{
		foreach (char c in input) {
			if (c == '\b') {
				if (mValue.Length > 0) {
					mValue = mValue.Substring(0, mValue.Length - 1);
				}
			} else if (c == '\r' || c == '\n') {
				EventDelegate.Execute(onSubmit);
			} else if (c >= ' ') {
				mValue += c;
			}
		}
	}
}
