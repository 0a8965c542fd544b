using UnityEngine;
using Ads;

/// <summary>
/// Keeps one interstitial ad loaded and reports its states through EventDispatcher.
/// </summary>
public class AdmobScript : MonoBehaviour {

	private InterstitialAd interstitial;

	void Start() {
		requestInterstitial();
	}

	/// <summary>
	/// Returns false when no ad is loaded. Otherwise the ad is shown, and its close is reported as
	/// Closed.
	/// </summary>
	public bool showInterstitial() {
		if(interstitial == null || !interstitial.IsLoaded()) {
			return false;
		}

		interstitial.Show();
		return true;
	}

	private void requestInterstitial() {
		interstitial = new InterstitialAd("YOUR_INTERSTITIAL_ID");
		interstitial.AdLoaded += () => EventDispatcher.AdmobInterstitialStateChanged(GameManager.AdmobState.Loaded);
		interstitial.AdFailedToLoad += () => EventDispatcher.AdmobInterstitialStateChanged(GameManager.AdmobState.Failed);
		interstitial.AdOpened += () => EventDispatcher.AdmobInterstitialStateChanged(GameManager.AdmobState.Opened);
		interstitial.AdClosed += interstitialClosed;
		interstitial.LoadAd();
	}

	private void interstitialClosed() {
		EventDispatcher.AdmobInterstitialStateChanged(GameManager.AdmobState.Closed);
		requestInterstitial();
	}
}
