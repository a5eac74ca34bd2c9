using System;
using System.Linq;
using System.Reflection;
using EnumGame;
using UIRootTopBars;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Options, rate us, return, first reward, notify and simple alert, on a booted game (UIGameAwake).
public class OptionsTests : TestWorld
{
	UIRootTopBar _top;

	public OptionsTests()
	{
		Boot();
	}

	static void Boot()
	{
		DBLoader.Load();
		Application._openedUrls.Clear();
		new GameObject("GameAwake").AddComponent<UIGameAwake>();
	}

	// The game started again: objects gone, saved prefs read back, boot again.
	static void Relaunch()
	{
		Assert.Empty(EngineLoop.errors);
		Restart();
		Boot();
	}

	// A component on an inactive object, its serialized fields set as the scene holds them: each object or
	// UI part is a child named after its field (own popups and cells hidden, wired the same way), arrays get n.
	static T Scene<T>(int n = 2, Transform parent = null) where T : Component
	{
		return (T)Part(typeof(T), typeof(T).Name, parent, n, 2);
	}

	static object Part(Type t, string name, Transform parent, int n, int depth)
	{
		if (t.IsArray)
		{
			Array a = Array.CreateInstance(t.GetElementType(), n);
			for (int i = 0; i < n; i++) a.SetValue(Part(t.GetElementType(), name + i, parent, n, depth), i);
			return a;
		}
		bool own = t.Assembly == typeof(UIPopup).Assembly;
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.SetActive(!own && t != typeof(GameObject));
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		if (t == typeof(Button)) go.AddComponent<Image>();
		Component c = go.AddComponent(t);
		if (own && depth > 0)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (f.GetValue(c) == null && !f.IsDefined(typeof(NonSerializedAttribute)) && (e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e)))
					f.SetValue(c, Part(f.FieldType, f.Name, go.transform, n, depth - 1));
			}
		return c;
	}

	static void Name(Button[] buttons, params string[] names)
	{
		for (int i = 0; i < names.Length; i++) buttons[i].name = names[i];
	}

	static void Click(Button b) { b.onClick.Invoke(); }

	static AudioSource Bgm { get { return MGSound.instance.GetComponent<AudioSource>(); } }

	UIRootTopBar Top()
	{
		_top = Scene<UIRootTopBar>();
		_top.gameObject.SetActive(true);
		return _top;
	}

	[Fact]
	public void OptionsSwitchMusicAndEffectsAndKeepThemAfterARestart()
	{
		Top();
		MGSound.instance.playBgm("BGM_Lobby");
		UIShowOption opt = Scene<UIShowOption>(3);
		Name(opt._myButtons, "BgmButton", "EffButton", "ButtonClose");
		opt.gameObject.SetActive(true);
		Assert.False(opt._bgmImg.activeSelf);
		Assert.Equal("ver. 1.3.30", opt._GameVersionText.text);

		Click(opt._myButtons[0]);
		Click(opt._myButtons[1]);
		Assert.True(opt._bgmImg.activeSelf && opt.effImg.activeSelf);
		Assert.False(Bgm.isPlaying);
		MGSound.instance.playBgm("BGM_Battle");
		Assert.False(Bgm.isPlaying);
		Assert.Null(MGSound.instance.playEff("fx_click_02"));
		Click(opt._myButtons[2]);
		Assert.False(opt.gameObject.activeSelf);

		Environments._bgmOn = Environments._effOn = 1;
		Relaunch();
		Assert.Equal((0, 0), (Environments._bgmOn, Environments._effOn));
		Top();
		opt = Scene<UIShowOption>(3);
		Name(opt._myButtons, "BgmButton", "EffButton", "ButtonClose");
		opt.gameObject.SetActive(true);
		Assert.True(opt._bgmImg.activeSelf && opt.effImg.activeSelf);
		Click(opt._myButtons[0]);
		Click(opt._myButtons[1]);
		Assert.True(Bgm.isPlaying);
		Assert.Equal("BGM_Lobby", Bgm.clip.name);
		Assert.Contains(MGSound.instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "effect_etc_summon");
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("BgmOn"), PlayerPrefs.GetInt("EffOn")));
	}

	static UIRoot Root()
	{
		UIRoot root = Scene<UIRoot>();
		root.gameObject.AddComponent<CanvasScaler>();
		root.gameObject.SetActive(true);
		return root;
	}

	static UIhowCurrencys.UIShowCurrency Currency()
	{
		var cur = Scene<UIhowCurrencys.UIShowCurrency>();
		cur.gameObject.SetActive(true);
		return cur;
	}

	static void Wave(int idx)
	{
		UserData._myWaveData.idx = UserData._myWaveData._myBestWaveIdx = idx;
		PlayerPrefEx.setClass("_myWaveData", UserData._myWaveData);
	}

	// The lobby as the main scene holds it, with its top bar, currency bar and town button bar.
	UIRootLobby Lobby(Action<UIRootLobby> set = null)
	{
		Top(); Currency();
		new GameObject("Network").AddComponent<MGNetwork>();
		GameSceneClass._gTownSubUi = Scene<UIRootTownSub>();
		UserData._TownOpen = 2;
		UserItemData._tutorialStep = 2;
		UIPopupRateUs rate = Scene<UIPopupRateUs>(5, _top.transform);
		foreach (GameObject star in rate._starIconBtns) star.AddComponent<Button>();
		_top._rateUsPopupObj = rate.gameObject;
		UIRootLobby lobby = Scene<UIRootLobby>(16);
		Button battle = lobby._myButtons[0];
		battle.name = "BattleButton";
		Part(typeof(Text), "BattleText", battle.transform, 0, 0);
		Part(typeof(Text), "waveText", battle.transform, 0, 0);
		lobby.popupCloseScreenObj.AddComponent<Button>();
		lobby.subPopupShadowObj.AddComponent<Button>();
		foreach (GameObject tab in new[] { lobby.tabBtnBaseObj, lobby.tabBtnHeroObj, lobby.tabBtnTowerObj, lobby.tabBtnShopObj, lobby.tabBtnItemObj }) tab.AddComponent<Toggle>();
		lobby._firstRewardPopupObj = Scene<UIPopupFirstReward>(2, lobby.transform).gameObject;
		set?.Invoke(lobby);
		lobby.gameObject.SetActive(true);
		Frames(1);
		return lobby;
	}

	[Fact]
	public void ReturnPaysTheStonesAndStartsAgainFromTheFirstWave()
	{
		Root();
		Wave(25);
		UserData._GateLevel = 20;
		foreach (HeroData h in UserData._myHeroData.Values) h._myLv = 7;
		foreach (TowerData t in UserData._myTowerData.Values) t._myLv = 7;
		UserData._BowManData.lv = 7;
		UIRootLobby lobby = Lobby(l => l._returnPopupObj = Scene<UIPopupReturn>(2, l.transform).gameObject);
		Click(lobby._myButtons[(int)UIRootLobby.eLobbyButtons.Return]);
		UIPopupReturn popup = lobby._returnPopupObj.GetComponent<UIPopupReturn>();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("WAVE 25", popup._waveText.text);
		Assert.Equal(10 + 24 * 2, Global.GetReturnStoneNum());
		Assert.Equal("58", popup._returnRewardText.text);
		Assert.Equal("Go back to wave 1 and collect return stones.", popup._txtDesc.text);

		Click(popup._returnBtn);
		Assert.Equal(58, UserData._myRealEnhanceStone);
		Assert.Equal("58", PlayerPrefs.GetString("_myRealEnhanceStone"));
		Assert.Equal(1, PlayerPrefEx.getInt("_FirstReturn"));
		WaveData saved = PlayerPrefEx.getClass<WaveData>("_myWaveData");
		Assert.Equal((1, 25, false), (saved.idx, saved._myBestWaveIdx, saved._bWaveSkip));
		Assert.Equal(6, PlayerPrefEx.getInt("_GateLevel"));
		Assert.All(PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData").Values, h => Assert.Equal(1, h._myLv));
		Assert.All(PlayerPrefEx.getDic<ePrefabs, TowerData>("_myTowerData").Values, t => Assert.Equal(1, t._myLv));
		Assert.Equal(1, PlayerPrefEx.getClass<MinionData>("_BowManData").lv);
		Assert.Contains(Facebook.Unity.FB.loggedEvents, e => e.name == "RETURN_MAX_COUNT");

		UIRootLoading loading = null;
		for (int i = 0; i < 600 && loading == null; i++) { Frames(1); loading = UnityEngine.Object.FindObjectOfType<UIRootLoading>(); }
		Frames(1);
		Assert.Equal(0f, Global._blackPannel.color.a);
		Assert.True(loading._loadingTypeObj[1].activeSelf);
		Assert.Equal("Returning to Wave 1 now ...", loading._txtDesc.text);
	}

	[Fact]
	public void RateUsIsAskedOnceFromWave21AndOpensTheStore()
	{
		Wave(21);
		Lobby();
		UIPopupRateUs rate = _top._rateUsPopupObj.GetComponent<UIPopupRateUs>();
		Assert.True(rate.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefEx.getInt("_checkRateUs"));
		Click(rate._starIconBtns[1].GetComponent<Button>());
		Assert.Equal(new[] { Environments._colorLightYellow, Environments._colorLightYellow, Color.white, Color.white, Color.white }, rate.starImgs.Select(i => i.color));
		Click(rate._starIconBtns[4].GetComponent<Button>());
		Click(rate._rateUsOkBtn);
		Assert.False(rate.gameObject.activeSelf);
		Assert.Equal("https://store.example/rate", Assert.Single(Application._openedUrls));

		Relaunch();
		Lobby();
		Assert.False(_top._rateUsPopupObj.activeSelf);
	}

	[Fact]
	public void FirstClearRewardIsPaidOnceThenTheBowmanTutorialShows()
	{
		UIRootLobby lobby = Lobby();
		UIPopupFirstReward reward = lobby._firstRewardPopupObj.GetComponent<UIPopupFirstReward>();
		Assert.True(reward.gameObject.activeSelf);
		Assert.Equal(new[] { "5000", "300", "300" }, new[] { reward._goldRewardText.text, reward._woodRewardText.text, reward._OreRewardText.text });
		Click(reward._closeBtn);
		Assert.False(reward.gameObject.activeSelf);
		Assert.Equal((5000d, 300, 300), (UserData._myRealGold, UserData._myWood, UserData._myJewel));
		Assert.Equal("Level up your bowmen!", lobby._notifyPopupObj._detailInfoText.text);

		Relaunch();
		lobby = Lobby();
		Assert.False(lobby._firstRewardPopupObj.activeSelf);
		Assert.Equal((5000d, 300, 300), (UserData._myRealGold, UserData._myWood, UserData._myJewel));
	}

	[Fact]
	public void NotifyShowsItsTutorialTextAndSlidesAway()
	{
		Wave(4);
		UserData._myHeroData[ePrefabs.Hunter]._bOwned = true;
		UIPopupNotify notify = Lobby()._notifyPopupObj;
		Assert.True(notify.gameObject.activeSelf);
		Assert.Equal("Wave cleared!", notify._titleText.text);
		Assert.Equal("Level up your gate!", notify._detailInfoText.text);
		Assert.Equal(new[] { true, false }, notify._notifyIcons.Take(2).Select(i => i.activeSelf));
		Assert.Equal(DBLoader.upgradeDts[7].CostFirst.ToString(), notify._woodNumText.text);
		Assert.False(notify._closeBtn.gameObject.activeSelf);
		Frames(45);
		Assert.True(notify._closeBtn.gameObject.activeSelf);
		Click(notify._closeBtn);
		Frames(45);
		Assert.False(notify.gameObject.activeSelf);
	}

	[Fact]
	public void SimpleAlertShowsItsTextRisesFadesAndClosesItself()
	{
		UIRoot root = Root();
		root.ShowSimpleAlert("Not enough gold");
		UISimpleAlert alert = root.GetComponentInChildren<UISimpleAlert>();
		Assert.Equal("Not enough gold", alert._txtDesc.text);
		Frames(60);
		Assert.InRange(alert.transform.localPosition.y, 190f, 200f);
		Assert.InRange(alert.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
		Frames(20);
		Assert.True(alert == null);
	}

	// Rules the jobs rest on.

	[Fact]
	public void OptionButtonsOpenRateUsTheCommunityAndMailAndBattleMusicFollowsTheScene()
	{
		Top();
		_top._rateUsPopupObj = new GameObject("RateUs");
		_top._rateUsPopupObj.SetActive(false);
		UIShowOption opt = Scene<UIShowOption>(4);
		Name(opt._myButtons, "BgmButton", "RateusButton", "CafeButton", "QuestionButton");
		opt.gameObject.SetActive(true);
		Click(opt._myButtons[1]);
		Assert.True(_top._rateUsPopupObj.activeSelf);
		Click(opt._myButtons[2]);
		Assert.False(opt.gameObject.activeSelf);
		opt.gameObject.SetActive(true);
		Click(opt._myButtons[3]);
		Assert.False(opt.gameObject.activeSelf);
		Assert.StartsWith("https://", Application._openedUrls[0]);
		Assert.StartsWith("mailto:", Application._openedUrls[1]);
		Assert.Contains("Question", Application._openedUrls[1]);

		MGScene.instance._curScene = eSceneName.Game;
		opt.gameObject.SetActive(true);
		Click(opt._myButtons[0]);
		Click(opt._myButtons[0]);
		Assert.Equal("BGM_Battle", Bgm.clip.name);
		Assert.True(Bgm.isPlaying);
	}

	[Fact]
	public void RateUsSendsThreeStarsOrFewerToMailFeedback()
	{
		UIPopupRateUs rate = Scene<UIPopupRateUs>(5);
		foreach (GameObject star in rate._starIconBtns) star.AddComponent<Button>();
		rate.gameObject.SetActive(true);
		Click(rate._starIconBtns[2].GetComponent<Button>());
		Click(rate._rateUsOkBtn);
		Assert.StartsWith("mailto:", Assert.Single(Application._openedUrls));
		Assert.False(rate.gameObject.activeSelf);
	}

	[Fact]
	public void RateUsAndFirstRewardWaitForTheirWave()
	{
		Wave(20);
		UIRootLobby lobby = Lobby();
		Assert.False(_top._rateUsPopupObj.activeSelf);
		Assert.False(lobby._firstRewardPopupObj.activeSelf);
		Assert.Equal(0, PlayerPrefEx.getInt("_checkRateUs"));
	}

	[Fact]
	public void LabReturnsToALaterWaveAndItemsAddStones()
	{
		Top(); Root(); Currency();
		Wave(25);
		UserTownData.SetUpgradeCnt("bldg_lab_02", 4);
		UserItemData._itemBaseData._itemReturnAddStone = 0.5f;
		UIPopupReturn popup = Scene<UIPopupReturn>();
		popup.gameObject.SetActive(true);
		Assert.Equal("87", popup._returnRewardText.text);
		Assert.Contains("wave 5 ", popup._txtDesc.text);
		Click(popup._returnBtn);
		Assert.Equal((5, true), (UserData._myWaveData.idx, UserData._myWaveData._bWaveSkip));
	}

	[Fact]
	public void SettingAndNoticePopupsCloseWithAClick()
	{
		UIPopupSetting setting = Scene<UIPopupSetting>();
		UIPopupDevNotiPopup notice = Scene<UIPopupDevNotiPopup>();
		foreach (GameObject close in new[] { setting._closeBtnObj, notice._closeBtnObj }) close.AddComponent<Button>();
		setting.gameObject.SetActive(true);
		notice.gameObject.SetActive(true);
		Click(setting._closeBtnObj.GetComponent<Button>());
		Click(notice._closeBtnObj.GetComponent<Button>());
		Assert.False(setting.gameObject.activeSelf || notice.gameObject.activeSelf);
	}

	[Fact]
	public void ScaleTweenPulsesAndStartsAgainAtFullSizeWhenShownAgain()
	{
		UIScaleTween pulse = Make<UIScaleTween>();
		Frames(15);
		Assert.Equal(1.15f, pulse.transform.localScale.x, 2);
		Frames(15);
		Assert.Equal(1f, pulse.transform.localScale.x, 2);
		Frames(15);
		Assert.Equal(1.15f, pulse.transform.localScale.x, 2);
		pulse.gameObject.SetActive(false);
		pulse.gameObject.SetActive(true);
		Assert.Equal(1f, pulse.transform.localScale.x);
		Frames(15);
		Assert.Equal(1.15f, pulse.transform.localScale.x, 2);
	}
}
