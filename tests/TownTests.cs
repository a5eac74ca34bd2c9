using EnumGame;
using NiobiumStudios;
using Spine.Unity;
using UIhowCurrencys;
using UnityEngine;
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

	// What the loading screen does: saved progress and the town's art.
	static void Load()
	{
		UserData.init();
		UserTownData.Init();
		DBLoader.setSpineBldgAssetDic(Resources.LoadAll<SkeletonDataAsset>("TownSpine"));
		DBLoader.setSpriteDic(Resources.LoadAll<Sprite>("UI/ETC"));
		DBLoader.setSpriteDic(Resources.LoadAll<Sprite>("UI/IconTown"));
	}

	static UITownSlot Slot(int no)
	{
		return Scene<UITownSlot>(null, s => { s.gameObject.AddComponent<Button>(); s._slotNo = no; });
	}

	static UIRootTown BuildTown()
	{
		Scene<MGSound>(null);
		Scene<UIRootTopBars.UIRootTopBar>(null);
		Scene<UIShowCurrency>(null);
		Scene<UIRootTownSub>(null, s => s._townBtnObj.AddComponent<Button>());
		UIRootTown town = Scene<UIRootTown>(null, t =>
		{
			t._slots = new[] { Slot(0), Slot(1), Slot(2) };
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

	[Fact]
	public void BuildingPlacedInSlotIsPaidAndFinishesAfterBuildTimeEvenAfterRestart()
	{
		UIRootTown town = BuildTown();
		Frames(2);
		town._slots[1].GetComponent<Button>().onClick.Invoke();
		Assert.True(town._goBldgList.activeSelf);
		UIBldgListCell cell = Cell(town, "bldg_workerhut");
		cell._btnShowPopup.onClick.Invoke();

		Assert.Equal(100000 - 2000, UserData._myRealGold);
		Assert.Equal(900 - 200, UserData._myWood);
		Assert.Equal(900 - 10, UserData._myJewel);
		Bldg hut = UserData.GetBldg("bldg_workerhut");
		Assert.Equal(1, hut._slotNo);
		Assert.Equal(hut._startTime + 120, hut._endTime);
		Assert.True(town._mapBldgDic.ContainsKey(hut._bldgNo));
		Frames(30);
		Assert.Equal(0, hut._upgradeCnt);
		Assert.True(cell._goGageLaout.activeSelf);
		Assert.Empty(EngineLoop.errors);

		// Restart: the saved end time comes back; the clock stand-in can't wait 120s, so it is moved back.
		Restart();
		Load();
		hut = UserData.GetBldg("bldg_workerhut");
		Assert.Equal(1, hut._slotNo);
		Assert.True(hut._endTime > Util.GetUnixTime());
		hut._endTime = Util.GetUnixTime() - 1;
		town = BuildTown();
		Frames(30);

		hut = UserData.GetBldg("bldg_workerhut");
		Assert.Equal(1, hut._upgradeCnt);
		Assert.Equal(-1, hut._endTime);
		Assert.Equal(1, PlayerPrefEx.getDic<int, Bldg>("_myBldgData")[hut._bldgNo]._upgradeCnt);
		Assert.Equal("LV1", town._mapBldgDic[hut._bldgNo]._txtLevel.text);
		Assert.Equal(1, UserData._BldgCnt);

		// Instant build owned: the hall's upgrade completes once, at the tap's first gauge step, and is saved.
		UserData._buildInstantly = 1;
		Tap(Cell(town, "bldg_townhall")._btnShowPopup);
		Frames(30);
		Bldg hall = UserData.GetBldg("bldg_townhall");
		Assert.Equal((2, -1, 2), (hall._upgradeCnt, hall._endTime, UserData._BldgCnt));
		Assert.Equal(2, PlayerPrefEx.getDic<int, Bldg>("_myBldgData")[hall._bldgNo]._upgradeCnt);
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

		// A built building's slot opens its upgrade panel; upgrades are bought there.
		town.OnClickSlot(0);
		Assert.True(town._goBldgInfo.activeSelf);
		Assert.Equal(Global.getText("bldg_townhall"), town._txtInfoName.text);
		Place(Cell(town, "bldg_workerhut")._bldg, 1);
		town.SettingSlot();
		town.OnClickSlot(1);
		UITownCell[] cells = town._townCellContent.GetComponentsInChildren<UITownCell>();
		Assert.Equal(3, cells.Length);
		cells[0]._btnBuy.onClick.Invoke();
		Assert.Equal(1, UserTownData.GetWorkerUpgradeCnt(eWorkerType.GoldWorker));
		Assert.Equal(100000 - 500, UserData._myRealGold);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Worker>());

		// Tutorial: steps move on with the screen; _TownOpen is 1 from step 3 and 2 at the end.
		town.InitTutorial(2);
		Assert.True(town._goTutorials[2].activeSelf);
		Bldg barrack = Place(Cell(town, "bldg_barrack")._bldg, 2);
		town.SetSelectCell(barrack);
		Assert.Equal(1, PlayerPrefEx.getInt("_TownOpen"));
		town.OnShowBldgInfo("bldg_barrack", true);
		Assert.Equal(2, UserData._TownOpen);
		Assert.False(town._goTutorials[3].activeSelf);
	}
}
