/*
 * Writes a previous session's progress into PlayerPrefs, boots the game, and builds the main
 * scene's lobby, top bar, currency display, level-up button and tower build popup. Tests then
 * drive lobby buttons, tabs and cards and check UserData, the saved values and the texts shown.
 * SaveProgress must run before Open, since boot reads the saved values. Open's beforeScene hook
 * runs between boot and the scene for extra objects or data. Some tests call Restart and Open
 * again to show what a reopened lobby keeps.
 */
using System;
using System.Collections.Generic;
using UIRootGames;
using UIRootTopBars;
using UIhowCurrencys;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using EnumGame;
using B = UIRootLobby.eLobbyButtons;

public class LobbyTests : TestWorld
{
	UIRootLobby _lobby;
	UIRootTopBar _top;
	UIShowCurrency _cur;
	UIBuildTower _build;
	UIRootGame _game;
	/// <summary>
	/// The tab boards MainLobby returns, in the same order as the tabs in the first test.
	/// </summary>
	GameObject[] _boards;

	static readonly ePrefabs[] Heroes = { ePrefabs.Paladin, ePrefabs.Hunter, ePrefabs.Warrior, ePrefabs.Archer, ePrefabs.Monk, ePrefabs.FrostMage };

	// Saved progress as the previous session left it in PlayerPrefs.
	static void SaveProgress(int wave, double gold, int jewel, int wood, double stone, int gate = 3, int firstReturn = 1, params ePrefabs[] towers)
	{
		DBLoader.Load();
		// Gold and stones are saved as strings of a double, each paired with its int key set to
		// -1.
		PlayerPrefEx.setString("_myRealGold", gold.ToString()); PlayerPrefEx.setInt("_myGold", -1);
		PlayerPrefEx.setString("_myRealEnhanceStone", stone.ToString()); PlayerPrefEx.setInt("_myEnhanceStone", -1);
		PlayerPrefEx.setInt("_myJewel", jewel); PlayerPrefEx.setInt("_myWood", wood);
		PlayerPrefEx.setInt("_GateLevel", gate); PlayerPrefEx.setInt("_FirstReturn", firstReturn);
		PlayerPrefEx.setClass("_myWaveData", new WaveData { idx = wave, _myBestWaveIdx = wave, monLevel = 1, groupMaxCount = 3, groupPtrnType = 1, monSpwanType = 1 });
		var heroes = new Dictionary<ePrefabs, HeroData>();
		// Paladin, Hunter and Warrior are owned, and the deck holds the first two.
		foreach (ePrefabs h in Heroes) heroes[h] = new HeroData(h) { _bOwned = h == ePrefabs.Paladin || h == ePrefabs.Hunter || h == ePrefabs.Warrior };
		PlayerPrefEx.setDic("_myHeroData", heroes);
		PlayerPrefEx.setList("_myHeroDeckList", new List<ePrefabs> { ePrefabs.Paladin, ePrefabs.Hunter });
		var tw = new Dictionary<ePrefabs, TowerData>();
		// The loop runs over the enum values from RedTower1 to GreenTower3, and a tower is owned
		// only when it is passed in towers.
		for (ePrefabs t = ePrefabs.RedTower1; t <= ePrefabs.GreenTower3; t++) tw[t] = new TowerData(t) { _bOwned = Array.IndexOf(towers, t) >= 0 };
		PlayerPrefEx.setDic("_myTowerData", tw);
	}

	static void Click(Component c) { Click(c.gameObject); }
	/// <summary>
	/// Tap needs a Button on the object itself.
	/// </summary>
	static void Click(GameObject g) { Tap(g.GetComponent<Button>()); }
	void Press(B b) { Tap(_lobby._myButtons[(int)b]); }

