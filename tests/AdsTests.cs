using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game booted (UIGameAwake), a currency bar, and the lobby root holding the ads popup.
public class AdsTests : TestWorld
{
	readonly RuntimePlatform _platform = Application.platform;
	readonly UIPopupAds _ads;

	public AdsTests()
	{
		IronSource.asked.Clear(); AppsFlyer.events.Clear(); FB.loggedEvents.Clear(); NotificationManager.sent.Clear();
		Application.platform = RuntimePlatform.Android;
		Make<UIGameAwake>();

		Scene<UIhowCurrencys.UIShowCurrency>(null);
		_ads = Scene<UIPopupAds>(null, null, false);

		// The lobby root only holds the popup here; its own Awake would register it.
		var lobbyGo = new GameObject("UIRootLobby");
		lobbyGo.SetActive(false);
		GameSceneClass._gLobbyUiRoot = lobbyGo.AddComponent<UIRootLobby>();
		GameSceneClass._gLobbyUiRoot._adsPopupObj = _ads;
		Frames(1);
	}

	public override void Dispose()
	{
		Application.platform = _platform;
		PlayerPrefs.Save(); // before base deletes the folder
		base.Dispose();
	}

	int Shown() { return IronSource.asked.Count(a => a == "showRewardedVideo"); }

	// (GoldFirst 100 + (wave 5 - 1) * GoldIncrease 30) * GoldAds 3
	const double WaveFiveGold = 660;

	void OpenAdsPopupAtWaveFive()
	{
		UserData._myWaveData.idx = 5;
		_ads.gameObject.SetActive(true);
	}

	[Fact]
	public void AdPopupPaysItsWaveGoldOnceAfterTheAdAndNothingWhenTheAdFails()
	{
		double gold = UserData._myRealGold;
		OpenAdsPopupAtWaveFive();
		Assert.Equal("660", _ads.goldText.text);

		_ads.getRewardButton.onClick.Invoke();
		Assert.False(_ads.getRewardButton.interactable);
		Frames(3);
		Assert.Equal(gold + WaveFiveGold, UserData._myRealGold);
		Assert.Equal((gold + WaveFiveGold).ToString(), PlayerPrefEx.getString("_myRealGold"));
		Assert.False(_ads.gameObject.activeSelf);

		IronSource.rewardedVideoShowFailsForTest = true;
		_ads.gameObject.SetActive(true);
		_ads.getRewardButton.onClick.Invoke();
		Frames(3);
		Assert.Equal(2, Shown());
		Assert.Equal(gold + WaveFiveGold, UserData._myRealGold);
		Assert.False(_ads.gameObject.activeSelf);
		_ads.gameObject.SetActive(true);
		Assert.True(_ads.getRewardButton.interactable);
	}

	[Fact]
	public void AdOfferInTheShopPaysItsGoodsAndCountsEachViewUpToTen()
	{
		var cell = Scene<UIShopBaseCell>(null, c =>
		{
			Scene<Image>(c._imgIcon.transform, g => g.name = "Glow");
			c._imgKeyList = new[] { new GameObject("Key1"), new GameObject("Key2") };
		});
		// Drawn twice, as a redrawn cell is: each click still shows one ad and pays once.
		cell.DrawCell(DBLoader.shopDts.Find(s => s.Name == "res_1"));
		cell.DrawCell(DBLoader.shopDts.Find(s => s.Name == "res_1"));
		Assert.Equal("(0/10)", cell._txtAdCnt.text);
		Assert.True(cell._btnIcon.activeSelf);
		int wood = UserData._myWood, jewel = UserData._myJewel;

		cell._btnBuy.onClick.Invoke();
		Frames(1);
		Assert.Equal(wood + 20, UserData._myWood);
		Assert.Equal(jewel + 20, UserData._myJewel);
		Assert.Equal("(1/10)", cell._txtAdCnt.text);

		for (int i = 0; i < 10; i++) { cell._btnBuy.onClick.Invoke(); Frames(1); }
		Assert.Equal(10, Shown());
		Assert.Equal(10, PlayerPrefEx.getInt("_5_AdCount"));
		Assert.Equal("(10/10)", cell._txtAdCnt.text);
		Assert.Equal(wood + 200, UserData._myWood);
	}

	[Fact]
	public void InterstitialIsLoadedAtBootAndShownWhenAskedWithItsEventsTracked()
	{
		Assert.Contains("loadInterstitial", IronSource.asked);
		Assert.True(AdNetworkManager.instance.IsInterstitialAdLoaded());

		AdNetworkManager.instance.ShowInterstitialAd();
		Frames(1);
		Assert.Contains("showInterstitial", IronSource.asked);
		var scene = new Dictionary<string, string> { { "ca_scene", "ON_LOBBY" } };
		Assert.Equal(new[] { "ca_ad_interstitial_requested", "ca_ad_interstitial_impression", "ca_ad_interstitial_exit", "ca_ad_interstitial_exit" },
			AppsFlyer.events.Where(e => e.eventName.StartsWith("ca_")).Select(e => e.eventName));
		var evs = AppsFlyer.events.Where(e => e.eventName.StartsWith("ca_")).ToList();
		Assert.Equal(scene, evs[0].eventValues);
		Assert.Equal("1", evs[2].eventValues["ca_ad_completed"]);
		Assert.Equal("0", evs[3].eventValues["ca_ad_completed"]);
		Assert.Equal(1, PlayerPrefEx.getInt("intsAdCnt"));
	}

