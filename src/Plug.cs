/*
 * Wraps Google Mobile Ads and survives scene loads as Library.plug. It shows interstitial ads and
 * runs the rewarded video behind the revive option. Each ad is loaded first, and a coroutine waits
 * for the load before showing it. Audio is paused while an ad is open. A reward calls
 * Controller.ResumeGame. A failed load, or one second after a rewarded ad is shown, brings the
 * game-over panel back if the loading text is still up.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections;
public class Plug : MonoBehaviour
{
    private string adUnitId;
    private string rewardId;
    private void Awake()
    {
        Library.plug = this;
        // The object survives scene loads, and MainMenu creates one only when Library.plug is
        // unset.
        DontDestroyOnLoad(gameObject);
        string appId = "YOUR_ADMOB_APP_ID";
        adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        rewardId = "YOUR_REWARDED_AD_UNIT_ID";
        MobileAds.Initialize(appId);
    }
    public void Interstital()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) return;
        
        InterstitialAd interstitialAd = new InterstitialAd(adUnitId);
        interstitialAd.OnAdOpening += HandleOnAdOpened;
        interstitialAd.OnAdClosed += HandleOnAdClosed;
        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);
        StartCoroutine(CheckingInterstital(interstitialAd));
    }
    IEnumerator CheckingInterstital(InterstitialAd interstitial)
    {
        // Polls every frame until the ad has loaded or failed to load; a failed one is not shown.
        bool failed = false;
        interstitial.OnAdFailedToLoad += (sender, args) => failed = true;
        yield return new WaitWhile(() => !interstitial.IsLoaded() && !failed);
        if (!failed) interstitial.Show();
        interstitial.Destroy();
    }
    public void RewardVideo()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) return;

        // The rewarded ad is a shared instance, so the handlers of an earlier call come off before
        // they are added again.
        RewardBasedVideoAd reward = RewardBasedVideoAd.Instance;
        reward.OnAdOpening -= HandleOnAdOpened;
        reward.OnAdClosed -= HandleOnAdClosed;
        reward.OnAdRewarded -= HandleOnAdRewarded;
        reward.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
        reward.OnAdOpening += HandleOnAdOpened;
        reward.OnAdClosed += HandleOnAdClosed;
        reward.OnAdRewarded += HandleOnAdRewarded;
        reward.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        AdRequest request = new AdRequest.Builder().Build();
        reward.LoadAd(request, rewardId);
        StartCoroutine(CheckingReward(reward));
    }
    IEnumerator CheckingReward(RewardBasedVideoAd rewardVideo)
    {
        yield return new WaitWhile(()=> !rewardVideo.IsLoaded());
        rewardVideo.Show();
        // A real-time wait is used because game over sets Time.timeScale to 0, and a scaled wait
        // would not end.
        yield return new WaitForSecondsRealtime(1);
        EnableGameOverWindow();
    }
    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        // Pauses all audio while an ad is open; HandleOnAdClosed resumes it.
        AudioListener.pause = true;
    }
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        AudioListener.pause = false;
    }
    public void HandleOnAdFailedToLoad(object sender, EventArgs args)
    {
        EnableGameOverWindow();
    }
    public void HandleOnAdRewarded(object sender, EventArgs args)
    {
        Library.controller.ResumeGame();
    }
    static void EnableGameOverWindow()
    {
        // Acts only while the loading text is up, so it does nothing once ResumeGame has hidden
        // that text after a reward.
        if (!Library.controller.loadingText.activeSelf) return;
        Library.controller.gameOver.SetActive(true);
        Library.controller.loadingText.SetActive(false);
    }
}