	// Boot (data, saved progress, managers), then the main scene: UI root, battle UI (off), lobby, top bar, level-up
	// button, tower build popup and the battle managers.
	void Open(Action beforeScene = null)
	{
		new GameObject("GameAwake").AddComponent<UIGameAwake>();
		new GameObject("MGNetwork").AddComponent<MGNetwork>();
		// Runs after boot has read the saved values and before any scene object exists.
		beforeScene?.Invoke();
		UIRoot root = Add<UIRoot>(null, "UIRoot", true, r => r.gameObject.AddComponent<CanvasScaler>());
		_game = Add<UIRootGame>(root.transform, "Game", false);
		_lobby = MainLobby(root.transform, true, out _boards);
		_lobby._towerEquipShadowObj.SetActive(false);     // shown only once a tower card is picked
		_top = Add<UIRootTopBar>(root.transform, "TopBar", true, t =>
		{
			t._buffBarObj = Add<UIEtcBuffBar>(t.transform);
			t._moreBtnObj.SetActive(false);
			t._pauseBtnObj.SetActive(false);
			t._pausePopupObj.SetActive(false);
		});
		_cur = Add<UIShowCurrency>(_top.transform);
		Add<UILevelUp>(root.transform, null, true, u =>
		{
			u.gameObject.AddComponent<CanvasGroup>();
			// The x10 button is named so the gate test can find it, and its click calls
			// OnClickLv10 on the level-up button.
			Persistent(Add<Button>(u.transform, "10LvButton").onClick, u, "OnClickLv10");
		});
		_build = Add<UIBuildTower>(root.transform, null, true, b =>
		{
			b._tabList = new Button[5];
			b._tabNewIcon = new GameObject[5];
			for (int i = 0; i < 5; i++) { b._tabList[i] = Add<Button>(b.transform, "Tab" + i); b._tabNewIcon[i] = new GameObject("New" + i); }
			// Five tabs with their new icons and six tower cells; the build tests expect the first
			// three cells filled and the rest empty.
			for (int i = 0; i < 6; i++) b._cellList.Add(Add<UITowerCell>(b.transform, "Cell" + i));
		});
		new GameObject("MGGame").AddComponent<MGGame>();
		new GameObject("MGAi").AddComponent<MGAi>();
		new GameObject("MGBg").AddComponent<MGBg>();
		// Two frames let the scene's objects wake and start before a test acts.
		Frames(2);
	}

	/// <summary>
	/// Reads the texts under the battle button, which is button index 0.
	/// </summary>
	string BattleText(string child) { return _lobby._myButtons[0].transform.Find(child).GetComponent<Text>().text; }

	/// <summary>
	/// Hero cards are children of the hero grid, named after their ePrefabs value.
	/// </summary>
	static UIShowHeroBtn HeroCard(ePrefabs h) { return GameSceneClass._gLobbyUiRoot._gridHeroObj.transform.Find(h.ToString()).GetComponent<UIShowHeroBtn>(); }

	[Fact]
	public void LobbyOpensOnSavedProgressAndTabsSwitchBoards()
	{
		// Wave 5, 12,345 gold, 300 jewel, 200 wood, 40 stones, gate 3, first return value 1, and
		// RedTower1 owned.
		SaveProgress(5, 12345, 300, 200, 40, 3, 1, ePrefabs.RedTower1);
		Open();

		// Jewel and wood are shown against a cap of 1,000, and gold with thousands separators.
		Assert.Equal(new[] { "12,345", "300/1,000", "200/1,000", "40" }, new[] { _cur._myGoldText.text, _cur._myJewelText.text, _cur._myWoodText.text, _cur._myEnhanceStoneText.text });
		Assert.Equal(new[] { "WAVE 5", "BOSS", "3" }, new[] { BattleText("waveText"), BattleText("BattleText"), _lobby._gateLevelText.text });
		Assert.Equal(Heroes.Length, _lobby._gridHeroObj.transform.childCount);
		Assert.Equal("RedTower1", _lobby._gridTowerObj.transform.GetChild(0).name);
		Assert.Equal(new[] { "FaceCut_Paladin", "FaceCut_Hunter" }, new[] { _lobby.heroFaceImgObjs[0].name, _lobby.heroFaceImgObjs[1].name });
		// A two-hero deck leaves the third face hidden.
		Assert.False(_lobby.heroFaceImgObjs[2].gameObject.activeSelf);
		Assert.True(_top._topSubOption.activeSelf);

		Toggle[] tabs = { _lobby.tglBase, _lobby.tglHero, _lobby.tglTower, _lobby.tglShop, _lobby.tglItem };
		// Each tab, ending on the base tab, shows only its own board.
		foreach (int i in new[] { 1, 2, 3, 4, 0 })
		{
			Assert.True(tabs[i].interactable);
			tabs[i].isOn = true;
			for (int j = 0; j < _boards.Length; j++) Assert.Equal(i == j, _boards[j].activeSelf);
		}
		Assert.False(HeroCard(ePrefabs.Hunter).lockObj.activeSelf);
		// Hunter is owned and Archer is not.
		Assert.True(HeroCard(ePrefabs.Archer).lockObj.activeSelf);
	}

