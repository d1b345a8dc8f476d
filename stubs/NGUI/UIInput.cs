// Stand-in for NGUI's UIInput: keeps the value that the on-screen keyboard types, and submits it on Enter.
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

	// The on-screen keyboard: the text typed replaces the value, and Enter submits it.
	internal void HostKeyboard(string text)
	{
		value = text;
		EventDelegate.Execute(onSubmit);
	}
}
