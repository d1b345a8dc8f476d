// Stand-in for Google Mobile Ads' BannerView: load, show, hide and destroy are kept as state and logged; no ad is shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			AdUnitId = adUnitId;
		}

		public string AdUnitId { get; private set; }

		public bool Loaded { get; private set; }

		// A loaded banner shows itself, as AdMob's does, until hidden.
		public bool Visible { get; private set; }

		public bool Destroyed { get; private set; }

		public void LoadAd(AdRequest request)
		{
			Loaded = true;
			Visible = true;
			Debug.Log("AdMob banner " + AdUnitId + " load");
		}

		public void Show()
		{
			Visible = true;
			Debug.Log("AdMob banner " + AdUnitId + " show");
		}

		public void Hide()
		{
			Visible = false;
			Debug.Log("AdMob banner " + AdUnitId + " hide");
		}

		public void Destroy()
		{
			Loaded = false;
			Visible = false;
			Destroyed = true;
			Debug.Log("AdMob banner " + AdUnitId + " destroy");
		}
	}
}
