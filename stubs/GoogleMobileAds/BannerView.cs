// Stand-in for Google Mobile Ads' BannerView: load, show, hide and destroy are written to the log; no ad is shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		readonly string m_adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			m_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob banner " + m_adUnitId + " load");
		}

		public void Show()
		{
			Debug.Log("AdMob banner " + m_adUnitId + " show");
		}

		public void Hide()
		{
			Debug.Log("AdMob banner " + m_adUnitId + " hide");
		}

		public void Destroy()
		{
			Debug.Log("AdMob banner " + m_adUnitId + " destroy");
		}
	}
}
