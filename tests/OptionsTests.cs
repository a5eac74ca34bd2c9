/*
 * Checks the options panel, the rate-us popup, the return reset, the first-clear reward, the
 * notify popup and the simple alert by building just enough scene objects around a booted game.
 * Each test clicks buttons through their onClick events and advances engine frames. It then reads
 * both the visible UI and what was written to player prefs. Relaunch wipes the scene and boots
 * again, which shows that a setting or reward survives only through saved prefs and not through
 * memory.
 */
using System;
using System.Linq;
using EnumGame;
using UIRootTopBars;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Options, rate us, return, first reward, notify and simple alert, on a booted game (UIGameAwake).
public class OptionsTests : TestWorld
{
	/// <summary>
	/// Set by Top(). Lobby and the rate-us tests reach the top bar's rate-us popup through it.
	/// </summary>
	UIRootTopBar _top;

	public OptionsTests()
	{
		Boot();
	}

	static void Boot()
	{
		// Clearing the recorded URLs means a test that checks opened links sees only the links it
		// opened itself.
		DBLoader.Load();
		Application._openedUrls.Clear();
		new GameObject("GameAwake").AddComponent<UIGameAwake>();
	}

	// The game started again: objects gone, saved prefs read back, boot again.
	static void Relaunch()
	{
		// A relaunch fails the test if the engine loop has already logged an error. This keeps
		// errors from the first run from being carried past the restart.
		Assert.Empty(EngineLoop.errors);
		Restart();
		Boot();
	}

	// The buttons an array holds, named as the scene names them, each with its image.
	static Button[] Buttons(Component c, params string[] names)
	{
		// Each name is set in the setup callback, so the array index follows the order of the
		// names passed in. Tests click by that index.
		return Array.ConvertAll(names, n => Scene<Button>(c.transform, b => b.name = n, true, typeof(Image)));
	}

	// The n parts an array holds, each a child of its owner.
	static T[] Parts<T>(Component c, int n) where T : Component
	{
		return Enumerable.Range(0, n).Select(i => Scene<T>(c.transform)).ToArray();
	}

	/// <summary>
	/// Invokes the listeners directly, without any pointer event.
	/// </summary>
	static void Click(Button b) { b.onClick.Invoke(); }

	/// <summary>
	/// Music is read from the first AudioSource on the sound manager. The effect checks go through
	/// GetComponents instead.
	/// </summary>
	static AudioSource Bgm { get { return MGSound.instance.GetComponent<AudioSource>(); } }

	UIRootTopBar Top()
	{
		return _top = Scene<UIRootTopBar>(null);
	}

	static UIShowOption Option(params string[] buttons)
	{
		// The buttons are assigned in the setup callback, before the options panel is handed back
		// to the test.
		return Scene<UIShowOption>(null, o => o._myButtons = Buttons(o, buttons));
	}

