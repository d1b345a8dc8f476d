// Stand-in for the iOS App Store purchase plug-in's AppStorePurchase: there is no App Store here, so every transaction and restore ends unpaid.
using System;
using UnityEngine;

public static class AppStorePurchase
{
	// The plug-in's error code for a failed (not cancelled: that is 3) transaction.
	const int ErrorFailed = 1;

	public static void StartTransaction(string productId)
	{
		Debug.Log("AppStore transaction " + productId + ": no store, not paid");
	}

	public static void Restore()
	{
		Debug.Log("AppStore restore: no store, nothing restored");
	}

	public static int GetError()
	{
		return ErrorFailed;
	}

	public static DateTime PurchaseTime()
	{
		return DateTime.MinValue;
	}

	public static string RestoreItems()
	{
		return string.Empty;
	}
}
