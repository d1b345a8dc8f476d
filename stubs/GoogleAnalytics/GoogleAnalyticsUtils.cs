// Stand-in for the Google Analytics plug-in's GoogleAnalyticsUtils: each hit (screen, event) is written to the log, nothing is sent.
using UnityEngine;

public static class GoogleAnalyticsUtils
{
	public static void SetTrackingId(string trackingId)
	{
		Debug.Log("GA tracking id " + trackingId);
	}

	public static void SendScreen(string screenName)
	{
		Debug.Log("GA screen " + screenName);
	}

	public static void SendEvent(string category, string action, string label, long value)
	{
		Debug.Log("GA event " + category + " " + action + " " + label + " " + value);
	}
}
