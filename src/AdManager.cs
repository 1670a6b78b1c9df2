/*
 * Loads and shows three Google Mobile Ads formats: a smart banner docked at the bottom, an
 * interstitial and a rewarded video. Start builds the ad objects, attaches their handlers and
 * sends the first load for each. The public Show methods display an ad only when it has finished
 * loading, and otherwise just log. Reloading is driven by events: closing any ad requests a new
 * one, and a failed interstitial or rewarded load is retried after ERROR_RETRY_SECS through Invoke
 * by method name.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it stays null until this component's Start has run; a
    /// second instance overwrites it.
    /// </summary>
    public static AdManager Instance { get; private set; }

    // 広告ユニットID
    private string adBannerUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private string adInterstitialUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
    private string adRewardMovieUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ";

    // テストデバイスID
    private string testDevice = string.Empty;

    // エラー時の再試行までの秒数
    private const int ERROR_RETRY_SECS = 5;

    // 各広告
    private BannerView banner;
    /// <summary>
    /// Reassigned in Interstitial_OnAdClosed, so after each close it points at a new, not yet
    /// loaded object.
    /// </summary>
    private InterstitialAd interstitial;
    /// <summary>
    /// Taken from RewardBasedVideoAd.Instance, which is shared, so this class only attaches and
    /// detaches handlers and never destroys it.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;

    void Start()
    {
        Instance = this;

        // バナー広告のロード
        banner = new BannerView(adBannerUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Handlers are attached before RequestBanner runs so that the load and failure events of
        // the first request are received.
        banner.OnAdLoaded += Banner_OnAdLoaded;
        banner.OnAdOpening += Banner_OnAdOpening;
        banner.OnAdFailedToLoad += Banner_OnAdFailedToLoad;
        banner.OnAdLeavingApplication += Banner_OnAdLeavingApplication;
        banner.OnAdClosed += Banner_OnAdClosed;

        // インタースティシャル広告のロード
        interstitial = new InterstitialAd(adInterstitialUnitId);

        // The same five handlers are attached again to every replacement in
        // Interstitial_OnAdClosed; a handler added here but not there would stop firing after the
        // first close.
        interstitial.OnAdLoaded += Interstitial_OnAdLoaded;
        interstitial.OnAdOpening += Interstitial_OnAdOpening;
        interstitial.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad;
        interstitial.OnAdLeavingApplication += Interstitial_OnAdLeavingApplication;
        interstitial.OnAdClosed += Interstitial_OnAdClosed;

        // リワード広告のロード
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // The rewarded video object is a shared singleton, so its handlers are added again each
        // time this Start runs, and removed in OnDestroy.
        rewardBasedVideo.OnAdStarted += RewardBasedVideo_OnAdStarted;
        rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
        rewardBasedVideo.OnAdOpening += RewardBasedVideo_OnAdOpening;
        rewardBasedVideo.OnAdLeavingApplication += RewardBasedVideo_OnAdLeavingApplication;
        rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
        rewardBasedVideo.OnAdFailedToLoad += RewardBasedVideo_OnAdFailedToLoad;

        // Runs after every handler is attached; the three loads start together.
        RequestBanner();
        RequestInterstitial();
        RequestRewardBasedVideo();
    }

    /// <summary>
    /// The banner leaves the screen and the shared rewarded video stops calling this manager.
    /// </summary>
    void OnDestroy()
    {
        // Removes the native banner view; the shared rewarded object keeps existing, so only its
        // handlers are removed below.
        banner.Destroy();

        rewardBasedVideo.OnAdStarted -= RewardBasedVideo_OnAdStarted;
        rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        rewardBasedVideo.OnAdOpening -= RewardBasedVideo_OnAdOpening;
        rewardBasedVideo.OnAdLeavingApplication -= RewardBasedVideo_OnAdLeavingApplication;
        rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        rewardBasedVideo.OnAdFailedToLoad -= RewardBasedVideo_OnAdFailedToLoad;
    }

    /// <summary>
    /// バナー読み込み
    /// </summary>
    void RequestBanner()
    {
        // The request marks "SIMULATOR" and testDevice as test devices; RequestInterstitial and
        // RequestRewardBasedVideo build identical requests.
        AdRequest request = new AdRequest.Builder()
                                .AddTestDevice("SIMULATOR")
                                .AddTestDevice(testDevice)
                                .Build();

        banner.LoadAd(request);
    }

    /// <summary>
    /// インタースティシャル広告読み込み
    /// </summary>
    void RequestInterstitial()
    {
        AdRequest request = new AdRequest.Builder()
                                .AddTestDevice("SIMULATOR")
                                .AddTestDevice(testDevice)
                                .Build();

        interstitial.LoadAd(request);
    }

    /// <summary>
    /// リワード広告読み込み
    /// </summary>
    void RequestRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder()
                                .AddTestDevice("SIMULATOR")
                                .AddTestDevice(testDevice)
                                .Build();

        // The shared rewarded object is not bound to a unit when created, so the unit ID is passed
        // with each load.
        rewardBasedVideo.LoadAd(request, adRewardMovieUnitId);
    }

    /// <summary>
    ///インタースティシャル広告を表示
    /// </summary>
    public void ShowInterstitial()
    {
        // No load is started here when the ad is not ready; readiness depends on the requests made
        // in Start, on close or on retry.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            UnityEngine.Debug.Log("インタースティシャル広告はまだ準備されていません");
        }
    }

    /// <summary>
    ///リワード広告を表示
    /// </summary>
    public void ShowRewardMoview()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            UnityEngine.Debug.Log("動画広告はまだ準備されていません");
        }
    }

    #region Event Fanctions

    void Banner_OnAdLoaded(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Banner_OnAdLoaded");
    }

    void Banner_OnAdOpening(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Banner_OnAdOpening");
    }

    void Banner_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        // Banner failures only log; the banner is requested again only from Banner_OnAdClosed.
        UnityEngine.Debug.Log("Banner_OnAdFailedToLoad Message : " + e.Message);
    }

    void Banner_OnAdLeavingApplication(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Banner_OnAdLeavingApplication");
    }

    void Banner_OnAdClosed(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Banner_OnAdClosed");
        //再読み込み
        RequestBanner();
    }

    void Interstitial_OnAdLoaded(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Interstitial_OnAdLoaded");
    }

    void Interstitial_OnAdOpening(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Interstitial_OnAdOpening");
    }

    void Interstitial_OnAdLeavingApplication(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Interstitial_OnAdLeavingApplication");
    }

    /// <summary>
    /// An interstitial can be shown only once, so it is replaced by a new one, which is requested
    /// as soon as this one closes.
    /// </summary>
    void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("Interstitial_OnAdClosed");
        // 使い切りのため作り直す
        interstitial.Destroy();
        // A fresh object starts with no subscribers, so all five handlers below must be attached
        // before RequestInterstitial runs.
        interstitial = new InterstitialAd(adInterstitialUnitId);

        interstitial.OnAdLoaded += Interstitial_OnAdLoaded;
        interstitial.OnAdOpening += Interstitial_OnAdOpening;
        interstitial.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad;
        interstitial.OnAdLeavingApplication += Interstitial_OnAdLeavingApplication;
        interstitial.OnAdClosed += Interstitial_OnAdClosed;

        // 再読み込み
        RequestInterstitial();
    }

    /// <summary>
    /// Invoke finds RequestInterstitial by its name string after 5 seconds, so renaming the method
    /// leaves the string pointing at nothing. Each later failure schedules another attempt, so
    /// retries repeat every 5 seconds until a load succeeds.
    /// </summary>
    void Interstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        UnityEngine.Debug.Log("Interstitial_OnAdFailedToLoad Message : " + e.Message);
        // 失敗したときは指定秒後に再試行
        Invoke("RequestInterstitial", ERROR_RETRY_SECS);
    }

    void RewardBasedVideo_OnAdStarted(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("RewardBasedVideo_OnAdStarted");
    }

    void RewardBasedVideo_OnAdOpening(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("RewardBasedVideo_OnAdOpening");
    }

    /// <summary>
    /// Reward e carries the granted reward, which this handler only logs; reloading happens on
    /// close, not here.
    /// </summary>
    void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        UnityEngine.Debug.Log("RewardBasedVideo_OnAdRewarded");
    }

    void RewardBasedVideo_OnAdLeavingApplication(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("RewardBasedVideo_OnAdLeavingApplication");
    }

    void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("RewardBasedVideo_OnAdClosed");
        // 再読み込み
        RequestRewardBasedVideo();
    }

    /// <summary>
    /// Same name-based retry as the interstitial; the string must match RequestRewardBasedVideo
    /// exactly.
    /// </summary>
    void RewardBasedVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        UnityEngine.Debug.Log("RewardBasedVideo_OnAdFailedToLoad Message : " + e.Message);
        // 失敗したときは指定秒後に再試行
        Invoke("RequestRewardBasedVideo", ERROR_RETRY_SECS);
    }

    #endregion
}
