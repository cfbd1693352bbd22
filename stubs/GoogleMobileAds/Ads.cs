// Stand-in for the mobile ads plug-in (GoogleMobileAds.Api): no ad network is reached. A requested
// ad loads at once; a shown interstitial closes, and a shown rewarded video rewards and then
// closes, after it has played for a while (AdPlayer runs the time on the frames).
// Reward, AdFailedToLoadEventArgs and CustomNativeEventArgs are the plug-in's own files in src.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public AdSize(int width, int height) { }
        public static readonly AdSize Banner = new AdSize(320, 50);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class CustomNativeTemplateAd { }

    public class BannerView
    {
        /// <summary>Whether a banner stands on the screen now.</summary>
        public static bool Shown { get; private set; }
        bool loaded;
        public BannerView(string adUnitId, AdSize adSize, int x, int y) { }
        public void LoadAd(AdRequest request) { loaded = true; }
        public void Show() { if (loaded) Shown = true; }
        public void Hide() { Shown = false; }
    }

    public class InterstitialAd
    {
        /// <summary>How many interstitials have been shown.</summary>
        public static int ShowCount { get; private set; }
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { loaded = !destroyed; }
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShowCount++;
            AdPlayer.Play(1f, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        bool loaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdPlayer.Play(3f, () =>
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    // Plays a shown ad for its length, then runs what follows it.
    public class AdPlayer : MonoBehaviour
    {
        static AdPlayer player;

        public static void Play(float seconds, Action after)
        {
            if (player == null)
            {
                player = new GameObject("AdPlayer").AddComponent<AdPlayer>();
                DontDestroyOnLoad(player.gameObject);
            }
            player.StartCoroutine(player.Run(seconds, after));
        }

        IEnumerator Run(float seconds, Action after)
        {
            yield return new WaitForSecondsRealtime(seconds);
            after();
        }
    }
}
