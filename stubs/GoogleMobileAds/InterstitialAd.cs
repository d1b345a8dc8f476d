// Stand-in for Google Mobile Ads' InterstitialAd: loaded after LoadAd, used up by Show; written to the log, no ad is shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		readonly string m_adUnitId;
		bool m_loaded;

		public InterstitialAd(string adUnitId)
		{
			m_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			m_loaded = true;
			Debug.Log("AdMob interstitial " + m_adUnitId + " load");
		}

		public bool IsLoaded()
		{
			return m_loaded;
		}

		public void Show()
		{
			m_loaded = false;
			Debug.Log("AdMob interstitial " + m_adUnitId + " show");
		}

		public void Destroy()
		{
			m_loaded = false;
			Debug.Log("AdMob interstitial " + m_adUnitId + " destroy");
		}
	}
}
