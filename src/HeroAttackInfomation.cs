/*
 * Holds the player's item and town-building progress as static fields and moves them to and from
 * PlayerPrefEx storage. UserItemData.Init loads items, gems, box contents, key counts and storage
 * sizes and seeds first-run defaults; SaveData writes the same keys back, so item changes stay in
 * memory until it is called. UserTownData keeps a dictionary from building key to upgrade count.
 * SetUpgradeCnt rewrites that whole dictionary on every change and pushes side effects to the town
 * UI, the mana cap and stage minions. GetUpgradeCnt creates missing entries at 0 through that same
 * path, and the ePrefabs helpers translate unit kinds into those building keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[System.Serializable]
public class UserItemData
{

    #region 유저정보
    /// <summary>
    /// Neither Init nor SaveData touches this dictionary, so this class never persists its
    /// contents.
    /// </summary>
    public static Dictionary<int, Item> _equipmentList = new Dictionary<int, Item>();
    public static Dictionary<int, Item> _itemEqList = new Dictionary<int, Item>();
    public static Dictionary<int, Item> _gemList = new Dictionary<int, Item>();
    /// <summary>
    /// Init overwrites this 9 with BoxStorageCnt from the first itemEtcDts row, and SaveData never
    /// stores it.
    /// </summary>
    public static int _boxStorageCnt = 9; //박스보관함
    //새로 만들 아이템유저데이터는 여기서부터 만들어준다능】

    public static int GEM_MAX_TIER = 13;
    /// <summary>
    /// Not loaded or saved here, so its contents exist only in memory.
    /// </summary>
    public static List<Item> _waveGetItem = new List<Item>();
    /// <summary>
    /// These three lists have no initializer, so they are null until Init loads them; GetMyItemCnt
    /// and RemoveGem read _myGemList and need Init to have run first.
    /// </summary>
    public static List<Item> _myItemList;
    public static List<Item> _myGemList; //젬
    public static List<Item> _myItemBoxList;

    public static int _tabOpenCnt; //탭을 오픈한횟수
    public static int _keyFirstCheck; //키 처음체크
    public static int _keyCnt; //키개수
    public static int _keyEndTime;
    public static int _keyDisableTime;
    public static int _itemStorageCnt; //아이템저장 갯수
    public static int _gemStorageCnt;
    public static int _boxStorageUpCnt;
    public static int _keyMaxUpgradeCnt;
    public static sItemBaseData _itemBaseData;

    public static int _tutorialStep;

    //화살표 표시해줄 데이터
    public static int _newItem;
    public static int _newGem;
    public static int _newBox;

    #endregion

    /// <summary>
    /// Must run before anything else in this class reads the lists. It takes the box count from the
    /// table, loads the dictionaries and counters, applies first-run defaults, then loads the
    /// lists.
    /// </summary>
    public static void Init()
    {
        _boxStorageCnt = DBLoader.itemEtcDts[0].BoxStorageCnt;
        _itemEqList = PlayerPrefEx.getDic<int, Item>("_itemEqList");
        _gemList = PlayerPrefEx.getDic<int, Item>("_gemList");
        _tutorialStep = PlayerPrefEx.getInt("_tutorialStep");
        _keyMaxUpgradeCnt = PlayerPrefEx.getInt("_keyMaxUpgradeCnt");
        _boxStorageUpCnt = PlayerPrefEx.getInt("_boxStorageUpCnt");

        //유저로컬데이터
        _newItem = PlayerPrefEx.getInt("_newItem");
        _newGem = PlayerPrefEx.getInt("_newGem");
        _newBox = PlayerPrefEx.getInt("_newBox");


        _keyFirstCheck = PlayerPrefEx.getInt("_keyFirstCheck");
        _keyCnt = PlayerPrefEx.getInt("_keyCnt");
        _keyEndTime = PlayerPrefEx.getInt("_keyEndTime");
        _keyDisableTime = PlayerPrefEx.getInt("_keyDisableTime");
        _itemStorageCnt = PlayerPrefEx.getInt("_itemStorageCnt");

        // A stored 0 is treated as never set, so the count starts at 1 and is written back at
        // once; the gem storage count below follows the same rule.
        if (_itemStorageCnt == 0)
        {
            _itemStorageCnt = 1;
            PlayerPrefEx.setInt("_itemStorageCnt", _itemStorageCnt);
        }
        _gemStorageCnt = PlayerPrefEx.getInt("_gemStorageCnt");

        if (_gemStorageCnt == 0)
        {
            _gemStorageCnt = 1;
            PlayerPrefEx.setInt("_gemStorageCnt", _gemStorageCnt);
        }

        // First-run seeding: while the flag is 0 the player gets 5 keys, and the flag is saved as
        // 1, so later runs keep whatever _keyCnt was stored.
        if (_keyFirstCheck == 0)
        {
            _keyCnt = 5;
            PlayerPrefEx.setInt("_keyCnt", _keyCnt);
            _keyFirstCheck = 1;
            PlayerPrefEx.setInt("_keyFirstCheck", 1);
        }

        _myItemList = PlayerPrefEx.getList<Item>("_myItemList");
        _myGemList = PlayerPrefEx.getList<Item>("_myGemList");
        _myItemBoxList = PlayerPrefEx.getList<Item>("_myItemBoxList");
    }

    /// <summary>
    /// Writes back every PlayerPrefEx key that Init reads, under the same names.
    /// </summary>
    public static void SaveData()
    {
        PlayerPrefEx.setInt("_keyFirstCheck", _keyFirstCheck);
        PlayerPrefEx.setInt("_keyCnt", _keyCnt);
        PlayerPrefEx.setInt("_keyEndTime", _keyEndTime);
        PlayerPrefEx.setInt("_keyDisableTime", _keyDisableTime);
        PlayerPrefEx.setInt("_gemStorageCnt", _gemStorageCnt);
        PlayerPrefEx.setInt("_itemStorageCnt", _itemStorageCnt);
        PlayerPrefEx.setInt("_keyMaxUpgradeCnt", _keyMaxUpgradeCnt);
        PlayerPrefEx.setInt("_tutorialStep", _tutorialStep);
        PlayerPrefEx.setInt("_boxStorageUpCnt", _boxStorageUpCnt);

        //화살표 저장해줄 데이터
        PlayerPrefEx.setInt("_newItem", _newItem);
        PlayerPrefEx.setInt("_newGem", _newGem);
        PlayerPrefEx.setInt("_newBox", _newBox);
        PlayerPrefEx.setList<Item>("_myItemBoxList", _myItemBoxList);
        PlayerPrefEx.setList<Item>("_myItemList", _myItemList);
        PlayerPrefEx.setList<Item>("_myGemList", _myGemList);
        PlayerPrefEx.setDic<int, Item>("_itemEqList", _itemEqList);
        PlayerPrefEx.setDic<int, Item>("_gemList", _gemList);
    }

    /// <summary>
    /// Basic key count plus one table step per upgrade, e.g. a basic count of 5, a step of 2 and 3
    /// upgrades give 5 + 3 * 2 = 11.
    /// </summary>
    public static int GetKeyMaxCnt()
    {
        return DBLoader.itemEtcDts[0].KeyBasicCnt +
            (_keyMaxUpgradeCnt) * DBLoader.itemEtcDts[0].KeyUpMaxCnt;
    }

    /// <summary>
    /// Counts entries in _myGemList whose _iNo equals itemNo; _myItemList is not searched, and an
    /// empty list gives 0.
    /// </summary>
    public static int GetMyItemCnt(int itemNo)
    {
        int result = 0;
        for (int i = 0; i < _myGemList.Count; ++i)
        {
            if (_myGemList[i]._iNo == itemNo)
                ++result;
        }
        return result;
    }

    //특정 타입의 젬을 갯수만큼 제거.
    public static void RemoveGem(int iNo, int iCnt = 1)
    {
        int iRemoved = 0;
        // itemArray refers to the same list object as _myGemList, so each Remove shifts the later
        // entries down one index.
        List<Item> itemArray = _myGemList;
        for (int i = 0; i < itemArray.Count; ++i)
        {
            // Stops once iCnt matches are gone; with fewer matches than iCnt all of them are
            // removed, and an iCnt of 0 removes nothing.
            if (iRemoved == iCnt)
                break;

            if (itemArray[i]._iNo == iNo)
            {
                _myGemList.Remove(itemArray[i]);
                // Steps back so the entry that slid into slot i is tested next. Example: [A, B, A]
                // with iNo A and iCnt 2 removes index 0, retests B at 0, then removes the A now at
                // 1, leaving [B].
                --i;
                ++iRemoved;
            }
        }
    }
}

[Serializable]
public class UserTownData
{
    /// <summary>
    /// Five fixed world positions per worker hut, filled only in Init; GetWorkerPos indexes them 0
    /// to 4.
    /// </summary>
    public static Vector3[] _workerList1;
    public static Vector3[] _workerList2;
    public static Vector3[] _workerList3;


    /// <summary>
    /// Maps a building key to its upgrade count; Init replaces this empty instance with the stored
    /// dictionary.
    /// </summary>
    public static Dictionary<string, int> _upgradeData = new Dictionary<string, int>();

    public static int _outUnixTime;  //나갈때 유닉스 타임을 저장하는 변수
    public static int _uiActive;

    /// <summary>
    /// Unlike the item fields, this value is written to PlayerPrefEx immediately.
    /// </summary>
    public static void SetOutTime(int outTime)
    {
        _outUnixTime = outTime;
        PlayerPrefEx.setInt("_outUnixTime", outTime);
    }



    public static void Init()
    {
        _uiActive = PlayerPrefEx.getInt("_uiActive");
        _upgradeData = PlayerPrefEx.getDic<string, int>("_upgradeData");
        _workerList2 = new Vector3[5] { new Vector3(-40.94f, 4.43f, -2.5f), new Vector3(-41.87f, 3.8f, 2.5f), new Vector3(-39.94f, 3.62f, -2.5f), new Vector3(-40.25f, 2.37f, 2.5f), new Vector3(-38.88f, 2.99f, -2.5f) };
        _workerList3 = new Vector3[5] { new Vector3(-38.83f, 0.92f, 2.5f), new Vector3(-40.8f, 0.49f, -2.5f), new Vector3(-38.33f, -1.27f, -2.5f), new Vector3(-37.41f, -0.55f, 2.5f), new Vector3(-40.28f, -1.66f, -2.5f) };
        _workerList1 = new Vector3[5] { new Vector3(-36.95f, 7.26f, -2.5f), new Vector3(-41.7f, 5.83f, 2.5f), new Vector3(-39.65f, 6.13f, -2.5f), new Vector3(-39.84f, 5.29f, 2.5f), new Vector3(-38.17f, 5.68f, -2.5f) };
        _outUnixTime = PlayerPrefEx.getInt("_outUnixTime");



        // Runs after _upgradeData has been replaced by the stored dictionary.
        Environments.UpdateMaxWp();

    }

    /// <summary>
    /// Stores the count under the building name, with SetUpgradeCnt's side effects, then refreshes
    /// the lobby hero button text; the lobby UI root is used without a null check, so it must
    /// exist.
    /// </summary>
    public static void SetHeroAttackMaxCnt(string name, int upgradeCnt)
    {
        SetUpgradeCnt(name, upgradeCnt);
        ePrefabs attackEffectKind = ePrefabs.None;

        switch (name)
        {
            case "bldg_forge_01":
                attackEffectKind = ePrefabs.Paladin;
                break;
            case "bldg_forge_02":
                attackEffectKind = ePrefabs.Warrior;
                break;
            case "bldg_forge_03":
                attackEffectKind = ePrefabs.Hunter;
                break;
            case "bldg_forge_04":
                attackEffectKind = ePrefabs.Archer;
                break;
            case "bldg_forge_05":
                attackEffectKind = ePrefabs.Monk;
                break;
            case "bldg_forge_06":
                attackEffectKind = ePrefabs.FrostMage;
                break;
            default:
                break;
        }

        // 버튼 텍스트 갱신
        GameSceneClass._gLobbyUiRoot.refreshHeroBtnText();
    }

    /// <summary>
    /// Maps a hero or minion kind to its forge or barrack key. Kinds without a case return 0 and
    /// leave _upgradeData untouched; a mapped key read for the first time is created at 0 through
    /// GetUpgradeCnt.
    /// </summary>
    public static int GetBaseAttackCnt(ePrefabs eKind)
    {
        int attackCnt = 0;

        switch (eKind)
        {
            case ePrefabs.Paladin:
                attackCnt = GetUpgradeCnt("bldg_forge_01");
                break;
            case ePrefabs.Warrior:
                attackCnt = GetUpgradeCnt("bldg_forge_02");
                break;
            case ePrefabs.Hunter:
                attackCnt = GetUpgradeCnt("bldg_forge_03");
                break;
            case ePrefabs.Archer:
                attackCnt = GetUpgradeCnt("bldg_forge_04");
                break;
            case ePrefabs.Monk:
                attackCnt = GetUpgradeCnt("bldg_forge_05");
                break;
            case ePrefabs.FrostMage:
                attackCnt = GetUpgradeCnt("bldg_forge_06");
                break;
            case ePrefabs.MinionHumanBow:
                attackCnt = GetUpgradeCnt("bldg_barrack_04");
                break;
            case ePrefabs.MinionHumanSword:
                attackCnt = GetUpgradeCnt("bldg_barrack_05");
                break;
            case ePrefabs.MinionHumanBomb:
                attackCnt = GetUpgradeCnt("bldg_barrack_06");
                break;
            case ePrefabs.MinionCatapult:
                attackCnt = GetUpgradeCnt("bldg_barrack_07");
                break;
        }

        return attackCnt;
    }

    /// <summary>
    /// Uses the same kind-to-key table as GetBaseAttackCnt, so the two must change together;
    /// unmapped kinds are ignored.
    /// </summary>
    public static void SetBaseAttackCnt(ePrefabs eKind, int upgrade)
    {
        switch (eKind)
        {
            case ePrefabs.Paladin:
                SetUpgradeCnt("bldg_forge_01", upgrade);
                break;
            case ePrefabs.Warrior:
                SetUpgradeCnt("bldg_forge_02", upgrade);
                break;
            case ePrefabs.Hunter:
                SetUpgradeCnt("bldg_forge_03", upgrade);
                break;
            case ePrefabs.Archer:
                SetUpgradeCnt("bldg_forge_04", upgrade);
                break;
            case ePrefabs.Monk:
                SetUpgradeCnt("bldg_forge_05", upgrade);
                break;
            case ePrefabs.FrostMage:
                SetUpgradeCnt("bldg_forge_06", upgrade);
                break;
            case ePrefabs.MinionHumanBow:
                SetUpgradeCnt("bldg_barrack_04", upgrade);
                break;
            case ePrefabs.MinionHumanSword:
                SetUpgradeCnt("bldg_barrack_05", upgrade);
                break;
            case ePrefabs.MinionHumanBomb:
                SetUpgradeCnt("bldg_barrack_06", upgrade);
                break;
            case ePrefabs.MinionCatapult:
                SetUpgradeCnt("bldg_barrack_07", upgrade);
                break;
        }
    }

    /// <summary>
    /// Returns the building table's UpgradeVal for the kind rather than a count; unmapped kinds
    /// give 0.
    /// </summary>
    public static float GetBaseAttackValue(ePrefabs eKind)
    {
        float result = 0;
        switch (eKind)
        {
            case ePrefabs.Paladin:
                result = DBLoader.GetBldgData("bldg_forge_01").UpgradeVal;
                break;
            case ePrefabs.Warrior:
                result = DBLoader.GetBldgData("bldg_forge_02").UpgradeVal;
                break;
            case ePrefabs.Hunter:
                result = DBLoader.GetBldgData("bldg_forge_03").UpgradeVal;
                break;
            case ePrefabs.Archer:
                result = DBLoader.GetBldgData("bldg_forge_04").UpgradeVal;
                break;
            case ePrefabs.Monk:
                result = DBLoader.GetBldgData("bldg_forge_05").UpgradeVal;
                break;
            case ePrefabs.FrostMage:
                result = DBLoader.GetBldgData("bldg_forge_06").UpgradeVal;
                break;
            case ePrefabs.MinionHumanBow:
                result = DBLoader.GetBldgData("bldg_barrack_04").UpgradeVal;
                break;
            case ePrefabs.MinionHumanSword:
                result = DBLoader.GetBldgData("bldg_barrack_05").UpgradeVal;
                break;
            case ePrefabs.MinionHumanBomb:
                result = DBLoader.GetBldgData("bldg_barrack_06").UpgradeVal;
                break;
            case ePrefabs.MinionCatapult:
                result = DBLoader.GetBldgData("bldg_barrack_07").UpgradeVal;
                break;
        }
        return result;
    }

    /// <summary>
    /// Unknown names give Vector3.zero; an idx outside 0 to 4 throws, and so does any call before
    /// Init, because the arrays are still null.
    /// </summary>
    public static Vector3 GetWorkerPos(string name, int idx)
    {
        Vector3 result = Vector3.zero;
        if (name == "bldg_workerhut_01")
        {
            result = _workerList1[idx];
        }
        else if (name == "bldg_workerhut_02")
        {
            result = _workerList2[idx];
        }
        else if (name == "bldg_workerhut_03")
        {
            result = _workerList3[idx];
        }

        return result;
    }

    public static int GetManaSpeedUpgradeCnt()
    {
        return GetUpgradeCnt("bldg_manatree_01");
    }

    public static int GetManaHaveUpgradeCnt()
    {
        return GetUpgradeCnt("bldg_manatree_02");
    }

    public static int GetManaMaxUpgradeCnt()
    {
        return GetUpgradeCnt("bldg_manatree_03");
    }

    /// <summary>
    /// The building key comes from GlobalEnum.ReplaceWorkerString.
    /// </summary>
    public static int GetWorkerUpgradeCnt(eWorkerType type)
    {
        return GetUpgradeCnt(GlobalEnum.ReplaceWorkerString(type));
    }

    public static int GetRetunStonePlusUpgradeCnt()
    {
        return GetUpgradeCnt("bldg_lab_01");
    }

    /// <summary>
    /// Bow minions are always available; sword, bomb and catapult need barrack 01, 02 or 03 to have
    /// a count above 0. Any other kind gives false.
    /// </summary>
    public static bool GetBarrackUnitCheck(ePrefabs unitType)
    {
        bool result = false;

        switch (unitType)
        {
            case ePrefabs.MinionHumanBow:
                result = true;
                break;
            case ePrefabs.MinionHumanSword:
                result = GetUpgradeCnt("bldg_barrack_01") > 0 ? true : false;
                break;
            case ePrefabs.MinionHumanBomb:
                result = GetUpgradeCnt("bldg_barrack_02") > 0 ? true : false;
                break;
            case ePrefabs.MinionCatapult:
                result = GetUpgradeCnt("bldg_barrack_03") > 0 ? true : false;
                break;
        }
        return result;
    }

    // 메인타운 건물 업그레이드 개수
    public static void SetUpgradeCnt (string index = "null", int upgradeCnt = -2)
    {
        // Either branch leaves index mapped to upgradeCnt, because the indexer setter also inserts
        // missing keys.
        if (!_upgradeData.ContainsKey(index) && index != "null" && upgradeCnt != -2)
        {
            _upgradeData.Add(index, upgradeCnt);
        }
        else
            _upgradeData[index] = upgradeCnt;

        // The whole dictionary is rewritten on every call, including the first read of a missing
        // key through GetUpgradeCnt.
        PlayerPrefEx.setDic<string, int>("_upgradeData", _upgradeData);

        // The worker UI refresh is skipped when the town sub UI does not exist.
        if (index.Contains("bldg_workerhut"))
        {
            if (GameSceneClass._gTownSubUi != null)
            {
                if (GameSceneClass._gTownSubUi != null)
                    GameSceneClass._gTownSubUi.UpdateWorkerUI();
            }
        }

        // At most one of these three branches runs per call; the worker hut check above is
        // separate.
        if (index == "bldg_manatree_03")
        {
            Environments.UpdateMaxWp();
        }
        else if (index == "bldg_lab_05")
        {
            GameSceneClass._gLobbyUiRoot.refreshUpgradePrice();
        }
        else if (index.Contains("bldg_barrack_0") && GameSceneClass._gMGGame != null)
        {
            // Minion updates need a running game with a stage manager; otherwise only the count is
            // stored. Barrack 01 to 03 reload minions, 04 to 07 level up the matching minion, and
            // 05 also updates the footman skin.
            if(GameSceneClass._gMGGame._gStageManager != null)
            {
                // check & recreate if it is built
                if (index == "bldg_barrack_01" || index == "bldg_barrack_02" || index == "bldg_barrack_03")
                {
                    GameSceneClass._gMGGame._gStageManager.loadMinion();
                }

                switch (index)
                {
                    case "bldg_barrack_04":
                        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(ePrefabs.MinionHumanBow);
                        break;
                    case "bldg_barrack_05":
                        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(ePrefabs.MinionHumanSword);
                        GameSceneClass._gMGGame._gStageManager.UpdateFootManSkin();
                        break;
                    case "bldg_barrack_06":
                        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(ePrefabs.MinionHumanBomb);
                        break;
                    case "bldg_barrack_07":
                        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(ePrefabs.MinionCatapult);
                        break;
                }

                // Runs for every barrack key once a stage manager exists, after whichever case
                // applied.
                GameSceneClass._gLobbyUiRoot.CheckMinon();
            }
        }
    }

    // 메인타운 건물 업그레이드 개수        
    public static int GetUpgradeCnt(string index)
    {
        // A missing key is created at 0 through SetUpgradeCnt, so a first read persists the
        // dictionary and can fire its side effects, such as UpdateMaxWp for bldg_manatree_03 or
        // loadMinion for barrack 01 to 03.
        if (!_upgradeData.ContainsKey(index))
        {
            SetUpgradeCnt(index, 0);
            return 0;
        }
        return _upgradeData[index];
    }

}
