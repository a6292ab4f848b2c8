/*
 * Shows a rewarded AdMob video and, once the user earns its reward, runs a callback the caller
 * stored. On Android, if the rewarded video fails to load, an interstitial fallback is loaded and
 * shown instead. Start subscribes to both ad objects' events and starts the first load.
 * ShowAdWithCallback stores the callback and then shows whichever ad is loaded. The rewarded event
 * and the fallback's closed event both run the callback through DoCallBack, which calls it once
 * and then clears it. While the video plays, time scale is zero and, outside Android, music is
 * paused; closing the video restores both and requests the next video.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour 
{
	public enum RewardType
	{
		prize, none	
	}

	public bool dontDestoryOnLoad = false;

	/// <summary>
	/// Set by ShowAdWithCallback and called at most once, by DoCallBack or VungleAdFinished, which
	/// null it afterwards. ShowAdMobVid also clears it when no ad is loaded, so a later ad cannot
	/// pay out that request.
	/// </summary>
	System.Action callback;

	static AdManager _instance;

	private bool vungle = false;
	private RewardBasedVideoAd adMobVid;

	private string testID = "YOUR_ADMOB_TEST_AD_UNIT_ID";
	private string and_admob = "YOUR_ADMOB_ANDROID_REWARDED_AD_UNIT_ID";
	private string ios_admob = "YOUR_ADMOB_IOS_REWARDED_AD_UNIT_ID";

	private string and_admobFail = "YOUR_ADMOB_ANDROID_INTERSTITIAL_AD_UNIT_ID";

	private InterstitialAd admobFailFallback;

	private bool started;

	private bool vungleReady;

	private bool loadingAd;
	private bool loadingFallback;

	/// <summary>
	/// Finds the scene's AdManager lazily when Awake has not yet registered one, applying the same
	/// DontDestroyOnLoad choice as Awake.
	/// </summary>
	public static AdManager instance	{
		get {
			if (_instance == null)	{
				_instance = FindObjectOfType(typeof(AdManager)) as AdManager;
				if (_instance.dontDestoryOnLoad) {
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			
			return _instance;
		}
	}
	
	private static bool hasAds = true;
	
	void Awake()
	{
		// The first AdManager to wake becomes the singleton; any other that wakes later destroys
		// its own GameObject.
		if (_instance == null)	{
			_instance= this;
			if (dontDestoryOnLoad) {
				DontDestroyOnLoad(this);
			}
		}
		else if (this != _instance)	{
			Destroy(gameObject);
		}
	}
	
	void Start()
	{
		started = true;
		Setup();
	}

	void Setup()
	{
		// The rewarded video object is the SDK's shared RewardBasedVideoAd.Instance, so these
		// handlers are attached to that shared object.
		adMobVid = RewardBasedVideoAd.Instance;

		adMobVid.OnAdClosed += HandleRewardBaseVideoClosed;
		adMobVid.OnAdLoaded += HandleRewardBasedVideoLoaded;
		adMobVid.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		
		adMobVid.OnAdOpening += HandleRewardBasedVideoOpened;
		adMobVid.OnAdStarted += HandleRewardBasedVideoStarted;
		adMobVid.OnAdRewarded += HandleRewardBasedVideoRewarded;

		// The fallback is built with the Android unit id on every platform, but
		// LoadAdmobFallbackAd only requests it on Android.
		admobFailFallback = new InterstitialAd(and_admobFail);

		admobFailFallback.OnAdLoaded += AdmobFailFallback_OnAdLoaded;
		admobFailFallback.OnAdClosed += AdmobFailFallback_OnAdClosed;
		admobFailFallback.OnAdFailedToLoad += AdmobFailFallback_OnAdFailedToLoad;
	
		LoadRewardAd();
	}

	void AdmobFailFallback_OnAdLoaded (object sender, System.EventArgs e)
	{
		loadingFallback = false;
	}
	
	void AdmobFailFallback_OnAdClosed (object sender, System.EventArgs e)
	{
		// Stopping coroutines first cancels a DoCallBack that is still pending, so the callback is
		// started from a single coroutine.
		StopAllCoroutines();
		StartCoroutine(DoCallBack());
	}

	void LoadAdmobFallbackAd()
	{

		// loadingFallback stops overlapping load requests; the loaded and failed handlers both
		// clear it.
		if (Application.platform == RuntimePlatform.Android && !loadingFallback) {
			AdRequest request = new AdRequest.Builder().Build();
			admobFailFallback.LoadAd(request);
			loadingFallback = true;
		} 
	}

	void LoadRewardAd()
	{
		AdRequest request = new AdRequest.Builder().Build();
		
		if (Application.platform == RuntimePlatform.Android) {
			adMobVid.LoadAd(request, and_admob);
		} else {
			adMobVid.LoadAd(request, ios_admob);
		}
		// AdIsReady checks loadingAd so it does not send a second request while one is pending.
		loadingAd = true;
	}

	void HandleRewardBasedVideoLoaded (object sender, System.EventArgs e)
	{
		loadingAd = false;
	}	

	void HandleRewardBasedVideoFailedToLoad (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
	{
		MyAnalytics.LogFail("Adfailed " + args.Message);
		loadingAd = false;

		// Each failed rewarded load triggers a fallback load. On platforms other than Android that
		// call does nothing.
		LoadAdmobFallbackAd();
	}

	void AdmobFailFallback_OnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{
		loadingFallback = false;
		MyAnalytics.LogFail("AdmobFailFallback_OnAdFailedToLoad " + e.Message);
	}

	void HandleRewardBasedVideoOpened (object sender, System.EventArgs e)
	{

	}

	void HandleRewardBasedVideoStarted (object sender, System.EventArgs e)
	{
        if (Application.platform != RuntimePlatform.Android)
        {
            GameController.instance.sound.PauseMusic(true);   
        }
		
		// Freezes gameplay while the video runs; HandleRewardBaseVideoClosed sets the scale back
		// to 1.
		Time.timeScale = 0.0f;
	}

	void HandleRewardBasedVideoRewarded (object sender, Reward r)
	{
		StopAllCoroutines();
		StartCoroutine(DoCallBack());
	}

	void HandleRewardBaseVideoClosed (object sender, System.EventArgs e)
	{
		Time.timeScale = 1.0f;

		LoadRewardAd();

        if (Application.platform != RuntimePlatform.Android)
        {
            GameController.instance.sound.PauseMusic(false);   
        }
	}

	IEnumerator DoCallBack()
	{
		// The stored callback is invoked at the end of the current frame, not inside the SDK event
		// handler.
		yield return new WaitForEndOfFrame();
		
		if (callback != null)
		{
			callback();
			callback = null;
		}
	}

	/// <summary>
	/// Prefers the rewarded video, then the fallback interstitial. If neither is loaded, it
	/// requests a new rewarded ad and drops the callback, so no reward is granted.
	/// </summary>
	void ShowAdMobVid()
	{  
		if (adMobVid.IsLoaded())
		{
			adMobVid.Show();
		} 
		else if (admobFailFallback.IsLoaded())
		{
			admobFailFallback.Show();
		} 
		else {
			LoadRewardAd();

			callback = null;
		}
	}

	/// <summary>
	/// Returns false until Setup has created adMobVid. When nothing is loaded it also starts a
	/// rewarded load, unless one is pending, so polling this method retries loading.
	/// </summary>
	public bool AdIsReady()
	{
		if (adMobVid == null) {
			return false;
		}

		if (adMobVid.IsLoaded() || admobFailFallback.IsLoaded())
		{
			return true;
		} 
		else {
			if (!loadingAd)
				LoadRewardAd();

			return false;
		}
	}


	void Started()
	{

	}
	
	public void ShowAdWithCallback(System.Action callback, bool unity)
	{ 
		this.callback = callback;
		
		ShowAdMobVid();
		
	}
	

	public void ShowVungleCoinReward()
	{
		ShowAdWithCallback(RewardCoins, false);
	}

	public void ShowAd()
	{
		ShowAdWithCallback(RewardCoins, false);
	}
	
	void ShowUnityAd(RewardType type, string zone)
	{
	}
	
	void VungleAdFinished()
	{
		if (callback != null)
		{
			callback();
			callback = null;
		}
	}
	
	/// <summary>
	/// Grants Definitions.kAdRewardCoin coins with reward feedback and a gold sound, then saves the
	/// coins.
	/// </summary>
	void RewardCoins()
	{
		MyAnalytics.LogSuccess("RewardingCoins");
		GameController.instance.sound.PlaySfx(SFX.goldreward);
		// Adds the ad reward, shaking the menu coins, then saves the coins.
		GameController.instance.resource.AddCoin(Definitions.kAdRewardCoin, reward:true);
		GameController.instance.resource.SaveCoins();
	}
	
}
