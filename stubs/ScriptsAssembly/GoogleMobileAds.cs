// Stand-in for the Google Mobile Ads Unity plug-in (legacy v3 API: BannerView, InterstitialAd,
// RewardBasedVideoAd): a plain ad network. A load succeeds on the next frame; a show raises
// opening, then (interstitials and videos) closed a moment later; a rewarded video pays its
// reward before it closes. Compiled into the scripts' assembly, beside the plug-in's one file
// that the project holds (AdFailedToLoadEventArgs).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is ignored here, whereas the plug-in marks that device to get test
            /// ads.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        protected bool loaded;
        protected abstract string Name { get; }

        protected void Load()
        {
            AdScreen.Record(Name, "load");
            Engine.Later(() => { loaded = true; if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); });
        }
        protected void Opening() { AdScreen.Show(Name, this); if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty); }
        protected void Closed() { AdScreen.Hide(Name, this); if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); }
        public void Destroy() { loaded = false; AdScreen.Hide(Name, this); }
    }

    public class BannerView : AdBase
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }
        readonly AdPosition position;
        protected override string Name { get { return "AdMob banner (" + position + ")"; } }
        public void LoadAd(AdRequest request) { Load(); }
        /// <summary>
        /// This stub raises OnAdOpening when the banner is shown. In the plug-in, a banner's
        /// OnAdOpening comes from a tap on the ad.
        /// </summary>
        public void Show() { if (loaded) Opening(); }
        public void Hide() { AdScreen.Hide(Name, this); }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) { }
        protected override string Name { get { return "AdMob interstitial"; } }
        public void LoadAd(AdRequest request) { Load(); }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Opening();
            Engine.Later(Closed, AppLovin.ShowFrames);
        }
    }

    public class RewardBasedVideoAd : AdBase
    {
        static RewardBasedVideoAd _instance;
        public static RewardBasedVideoAd Instance { get { return _instance ?? (_instance = new RewardBasedVideoAd()); } }
        /// <summary>
        /// Raised with empty EventArgs, whereas the plug-in passes a Reward that carries a type and
        /// an amount.
        /// </summary>
        public event EventHandler<EventArgs> OnAdRewarded;
        protected override string Name { get { return "AdMob rewarded video"; } }
        public void LoadAd(AdRequest request, string adUnitId) { Load(); }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Opening();
            Engine.Later(() =>
            {
                AdScreen.Record(Name, "reward");
                if (OnAdRewarded != null) OnAdRewarded(this, EventArgs.Empty);
                Closed();
            }, AppLovin.ShowFrames);
        }
    }
}
