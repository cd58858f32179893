/*
 * Sets up several ad networks once for the whole game and offers static calls that show their ads.
 * Start keeps the first manager alive across scene loads, copies its banner settings into static
 * fields, caches Chartboost ads, initializes AdMob, Unity Ads and Vungle, then requests an AdMob
 * interstitial and shows the banner. The AdMob loaded and opened events drive the admobAdLoaded
 * flag that ShowAd reads.
 */
using UnityEngine;
using ChartboostSDK;
using UnityEngine.Advertisements;
public class AdsManager : MonoBehaviour
{

public enum BannerStyle{Normal,Smart}

	public enum BannerPosition
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight,

	}

	public string admobInterstitialID;
	public string admobBannerID;

	public string unityAdID;

	public string vungleAppID;

	static GoogleMobileAdBanner banner;

	public BannerPosition bannerPosition = BannerPosition.LowerCenter;
	public BannerStyle bannerStyle;
	

	/// <summary>
	/// Static copies of the inspector settings, so the static ShowAdmobBanner can use them; Start
	/// fills them before the first banner is created.
	/// </summary>
	static BannerStyle admobBannerStyle;
	static BannerPosition admobBannerPosition;

	static bool admobAdLoaded;

	static AdsManager instance;

	void Start ()
	{
		// The menu's next load brings another manager; only the first one subscribes and shows ads.
		if (instance) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
		SA_Singleton<AndroidAdMobController>.instance.OnInterstitialLoaded += OnInterstisialsLoaded;
		SA_Singleton<AndroidAdMobController>.instance.OnInterstitialOpened += OnInterstisialsOpen;
		 

		// Reset so the ShowAdmobBanner call at the end of Start creates a new banner.
		banner = null;

		admobBannerStyle = bannerStyle;
		admobBannerPosition = bannerPosition;


		Chartboost.cacheInterstitial (CBLocation.Default);
		Chartboost.cacheRewardedVideo (CBLocation.Default);
		SA_Singleton<AndroidAdMobController>.Instance.Init (admobBannerID);
		SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID (admobInterstitialID);
		
		Advertisement.Initialize(unityAdID,false);
	
		Vungle.init (vungleAppID, "Test_iOS", "Test_Windows");

		// Cleared before the load request, so ShowAd uses Chartboost until the loaded event fires.
		admobAdLoaded = false;

		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd ();
		ShowAdmobBanner ();
		new GameObject("AdincubeManager").AddComponent<AdinCubeManager>();
	}

	public static void ShowUnityAd ()
	{
		Advertisement.Show ();
	}

	public static void ShowAdmobInterstitial ()
	{
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd ();
	}

	public static void ShowAdmobBanner ()
	{
		// One banner at a time; DestroyAdmobBanner clears it so the next call shows a new one.
		if (banner == null) {
			banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (admobBannerPosition, admobBannerStyle);
		}
	}

	public static void DestroyAdmobBanner ()
	{
		if (banner != null) {
			SA_Singleton<AndroidAdMobController>.instance.DestroyBanner (banner.id);
		}
		banner = null;
	}

	public static void ShowChartboostInterstitial ()
	{
		Chartboost.showInterstitial (CBLocation.Default);
	}

	public static void ShowChartboostRewardVideo ()
	{
		Chartboost.showRewardedVideo (CBLocation.Default);
	}

	public static void ShowVungleAd ()
	{  
		Vungle.playAd ();
	}

	public static void ShowAd ()
	{	
		// The AdMob interstitial when one is loaded, else the Chartboost one that Start cached.
		if (admobAdLoaded) {
			ShowAdmobInterstitial ();
		} else {
			ShowChartboostInterstitial ();
		}
    }

	void OnInterstisialsLoaded ()
	{ 
		
		admobAdLoaded = true;
       

    }

	void OnInterstisialsOpen ()
	{
		// Cleared first, so ShowAd falls back to Chartboost while the next interstitial loads.
		admobAdLoaded = false;
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd ();

	}

    public static void ShowRewardAd ()
	{
		// GameController reads "RewardAd": 1 grants the reward, 2 says no video was available.
		if (!ShowUnityRewardVideo ()) {
			PlayerPrefs.SetInt ("RewardAd", 2);
		}
	}

	public static bool ShowUnityRewardVideo ()
	{
		// Returns false without showing anything when the placement is not ready, which
		// ShowRewardAd stores as 2.
		if (!Advertisement.IsReady ("rewardedVideo")) {
			return false;
		}
		ShowOptions options = new ShowOptions ();
		options.resultCallback = OnRewardVideoResult;
		Advertisement.Show ("rewardedVideo", options);
		return true;
	}

	static void OnRewardVideoResult (ShowResult result)
	{
		// Skipped or failed views leave RewardAd unchanged.
		if (result == ShowResult.Finished) {
			PlayerPrefs.SetInt ("RewardAd", 1);
		}
	}
}