	[Fact]
	public void HeroLevelUpSpendsGoldAndTheDetailPopupShowsStatsAndSetsTheDeck()
	{
		SaveProgress(5, 150, 0, 0, 0);
		Open();
		_lobby.tglHero.isOn = true;
		Frames(1);
		UIShowHeroBtn hunter = HeroCard(ePrefabs.Hunter);
		// Level 1 to 2 costs 100, so 150 gold leaves 50.
		Assert.Equal("100", hunter.levelupOnCostText.text);

		Click(hunter.levelupOnBtnObj);
		Assert.Equal(50, UserData._myRealGold);
		Assert.Equal(2, UserData._myHeroData[ePrefabs.Hunter]._myLv);
		Assert.Equal(new[] { "2", "140" }, new[] { hunter.levelText.text, hunter.levelupOnCostText.text });
		// The next cost, 140, is above the 50 left, so it shows in red and the next click buys
		// nothing.
		Assert.Equal(Color.red, hunter.levelupOnCostText.color);
		Assert.Equal(2, PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData")[ePrefabs.Hunter]._myLv);
		Assert.Equal("50", _cur._myGoldText.text);

		Click(hunter.levelupOnBtnObj);
		Assert.Equal(50, UserData._myRealGold);
		Assert.Equal(2, UserData._myHeroData[ePrefabs.Hunter]._myLv);

		Click(hunter.transform.Find("Frame"));
		UIHeroDetailPopup popup = _lobby.heroDetailPopupObj.GetComponent<UIHeroDetailPopup>();
		Assert.True(popup.gameObject.activeInHierarchy);
		// The popup's figures come from the Hunter that the game's hero manager holds for team 1.
		CONHero hero = GameSceneClass._gMGGame._gHeroManager.getHero(ePrefabs.Hunter, eTeam.Team1);
		Assert.Equal(Global.getText("UI_Hero_Name_Hunter"), popup.nameText.text);
		Assert.Equal(hero._myCharDt.getAttackDamage().ToString("0.#"), popup._charDamageText.text);
		Assert.Equal(hero._myCharDt.getAttackMaxCount().ToString(), popup._txtAttackMaxCount.text);
		Assert.Equal(hero.getSkillWp().ToString(), popup.manaText.text);
		Assert.Equal(string.Format(Global.getText("UI_Hero_Skill_Hunter"), hero.getSkillDamage()), popup._skillDetailText.text);

		UIShowHeroBtn warrior = HeroCard(ePrefabs.Warrior);
		Assert.True(warrior.equipBtnObj.activeSelf);
		Click(warrior.equipBtnObj);
		// Equipping appends to the deck, saves it, shows the third face and puts a Warrior into
		// stage slot 2.
		Assert.Equal(new[] { ePrefabs.Paladin, ePrefabs.Hunter, ePrefabs.Warrior }, UserData._myHeroDeckList);
		Assert.Equal(new[] { ePrefabs.Paladin, ePrefabs.Hunter, ePrefabs.Warrior }, PlayerPrefEx.getList<ePrefabs>("_myHeroDeckList"));
		Assert.Equal("FaceCut_Warrior", _lobby.heroFaceImgObjs[2].name);
		Assert.Equal(ePrefabs.Warrior, GameSceneClass._gMGGame._gStageManager._equipHeroEn[2]._myKind);
		Assert.True(warrior.removeBtnObj.activeSelf);

		Click(warrior.removeBtnObj);
		// Removing takes the Warrior out of all of these again.
		Assert.Equal(new[] { ePrefabs.Paladin, ePrefabs.Hunter }, UserData._myHeroDeckList);
		Assert.False(_lobby.heroFaceImgObjs[2].gameObject.activeSelf);
		Assert.Null(GameSceneClass._gMGGame._gStageManager._equipHeroEn[2]);
		Assert.True(warrior.equipBtnObj.activeSelf);
	}

	[Fact]
	public void TowerIsBuiltIntoASlotUpgradedInItsPopupAndRemovedForItsReturnStones()
	{
		// 500 stones, 300 jewel and 300 wood with no towers owned, so the build popup selects
		// RedTower1 first.
		SaveProgress(5, 0, 300, 300, 500);
		Open();
		UserItemData._myGemList.Add(new Item { _iNo = _build.GetNeedGemIdx(0, 0) });
		Press(B.TowerBuild);
		Assert.Equal("RedTower1", _build._selectCell._indexName);
		Click(_build._btnBuy);
		Assert.True(UserData._myTowerData[ePrefabs.RedTower1]._bOwned);
		// Building spends 100 stones and the required gem.
		Assert.Equal(400, UserData._myRealEnhanceStone);
		Assert.Empty(UserItemData._myGemList);
		Assert.False(_build._cellList[0]._have);
		// Cell 1, open now that cell 0 is built, spends its 300 stones too.
		for (int i = 0; i < 2; i++) UserItemData._myGemList.Add(new Item { _iNo = _build.GetNeedGemIdx(0, 1) });
		Click(_build._cellList[1]._btn);
		Click(_build._btnBuy);
		Assert.True(UserData._myTowerData[ePrefabs.RedTower2]._bOwned);
		Assert.Equal(100, UserData._myRealEnhanceStone);
		_build.OnClose();

		_lobby.tglTower.isOn = true;
		Frames(1);
		UIShowTowerBtn card = _lobby._gridTowerObj.transform.Find("RedTower1").GetComponent<UIShowTowerBtn>();
		// Equip on a card shows the slot shadow. The top-1 slot then takes the tower into deck
		// index 0 with deck number 1 and places it on the stage.
		Click(card.equipBtnObj);
		Assert.True(_lobby._towerEquipShadowObj.activeSelf);
		Press(B.PickTop1);
		Assert.Equal(ePrefabs.RedTower1, UserData._myTowerDeckList[0]);
		Assert.Equal(1, UserData._myTowerData[ePrefabs.RedTower1]._myDeckNum);
		CONEntity placed = GameSceneClass._gMGGame._gStageManager._equipTowerEn[0];
		Assert.Equal(ePrefabs.RedTower1, placed._myKind);
		Assert.True(card.removeBtnObj.activeSelf);

		Click(card._btnEnhance);
		Click(card._btnEnhance);
		TowerData td = UserData._myTowerData[ePrefabs.RedTower1];
		Assert.Equal(2, td._enhanceLv);
		// Stones spent on enhancing are tracked in _accumulatedStone.
		Assert.Equal(100 - td._accumulatedStone, UserData._myRealEnhanceStone);

		Click(card.transform.Find("Frame"));
		UITowerDetailPopup popup = _lobby.towerDetailPopupObj.GetComponent<UITowerDetailPopup>();
		Assert.True(popup.gameObject.activeInHierarchy);
		// The first reinforce costs 10 jewel and 10 wood, and the next costs 20.
		Assert.Equal("10", popup.reinforce1NumText.text);
		Click(popup.reinforceing1OnButton);
		Assert.Equal(1, td._reinforce1Lv);
		Assert.Equal("+1", popup.reinforce1LvText.text);
		Assert.Equal(290, UserData._myJewel);
		Assert.Equal(290, UserData._myWood);
		Assert.Equal("20", popup.reinforce1NumText.text);

		double stones = UserData._myRealEnhanceStone;
		// Removal refunds half the stones accumulated, rounded down by integer division.
		int refund = td._accumulatedStone / 2;
		Press(B.TowerRemove);
		UIPopupTowerRemove remove = _lobby._towerRemovePopupObj.GetComponent<UIPopupTowerRemove>();
		Assert.Equal(refund.ToString(), remove._enhanceStoneText.text);
		Click(remove._removeBtn);
		Frames(1);
		Assert.Null(_lobby._gridTowerObj.transform.Find("RedTower1"));
		Assert.False(td._bOwned);
		// The owned flag, levels, stones and deck number are all reset.
		Assert.Equal(0, td._enhanceLv + td._reinforce1Lv + td._accumulatedStone + td._myDeckNum);
		Assert.Equal(ePrefabs.None, UserData._myTowerDeckList[0]);
		Assert.False(placed.gameObject.activeSelf);
		Assert.Equal(stones + refund, UserData._myRealEnhanceStone);
		// Removal also pays 50 gold and 30 jewel.
		Assert.Equal(50, UserData._myRealGold);
		Assert.Equal(290 + 30, UserData._myJewel);
		Assert.False(PlayerPrefEx.getDic<ePrefabs, TowerData>("_myTowerData")[ePrefabs.RedTower1]._bOwned);
	}

	[Fact]
	public void GateBowmanAndMinionUpgradesSpendTheirCostAndRaiseTheirLevel()
	{
		SaveProgress(5, 1000, 0, 0, 10);
		// A barrack upgrade count of 1 is set before the scene builds, and the sword minion is
		// then found unlocked below.
		Open(() => UserTownData.SetUpgradeCnt("bldg_barrack_01", 1));
		Frames(10);

		Press(B.UpgradeGate);
		// Gate 3 to 4 costs 200 gold, and the next level costs 250.
		Assert.Equal(800, UserData._myRealGold);
		Assert.Equal(4, UserData._GateLevel);
		Assert.Equal(4, PlayerPrefEx.getInt("_GateLevel"));
		Assert.Equal("4", _lobby._gateLevelText.text);
		Assert.Equal("250", _lobby._upgradeGateText.text);
		// At gate 4 the bottom-2 pick slot is shown.
		Assert.True(_lobby._myButtons[(int)B.PickBottom2].gameObject.activeSelf);
		Assert.Equal(Util.GetNumberByKMBT(GamePlayData._baseMaxHp), _lobby._gateHpText.text);

		Press(B.GateEnhance);
		Assert.Equal(1, UserData._myGateData.enhanceLv);
		// The gate enhance costs one stone.
		Assert.Equal(9, UserData._myRealEnhanceStone);
		Assert.Equal(1, PlayerPrefEx.getClass<GateData>("_myGateData").enhanceLv);

		UILobbyMinionCell bow = _lobby._minionCellList[0], sword = _lobby._minionCellList[1];
		Assert.False(sword._lockObj.activeSelf);
		Click(bow);
		// Bow level 1 to 2 costs 50 gold and the next costs 70; the sword then costs 80.
		Assert.Equal(750, UserData._myRealGold);
		Assert.Equal(2, UserData.GetMinionLevel(ePrefabs.MinionHumanBow));
		Assert.Equal("2", bow._txtLv.text);
		Assert.Equal("70", bow._txtPrice.text);

		Click(sword);
		Assert.Equal(670, UserData._myRealGold);
		Assert.Equal(2, UserData.GetMinionLevel(ePrefabs.MinionHumanSword));
		Assert.Equal(2, PlayerPrefEx.getClass<MinionData>("_FootManData").lv);

		Click(sword._btnEnhance);
		Assert.Equal(1, UserData.GetMinionData(ePrefabs.MinionHumanSword).enhanceLv);
		Assert.Equal(8, UserData._myRealEnhanceStone);

		// With no gold, neither the gate nor the bow moves.
		UserData._myRealGold = 0;
		Press(B.UpgradeGate);
		Click(bow);
		Assert.Equal(4, UserData._GateLevel);
		Assert.Equal(2, UserData.GetMinionLevel(ePrefabs.MinionHumanBow));
		Assert.Equal(0, UserData._myRealGold);

		// The second paid gate press opens the x10 popup (once the closing of the scene's first showing is over): it stays
		// open over frames and its x10 press buys ten levels.
		Frames(15);
		UserData._myRealGold = 100000;
		Press(B.UpgradeGate);
		UILevelUp levelUp = GameSceneClass._gLevelUpBtn;
		Frames(30);
		Assert.True(levelUp.gameObject.activeSelf);
		// The x10 price is read before the click, which spends it.
		int price = levelUp._priceLv10;
		Click(levelUp.transform.Find("10LvButton"));
		Frames(30);
		Assert.True(levelUp.gameObject.activeSelf);
		// The single press before it raised the gate from 4 to 5 for 250, and the x10 press takes
		// it to 15.
		Assert.Equal(15, UserData._GateLevel);
		Assert.Equal(100000 - 250 - price, UserData._myRealGold);

		// A tap elsewhere closes it once: two gate presses right after open it again, and it stays open.
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
		for (int i = 0; i < 30 && levelUp.gameObject.activeSelf; i++) Frames(1);
		Press(B.UpgradeGate);
		Press(B.UpgradeGate);
		Frames(30);
		Assert.True(levelUp.gameObject.activeSelf);
	}

	[Fact]
	public void BattleStartsTheBattleScreenAndLoadingBackLeavesNoOldLobby()
	{
		SaveProgress(5, 0, 0, 0, 0);
		Open();
		Press(B.Battle);

		Assert.Equal(eSceneName.Game, MGScene.instance._curScene);
		// The lobby hides, and the battle root becomes the game's UI root.
		Assert.False(_lobby.gameObject.activeSelf);
		Assert.True(_game.gameObject.activeSelf);
		Assert.Same(_game, GameSceneClass._gGameUiRoot);
		// The deck's two heroes fill two hero slots in the battle screen.
		Assert.Equal(2, _game._heroSlotObj.transform.childCount);
		Assert.True(Global._bDuringStage);
		// Starting the battle counts one play.
		Assert.Equal(1, UserData._myAutoBalData.playCount);
		Assert.False(_top._topSubOption.activeSelf);
		Assert.True(_top._pauseBtnObj.activeSelf);
		// The game mode is checked after five frames.
		Frames(5);
		Assert.Equal(eNowGameMode.BattleGround, Global._nowGameMode);

		// Back through the loading screen: MainScene is read again, and the old lobby goes with the old scene.
		MGScene.instance.changeSceneWithLoading(eSceneName.Lobby);
		// Waits up to 300 frames for the loading screen to make MainScene active.
		for (int i = 0; i < 300 && SceneManager._active != "MainScene"; i++) Frames(1);
		Assert.Equal("MainScene", SceneManager._active);
		// Destroyed Unity objects compare equal to null, so both the old lobby and the level-up
		// button went with the old scene.
		Assert.True(_lobby == null && GameSceneClass._gLevelUpBtn == null);
	}

	[Fact]
	public void TabsAndTowerSlotsUnlockByWaveAndGateLevelBeforeTheFirstReturn()
	{
		// Wave 3, gate 2 and a first return value of 0.
		SaveProgress(3, 0, 0, 0, 0, 2, 0);
		var heroes = PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData");
		heroes[ePrefabs.Paladin]._bOwned = false;     // a new player: the Paladin comes with the first wave
		PlayerPrefEx.setDic("_myHeroData", heroes);
		PlayerPrefEx.setList("_myHeroDeckList", new List<ePrefabs>());
		Open();
		// Boot grants the Paladin and puts it into the empty deck.
		Assert.Equal(new[] { ePrefabs.Paladin }, UserData._myHeroDeckList);
		// At wave 3 the hero and tower tabs are open, while the shop and item tabs stay locked.
		Assert.True(_lobby.tglHero.interactable && _lobby.tglTower.interactable);
		Assert.False(_lobby.tglShop.interactable || _lobby.tglItem.interactable);
		Assert.True(_lobby._myButtons[(int)B.TowerBuild].gameObject.activeSelf);
		Assert.True(_lobby._myButtons[(int)B.PickBottom1].gameObject.activeSelf);
		Assert.False(_lobby._myButtons[(int)B.PickTop2].gameObject.activeSelf);
		// The battle text is the plain label, not BOSS as at wave 5.
		Assert.Equal(Global.getText("Lobby_Battle_Button"), BattleText("BattleText"));

		// The tower tutorial is instantiated under the UI root and closes on a click.
		Transform tutorial = GameSceneClass._gUiRoot.transform.Find("UITowerTutorial(Clone)");
		Assert.True(tutorial.gameObject.activeSelf);
		Click(tutorial);
		Assert.False(tutorial.gameObject.activeSelf);

		// Closed once, it stays closed when the lobby opens again.
		Restart();
		Open();
		// The closed state was saved, so Restart and Open bring no tutorial back.
		Assert.Null(GameSceneClass._gUiRoot.transform.Find("UITowerTutorial(Clone)"));
		Assert.Equal(new[] { ePrefabs.Paladin }, UserData._myHeroDeckList);     // granted once

		// Gate level 2 before wave 3: the slot shows, but a press with no tower picked equips nothing.
		Restart();
		PlayerPrefEx.setClass("_myWaveData", new WaveData { idx = 2, _myBestWaveIdx = 2, monLevel = 1, groupMaxCount = 3, groupPtrnType = 1, monSpwanType = 1 });
		Open();
		Press(B.PickBottom1);
		Assert.All(UserData._myTowerDeckList, t => Assert.Equal(ePrefabs.None, t));
		// The tower tab also stays off, so the press switches no view.
		Assert.False(_lobby.tglTower.isOn);
	}

	[Fact]
	public void EnhancedCardShowsItsHundredthsAndALockedCardOpensTheGuildInTheTown()
	{
		// One stone pays for the single enhance below.
		SaveProgress(5, 0, 0, 0, 1);
		PlayerPrefEx.setInt("_TownOpen", 2);
		UIRootTown town = null;
		Open(() =>
		{
			// The town's objects are made in beforeScene, between boot and the lobby.
			Scene<UIRootTownSub>(null, s => s._townBtnObj.AddComponent<Button>());
			town = Scene<UIRootTown>(null, t =>
			{
				t._slots = new UITownSlot[0];
				t._bldgCellPrefab = Scene<UIBldgListCell>(null, c => { c._goSellLaout.AddComponent<Button>(); c._goSellLaout.AddComponent<Image>(); }, false);
				t._townCellPrefab = Scene<UITownCell>(null, null, false);
			});
		});
		UserData._myHeroData[ePrefabs.Paladin]._myLv = 15;
		_lobby.tglHero.isOn = true;
		Frames(1);
		UIShowHeroBtn paladin = HeroCard(ePrefabs.Paladin);
		Click(paladin._btnEnhanceUp);
		// The enhanced attack is shown with its decimal, 100.1.
		Assert.Equal("100.1", paladin.attackPowerText.text);
		Assert.Equal(1, PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData")[ePrefabs.Paladin]._enhanceLv);     // kept as the stone spent is

		Assert.True(_lobby.gameObject.activeSelf && !town.gameObject.activeSelf);     // the lobby first, the town until the first press
		// Pressing a locked hero's lock button switches from the lobby to the town and shows the
		// guild's building info.
		Click(HeroCard(ePrefabs.Archer).lockHeroBtn);
		Assert.True(town.gameObject.activeSelf && town._goBldgInfo.activeSelf);
		Assert.False(_lobby.gameObject.activeSelf);
		Assert.Equal(Global.getText("bldg_guild"), town._txtInfoName.text);
		Frames(30);
	}

	[Fact]
	public void TowerBuildCellsLockHigherGradesAndRefuseWithoutGems()
	{
		SaveProgress(5, 0, 0, 0, 500);
		Open();
		Press(B.TowerBuild);
		List<UITowerCell> cells = _build._cellList;
		// With no gems, the first tab's three cells hold the red towers and the other three are
		// empty, named "null".
		Assert.Equal(new[] { "RedTower1", "RedTower2", "RedTower3", "null", "null", "null" }, cells.ConvertAll(c => c._indexName));
		Assert.False(cells[0]._lock.activeSelf);
		Assert.True(cells[1]._lock.activeSelf && cells[1]._have);
		Assert.False(cells[4]._spine.gameObject.activeSelf);
		// Without the gem the buy button is grey, and a press spends nothing.
		Assert.Same(MGRes.instance._grayBtn, _build._btnBuy.image.sprite);
		Click(_build._btnBuy);
		Assert.False(UserData._myTowerData[ePrefabs.RedTower1]._bOwned);
		Assert.Equal(500, UserData._myRealEnhanceStone);

		Click(cells[4]._btn);
		// An empty cell keeps the old selection and shows the coming-soon alert, which is gone
		// after 120 frames.
		Assert.Same(cells[0], _build._selectCell);
		UISimpleAlert alert = GameSceneClass._gUiRoot.GetComponentInChildren<UISimpleAlert>();
		Assert.Equal(Global.getText("UI_Lobby_Comming"), alert._txtDesc.text);
		Frames(120);
		Assert.Null(GameSceneClass._gUiRoot.GetComponentInChildren<UISimpleAlert>());

		_build._tabList[1].onClick.Invoke();
		// Tab 1 selects the first blue tower cell.
		Assert.Equal("BlueTower1", _build._selectCell._indexName);
	}

	[Fact]
	public void TowerSortCyclesEquippedLevelAndGrade()
	{
		// Three owned towers; RedTower1 is raised to level 5 and BlueTower2 is given deck number
		// 2.
		SaveProgress(5, 0, 0, 0, 0, 3, 1, ePrefabs.RedTower1, ePrefabs.BlueTower2, ePrefabs.RedTower3);
		Open();
		UserData._myTowerData[ePrefabs.RedTower1]._myLv = 5;
		UserData._myTowerData[ePrefabs.BlueTower2]._myDeckNum = 2;
		_lobby.tglTower.isOn = true;
		Frames(1);
		Func<string> order = () => { var t = _lobby._gridTowerObj.transform; return t.GetChild(0).name + "," + t.GetChild(1).name + "," + t.GetChild(2).name; };
		// The equipped tower comes first.
		Assert.Equal("BlueTower2,RedTower1,RedTower3", order());
		_lobby.towerConViewObj._sortMode = 1;
		Press(B.TowerSort);
		// From mode 1, one press gives level order with RedTower1 at level 5 first. The next press
		// gives grade order 3, 2, 1 and leaves the mode at 0.
		Assert.Equal("RedTower1,RedTower3,BlueTower2", order());
		Press(B.TowerSort);
		Assert.Equal("RedTower3,BlueTower2,RedTower1", order());
		Assert.Equal(0, _lobby.towerConViewObj._sortMode);
	}
}
