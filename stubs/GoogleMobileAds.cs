// Stand-in for the ad service (AdMob), not the service: a rewarded video that loads, shows, rewards
// 10 coins and closes at once, each step logged.
using System;
using UnityEngine;

#pragma warning disable CS0067

namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build () { return new AdRequest(); }
		}
	}

	public class Reward : EventArgs {
		public double Amount;
	}

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class RewardBasedVideoAd {
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd (AdRequest request, string adUnitId) {
			Debug.Log("Ad: rewarded video loaded for " + adUnitId);
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show () {
			Debug.Log("Ad: rewarded video shown, reward 10 coins");
			OnAdRewarded?.Invoke(this, new Reward { Amount = 10 });
			Debug.Log("Ad: rewarded video closed");
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