	[Fact]
	public void AnalyticsEventsReachAppsFlyerAndFacebookWithTheNamesAndValuesBuilt()
	{
		Assert.Equal(AppsFlyerManager.devKey, AppsFlyer.devKey);
		Assert.Equal(BundleVersion.bundleid, AppsFlyer.appId);
		Assert.Equal("trackAppLaunch", AppsFlyer.events[0].eventName);

		OpenAdsPopupAtWaveFive();
		_ads.getRewardButton.onClick.Invoke();
		Frames(1);
		var reward = new Dictionary<string, string> { { "ca_scene", "ON_LOBBY" }, { "ca_reward_type", "Coin" }, { "ca_reward", "660" } };
		var rv = AppsFlyer.events.Where(e => e.eventName.StartsWith("ca_ad_rv")).ToList();
		Assert.Equal(new[] { "ca_ad_rv_initiated", "ca_ad_rv_completed" }, rv.Select(e => e.eventName));
		Assert.All(rv, e => Assert.Equal(reward, e.eventValues));

		FacebookAppEvent.LogAppEvent_CurrentWave(12);
		FacebookAppEvent.LogAppEvent_ReturnMaxCount();
		Assert.Equal(new[] { ("CURRENT_WAVE_12", (float?)null), ("RETURN_MAX_COUNT", 1f) }, FB.loggedEvents.Select(e => (e.name, e.valueToSum)));
		Assert.All(FB.loggedEvents, e => Assert.Null(e.parameters));
	}

	[Fact]
	public void ClaimingATimedRewardSchedulesTheRewardNotification()
	{
		var timed = new GameObject("TimedRewards").AddComponent<NiobiumStudios.TimedRewards>();
		timed.rewards.Add(new NiobiumStudios.Reward { unit = "Wood&Ore", reward = 30 });
		var lobby = GameSceneClass._gLobbyUiRoot;
		lobby._upgradeGateText = Scene<Text>(null); lobby._gateLevelText = Scene<Text>(null);
		lobby._lobbyBoards = new[] { Scene<UIBoard>(lobby.transform, null, false) };
		NiobiumStudios.TimedRewards.onClaimPrize += lobby.OnClaimPrizeTimedRewards; // as UIRootLobby.OnEnable does
		try { timed.ClaimPrize(); }
		finally { NiobiumStudios.TimedRewards.onClaimPrize -= lobby.OnClaimPrizeTimedRewards; }

		var sent = Assert.Single(NotificationManager.sent);
		Assert.Equal(System.TimeSpan.FromSeconds(Environments.LocalPushRewardTime), sent.delay);
		Assert.Equal(System.TimeSpan.FromHours(4), sent.delay);
		Assert.Equal(("Resources ready", "Your workers have gathered resources. Come and collect them!"), (sent.title, sent.message));
		Assert.Equal(NotificationIcon.Bell, sent.smallIcon);
		Assert.False(sent.silent);
	}

	[Fact]
	public void AdRules()
	{
		double gold = UserData._myRealGold;

		// No ad: the popup closes at once, nothing is paid, only the request is logged.
		IronSource.noRewardedVideoForTest = true;
		UserData._myAutoBalData.playCount = 2;
		OpenAdsPopupAtWaveFive();
		_ads.getRewardButton.onClick.Invoke();
		Assert.False(_ads.gameObject.activeSelf);
		Frames(2);
		Assert.Equal(0, Shown());
		Assert.Equal(0, UserData._myAutoBalData.playCount);
		Assert.Equal(gold, UserData._myRealGold);
		Assert.Equal("ca_ad_rv_requested", AppsFlyer.events.Last().eventName);
		Assert.Equal("660", AppsFlyer.events.Last().eventValues["ca_reward"]);

		// Off phones the ad still pays, but nothing goes to AppsFlyer.
		IronSource.noRewardedVideoForTest = false;
		Application.platform = RuntimePlatform.LinuxPlayer;
		AppsFlyer.events.Clear();
		_ads.gameObject.SetActive(true);
		_ads.getRewardButton.onClick.Invoke();
		Frames(1);
		Assert.Equal(gold + WaveFiveGold, UserData._myRealGold);
		Assert.Empty(AppsFlyer.events);

		// Close resets the play count.
		UserData._myAutoBalData.playCount = 4;
		_ads.gameObject.SetActive(true);
		_ads.closeButton.onClick.Invoke();
		Assert.False(_ads.gameObject.activeSelf);
		Assert.Equal(0, UserData._myAutoBalData.playCount);
	}

	[Fact]
	public void InterstitialRules()
	{
		var ads = AdNetworkManager.instance;
		int asked = IronSource.asked.Count;

		// Paying players get none.
		UserData._payCount = 1;
		ads.ShowInterstitialAd();
		Assert.Equal(asked, IronSource.asked.Count);
		UserData._payCount = 0;

		// Ten opened: no more.
		PlayerPrefEx.setInt("intsAdCnt", 10);
		ads.ShowInterstitialAd();
		Assert.Equal(asked, IronSource.asked.Count);
	}
}
