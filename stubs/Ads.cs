// Stand-ins for the ad SDKs, ad services that are not rebuilt: Unity Ads (UnityEngine.Advertisements),
// AdMob (GoogleMobileAds), NativeX (NativeX.UnityPlugin) and Chartboost (ChartboostSDK). An ad that is
// shown is printed and counted.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; set; }
		public static ShowResult result = ShowResult.Finished; // how the host's viewer ends a video
		public static void Initialize (string appId, bool testMode) { isInitialized = true; }
		/// <summary>
		/// Show passes the preset result to the callback at once and plays nothing, whereas the
		/// Unity Ads SDK calls back only after the video has closed.
		/// </summary>
		public static void Show (string zoneId, ShowOptions options) {
			Console.WriteLine("Video ad shown: " + zoneId);
			options.resultCallback(result);
		}
	}
}

namespace GoogleMobileAds {

	/// <summary>The SDK's root namespace, which the scripts import.</summary>
	class MobileAds { }
}

namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build () { return new AdRequest(); }
		}
	}

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class InterstitialAd {
		public static int shown;
		bool loaded;
		public InterstitialAd (string adUnitId) { }
		/// <summary>
		/// LoadAd marks the ad loaded at once, with no request sent and the unit id ignored, unlike
		/// AdMob, which loads over the network and can fail.
		/// </summary>
		public void LoadAd (AdRequest request) { loaded = true; }
		public bool IsLoaded () { return loaded; }
		public void Show () {
			if (!loaded) return;
			loaded = false;
			shown++;
			Console.WriteLine("AdMob interstitial shown");
		}
	}

	public class BannerView {
		public bool visible { get; private set; }
		public BannerView (string adUnitId, AdSize size, AdPosition position) { }
		public void LoadAd (AdRequest request) { }
		public void Show () { visible = true; }
		public void Hide () { visible = false; }
	}
}

namespace NativeX.UnityPlugin {

	public enum NativeXAdPlacement { LEVELCOMPLETE }

	public class NativeXAndroid {
		public NativeXAndroid (string appId, object options) { }
	}

	public class NativeXiOS {
		public NativeXiOS (string appId, object options) { }
	}

	public static class NativeXPlugin {
		public static int shown;
		static HashSet<NativeXAdPlacement> fetched = new HashSet<NativeXAdPlacement>();
		public static void Initialize (NativeXAndroid android, NativeXiOS ios) { }
		public static void FetchAd (NativeXAdPlacement placement, object listener) { fetched.Add(placement); }
		public static bool IsAdFetched (NativeXAdPlacement placement) { return fetched.Contains(placement); }
		public static void ShowAd (NativeXAdPlacement placement, bool showAsync, object listener) {
			if (!fetched.Remove(placement)) return;
			shown++;
			Console.WriteLine("NativeX ad shown: " + placement);
		}
	}
}

namespace ChartboostSDK {

	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost {
		public static List<CBLocation> cached = new List<CBLocation>();
		public static void cacheInterstitial (CBLocation location) { cached.Add(location); }
	}
}
