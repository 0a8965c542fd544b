// Stand-in for the ad network's interstitial ads: an ad service, so not rebuilt. An ad loads at once
// (a test may set noFill, and none comes) and a shown ad closes at once; each step is printed.
using System;

namespace Ads {
	public class InterstitialAd {
		public static bool noFill;
		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public event Action AdLoaded;
		public event Action AdFailedToLoad;
		public event Action AdOpened;
		public event Action AdClosed;

		public bool IsLoaded() {
			return loaded;
		}

		public void LoadAd() {
			loaded = !noFill;
			Console.WriteLine("ad " + adUnitId + (loaded ? " loaded" : " failed to load"));
			(loaded ? AdLoaded : AdFailedToLoad)?.Invoke();
		}

		public void Show() {
			if(!loaded) {
				return;
			}
			loaded = false;
			Console.WriteLine("ad " + adUnitId + " shown");
			AdOpened?.Invoke();
			Console.WriteLine("ad " + adUnitId + " closed");
			AdClosed?.Invoke();
		}
	}
}
