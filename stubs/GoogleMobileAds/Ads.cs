// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once and a shown ad runs its events to the end.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { public class Builder { public AdRequest Build() { return new AdRequest(); } } }
    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        // Test hook: when set, LoadAd raises OnAdFailedToLoad with this message.
        public static string TestLoadError;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        bool loaded;

        /// <summary>
        /// Answers at once and ignores both arguments; the SDK loads over the network and reports
        /// later.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = TestLoadError == null;
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = TestLoadError });
        }
        public bool IsLoaded() { return loaded; }
        /// <summary>
        /// Raises every event at once; the SDK raises them while the user watches.
        /// </summary>
        public void Show()
        {
            loaded = false;
            Console.WriteLine("[ads] rewarded video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        bool loaded;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            loaded = false;
            Console.WriteLine("[ads] interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
