// Stand-in for Google Mobile Ads' InterstitialAd: loaded after LoadAd, used up by Show; kept as state and logged, no ad is shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		bool m_loaded;

		public InterstitialAd(string adUnitId)
		{
			AdUnitId = adUnitId;
		}

		public string AdUnitId { get; private set; }

		public int ShowCount { get; private set; }

		public bool Destroyed { get; private set; }

		public void LoadAd(AdRequest request)
		{
			m_loaded = !Destroyed;
			Debug.Log("AdMob interstitial " + AdUnitId + " load");
		}

		public bool IsLoaded()
		{
			return m_loaded;
		}

		public void Show()
		{
			if (m_loaded) {
				m_loaded = false;
				ShowCount++;
			}
			Debug.Log("AdMob interstitial " + AdUnitId + " show");
		}

		public void Destroy()
		{
			m_loaded = false;
			Destroyed = true;
			Debug.Log("AdMob interstitial " + AdUnitId + " destroy");
		}
	}
}
