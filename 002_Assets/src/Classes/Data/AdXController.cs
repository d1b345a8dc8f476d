/*
 * Manages AdMob ads through static state: three bottom-right banners, one per screen context, and
 * one interstitial. init must run first, because every other method dereferences these fields
 * without a null check. It builds and loads all three banners and the interstitial, then hides the
 * banners. Each Show*Banner method makes one banner visible and hides the other two. Destroy
 * releases all four ads and nulls the fields, so init is needed again before any other call.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdXController
{
	private const string InterId = "YOUR_AD_UNIT_ID_INTERSTITIAL";

	private static InterstitialAd interstitial = null;
	private static BannerView commonView = null;
	private static BannerView playingView = null;
	private static BannerView resultView = null;

	public AdXController ()
	{

	}

	public static void init()
	{
		// Create a 320x50 banner at the bottom right of the screen.
		string commonAdUnitId = "YOUR_AD_UNIT_ID_HOME";
		// Each banner has its own unit ID and its own request, but all three share one size and
		// position, so they rely on the Show/Hide calls to avoid overlapping.
		commonView = new BannerView(commonAdUnitId, AdSize.Banner, AdPosition.BottomRight);
		AdRequest request = new AdRequest.Builder().Build();
		commonView.LoadAd(request);

		string playingAdUnitId = "YOUR_AD_UNIT_ID_FOOTER";
		playingView = new BannerView(playingAdUnitId, AdSize.Banner, AdPosition.BottomRight);
		request = new AdRequest.Builder().Build();
		playingView.LoadAd(request);

		string resultAdUnitId = "YOUR_AD_UNIT_ID_GAMEEND";
		resultView = new BannerView(resultAdUnitId, AdSize.Banner, AdPosition.BottomRight);
		request = new AdRequest.Builder().Build();
		resultView.LoadAd(request);

		CreateInterstitial ();

		// Call Hide method for Google AdMob Plugin bug for Android
		HideBanner();
	}

	public static void ShowInterstitial ()
	{
		// If no interstitial has finished loading yet, the call does nothing and nothing is queued
		// for later.
		if ( interstitial.IsLoaded ())
		{
			interstitial.Show ();
			// A replacement is created and requested right after showing, so the next call has an
			// ad loading.
			CreateInterstitial ();
		}
	}

	private static void CreateInterstitial ()
	{
		if ( interstitial != null )
		{
			interstitial = null;
		}
		interstitial = new InterstitialAd (InterId);
		AdRequest request = new AdRequest.Builder ().Build ();
		interstitial.LoadAd (request);
	}


	public static void ShowCommonBanner()
	{
		commonView.Show();
		playingView.Hide();
		resultView.Hide();
	}

	public static void ShowPlayingBanner()
	{		
		playingView.Show();
		commonView.Hide();
		resultView.Hide();
	}

	public static void ShowResultBanner()
	{		
		resultView.Show();
		commonView.Hide();
		playingView.Hide();
	}

	public static void HideBanner()
	{
		commonView.Hide();
		resultView.Hide();
		playingView.Hide();
	}

	public static void Destroy()
	{
		commonView.Destroy();
		playingView.Destroy();
		resultView.Destroy();
		interstitial.Destroy();

		commonView = null;
		playingView = null;
		resultView = null;
		interstitial = null;
	}
}
