/*
 * Checks saved player progress and the number helpers built on the DB tables. Init mirrors boot:
 * the loaded art decides which heroes and towers exist, then user, town and item data are read.
 * State serialises every saved value into one JSON string. A snapshot taken before a Restart can
 * then be compared whole with one taken after it, which shows that save and load round-trip. The
 * other tests work through the price, key, storage, slot, old-save migration and talent-level
 * rules with concrete numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using EnumGame;
using GameDataEditor;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class ProgressTests : TestWorld
{
	// As boot does: the hero sprites and tower skeletons decide who exists, then saved progress is read.
	static void Init()
	{
		DBLoader.setSpriteDic(Resources.LoadAll<Sprite>("UI/Heroes"));
		DBLoader.setSSDataAssetDic(Resources.LoadAll<SkeletonDataAsset>("UI/SSDA"));
		UserData.init();
		UserTownData.Init();
		UserItemData.Init();
	}

	static List<ePrefabs> Art(string folder, int from, int to)
	{
		// Lists the files in the given output Resources folder and keeps each name up to its first
		// dot. Only names that parse as ePrefabs with a value from `from` to `to` inclusive are
		// kept, sorted by value. This is the set of heroes or towers the art defines.
		return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", folder)).Select(f => Path.GetFileName(f).Split('.')[0])
			.Where(n => Enum.TryParse(n, out ePrefabs k) && (int)k >= from && (int)k <= to).Select(Enum.Parse<ePrefabs>).OrderBy(k => k).ToList();
	}

	static string State()
	{
		// IncludeFields is needed because the data classes keep their state in fields, which
		// System.Text.Json skips by default.
		return JsonSerializer.Serialize(new object[] { UserData._myRealGold, UserData._myJewel, UserData._myWood, UserData._myRealEnhanceStone, UserData._talLv,
			UserData._myHeroData, UserData._myHeroDeckList, UserData._myTowerData, UserData._myTowerDeckList, UserData._myWaveData, UserData._myGateData,
			UserData._BowManData, UserData._BombManData, UserData._myBldgData, UserItemData._myItemList, UserItemData._itemEqList, UserItemData._myGemList,
			UserItemData._keyCnt, UserItemData._keyMaxUpgradeCnt, UserTownData._upgradeData, UserTownData._outUnixTime, Environments._maxWP },
			new JsonSerializerOptions { IncludeFields = true });
	}

	[Fact]
	public void NewPlayerDefaultsThenSavedProgressComesBackAfterRestart()
	{
		Init();

		Assert.Equal(0d, UserData._myRealGold);
		Assert.Equal(0d, UserData._myRealEnhanceStone);
		Assert.Equal((1, 1), (UserData._talLv, UserData._talPoint));
		Bldg hall = Assert.Single(UserData._myBldgData.Values);
		Assert.Equal(("bldg_townhall", 1, -1), (hall.GetBldgData().IndexName, hall._upgradeCnt, hall._endTime));
		Assert.Equal(Art("UI/Heroes", 1500, 1507), UserData._myHeroData.Keys.OrderBy(k => k));
		// Every hero starts at level 1, priced at the first cost of upgrade row 5.
		Assert.All(UserData._myHeroData.Values, h => Assert.Equal((1, DBLoader.upgradeDts[5].CostFirst), (h._myLv, h._levelUpCost)));
		Assert.Equal(Art("UI/SSDA", 1302, 1331), UserData._myTowerData.Keys.OrderBy(k => k));
		Assert.Equal(3, UserData._myTowerData[ePrefabs.BlueTower3]._starGrade);
		Assert.Empty(UserData._myHeroDeckList);
		Assert.Equal(Enumerable.Repeat(ePrefabs.None, 6), UserData._myTowerDeckList);
		Assert.Equal((1, 1, DBLoader.rewardDts[0].RerutnFirst), (UserData._myWaveData.idx, UserData._myWaveData._myBestWaveIdx, UserData._myWaveData.oldReturnStone));
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { UserData._myGateData.lv, UserData._GateLevel, UserData._BowManData.lv, UserData._FootManData.lv, UserData._BombManData.lv, UserData._CatapultData.lv });
		Assert.Equal((5, 1, 1, DBLoader.itemEtcDts[0].BoxStorageCnt), (UserItemData._keyCnt, UserItemData._itemStorageCnt, UserItemData._gemStorageCnt, UserItemData._boxStorageCnt));
		Assert.Empty(UserItemData._myItemList);
		Assert.Equal(5f, Environments._maxWP);

		// Init wrote the defaults: after a restart they are in the saved file and the first-start keys are not given again.
		string fresh = State();
		Restart();
		// The wave was written by Init itself, so it is in prefs after the restart without any
		// explicit save.
		Assert.Equal(1, PlayerPrefEx.getClass<WaveData>("_myWaveData").idx);
		// Saving zero keys before Init shows that the five starting keys are given only on a first
		// start, not on every load.
		PlayerPrefEx.setInt("_keyCnt", 0);
		Init();
		Assert.Equal(0, UserItemData._keyCnt);
		// The key count is put back so the snapshot matches the fresh one.
		UserItemData._keyCnt = 5;
		Assert.Equal(fresh, State());

		UserData._myRealGold = 12345678901d;
		UserData._myJewel = 77;
		UserData._myWood = 88;
		UserData._myRealEnhanceStone = 4321;
		HeroData paladin = UserData._myHeroData[ePrefabs.Paladin];
		(paladin._myLv, paladin._enhanceLv, paladin._myDeckNum, paladin._bOwned) = (7, 2, 1, true);
		UserData._myHeroDeckList.Add(ePrefabs.Paladin);
		UserData._myTowerData[ePrefabs.RedTower1]._enhanceLv = 3;
		UserData._myTowerDeckList[0] = ePrefabs.RedTower1;
		(UserData._myWaveData.idx, UserData._myWaveData._myBestWaveIdx, UserData._myWaveData._bWaveSkip) = (42, 42, true);
		UserData.SetMinionLevel(ePrefabs.MinionHumanBomb, 4);
		Bldg lab = new Bldg { _slotNo = 2, _upgradeCnt = 3, _endTime = 99 };
		lab.CopyData(DBLoader.GetBldgData("bldg_lab"));
		UserData.SetBldg(lab);
		Item sword = new Item { _idx = 1, _iNo = DBLoader.itemDts[0].Index, _rating = 3 };
		sItemOption option = new sItemOption();
		option.SetOption(1, 2, 3, 0.5f);
		sword._optionList.Add(option);
		UserItemData._myItemList.Add(sword);
		UserItemData._itemEqList[0] = sword;
		UserItemData._myGemList.Add(new Item { _idx = 2, _iNo = DBLoader.gemDts[0].Index, _rating = 1 });
		(UserItemData._keyCnt, UserItemData._keyMaxUpgradeCnt) = (2, 3);
		UserTownData.SetUpgradeCnt("bldg_manatree_03", 2);
		UserTownData.SetOutTime(1700000000);
		UserData.SaveAllData();
		UserItemData.SaveData();
		string saved = State();

		Restart();
		Init();

		Assert.Equal(saved, State());
		Assert.Equal(12345678901d, UserData._myRealGold);
		Assert.Equal(0.5f, UserItemData._itemEqList[0]._optionList[0]._value);
		// The max WP is 5 plus 2 upgrades times the upgrade value of the mana tree.
		Assert.Equal(5f + 2 * DBLoader.GetBldgData("bldg_manatree_03").UpgradeVal, Environments._maxWP);
	}

	[Fact]
	public void NumberByKMBTShowsTheUnitFlooredToTwoDecimals()
	{
		Assert.Equal("999", Util.GetNumberByKMBT(999));
		Assert.Equal("1K", Util.GetNumberByKMBT(1000));
		// 1999999 is 1.999999M, floored to 1.99 rather than rounded. T is the largest unit, so
		// 1e18 shows as 1000000T.
		Assert.Equal("1.99M", Util.GetNumberByKMBT(1999999));
		Assert.Equal("1000000T", Util.GetNumberByKMBT(1e18));
	}

	// Ten levels bought at once cost what ten single level-ups cost (UILevelUp against UIShowTowerBtn).
	[Fact]
	public void SumNfromMPricesManyLevelsAsSingleLevelsAddUp()
	{
		GDEUpgradeData hero = DBLoader.upgradeDts[5];
		int lv = 7;
		// For lv 7 the ten levels run from 7 to 16, and their (l - 1) terms are 6 to 15. So
		// GetSumNfromM(6, 16) must equal 6 + 7 + ... + 15 = 105, with the end value left out.
		Assert.Equal(Enumerable.Range(lv, 10).Sum(l => hero.CostFirst + hero.CostIncrease * (l - 1)), hero.CostFirst * 10 + hero.CostIncrease * Util.GetSumNfromM(lv - 1, lv - 1 + 10));
		Assert.Equal(Enumerable.Range(lv, 100).Sum(l => (double)(l - 1)), Util.GetSumNfromM(lv - 1d, lv - 1d + 100));
		// A range whose end lies before its start sums to 0.
		Assert.Equal(0, Util.GetSumNfromM(0, -1));
	}

	[Fact]
	public void KeyBoxStorageAndSlotLimits()
	{
		GDEEtcValuesData etc = DBLoader.itemEtcDts[0];
		(etc.KeyBasicCnt, etc.KeyUpMaxCnt, etc.BoxStorageCnt, etc.BoxUpCnt) = (5, 2, 20, 4);
		Init();
		(UserItemData._keyMaxUpgradeCnt, UserItemData._boxStorageUpCnt) = (3, 2);
		// Key max is 5 basic keys plus 2 keys for each of 3 upgrades, which is 11. Box storage is
		// 20 plus 4 for each of 2 upgrades, which is 28.
		Assert.Equal(11, UserItemData.GetKeyMaxCnt());
		Assert.Equal(28, Util.GetBoxStorageCnt());

		// Slots 0, 1 and 3 are taken, so the first free slot is 2.
		Assert.Equal(2, Util.GetItemSlotNo(new List<Item> { new Item { _slotIdx = 0 }, new Item { _slotIdx = 3 }, new Item { _slotIdx = 1 } }));

		// Storage: 1 gems full, 2 wood full, 3 both; the storage building raises the limit.
		int limit = DBLoader.extraValDts[0].StorageCnt;
		(UserData._myJewel, UserData._myWood) = (limit, limit - 1);
		Assert.Equal(1, Util.GetStorageMaxCheck());
		UserData._myWood = limit;
		Assert.Equal(3, Util.GetStorageMaxCheck());
		Bldg storage = new Bldg { _upgradeCnt = 1 };
		storage.CopyData(DBLoader.GetBldgData("bldg_storage"));
		UserData.SetBldg(storage);
		Assert.Equal(0, Util.GetStorageMaxCheck());
	}

	// Old saves kept gold and stones in ints: moved once into the real (double) values.
	[Fact]
	public void OldIntGoldAndStonesMoveToRealValuesOnce()
	{
		PlayerPrefEx.setInt("_myGold", 500);
		PlayerPrefEx.setInt("_myEnhanceStone", 70);
		UserData.init();
		// The int gold is moved into the real value and the int key is set to -1. On the next load
		// the move is not done again.
		Assert.Equal((500d, 70d, -1), (UserData._myRealGold, UserData._myRealEnhanceStone, PlayerPrefEx.getInt("_myGold")));
		UserData._myRealGold += 1;
		UserData.SaveAllData();
		Restart();
		UserData.init();
		// After the restart gold is 501, not 500 added again.
		Assert.Equal((501d, 70d), (UserData._myRealGold, UserData._myRealEnhanceStone));

		PlayerPrefEx.setInt("_myGold", -7);
		PlayerPrefEx.setString("_myRealEnhanceStone", "-5");
		UserData.init();
		// Negative stored values load as the fixed amounts asserted here.
		Assert.Equal((3000000000d, 500000000d), (UserData._myRealGold, UserData._myRealEnhanceStone));
	}

	[Fact]
	public void TalentExpLevelsUpOnlyAboveTheNeedAndStopsAtTheMax()
	{
		UserData.init();
		int need1 = DBLoader.GetTalentsExpData(1), need2 = DBLoader.GetTalentsExpData(2);
		UserData.UpdateTalExp(need1);
		// Exp equal to the need does not level up, so level 1 keeps need1 exp.
		Assert.Equal((1, 1, need1), (UserData._talLv, UserData._talPoint, UserData._talExp));
		UserData.UpdateTalExp(need2 + 1);
		// The total need1 + need2 + 1 pays for level 2 and level 3 and leaves 1 exp. One point is
		// granted per level.
		Assert.Equal((3, 3, 1), (UserData._talLv, UserData._talPoint, UserData._talExp));

		UserData.UpdateTalExp(int.MaxValue / 2);
		// A huge gain stops at MAX_TAL_LV with 0 exp left over.
		Assert.Equal((UserData.MAX_TAL_LV, UserData.MAX_TAL_LV, 0), (UserData._talLv, UserData._talPoint, UserData._talExp));
		Restart();
		UserData.init();
		Assert.Equal(UserData.MAX_TAL_LV, UserData._talLv);
	}
}
