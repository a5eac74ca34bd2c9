// Stand-in for the ironSource ads SDK agent and its data types (SDK not available here): records what is asked.
using System.Collections.Generic;

public class IronSource
{
	static readonly IronSource _agent = new IronSource();
	public static IronSource Agent { get { return _agent; } }

	internal static readonly List<string> asked = new List<string>();
	internal static bool noRewardedVideoForTest, rewardedVideoShowFailsForTest;
	bool _interstitialReady;

	public void reportAppStarted() { asked.Add("reportAppStarted"); }
	/// <summary>
	/// Always gives an empty string here, while the ironSource SDK returns the device's advertising
	/// id.
	/// </summary>
	public string getAdvertiserId() { asked.Add("getAdvertiserId"); return ""; }
	public void setUserId(string userId) { asked.Add("setUserId " + userId); }
	public void validateIntegration() { asked.Add("validateIntegration"); }
	public void onApplicationPause(bool isPaused) { asked.Add("onApplicationPause " + isPaused); }
	public void shouldTrackNetworkState(bool track) { asked.Add("shouldTrackNetworkState " + track); }
	/// <summary>
	/// Availability here follows only the test flag, while the SDK reports whether an ad has
	/// actually loaded.
	/// </summary>
	public bool isRewardedVideoAvailable() { return !noRewardedVideoForTest; }
	public bool isInterstitialReady() { return _interstitialReady; }

	public void init(string appKey, params string[] adUnits)
	{
		// The app key is ignored here, while the SDK needs it to start.
		asked.Add("init " + string.Join(",", adUnits));
		IronSourceEvents.RewardedVideoAvailabilityChanged(!noRewardedVideoForTest);
	}

	public void showRewardedVideo()
	{
		asked.Add("showRewardedVideo");
		if (noRewardedVideoForTest || rewardedVideoShowFailsForTest)
			IronSourceEvents.RewardedVideoShowFailed(new IronSourceError(1, noRewardedVideoForTest ? "no ad available" : "show failed"));
		else
			IronSourceEvents.RewardedVideoShown(new IronSourcePlacement("reward", 1));
	}

	public void loadInterstitial()
	{
		asked.Add("loadInterstitial");
		_interstitialReady = true;
		IronSourceEvents.InterstitialLoaded();
	}

	public void showInterstitial()
	{
		asked.Add("showInterstitial");
		bool shown = _interstitialReady;
		_interstitialReady = false;
		IronSourceEvents.InterstitialShown(shown ? null : new IronSourceError(1, "show failed"));
	}
}

public class IronSourceConfig
{
	public static readonly IronSourceConfig Instance = new IronSourceConfig();
	public void setClientSideCallbacks(bool status) { IronSource.asked.Add("setClientSideCallbacks " + status); }
}

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
	public const string INTERSTITIAL = "interstitial";
}

public class IronSourceError
{
	readonly int _code;
	readonly string _description;
	public IronSourceError(int code, string description) { _code = code; _description = description; }
	public int getCode() { return _code; }
	public string getDescription() { return _description; }
}

public class IronSourcePlacement
{
	readonly string _rewardName;
	readonly int _rewardAmount;
	public IronSourcePlacement(string rewardName, int rewardAmount) { _rewardName = rewardName; _rewardAmount = rewardAmount; }
	public string getRewardName() { return _rewardName; }
	public int getRewardAmount() { return _rewardAmount; }
}
