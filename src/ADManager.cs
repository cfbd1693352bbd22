/*
 * Loads and shows Google Mobile Ads banner, interstitial and rewarded video ads through one
 * scene-wide instance. Init must run before any show or hide call, because it creates the banner
 * and interstitial those calls use. Interstitials are requested again after closing or when one is
 * not ready. The rewarded video is requested again after closing or when not ready. A hint stored
 * by SetHint is shown once on payout.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class ADManager : MonoBehaviour {
	
	/// <summary>
	/// Only the first ADManager to wake claims this; later ones leave it untouched.
	/// </summary>
	public static ADManager instance = null;

    #region Field 관련
    BannerView bannerView;
    InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;

	public bool IsForChapterStart;
	public int ChapterNumToMove;

    //배너
	public string android_banner_id;
	public string ios_banner_id;
    
    //전면
    public string android_interstitial_id;
    public string ios_interstitial_id;

    //보상형
    public string android_rewardBasedVideo_id;
	public string ios_rewardBasedVideo_id;


    #endregion

	HintListButton hint;
	public bool GotRewardalready = false;

	public void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void Init()
    {
        RequestBannerAd();
        RequestInterstitialAd();
        RequestRewardBasedVideoAd();
    }


    void RequestBannerAd()
    {
        string adUnitId = string.Empty;

        adUnitId = android_banner_id;
      
		bannerView = new BannerView(adUnitId, AdSize.Banner, 0, 0);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    void RequestInterstitialAd()
    {
        string adUnitId = string.Empty;

        adUnitId = android_interstitial_id;
			
        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        // Each new InterstitialAd gets this close handler, which destroys it and loads the next
        // one.
        interstitial.OnAdClosed += HandleOnInterstitialAdClosed;
    }


    public void RequestRewardBasedVideoAd()
    {
        string adUnitId = string.Empty;

        adUnitId = android_rewardBasedVideo_id;


        // The rewarded video object is the SDK's shared singleton, so repeated requests reuse it.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
	

    public void HandleOnInterstitialAdClosed(object sender, EventArgs args)
    {
        print("HandleOnInterstitialAdClosed event received.");
        interstitial.Destroy();
        RequestInterstitialAd();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {       
		// Videos started for a chapter start show no hint here.
		if(!IsForChapterStart)
		{
			if (hint == null)
			{
				return;
			}

			hint.ShowHint ();
			// Clearing the hint makes any later reward do nothing until SetHint runs again.
			hint = null;
		}
    }

    public void HandleOnRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleOnRewardBasedVideoClosed event received.");
        RequestRewardBasedVideoAd();
    }

	public void SetHint(HintListButton rewardHint)
	{
		hint = rewardHint;
	}

	public void ShowBannerAd()
	{
		if (Core.instance.user.CurrentRemoveAD)
		{
			return;
		}

		bannerView.Show();
	}

	public void HideBannerAD()
	{
		bannerView.Hide ();
	}

    public void ShowInterstitialAd()
    {
		if (Core.instance.user.CurrentRemoveAD)
		{
			return;
		}

		// An unloaded interstitial is replaced and requested again; nothing shows on this call.
		if(!interstitial.IsLoaded())
		{
			interstitial.Destroy();
			RequestInterstitialAd();
			return;
			
		}
		
		interstitial.Show ();
    }

    public void ShowRewardBasedVideoAd()
    {
		if(rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show ();
			// Removing before adding keeps one subscription per handler however many videos are
			// shown.
			rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed -= HandleOnRewardBasedVideoClosed;
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += HandleOnRewardBasedVideoClosed;
			GotRewardalready = false;

		}
		else
		{
			RequestRewardBasedVideoAd();
		}
    }
}