	[Fact]
	public void OptionsSwitchMusicAndEffectsAndKeepThemAfterARestart()
	{
		Top();
		MGSound.instance.playBgm("BGM_Lobby");
		UIShowOption opt = Option("BgmButton", "EffButton", "ButtonClose");
		// An inactive image here goes with music being on. Clicking the button shows the image and
		// stops the music.
		Assert.False(opt._bgmImg.activeSelf);
		Assert.Equal("ver. 1.3.30", opt._GameVersionText.text);

		Click(opt._myButtons[0]);
		Click(opt._myButtons[1]);
		// Both switches are off now. Music requested while off must not start, and an effect
		// request returns null.
		Assert.True(opt._bgmImg.activeSelf && opt.effImg.activeSelf);
		Assert.False(Bgm.isPlaying);
		MGSound.instance.playBgm("BGM_Battle");
		Assert.False(Bgm.isPlaying);
		Assert.Null(MGSound.instance.playEff("fx_click_02"));
		Click(opt._myButtons[2]);
		Assert.False(opt.gameObject.activeSelf);

		// The in-memory switches are set to 1 so that the 0 read after the relaunch can only have
		// come from saved prefs.
		Environments._bgmOn = Environments._effOn = 1;
		Relaunch();
		Assert.Equal((0, 0), (Environments._bgmOn, Environments._effOn));
		Top();
		opt = Option("BgmButton", "EffButton", "ButtonClose");
		Assert.True(opt._bgmImg.activeSelf && opt.effImg.activeSelf);
		Click(opt._myButtons[0]);
		Click(opt._myButtons[1]);
		// Turning music back on plays the lobby track, not the battle track that was requested
		// while music was off.
		Assert.True(Bgm.isPlaying);
		Assert.Equal("BGM_Lobby", Bgm.clip.name);
		Assert.Contains(MGSound.instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "effect_etc_summon");
		// Saved 1 means on, so both switches were written back when they were turned on.
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("BgmOn"), PlayerPrefs.GetInt("EffOn")));
	}

	static UIRoot Root()
	{
		return Scene<UIRoot>(null, null, true, typeof(CanvasScaler));
	}

	static UIhowCurrencys.UIShowCurrency Currency()
	{
		return Scene<UIhowCurrencys.UIShowCurrency>(null);
	}

	static UIPopupRateUs RateUs(Transform parent, bool active)
	{
		return Scene<UIPopupRateUs>(parent, r =>
		{
			// The test picks a star by index into these five buttons. The five images are the
			// stars whose colours it checks.
			r._starIconBtns = Array.ConvertAll(Parts<Button>(r, 5), b => b.gameObject);
			r.starImgs = Parts<Image>(r, 5);
		}, active);
	}

	static void Wave(int idx)
	{
		UserData._myWaveData.idx = UserData._myWaveData._myBestWaveIdx = idx;
		// Saving the wave as well keeps code that reads prefs in step with the in-memory wave.
		PlayerPrefEx.setClass("_myWaveData", UserData._myWaveData);
	}

	// The lobby as the main scene holds it, with its top bar, currency bar and town button bar.
	UIRootLobby Lobby(Action<UIRootLobby> set = null)
	{
		Top(); Currency();
		new GameObject("Network").AddComponent<MGNetwork>();
		// The town sub-UI starts inactive and is reached through the static GameSceneClass field.
		GameSceneClass._gTownSubUi = Scene<UIRootTownSub>(null, null, false);
		UserData._TownOpen = 2;
		UserItemData._tutorialStep = 2;
		// The rate-us popup starts hidden under the top bar, so a visible popup later means the
		// lobby opened it.
		_top._rateUsPopupObj = RateUs(_top.transform, false).gameObject;
		UIRootLobby lobby = Scene<UIRootLobby>(null, l =>
		{
			// Builds sixteen buttons. Index 0 is named BattleButton and gets the two text
			// children; the rest are Button1 to Button15. Tests cast eLobbyButtons values to index
			// this array.
			l._myButtons = Buttons(l, Enumerable.Range(0, 16).Select(i => i == 0 ? "BattleButton" : "Button" + i).ToArray());
			Scene<Text>(l._myButtons[0].transform, t => t.name = "BattleText");
			Scene<Text>(l._myButtons[0].transform, t => t.name = "waveText");
			l.popupCloseScreenObj.AddComponent<Button>();
			l.subPopupShadowObj.AddComponent<Button>();
			foreach (GameObject tab in new[] { l.tabBtnBaseObj, l.tabBtnHeroObj, l.tabBtnTowerObj, l.tabBtnShopObj, l.tabBtnItemObj }) tab.AddComponent<Toggle>();
			l._lobbyBoards = new[] { Scene<UIBoard>(l.transform, null, false) };
			l.heroFaceImgObjs = Parts<Image>(l, 5);
			// Each popup starts inactive so the tests can tell whether the lobby decided to show
			// it.
			l._notifyPopupObj = Scene<UIPopupNotify>(l.transform, n => n._notifyIcons = Array.ConvertAll(Parts<Image>(n, 5), i => i.gameObject), false);
			l._heroGetPopupObj = Scene<UIPopupHeroGet>(l.transform, null, false);
			l._firstRewardPopupObj = Scene<UIPopupFirstReward>(l.transform, null, false).gameObject;
			set?.Invoke(l);
		});
		// One frame lets the lobby run its start-up and decide which popups to open.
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
		UIRootLobby lobby = Lobby(l => l._returnPopupObj = Scene<UIPopupReturn>(l.transform, null, false).gameObject);
		Click(lobby._myButtons[(int)UIRootLobby.eLobbyButtons.Return]);
		UIPopupReturn popup = lobby._returnPopupObj.GetComponent<UIPopupReturn>();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("WAVE 25", popup._waveText.text);
		// For wave 25 the expected reward is 10 + 24 * 2 = 58 stones, two for each wave past the
		// first.
		Assert.Equal(10 + 24 * 2, Global.GetReturnStoneNum());
		Assert.Equal("58", popup._returnRewardText.text);
		Assert.Equal("Go back to wave 1 and collect return stones.", popup._txtDesc.text);

		Click(popup._returnBtn);
		Assert.Equal(58, UserData._myRealEnhanceStone);
		// Enhance stones are saved as a string, so the saved value is "58" and not an int.
		Assert.Equal("58", PlayerPrefs.GetString("_myRealEnhanceStone"));
		Assert.Equal(1, PlayerPrefEx.getInt("_FirstReturn"));
		WaveData saved = PlayerPrefEx.getClass<WaveData>("_myWaveData");
		// Returning resets the current wave to 1 but keeps the best wave of 25.
		Assert.Equal((1, 25, false), (saved.idx, saved._myBestWaveIdx, saved._bWaveSkip));
		Assert.Equal(6, PlayerPrefEx.getInt("_GateLevel"));
		Assert.All(PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData").Values, h => Assert.Equal(1, h._myLv));
		Assert.All(PlayerPrefEx.getDic<ePrefabs, TowerData>("_myTowerData").Values, t => Assert.Equal(1, t._myLv));
		Assert.Equal(1, PlayerPrefEx.getClass<MinionData>("_BowManData").lv);
		// Returning also logs an analytics event, which the test finds in the recorded list.
		Assert.Contains(Facebook.Unity.FB.loggedEvents, e => e.name == "RETURN_MAX_COUNT");

		UIRootLoading loading = null;
		// The loading scene appears after some delay. The test steps up to 600 frames, one at a
		// time, until it finds the loading scene.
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
		// The ask is saved as asked the moment the popup opens, so it is not shown again after a
		// relaunch.
		Assert.Equal(1, PlayerPrefEx.getInt("_checkRateUs"));
		Click(rate._starIconBtns[1].GetComponent<Button>());
		// Clicking the second star colours stars 0 and 1 and leaves the other three white.
		Assert.Equal(new[] { Environments._colorLightYellow, Environments._colorLightYellow, Color.white, Color.white, Color.white }, rate.starImgs.Select(i => i.color));
		Click(rate._starIconBtns[4].GetComponent<Button>());
		Click(rate._rateUsOkBtn);
		Assert.False(rate.gameObject.activeSelf);
		// With five stars the OK button opens exactly one URL, the store page.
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
		// The third text is labelled ore, but the amount is credited to _myJewel in the next
		// check.
		Assert.Equal(new[] { "5000", "300", "300" }, new[] { reward._goldRewardText.text, reward._woodRewardText.text, reward._OreRewardText.text });
		Click(reward._closeBtn);
		Assert.False(reward.gameObject.activeSelf);
		Assert.Equal((5000d, 300, 300), (UserData._myRealGold, UserData._myWood, UserData._myJewel));
		Assert.Equal("Level up your bowmen!", lobby._notifyPopupObj._detailInfoText.text);

		Relaunch();
		lobby = Lobby();
		// After a relaunch the reward is neither shown again nor paid twice, since the amounts
		// stay at 5000, 300 and 300.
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
		// Only the first of the first two icons is shown for this tutorial step.
		Assert.Equal(new[] { true, false }, notify._notifyIcons.Take(2).Select(i => i.activeSelf));
		Assert.Equal(DBLoader.upgradeDts[7].CostFirst.ToString(), notify._woodNumText.text);
		// The close button is hidden at first and appears after 45 frames. A click then starts the
		// slide, which has deactivated the popup after another 45 frames.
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
		// After 60 frames the alert has risen to between 190 and 200 and is about half faded.
		Assert.InRange(alert.transform.localPosition.y, 190f, 200f);
		Assert.InRange(alert.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
		Frames(20);
		// Compared with == because Unity's overloaded equality reports a destroyed object as null,
		// and the alert destroys itself.
		Assert.True(alert == null);
	}

	// Rules the jobs rest on.

	[Fact]
	public void OptionButtonsOpenRateUsTheCommunityAndMailAndBattleMusicFollowsTheScene()
	{
		Top();
		// A bare inactive object is enough here, because the options panel only activates it.
		_top._rateUsPopupObj = new GameObject("RateUs");
		_top._rateUsPopupObj.SetActive(false);
		UIShowOption opt = Option("BgmButton", "RateusButton", "CafeButton", "QuestionButton");
		Click(opt._myButtons[1]);
		Assert.True(_top._rateUsPopupObj.activeSelf);
		Click(opt._myButtons[2]);
		// The community and mail buttons each close the panel, so it is shown again before the
		// next click.
		Assert.False(opt.gameObject.activeSelf);
		opt.gameObject.SetActive(true);
		Click(opt._myButtons[3]);
		Assert.False(opt.gameObject.activeSelf);
		Assert.StartsWith("https://", Application._openedUrls[0]);
		Assert.StartsWith("mailto:", Application._openedUrls[1]);
		Assert.Contains("Question", Application._openedUrls[1]);

		// Once the current scene is Game, toggling music off and on again plays the battle track.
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
		UIPopupRateUs rate = RateUs(null, true);
		// Index 2 is the third star, and three stars or fewer send mail feedback instead of
		// opening the store.
		Click(rate._starIconBtns[2].GetComponent<Button>());
		Click(rate._rateUsOkBtn);
		Assert.StartsWith("mailto:", Assert.Single(Application._openedUrls));
		Assert.False(rate.gameObject.activeSelf);
	}

	[Fact]
	public void RateUsAndFirstRewardWaitForTheirWave()
	{
		// At wave 20 neither popup appears and the rate-us flag stays 0, so rate-us waits for a
		// wave above 20.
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
		UserItemData._itemBaseData._itemReturnWave = 0.5f;
		UIPopupReturn popup = Scene<UIPopupReturn>(null);
		// With the item adding half as many stones again, 58 * 1.5 = 87 stones.
		Assert.Equal("87", popup._returnRewardText.text);
		Assert.Contains("wave 7 ", popup._txtDesc.text);
		Click(popup._returnBtn);
		// A return to a later wave than 1 is stored with the wave-skip flag set.
		Assert.Equal((7, true), (UserData._myWaveData.idx, UserData._myWaveData._bWaveSkip));
	}

	[Fact]
	public void SettingAndNoticePopupsCloseWithAClick()
	{
		UIPopupSetting setting = Scene<UIPopupSetting>(null, p => p._closeBtnObj.AddComponent<Button>());
		UIPopupDevNotiPopup notice = Scene<UIPopupDevNotiPopup>(null, p => p._closeBtnObj.AddComponent<Button>());
		Click(setting._closeBtnObj.GetComponent<Button>());
		Click(notice._closeBtnObj.GetComponent<Button>());
		Assert.False(setting.gameObject.activeSelf || notice.gameObject.activeSelf);
	}

	[Fact]
	public void ScaleTweenPulsesAndStartsAgainAtFullSizeWhenShownAgain()
	{
		UIScaleTween pulse = Make<UIScaleTween>();
		Frames(15);
		// The pulse grows to 1.15 in 15 frames and shrinks back to 1 in the next 15, then repeats.
		Assert.Equal(1.15f, pulse.transform.localScale.x, 2);
		Frames(15);
		Assert.Equal(1f, pulse.transform.localScale.x, 2);
		Frames(15);
		Assert.Equal(1.15f, pulse.transform.localScale.x, 2);
		pulse.gameObject.SetActive(false);
		pulse.gameObject.SetActive(true);
		// Showing the object again resets the scale to 1 at once, and the pulse starts over from
		// there.
		Assert.Equal(1f, pulse.transform.localScale.x);
		Frames(15);
		Assert.Equal(1.15f, pulse.transform.localScale.x, 2);
	}
}
