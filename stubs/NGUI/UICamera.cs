// Stand-in for NGUI's UICamera: delivers the host's taps to the tapped object as NGUI's OnPress and OnClick messages.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The engine calls this at the start of a frame when the host taps an object.
	internal static void HostTap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) {
			Debug.Log("UICamera: tap on " + (go == null ? "a missing object" : go.name) + " ignored: not active");
			return;
		}
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) {
			Debug.Log("UICamera: tap on " + go.name + " ignored: button disabled");
			return;
		}
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null) {
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
