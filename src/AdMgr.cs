/*
 * Init creates the banner and the reward video, hooks the reward handler and loads the first
 * video. Each reward adds rewardPoint, saves the points and the watch time, shows a notice and
 * loads the next video.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Banner and reward video ads. A watched video gives points, and the next can be watched
/// MagicNum.CMINTERVAL minutes later.
/// </summary>
public class AdMgr : SingletonMonoBehaviour<AdMgr> {
	[SerializeField] string bannerId = "YOUR_BANNER_AD_UNIT_ID";
	[SerializeField] string videoId = "YOUR_REWARD_AD_UNIT_ID";
	public int rewardPoint = 10;
	public DateTime lastShowCM;
	public RewardBasedVideoAd rewardBasedVideo;
	public BannerView banner;

	protected override void Init() {
		base.Init();
		banner = new BannerView(bannerId);
		rewardBasedVideo = new RewardBasedVideoAd();
		rewardBasedVideo.OnAdRewarded += HandleRewarded;
		LoadVideo();
	}

	void LoadVideo() {
		rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), videoId);
	}

	void HandleRewarded(object sender, Reward args) {
		GameMgr.Instance.AddPoint(rewardPoint);
		SaveMgr.Instance.SavePoint();
		lastShowCM = DateTime.Now;
		SaveMgr.Instance.SaveCMViewDate();
		NortificationMgr.Instance.Nortify("Get: " + rewardPoint + " point");
		LoadVideo();
	}

	public void HideBanner() {
		banner.Hide();
	}

	public void ShowBanner() {
		banner.Show();
	}

	public bool CanShowCM() {
		// Both a loaded video and the interval are needed. When nothing is saved, GameMgr sets
		// lastShowCM to DateTime.MinValue, so only the loaded check counts.
		return rewardBasedVideo.IsLoaded() && DateTime.Now >= lastShowCM.AddMinutes(MagicNum.CMINTERVAL);
	}

	public void TapCMButton() {
		// lastShowCM changes only in HandleRewarded, so a video that gives no reward starts no
		// wait.
		if (rewardBasedVideo.IsLoaded()) rewardBasedVideo.Show();
	}
}
