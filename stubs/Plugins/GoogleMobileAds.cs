// Stand-in for the Google Mobile Ads plug-in, an ad service that is not rebuilt: it serves blank
// ads. LoadAd raises OnAdLoaded (or OnAdFailedToLoad while a test sets AdService.LoadError),
// IsLoaded holds until Show, and Show prints that an ad was shown and raises the events a shown ad
// raises. An interstitial is used once: after it was shown, its loads fail.
using System;

namespace GoogleMobileAds.Api
{
    public static class AdService
    {
        /// <summary>
        /// When set (by a test), every load fails with this message.
        /// </summary>
        public static string LoadError;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public abstract class BlankAd
    {
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void Load(string error = null)
        {
            error = error ?? AdService.LoadError;
            if (error != null)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Console.WriteLine("Ad shown: " + GetType().Name);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Shown();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Shown()
        {
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class BannerView : BlankAd
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }
    }

    public class InterstitialAd : BlankAd
    {
        private bool shown;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load(shown ? "This interstitial was shown already; make a new one" : null);
        }

        protected override void Shown()
        {
            shown = true;
        }
    }

    public class RewardBasedVideoAd : BlankAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        protected override void Shown()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
