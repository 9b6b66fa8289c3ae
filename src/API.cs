using System;
using System.Collections;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The ads and platform façade: banner, interstitial ("full") and rewarded ads, store links and the
/// remote-config fetch. One instance lives in scene 0 and survives scene loads; a later copy
/// destroys itself. Every ad call answers its callback, also when no ad is loaded or ads are
/// removed, so the screens waiting on an ad always open.
/// </summary>
public class API : MonoBehaviour
{
    public static API Instance;

    /// <summary>
    /// Set by the starter pack: no banner and no interstitial from then on. ShowFull still calls back; rewarded videos are unaffected.
    /// </summary>
    public static bool IsRemoveAds;

    const string DeveloperPage = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";

    private BannerView banner;
    private InterstitialAd interstitial;
    private RewardedAd rewarded;
    private Action onFullClosed;
    private Action<bool> onRewardResult;
    private bool rewardEarned;

    /// <summary>True once the remote-config fetch has finished (whether or not it brought values).</summary>
    public bool IsFirebaseFetchCompleted { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        RequestInterstitial();
        RequestRewarded();
    }

    void Start()
    {
        if (Instance != this)
        {
            return;
        }
        StartCoroutine(FetchRemoteConfig());
    }

    IEnumerator FetchRemoteConfig()
    {
        Task fetch = FirebaseRemoteConfig.FetchAsync();
        yield return new WaitUntil(() => fetch.IsCompleted);
        if (fetch.Status == TaskStatus.RanToCompletion)
        {
            FirebaseRemoteConfig.ActivateFetched();
        }
        IsFirebaseFetchCompleted = true;
    }

    static AdRequest NewRequest()
    {
        return new AdRequest.Builder().Build();
    }

    public void ShowBanner()
    {
        if (IsRemoveAds)
        {
            return;
        }
        if (banner == null)
        {
            banner = new BannerView(string.Empty, AdSize.Banner, AdPosition.Bottom);
        }
        if (!banner.IsLoaded())
        {
            banner.LoadAd(NewRequest());
        }
        banner.Show();
    }

    public void HideBanner()
    {
        if (banner != null)
        {
            banner.Hide();
        }
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(string.Empty);
        interstitial.OnAdClosed += OnFullClosed;
        interstitial.LoadAd(NewRequest());
    }

    void OnFullClosed(object sender, EventArgs args)
    {
        Action callback = onFullClosed;
        onFullClosed = null;
        RequestInterstitial();
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>Shows an interstitial and calls onClosed when it closes, or at once when none is shown.</summary>
    public void ShowFull(Action onClosed)
    {
        if (IsRemoveAds || !interstitial.IsLoaded())
        {
            if (!IsRemoveAds)
            {
                RequestInterstitial();
            }
            if (onClosed != null)
            {
                onClosed();
            }
            return;
        }
        onFullClosed = onClosed;
        interstitial.Show();
    }

    void RequestRewarded()
    {
        rewarded = new RewardedAd(string.Empty);
        rewarded.OnUserEarnedReward += (sender, reward) => rewardEarned = true;
        rewarded.OnAdClosed += OnRewardClosed;
        rewarded.LoadAd(NewRequest());
    }

    void OnRewardClosed(object sender, EventArgs args)
    {
        Action<bool> callback = onRewardResult;
        onRewardResult = null;
        RequestRewarded();
        if (callback != null)
        {
            callback(rewardEarned);
        }
    }

    public bool IsRewardLoaded()
    {
        return rewarded.IsLoaded();
    }

    /// <summary>Shows a rewarded video; onResult gets true when the reward was earned, false when no video could be shown.</summary>
    public void ShowReward(Action<bool> onResult)
    {
        if (!rewarded.IsLoaded())
        {
            RequestRewarded();
            if (onResult != null)
            {
                onResult(false);
            }
            return;
        }
        onRewardResult = onResult;
        rewardEarned = false;
        rewarded.Show();
    }

    /// <summary>Opens this game's page in the store.</summary>
    public void GotoGame()
    {
        Application.OpenURL(GameConfig.pathRate + Application.identifier);
    }

    /// <summary>Opens the developer's page in the store.</summary>
    public void GotoStore()
    {
        Application.OpenURL(DeveloperPage);
    }
}
