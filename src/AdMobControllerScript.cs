using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Rewarded video ads: input is blocked while one is on, and its reward is added to TotalCoins.
/// </summary>
public class AdMobControllerScript : MonoBehaviour {

	public static AdMobControllerScript instance;
	public static bool isInputEnabled = true;

	public string rewardedAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";

	RewardBasedVideoAd rewardBasedVideo;

	void Awake () {
		instance = this;

		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdLoaded += HandleAdLoaded;
		rewardBasedVideo.OnAdFailedToLoad += HandleAdFailedToLoad;
		rewardBasedVideo.OnAdRewarded += HandleAdRewarded;
		rewardBasedVideo.OnAdClosed += HandleAdClosed;
	}

	void OnDestroy () {
		// The ad object outlives the scene, so each menu unsubscribes its own handlers.
		rewardBasedVideo.OnAdLoaded -= HandleAdLoaded;
		rewardBasedVideo.OnAdFailedToLoad -= HandleAdFailedToLoad;
		rewardBasedVideo.OnAdRewarded -= HandleAdRewarded;
		rewardBasedVideo.OnAdClosed -= HandleAdClosed;
	}

	public void LoadRewardBasedAd () {
		isInputEnabled = false;

		rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedAdUnitId);
	}

	void HandleAdLoaded (object sender, EventArgs args) {
		rewardBasedVideo.Show();
	}

	void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		isInputEnabled = true;
	}

	void HandleAdRewarded (object sender, Reward args) {
		PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins", 0) + (int)args.Amount);
	}

	void HandleAdClosed (object sender, EventArgs args) {
		isInputEnabled = true;
	}
}
