// Stand-in for the Google Mobile Ads SDK, kept to the members this project calls: no network, a
// loaded ad is ready at once.
using System;

namespace GoogleMobileAds.Api;

public static class MobileAds
{
    public static void Initialize(string appId) { }
}

public class AdRequest
{
    public class Builder
    {
        public AdRequest Build() => new AdRequest();
    }
}

#pragma warning disable CS0067
public class InterstitialAd
{
    bool loaded;
    public event EventHandler<EventArgs> OnAdOpening, OnAdClosed, OnAdFailedToLoad;
    public InterstitialAd(string adUnitId) { }
    public void LoadAd(AdRequest request) => loaded = true;
    public bool IsLoaded() => loaded;
    public void Show()
    {
        if (!loaded) return;
        loaded = false;
        Console.WriteLine("Interstitial ad shown");
        OnAdOpening?.Invoke(this, EventArgs.Empty);
        OnAdClosed?.Invoke(this, EventArgs.Empty);
    }
    public void Destroy() => loaded = false;
}

// One shared instance, so handlers added on each use stay attached. Loading never fails.
public class RewardBasedVideoAd
{
    bool loaded;
    public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
    public event EventHandler<EventArgs> OnAdOpening, OnAdClosed, OnAdRewarded, OnAdFailedToLoad;
    public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
    public bool IsLoaded() => loaded;
    public void Show()
    {
        if (!loaded) return;
        loaded = false;
        Console.WriteLine("Rewarded video shown");
        OnAdOpening?.Invoke(this, EventArgs.Empty);
        OnAdRewarded?.Invoke(this, EventArgs.Empty);
        OnAdClosed?.Invoke(this, EventArgs.Empty);
    }
}
#pragma warning restore CS0067
