/*
 * Serves ads from several networks through one object that persists across scene loads: an AdMob
 * banner and interstitial, NativeX interstitials at the level-complete placement, Unity Ads reward
 * videos, and a Chartboost cache call. Start builds the banner hidden and fetches a NativeX ad.
 * StartAds then loads AdMob only as a fallback, and ShowInterstitial prefers whichever network has
 * an ad ready. The exp bonus is a PlayerPrefs flag under "Reward". A finished video sets it, and
 * the static ResetReward clears it, so other controllers can query it without an instance.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using ChartboostSDK;
using UnityEngine.Advertisements;
using NativeX.UnityPlugin;

public class AdsController : MonoBehaviour {

	private InterstitialAd interstitial;
	private BannerView banner;

	public string admobInterstitialID;
	public string admobBannerID;
	public string UnityAdsID;

	private bool triggerInterstitial;

	// Use this for initialization
	void Start () {

		// Keeps this component alive across scenes, because other controllers look it up by the
		// name "AdsController" each stage.
		DontDestroyOnLoad(this);
		RequestBanner();			
		BannerHide();
		interstitial = new InterstitialAd (admobInterstitialID);

		NativeXAndroid androidAppID = new NativeXAndroid("YOUR_NATIVEX_ANDROID_APP_ID", null);
		NativeXiOS iosAppID = new NativeXiOS("<your iOS appID>", null); 
		NativeXPlugin.Initialize(androidAppID, iosAppID);


		RequestNativeXAd();
			
	}

	public void StartAds(){

		if (!IsNativeXAdReady()) {
						RequestAdmobInterstitial ();
				}

	}

	public void ShowInterstitial(){

		
		// AdMob wins when it is loaded, and a NativeX fetch starts first so one is cached for next
		// time. The last branch shows nothing and only refetches NativeX.
		if(interstitial.IsLoaded()){
			RequestNativeXAd();
			AdmobInterstitialShow();
			
		}else if(IsNativeXAdReady()){
			ShowNativeXAd();
			RequestNativeXAd();
		}else{
			RequestNativeXAd();
		}

	}

	void RequestNativeXAd(){
		NativeXPlugin.FetchAd (NativeXAdPlacement.LEVELCOMPLETE, null);
	}
	bool IsNativeXAdReady(){
		return NativeXPlugin.IsAdFetched (NativeXAdPlacement.LEVELCOMPLETE);
	}
	void ShowNativeXAd(){
		NativeXPlugin.ShowAd (NativeXAdPlacement.LEVELCOMPLETE, false, null);
	}

	void AdmobInterstitialShow(){
		interstitial.Show();
	}

	public void RequestAdmobInterstitial(){
		if(interstitial ==  null){
			interstitial = new InterstitialAd(admobInterstitialID);
		}
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
	}

	public void RequestChartboostInterstitial(){
		Chartboost.cacheInterstitial (CBLocation.Default);
	}

	public void RequestBanner(){
		if(banner == null){
			banner = new BannerView(admobBannerID, AdSize.SmartBanner, AdPosition.Bottom);
		}
		AdRequest request = new AdRequest.Builder().Build();
		banner.LoadAd(request);
	}

	public void BannerShow(){
		banner.Show();
	}

	public void BannerHide(){
		banner.Hide();
	}
	
	public void PlayRewardVideo(string rewardType){
		if(Advertisement.isInitialized){
			Advertisement.Show("rewardedVideoZone", new ShowOptions{resultCallback = result => {
				// A skipped or failed video gives nothing.
				if(result != ShowResult.Finished) return;
				// The exp bonus is granted only when none is active, so a second video neither
				// stacks it nor repeats the message.
				if(rewardType == "ExpBonus"){

					if(RewardActive() == false){
						TriggerReward();

						BattleText.TriggerScreenText("1.5x Exp Bonus Activated!", 30);
					}

				}else if(rewardType == "Energy"){

					DataManager.AddEnergy(1);
					BattleText.TriggerScreenText("+1 Energy", 31);

				}

			}});
		}
	}

	public void CacheRewardVideo(){
		if(Advertisement.isInitialized == false && Advertisement.isSupported){
			Advertisement.Initialize(UnityAdsID, false);
		
		}

	}

	public bool IsRewardVideoReady(){
		// True as soon as Unity Ads is initialized; it does not check whether a video is cached.
		return Advertisement.isInitialized;
	}

	public static bool RewardActive(){
		if(PlayerPrefs.GetString("Reward") != "Active"){
			return false;
		}else{
			return true;
		}
	}

	public static void TriggerReward(){
		PlayerPrefs.SetString("Reward", "Active");
	}

	public static void ResetReward(){
		// Checking first means the message appears once, even though StageController calls this
		// every frame after a stage ends.
		if(RewardActive()){
		PlayerPrefs.SetString("Reward", "Inactive");
		BattleText.TriggerScreenText("Exp Bonus Over!", 30);
		}
	}

	/// <summary>
	/// Cycles the stored "AdTurn" counter 0, 1, 2, 0. A stored negative value such as -5 becomes -4
	/// and is then clamped to 0.
	/// </summary>
	public void IncrementAd(){
		int adCounter = PlayerPrefs.GetInt ("AdTurn");
				
		if(adCounter < 2){
			adCounter += 1;
		}else{
			adCounter = 0;
		}
				
		if(adCounter < 0){
			adCounter = 0;
		}

		PlayerPrefs.SetInt ("AdTurn", adCounter);
		Debug.Log(adCounter);

	}
}
