// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a plain ad service, shaped like the
// SDK's classes only as far as the project's API class uses them. Ads load at once, inside LoadAd,
// unless the setting MobileAds.Fill is off, in which case nothing loads.
// A banner is shown once loaded and keeps whether it is shown (logged when it changes); an
// interstitial's Show raises OnAdClosed; a rewarded ad's Show raises OnUserEarnedReward, then
// OnAdClosed. A shown interstitial or rewarded ad is used up: the caller makes and loads another.
// The SDK's failed-to-load event is left out: its argument type, AdFailedToLoadEventArgs, is the
// project's own (src/GoogleMobileAds/Api), which the stand-ins' assembly cannot see.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Whether ad requests are filled; off stands for no network or no ad to serve.</summary>
        public static bool Fill = true;
        static MobileAds() { Engine.Resetting += () => Fill = true; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public enum AdPosition { Top = 0, Bottom = 1 }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class Reward : EventArgs { }

    /// <summary>What the ad kinds share: loading and the closed event.</summary>
    public abstract class AdBase
    {
        protected bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request)
        {
            if (!MobileAds.Fill) return;
            loaded = true;
            Loaded();
        }

        protected virtual void Loaded() { }
        protected void RaiseClosed() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    public class BannerView : AdBase
    {
        /// <summary>Whether the banner is on screen.</summary>
        public bool IsShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        protected override void Loaded() => SetShown(true);
        public void Show() => SetShown(loaded);
        public void Hide() => SetShown(false);

        void SetShown(bool value)
        {
            if (IsShown == value) return;
            IsShown = value;
            Debug.Log(value ? "Ad: banner shown" : "Ad: banner hidden");
        }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) { }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ad: interstitial shown and closed");
            RaiseClosed();
        }
    }

    public class RewardedAd : AdBase
    {
        public event EventHandler<Reward> OnUserEarnedReward;

        public RewardedAd(string adUnitId) { }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ad: rewarded video shown to the end and closed");
            OnUserEarnedReward?.Invoke(this, new Reward());
            RaiseClosed();
        }
    }
}
