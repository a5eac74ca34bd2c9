using Assets.SimpleAndroidNotifications;
using EnumGame;
using NiobiumStudios;
using UIhowCurrencys;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TownTests : TestWorld
{
	public TownTests()
	{
		Load();
		UserData._myRealGold = 100000;
		UserData._myWood = 900;
		UserData._myJewel = 900;
	}

	// What the loading screen does: data, art and saved progress.
	static void Load()
	{
		new GameObject("GameAwake").AddComponent<UIGameAwake>();
	}

	static UITownSlot Slot(UIRootTown town, int no)
	{
		return Scene<UITownSlot>(town.transform, s => { s.gameObject.AddComponent<Button>(); s._slotNo = no; });
	}

	// The main scene as it holds the town (the loading screen made the sound): network and the town button bar (kept over a reload), top bar, currency bar,
	// the lobby (off until the town's lobby button) and the town, on, with its map slots and the build list, hidden, holding the list's cells.
	static UIRootTown BuildTown(bool reload = false)
	{
		if (!reload) Scene<MGNetwork>(null);
		Scene<UIRootTopBars.UIRootTopBar>(null);
		Scene<UIShowCurrency>(null);
		if (!reload) Scene<UIRootTownSub>(null, s => s._townBtnObj.AddComponent<Button>());
		GameSceneClass._gLobbyUiRoot = MainLobby(null, false, out _);
		UIRootTown town = Scene<UIRootTown>(null, t =>
		{
			t._slots = new[] { Slot(t, 0), Slot(t, 1), Slot(t, 2) };
			t._bldgCellContent.SetParent(t._goBldgList.transform, false);
			t._goBldgList.SetActive(false);
			t._mapBldgPrefab = Scene<UITownMapBldg>(null, null, false);
			t._bldgCellPrefab = Scene<UIBldgListCell>(null, c => { c._goSellLaout.AddComponent<Button>(); c._goSellLaout.AddComponent<Image>(); }, false);
			t._townCellPrefab = Scene<UITownCell>(null, null, false);
			t._workerPrefab = Scene<Worker>(null, w => w._iconGetItem.gameObject.AddComponent<Image>(), false);
			t._rewardPopup = Scene<UITownRewardPopup>(null, null, false);
			t._goTutorials = new[] { new GameObject("T0"), new GameObject("T1"), new GameObject("T2"), new GameObject("T3") };
		});
		return town;
	}

	static UIBldgListCell Cell(UIRootTown town, string name)
	{
		foreach (UIBldgListCell c in town._bldgCellContent.GetComponentsInChildren<UIBldgListCell>(true))
			if (c._bldg.GetBldgData().IndexName == name) return c;
		return null;
	}

	static Bldg Place(Bldg bldg, int slotNo)
	{
		bldg._slotNo = slotNo;
		bldg._upgradeCnt = 1;
		bldg._endTime = -1;
		UserData.SetBldg(bldg);
		return bldg;
	}

	static void TapSlot(UIRootTown town, int no) { Tap(town._slots[no].GetComponent<Button>()); }

	[Fact]
	public void BuildingPlacedInSlotIsPaidAndFinishesAfterBuildTimeEvenAfterRestartAndReload()
	{
		UserData._myWood = 792;
		UserData._TownOpen = 1;
		PlayerPrefEx.setInt("_TownOpen", 1);
		UIRootTown town = BuildTown();
		Frames(60);
		// The lobby comes first: the town is hidden until the first press of the town button (wired 0.8s after start).
		Assert.False(town.gameObject.activeSelf);
		Tap(GameSceneClass._gTownSubUi._townBtnObj.GetComponent<Button>());
		Assert.True(town.gameObject.activeSelf);

		// The hall's slot holds the hall; an empty slot opens the build list, its costs coloured by what the player has
		// at each opening (the storage's 600 wood black, then red with 592).
		TapSlot(town, 0);
		Assert.Equal(Global.getText("bldg_townhall"), town._txtInfoName.text);
		TapSlot(town, 1);
		Assert.True(town._goBldgList.activeSelf);
		UIBldgListCell storageCell = Cell(town, "bldg_storage");
		Assert.Equal(0f, storageCell._txtWood.color.r);
		UIBldgListCell cell = Cell(town, "bldg_workerhut");
		Tap(cell._btnShowPopup);
		TapSlot(town, 2);
		Assert.Equal(220 / 255f, storageCell._txtWood.color.r);

		Assert.Equal(100000 - 2000, UserData._myRealGold);
		Assert.Equal(792 - 200, UserData._myWood);
		Assert.Equal(900 - 10, UserData._myJewel);
		Bldg hut = UserData.GetBldg("bldg_workerhut");
		Assert.Equal(1, hut._slotNo);
		Assert.Equal(hut._startTime + 120, hut._endTime);
		Assert.True(town._mapBldgDic.ContainsKey(hut._bldgNo));
		Frames(30);
		Assert.Equal(0, hut._upgradeCnt);
		Assert.True(cell._goGageLaout.activeSelf);
		Assert.Empty(EngineLoop.errors);

		// Restart, with a hall notification scheduled before: the saved end time comes back; the clock stand-in can't
		// wait 120s, so it is moved back.
		PlayerPrefEx.setInt("_hallLocalPush", 1);
		Restart();
		Load();
		UserData._myWood = 5000;
		hut = UserData.GetBldg("bldg_workerhut");
		Assert.Equal(1, hut._slotNo);
		Assert.True(hut._endTime > Util.GetUnixTime());
		hut._endTime = Util.GetUnixTime() - 1;
		town = BuildTown();
		Frames(60);

		hut = UserData.GetBldg("bldg_workerhut");
		Assert.Equal(1, hut._upgradeCnt);
		Assert.Equal(-1, hut._endTime);
		Assert.Equal(1, PlayerPrefEx.getDic<int, Bldg>("_myBldgData")[hut._bldgNo]._upgradeCnt);
		Assert.Equal("LV1", town._mapBldgDic[hut._bldgNo]._txtLevel.text);
		Assert.True(UserData._BldgCnt == 1 && GameSceneClass._gTownSubUi._bldgComplete.activeSelf);

		// Seen in the town, the completion mark clears; the hut's slot still holds the hut: its panel sells a worker.
		Tap(GameSceneClass._gTownSubUi._townBtnObj.GetComponent<Button>());
		Assert.False(GameSceneClass._gTownSubUi._bldgComplete.activeSelf);
		Assert.Equal(0, PlayerPrefEx.getInt("_BldgCnt"));
		TapSlot(town, 1);
		Assert.Equal(Global.getText("bldg_workerhut"), town._txtInfoName.text);
		UITownCell[] cells = town._townCellContent.GetComponentsInChildren<UITownCell>();
		double gold = UserData._myRealGold;
		Tap(cells[0]._btnBuy);
		Assert.Equal((3, 1, gold - 500), (cells.Length, UserTownData.GetWorkerUpgradeCnt(eWorkerType.GoldWorker), UserData._myRealGold));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Worker>());

		// Instant build owned: the hall's upgrade completes once, at the tap's first gauge step, and is saved; its
		// notification flag clears.
		UserData._buildInstantly = 1;
		Tap(Cell(town, "bldg_townhall")._btnShowPopup);
		Frames(30);
		Bldg hall = UserData.GetBldg("bldg_townhall");
		Assert.Equal((2, -1, 1), (hall._upgradeCnt, hall._endTime, UserData._BldgCnt));
		Assert.Equal(2, PlayerPrefEx.getDic<int, Bldg>("_myBldgData")[hall._bldgNo]._upgradeCnt);
		Assert.Equal(0, PlayerPrefEx.getInt("_hallLocalPush"));

		// A 30-minute upgrade schedules its notification once; its completion clears the flag.
		UserData._buildInstantly = 0;
		Bldg storage = Place(Cell(town, "bldg_storage")._bldg, 2);
		storage._upgradeCnt = 4;
		int sent = NotificationManager.sent.Count;
		Tap(Cell(town, "bldg_storage")._btnShowPopup);
		Assert.Equal(storage._bldgNo, PlayerPrefEx.getInt("_bldgLocalPush"));
		Assert.Equal(sent + 1, NotificationManager.sent.Count);
		Assert.Equal(string.Format(Global.getText("LocalPush_Title"), Global.getText("bldg_storage")), NotificationManager.sent[sent].title);
		Assert.InRange(NotificationManager.sent[sent].delay.TotalSeconds, 1799, 1800);
		storage._endTime = Util.GetUnixTime() - 1;
		Frames(30);
		Assert.Equal((5, 0), (storage._upgradeCnt, PlayerPrefEx.getInt("_bldgLocalPush")));

		// Back to the lobby and a battle from there: MainScene is read again. The worker kept over the load is the town's
		// again, none added, and stays hidden behind the lobby; the new town's lobby button brings the lobby back.
		Tap(town._btnLobby);
		Assert.True(GameSceneClass._gLobbyUiRoot.gameObject.activeSelf);
		MGScene.instance.changeSceneWithLoading(eSceneName.Lobby);
		for (int i = 0; i < 300 && SceneManager._active != "MainScene"; i++) Frames(1);
		town = BuildTown(true);
		Frames(60);
		Worker worker = Assert.Single(UnityEngine.Object.FindObjectsOfType<Worker>());
		Assert.False(town.gameObject.activeSelf || worker._spineWorker.gameObject.activeSelf);
		Tap(GameSceneClass._gTownSubUi._townBtnObj.GetComponent<Button>());
		Assert.True(town.gameObject.activeSelf);
		Tap(town._btnLobby);
		Assert.True(GameSceneClass._gLobbyUiRoot.gameObject.activeSelf && !town.gameObject.activeSelf);
	}

	[Fact]
	public void WorkersGatherOverTimeRewardPopupPaysAndSpeedX2HalvesTheInterval()
	{
		UserData._myWaveData._myBestWaveIdx = 100;
		int perGold = (int)((100 + 100 * 30) * 1.5f / 100f);
		UserTownData.SetUpgradeCnt("bldg_workerhut_01", 1);
		UserTownData.SetUpgradeCnt("bldg_workerhut_02", 1);
		UserTownData.SetUpgradeCnt("bldg_workerhut_03", 1);
		UserTownData.SetOutTime(Util.GetUnixTime() - 2 * 3600 - 10);
		UIRootTown town = BuildTown();
		Frames(1);

		Assert.True(town._rewardPopup.gameObject.activeSelf);
		Assert.Equal((2 * perGold).ToString(), town._rewardPopup._txtGold.text);
		Assert.Equal(100000 + 2 * perGold, UserData._myRealGold);
		Assert.Equal(902, UserData._myWood);
		Assert.Equal(902, UserData._myJewel);
		Assert.Equal(0, PlayerPrefEx.getInt("_outUnixTime"));

		Frames(30);
		Worker[] workers = UnityEngine.Object.FindObjectsOfType<Worker>();
		Assert.Equal(3, workers.Length);
		// The town is hidden behind the lobby at start, and its three worker sounds are silent.
		AudioSource[] loops = System.Array.FindAll(MGSound._instance.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name.StartsWith("worker_"));
		Assert.Equal((3, 0f), (loops.Length, loops[0].volume + loops[1].volume + loops[2].volume));
		foreach (Worker w in workers)
		{
			Assert.InRange(w._endTime - Util.GetUnixTime(), 3599, 3600);
			w._endTime = 0;         // an hour has gone by
		}
		Frames(40);
		Assert.Equal(100000 + 3 * perGold, UserData._myRealGold);
		Assert.Equal(903, UserData._myWood);
		Assert.Equal(903, UserData._myJewel);

		UserData._workerSpeed = 100;
		town.SetWorkerSpeedX2();
		Assert.True(town._goSpeedX2.activeSelf);
		foreach (Worker w in workers)
		{
			Assert.Equal(2f, w._spineWorker.timeScale);
			w._endTime = 0;
		}
		Frames(40);
		Assert.Equal(100000 + 4 * perGold, UserData._myRealGold);
		foreach (Worker w in workers)
			Assert.InRange(w._endTime - Util.GetUnixTime(), 1799, 1800);
		Assert.True(UserData._workerSpeed < 100);
	}

	[Fact]
	public void TimedRewardClaimedInLobbyIsPaidOnce()
	{
		Scene<MGSound>(null);
		Scene<UIShowCurrency>(null);
		TimedRewards timed = Scene<TimedRewards>(null, t => t.rewards.Add(new Reward { unit = "Wood&Ore", reward = 30 }));
		UIRootLobby lobby = Scene<UIRootLobby>(null, l => l._lobbyBoards = new[] { Scene<UIBoard>(null, null, false) }, false);
		TimedRewards.onClaimPrize += lobby.OnClaimPrizeTimedRewards;      // as UIRootLobby.OnEnable does
		try
		{
			timed.ClaimPrize();
			timed.ClaimPrize();
		}
		finally { TimedRewards.onClaimPrize -= lobby.OnClaimPrizeTimedRewards; }

		Assert.Equal(930, UserData._myWood);
		Assert.Equal(930, UserData._myJewel);
		Assert.Equal(930, PlayerPrefEx.getInt("_myWood"));
	}

	[Fact]
	public void TownScreenRules()
	{
		UIRootTown town = BuildTown();
		Frames(1);
		Bldg hall = UserData.GetBldg("bldg_townhall");

		// Refused: no slot picked for a new building, hall level too low, short of wood, at max.
		UIBldgListCell lab = Cell(town, "bldg_lab");
		town.SetSelectCell(Cell(town, "bldg_barrack")._bldg);
		town.OnClickSlot(2);
		town.SetSelectCell(lab._bldg);
		Assert.False(UserData._myBldgData.ContainsKey(lab._bldg._bldgNo));
		UserData._myWood = 10;
		town.SetSelectCell(hall);
		Assert.Equal(-1, hall._endTime);
		UserData._myWood = 900;
		hall._upgradeCnt = 5;
		town.SetSelectCell(hall);
		Assert.Equal(-1, hall._endTime);
		Assert.Equal(100000, UserData._myRealGold);
		hall._upgradeCnt = 1;

		// Tutorial: steps move on with the screen; _TownOpen is 1 from step 3 and 2 at the end.
		town.InitTutorial(2);
		Assert.True(town._goTutorials[2].activeSelf);
		Bldg barrack = Place(Cell(town, "bldg_barrack")._bldg, 2);
		town.SetSelectCell(barrack);
		Assert.Equal(1, PlayerPrefEx.getInt("_TownOpen"));
		town.OnShowBldgInfo("bldg_barrack", true);
		Assert.Equal(2, UserData._TownOpen);
		Assert.False(town._goTutorials[3].activeSelf);

		// The mana tree's max-mana cell shows what Environments adds to the max mana, upgrades times value: 0, then 1.
		Place(Cell(town, "bldg_manatree")._bldg, 1);
		town.OnShowBldgInfo("bldg_manatree", true);
		Frames(1);
		UITownCell maxMana = town._townCellContent.GetComponentsInChildren<UITownCell>()[2];
		Assert.Equal("0", maxMana._txtPercentVal.text);
		Tap(maxMana._btnBuy);
		Assert.Equal("1", maxMana._txtPercentVal.text);
	}
}
