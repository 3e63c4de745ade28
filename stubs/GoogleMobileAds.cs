// Stand-in for the Google Mobile Ads SDK: a reward video that is ready once loaded and rewards as soon as it is shown, and a banner.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        bool loaded;

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        // A shown video is used up until it is loaded again.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }

    public class BannerView
    {
        public bool visible;

        public BannerView(string adUnitId) { }

        public void Show() { visible = true; }

        public void Hide() { visible = false; }
    }
}
