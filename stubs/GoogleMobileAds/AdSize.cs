// Stand-in for Google Mobile Ads' AdSize: the banner size that a BannerView is asked for.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();

		AdSize()
		{
		}
	}
}
