// Stand-ins for the ad SDKs that AdsManager calls (AdMob through its Android controller,
// Chartboost, Unity Ads, Vungle, AdinCube). Ad services are not rebuilt: each stand-in says in
// the log what the network would do, and has an ad ready once it is initialised.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
    static T single;

    public static T instance => single == null ? single = new T() : single;
    public static T Instance => instance;
}

public class GoogleMobileAdBanner
{
    public int id;
}

public class AndroidAdMobController
{
    readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
    string bannerUnit, interstitialUnit;
    bool interstitialLoaded;
    int lastBannerId;

    public event Action OnInterstitialLoaded = delegate { };
    public event Action OnInterstitialOpened = delegate { };

    public void Init(string bannerUnitID)
    {
        bannerUnit = bannerUnitID;
        Debug.Log("AdMob: initialised with banner unit " + bannerUnitID);
    }

    public void SetInterstisialsUnitID(string unitID) => interstitialUnit = unitID;

    public void LoadInterstitialAd()
    {
        interstitialLoaded = true;
        Debug.Log("AdMob: interstitial loaded for unit " + interstitialUnit);
        OnInterstitialLoaded();
    }

    public void ShowInterstitialAd()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        Debug.Log("AdMob: interstitial shown");
        OnInterstitialOpened();
    }

    public GoogleMobileAdBanner CreateAdBanner(AdsManager.BannerPosition position, AdsManager.BannerStyle style)
    {
        var banner = new GoogleMobileAdBanner { id = ++lastBannerId };
        banners[banner.id] = banner;
        Debug.Log($"AdMob: banner {banner.id} of unit {bannerUnit} shown, {style} at {position}");
        return banner;
    }

    public void DestroyBanner(int id)
    {
        if (banners.Remove(id)) Debug.Log("AdMob: banner " + id + " destroyed");
    }
}

/// <summary>Keeps this scene's AdinCube SDK alive; it shows nothing by itself.</summary>
public class AdinCubeManager : MonoBehaviour { }

public static class Vungle
{
    public static void init(string androidAppID, string iosAppID, string windowsAppID) =>
        Debug.Log("Vungle: initialised with app " + androidAppID);

    public static void playAd() => Debug.Log("Vungle: ad shown");
}

namespace ChartboostSDK
{
    public enum CBLocation { Default }

    public static class Chartboost
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        public static void cacheInterstitial(CBLocation location) => Cache("interstitial", location);
        public static void cacheRewardedVideo(CBLocation location) => Cache("rewarded video", location);

        public static void showInterstitial(CBLocation location) => Show("interstitial", location);
        public static void showRewardedVideo(CBLocation location) => Show("rewarded video", location);

        static void Cache(string kind, CBLocation location)
        {
            cached.Add(kind + " " + location);
            Debug.Log("Chartboost: " + kind + " cached at " + location);
        }

        /// <summary>Shows the cached ad; without one the network fetches it first, as it does.</summary>
        static void Show(string kind, CBLocation location)
        {
            Debug.Log("Chartboost: " + kind + (cached.Remove(kind + " " + location) ? " shown" : " fetched and shown") + " at " + location);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>An ad is ready once the SDK is initialised and the network is up; a shown video plays to its end.</summary>
    public static class Advertisement
    {
        static string game;

        public static void Initialize(string gameId, bool testMode)
        {
            game = gameId;
            Debug.Log("Unity Ads: initialised for game " + gameId);
        }

        public static bool IsReady(string placementId = null) =>
            game != null && Application.internetReachability != NetworkReachability.NotReachable;

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            bool ready = IsReady(placementId);
            Debug.Log("Unity Ads: " + (placementId ?? "video") + (ready ? " shown" : " not ready"));
            options?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
