//Stand-in for Google Mobile Ads, an ad service that is not rebuilt: a request is filled at once,
//and a shown interstitial is a console line naming its ad unit.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() {
				return new AdRequest ();
			}
		}
	}

	public class InterstitialAd
	{
		private string adUnitId;
		private bool loaded = false;

		public InterstitialAd(string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request) {
			loaded = true;
		}

		public bool IsLoaded() {
			return loaded;
		}

		public void Show() {
			Console.WriteLine ("interstitial " + adUnitId);
		}
	}
}
