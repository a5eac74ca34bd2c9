using System;
using System.Collections.Generic;
using System.Reflection;
using EnumGame;
using UIRootGames;
using UIRootTopBars;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleScreenTests : TestWorld
{
	UIRootTopBar _top;
	UIRootGame _game;
	UIPopupQuit _quit;
	UIShowGameResult _result;
	UIShowPause _pause;
	UIEtcPlaySpeedChange _speed;
	UIEtcAutoSkillButton _autoSkill;
	UIEtcAutoBattleButton _autoBattle;

	public BattleScreenTests()
	{
		new GameObject("GameAwake").AddComponent<UIGameAwake>();
	}

	static Button Btn(Component owner, string name, UnityEngine.Events.UnityAction onClick = null)
	{
		Button b = new GameObject(name).AddComponent<Button>();
		b.transform.SetParent(owner.transform, false);
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	static void Click(Transform parent, string path) { parent.Find(path).GetComponent<Button>().onClick.Invoke(); }

	// The main scene's battle parts, then the lobby's Battle button (top bar, UI change, startWave).
	void StartBattle(int best, params ePrefabs[] deck)
	{
		PlayerPrefEx.setList("_myHeroDeckList", new List<ePrefabs>(deck));
		UserData._myWaveData._myBestWaveIdx = best;

		UIRoot root = Scene<UIRoot>(null, r =>
		{
			r.gameObject.AddComponent<CanvasScaler>();
			_quit = Scene<UIPopupQuit>(r.transform, q => q._myButtons = new[] { Btn(q, "YesButton"), Btn(q, "NoButton") }, false);
			r.quitPopupObj = _quit.gameObject;
		});
		Scene<UIRootLobby>(root.transform, l => { l._gateHpText = new GameObject().AddComponent<Text>(); l.heroFaceImgObjs = new[] { Scene<Image>(l.transform), Scene<Image>(l.transform), Scene<Image>(l.transform) }; GameSceneClass._gLobbyUiRoot = l; }, false).InitHerosUiData();
		_top = Scene<UIRootTopBar>(root.transform, t =>
		{
			t._bossHpBarObj = Scene<UIShowBossHp>(t.transform, null, false).gameObject;
			t._buffBarObj = Scene<UIEtcBuffBar>(t.transform);
			t._pausePopupObj = (_pause = Scene<UIShowPause>(t.transform, p => p._myButtons = new[] { Btn(p, "ResumeButton"), Btn(p, "RestartButton"), Btn(p, "MainMenuButton") }, false)).gameObject;
		});
		Scene<UIhowCurrencys.UIShowCurrency>(_top.transform);
		Managers();
		Frames(1);

		_game = Scene<UIRootGame>(root.transform, g =>
		{
			_autoSkill = Scene<UIEtcAutoSkillButton>(g.transform, b => b.gameObject.AddComponent<Image>());
			_autoBattle = Scene<UIEtcAutoBattleButton>(g.transform, b => b.gameObject.AddComponent<Image>());
			_speed = Scene<UIEtcPlaySpeedChange>(g.transform, s => s.rates = new List<float> { 1f, 1.5f, 2f, 2.5f, 3f });
			g._autoSkillBtn = Btn(_autoSkill, "", _autoSkill.ToggleAutoSkill);
			g._autoBattleBtn = Btn(_autoBattle, "", _autoBattle.ToggleAutoBattle);
			g._speedBtn = Btn(_speed, "", _speed.ChangeSpeedToNext);
			g._waveBarObj = Scene<UIShowWaveTimer>(g.transform, null, false).gameObject;
			g._resultObj = (_result = Scene<UIShowGameResult>(g.transform, r =>
			{
				Set(r.gameObject.AddComponent<Animator>(), "_transitions", new[] { "Next=GoMainMenu" });
				r._myButtons = new[] { Btn(r, "NextButton") };
				r._boxList = new[] { Scene<Image>(r.transform).gameObject, Scene<Image>(r.transform).gameObject };
			}, false)).gameObject;
			Scene<UIShowMyWP>(g.transform, w => w._gageLine = new[] { new GameObject().transform, new GameObject().transform });
			Scene<UIShowBaseHp>(g.transform);
			Scene<UIShowRemainMonster>(g.transform);
			Scene<UIShowStageNumber>(g.transform);
			Scene<UIShowMonsterLevel>(g.transform);
		}, false);

		StartWave(_top, _game);
		Frames(1);
	}

	[Fact]
	public void BattleScreenStartsWithOneButtonPerDeckHeroAndLockedAutoControls()
	{
		UserData._autoSkillOnOff = 1; PlayerPrefEx.setInt("_autoSkillOnOff", 1);
		UserData._autoBattleOnOff = 1; PlayerPrefEx.setInt("_autoBattleOnOff", 1);
		UserData._myHeroData.Remove(ePrefabs.Archer);     // a deck hero with no hero data gets no button
		StartBattle(14, ePrefabs.Paladin, ePrefabs.Hunter, ePrefabs.Archer);

		Transform slots = _game._heroSlotObj.transform;
		Assert.Equal(2, slots.childCount);
		Assert.Equal(new[] { "Paladin", "Hunter" }, new[] { slots.GetChild(0).name, slots.GetChild(1).name });
		Assert.Equal(ePrefabs.Hunter, slots.GetChild(1).GetComponent<UIHeroBtnBattle>()._myKind);
		Assert.Same(Global._sprDic["HunterOff"], slots.GetChild(1).Find("Frame/Hero").GetComponent<Image>().sprite);
		Assert.Equal(Global._charGrowthDtDic[ePrefabs.Hunter].SummonCost.ToString(), slots.GetChild(1).GetComponent<UIHeroBtnEx>()._wpCostText.text);

		Assert.True(_game._autoSkillLockObj.activeSelf && _game._autoBattleLockObj.activeSelf);
		Assert.False(_game._autoSkillBtn.gameObject.activeSelf || _game._autoBattleBtn.gameObject.activeSelf);
		Assert.True(_game._speedBtn.gameObject.activeSelf);
		Assert.Equal(0, PlayerPrefEx.getInt("_autoSkillOnOff") + PlayerPrefEx.getInt("_autoBattleOnOff") + UserData._autoSkillOnOff + UserData._autoBattleOnOff);
		Assert.Equal(eNowGameMode.BattleGround, Global._nowGameMode);
		Assert.Equal(eGameStatus.Playing, Global._gameStat);
		Assert.True(Global._bDuringStage);
	}

	[Fact]
	public void HeroButtonPushesItsHeroAndTheHudShowsTheBattle()
	{
		UserData._myWaveData.idx = 5;
		StartBattle(5, ePrefabs.Paladin);
		MGGame mg = GameSceneClass._gMGGame;
		for (int i = 0; i < 600 && !_top._bossHpBarObj.activeSelf; i++) Frames(1);
		Assert.True(_top._bossHpBarObj.activeSelf);
		Assert.False(_game._waveBarObj.activeSelf);

		CONHero hero = mg._gHeroManager.getHero(ePrefabs.Paladin, eTeam.Team1);
		GamePlayData._wpDic[eTeam.Team1] = 4.5f;
		_game._heroSlotObj.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
		Assert.Equal(4.5f - hero.getSkillWp(), GamePlayData._wpDic[eTeam.Team1]);
		Assert.Equal(eCharacterStatus.SkillReady, hero.getStatus());

		Frames(1);
		float wp = GamePlayData._wpDic[eTeam.Team1];
		UIShowMyWP wpUi = _game.GetComponentInChildren<UIShowMyWP>();
		Assert.Equal(Mathf.FloorToInt(wp).ToString(), wpUi._myWPText.text);
		Assert.Equal(wp / Environments._maxWP, wpUi._mySlider.value, 3);
		UIShowBaseHp baseUi = _game.GetComponentInChildren<UIShowBaseHp>();
		Assert.Equal(Util.GetNumberByKMBT(Mathf.FloorToInt(GamePlayData._baseCurHp)), baseUi._bpText.text);
		Assert.Equal(1f, baseUi._bpSlider.value);
		UIShowBossHp bossUi = _top.GetComponentInChildren<UIShowBossHp>();
		Assert.True(GamePlayData._bossMaxHp > 0);
		Assert.Equal(Util.GetNumberByKMBT(Mathf.FloorToInt(GamePlayData._bossCurHp)), bossUi._bpText.text);
		Assert.Equal(GamePlayData._bossCurHp / GamePlayData._bossMaxHp, bossUi._bpSlider.value, 3);
		Assert.Equal("WAVE 5", _game._waveBarObj.GetComponent<UIShowWaveTimer>()._waveNumText.text);
		Assert.Equal(string.Format("몬스터 : {0} / 21", MGGameStatistics._instance.checkKillMonster()), _game.GetComponentInChildren<UIShowRemainMonster>()._myRemainMonText.text);
		Assert.Equal("6/" + mg._gStageManager._waveMax, _game.GetComponentInChildren<UIShowStageNumber>()._mySubStageText.text);
		Assert.Equal("몬스터 레벨 : " + UserData._myWaveData.monLevel, _game.GetComponentInChildren<UIShowMonsterLevel>()._MonLevelText.text);

		_game._waveBarObj.SetActive(true);
		Frames(1);
		Assert.Equal(mg._gWaveManager.remainWaveTime / mg._gWaveManager.remainWaveMaxTime, _game._waveBarObj.GetComponent<UIShowWaveTimer>()._wavSlider.value, 3);
	}

	[Fact]
	public void SpeedAutoSkillAndAutoBattleButtonsChangeAndSaveTheirSettings()
	{
		UserData._autoBattleOnOff = 1; PlayerPrefEx.setInt("_autoBattleOnOff", 1);
		StartBattle(15, ePrefabs.Paladin);
		Assert.True(_game._autoSkillBtn.gameObject.activeSelf && _game._autoBattleBtn.gameObject.activeSelf);
		Assert.False(_game._autoSkillLockObj.activeSelf || _game._autoBattleLockObj.activeSelf);
		Assert.Same(Global._sprDic["Btn_Orange"], _autoBattle.GetComponent<Image>().sprite);

		_game._speedBtn.onClick.Invoke();
		Assert.Equal(1.5f, Time.timeScale);
		Assert.Equal("1.5X", _speed.textUi.text);
		Assert.True(_speed.imgSpeed2x.activeSelf && !_speed.imgSpeed1x.activeSelf);
		Assert.Equal(1, PlayerPrefEx.getInt("_currentSpeedRateIdx"));
		_game._speedBtn.onClick.Invoke();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, PlayerPrefEx.getInt("_currentSpeedRateIdx"));

		_game._autoSkillBtn.onClick.Invoke();
		_game._autoBattleBtn.onClick.Invoke();
		Assert.Equal(1, PlayerPrefEx.getInt("_autoSkillOnOff"));
		Assert.Equal(0, PlayerPrefEx.getInt("_autoBattleOnOff"));
		Assert.Same(Global._sprDic["Btn_Blue"], _autoSkill.GetComponent<Image>().sprite);
		Assert.Equal(Color.white, _autoSkill.iconImg.color);
		Assert.Same(Global._sprDic["Btn_White"], _autoBattle.GetComponent<Image>().sprite);
		Assert.Equal(Color.gray, _autoBattle.iconImg.color);
	}

	[Fact]
	public void EscapePausesTheBattleAndTheQuitPopupResumesOrQuits()
	{
		StartBattle(1, ePrefabs.Paladin);
		Input._held.Add(KeyCode.Escape);
		Frames(1);
		Input._held.Clear();
		Assert.Equal(eGameStatus.Paused, Global._gameStat);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(_quit.gameObject.activeSelf);

		Click(_quit.transform, "NoButton");
		Assert.Equal(eGameStatus.Playing, Global._gameStat);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(_quit.gameObject.activeSelf);

		Input._held.Add(KeyCode.Escape);
		Frames(1);
		Input._held.Clear();
		int before = Util.GetUnixTime();
		Click(_quit.transform, "YesButton");
		Assert.InRange(PlayerPrefEx.getInt("_outUnixTime"), before, before + 1);
		Assert.True(Application._quitRequested);
		Application._quitRequested = false;
	}

	[Fact]
	public void ResultScreenShowsTheWinAndRewardThenGoesToTheLobbyThroughLoading()
	{
		StartBattle(1, ePrefabs.Paladin);
		MGStage stage = GameSceneClass._gMGGame._gStageManager;
		stage.defeatMessage(eTeam.Team2);
		for (int i = 0; i < 400 && !_result.gameObject.activeSelf; i++) Frames(1);

		Assert.True(_result.gameObject.activeSelf);
		Assert.Equal(Global.getText("Popup_GameResult_Win_name"), _result._winText.text);
		Assert.Equal("NEXT WAVE 2", _result._stageText.text);
		Assert.Equal(Util.GetNumberByKMBT(stage._rewardGoldTemp), _result._goldText.text);
		Assert.True(stage._rewardGoldTemp >= 100);
		Assert.Equal(stage._victoryRewardJewel.ToString(), _result._woodText.text);
		Assert.Equal(Environments._colorLightBlue, _result._imgBack.color);

		Frames(160);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIRootLoading>());
		for (int i = 0; i < 600 && SceneManager._active != "MainScene"; i++) Frames(1);
		Assert.Equal("MainScene", SceneManager._active);
		Assert.Equal(eSceneName.Lobby, MGScene.instance._curScene);
	}

	// Rules the jobs rest on

	[Fact]
	public void SpeedCycleReachesOnlyTheRatesThePlayerOwns()
	{
		StartBattle(1, ePrefabs.Paladin);
		UserData._FirstReturn = 1;
		for (int i = 0; i < 3; i++) _game._speedBtn.onClick.Invoke();
		Assert.Equal(0, UserData._currentSpeedRateIdx);
		UserData._speed3Cnt = 1;
		for (int i = 0; i < 3; i++) _game._speedBtn.onClick.Invoke();
		Assert.Equal(3f, Time.timeScale);
		UserData._speedInfinite = 0; UserData._speed3Cnt = 0;
		_speed.gameObject.SetActive(false);
		_speed.gameObject.SetActive(true);
		Assert.Equal(1, PlayerPrefEx.getInt("_currentSpeedRateIdx"));
		Assert.Equal(1.5f, Time.timeScale);
	}

	[Fact]
	public void LostBattleShowsLoseWithoutResourcesAndAFullStoreShowsZero()
	{
		StartBattle(1, ePrefabs.Paladin);
		UserData._myWood = 100000;
		GameSceneClass._gMGGame._gStageManager.defeatMessage(eTeam.Team1);
		Assert.Equal("YOU LOSE", _game._winText.text);
		Frames(130);
		Assert.True(_result.gameObject.activeSelf);
		Assert.Equal(Global.getText("Popup_GameResult_Lose_name"), _result._winText.text);
		Assert.Equal("-", _result._oreText.text);
		Assert.Equal("0", _result._woodText.text);
		Assert.Equal(Environments._colorLightRed, _result._imgBack.color);
		Assert.False(_result._boxList[0].activeSelf);

		Click(_result.transform, "NextButton");
		Frames(1);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIRootLoading>());
	}

	[Fact]
	public void EscapeOutsideABattleOnlyOpensTheQuitPopup()
	{
		StartBattle(1, ePrefabs.Paladin);
		Global._nowGameMode = eNowGameMode.GateLobby;
		Time.timeScale = 2f;
		Input._held.Add(KeyCode.Escape);
		Frames(1);
		Input._held.Clear();
		Assert.True(_quit.gameObject.activeSelf);
		Assert.Equal(eGameStatus.Playing, Global._gameStat);
		Click(_quit.transform, "NoButton");
		Assert.False(_quit.gameObject.activeSelf);
		Assert.Equal(2f, Time.timeScale);
	}

	[Fact]
	public void PausePopupResumesAtTheSameSpeedOrLeavesForTheLobby()
	{
		StartBattle(1, ePrefabs.Paladin);
		_game._speedBtn.onClick.Invoke();
		_top.setGameStatus();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal((eGameStatus.Paused, true), (Global._gameStat, _pause.gameObject.activeSelf));
		Click(_pause.transform, "ResumeButton");
		Assert.Equal(eGameStatus.Playing, Global._gameStat);
		Assert.Equal(1.5f, Time.timeScale);
		Assert.False(_pause.gameObject.activeSelf);

		UserData._myAutoBalData.playCount = 0;
		_top.setGameStatus();
		Click(_pause.transform, "MainMenuButton");
		Assert.Equal(0, UserData._myAutoBalData.playCount);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIRootLoading>());
	}

	[Fact]
	public void BuffBarShowsOwnedBoostsAndInfinity()
	{
		UserData._autoManaCnt = 3; UserData._speed2Cnt = 0; UserData._speed3Cnt = 0; UserData._speedInfinite = 1;
		UIEtcBuffBar bar = Scene<UIEtcBuffBar>(null);
		Assert.Equal("3", bar._automanaCountText.text);
		Assert.False(bar._speed25Obj.activeSelf);
		Assert.Equal("∞", bar._speed3CountText.text);
	}

	[Fact]
	public void FpsLabelShowsTheFramesOfTheLastSecond()
	{
		UIShowFPS fps = Scene<UIShowFPS>(null, f => f.gameObject.AddComponent<FPSCounter>());
		Frames(7, 0.125f);
		Assert.Equal("FPS:0", fps._myFPS.text);
		Frames(2, 0.125f);
		Assert.Equal("FPS:8", fps._myFPS.text);
	}
}
