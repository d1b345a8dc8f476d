// Stand-in for Google Mobile Ads' AdRequest and its Builder: an empty request; no ad is fetched.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
