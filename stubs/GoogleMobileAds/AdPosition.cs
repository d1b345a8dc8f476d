// Stand-in for Google Mobile Ads' AdPosition: where a banner would sit on the screen.
namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		BottomRight
	}
}
