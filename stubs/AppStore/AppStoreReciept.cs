// Stand-in for the iOS App Store purchase plug-in's AppStoreReciept: there is no receipt server here, so verifying ends with an HTTP error.
using System.Collections;
using UnityEngine;

public class AppStoreReciept : ScriptableObject
{
	public bool httpError;
	public bool parseError;
	public string productID;

	string m_reciept;

	public void SetReciept(string reciept)
	{
		m_reciept = reciept;
	}

	public IEnumerator VerifyReciept()
	{
		httpError = true;
		Debug.Log("AppStore verify receipt (" + (m_reciept == null ? 0 : m_reciept.Length) + " chars): no server");
		yield break;
	}
}
