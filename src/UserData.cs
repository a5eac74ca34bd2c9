/*
 * Holds player state in static fields and saves it through PlayerPrefEx key-value storage. init
 * must run before anything else reads these fields, and only after DBLoader tables and the Global
 * sprite dictionaries are loaded. It reads every value, seeds defaults for a new player, and moves
 * legacy integer currency into double fields. Small setters such as UpdateSpeed2, SetBldg and
 * SetMinionLevel save their own value at once, while SaveAllData writes a broad snapshot of the
 * rest. The averaging methods combine gate, minion, tower and hero enhance levels into one player
 * level, and sItemBaseData is a separate struct of float item bonuses.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 219

/// <summary>
/// 클래스명 : UserData
/// 클래스설명 : 유저 데이터 저장 클래스
/// </summary>
[System.Serializable]
public class UserData
{
	public UserData()
	{
	}
	
	/// <summary>
	/// Talent level cap used by UpdateTalExp. It is a mutable static rather than a const, so it can
	/// be changed at runtime.
	/// </summary>
	public static int MAX_TAL_LV = 50;

	//유저 데이터
	public static string _CaUId;
	public static string _nickName;
	public static int _payCount;

	public static int _bldgLocalPush;	//건축완료 알림 설정
	public static int _hallLocalPush;	//보물 발견 알림 설정

	public static double _myRealGold;					//보유 골드
	/// <summary>
	/// Legacy integer gold. After init it holds -1, which marks it as migrated, and the real
	/// balance lives in _myRealGold.
	/// </summary>
	public static int _myGold;							//보유 골드
	public static int _myJewel;							//보유 보석
	public static int _myWood;							//보유 나무 -_-;
	public static double _myRealEnhanceStone;			//보유 강화석
	/// <summary>
	/// Legacy integer enhance stones. After init it holds -1, and the real amount lives in
	/// _myRealEnhanceStone.
	/// </summary>
	public static int _myEnhanceStone;					//보유 강화석

	public static int _speed2Cnt;						//게임 스피드 2배속
	public static int _speed3Cnt;						//게임 스피드 3배속
	public static int _autoManaCnt;						//마나 자동 충전 사용
	public static int _speedInfinite;					//게임 스피드 영구 사용
	public static int _autoManaInfinite;				//마나 자동 충전 영구 사용

	public static int _autoSkillOnOff;					//마나 자동충전 스킬
	public static int _autoBattleOnOff;					//영웅 전투모드
	public static int _currentSpeedRateIdx;				//2배속,3배속 스피드 배율
	public static int _buildInstantly;					//건설 비용 감소
	public static int _workerSpeed;						//일꾼 숙련도 - 일꾼 수

	public static int _set1BuyCheck;					//특별 패키지 1회 체크용 변수
	public static int _set2BuyCheck;					//특별 패키지 1회 체크용 변수
	public static int _set3BuyCheck;					//특별 패키지 1회 체크용 변수

	public static int _keyAdsCnt;						//광고 보기
	
	public static Dictionary<ePrefabs, HeroData> _myHeroData = new Dictionary<ePrefabs, HeroData>();			//전체 영웅 리스트
	public static Dictionary<int, Bldg> _myBldgData = new Dictionary<int, Bldg>();								//건물 데이터
	public static Dictionary<ePrefabs, HeroUIData> _myHeroUiData = new Dictionary<ePrefabs, HeroUIData>();		//전체 영웅 UI 카드리스트
	
	/// <summary>
	/// Loaded as stored with no default, so a new player starts with an empty hero deck.
	/// </summary>
	public static List<ePrefabs> _myHeroDeckList = new List<ePrefabs>();										//출전덱
	public static Dictionary<ePrefabs, TowerData> _myTowerData = new Dictionary<ePrefabs, TowerData>();			//전체 타워 리스트
	/// <summary>
	/// Seeded by init with six ePrefabs.None slots when nothing is stored.
	/// </summary>
	public static List<ePrefabs> _myTowerDeckList = new List<ePrefabs>();										//출전덱
	
	public static WaveData _myWaveData = new WaveData();														//웨이브 정보
	public static AutoBalanceData _myAutoBalData = new AutoBalanceData();										//자동 밸런스
	public static GateData _myGateData = new GateData();														//게이트 데이터
	
	public static int _TownOpen;
	public static int _BldgCnt;

	public static int _GateLevel;
	public static MinionData _BowManData;
	public static MinionData _FootManData;

	public static MinionData _BombManData;
	public static MinionData _CatapultData;

	public static int _TowerBuildCount;													//건설 가능한 타워 카운트
	public static int _FirstReward;														//첫 클리어 보상 사용 유무
	public static string _LocalPushOldTime;												//로컬 푸시 전 시각 체크
	public static int _LocalPushCheck;													//푸쉬 잠시 멈춤
	public static string _firstNoticeCheck;												//실행 후 로컬 푸쉬 방식 제거
	public static int _FirstReturn;														//첫 주점 복귀보상을 받았는지 확인

	public static int _talLv;															//레벨
	public static int _talExp;															//경험치
	public static int _talPoint;														//포인트
	public static int _talResetCnt;														//리셋 횟수

	public static int _rewardExp;														//전투에서 얻은 경험치

	public static int _towerTutorial;													//타워 튜토리얼

	public static int _checkRateUs;                                                     //rate us popup

	/// <summary>
	/// Loads every field from storage. Where a stored value is missing or zero, it writes a default
	/// back. Apart from the key-value reads, it depends on DBLoader.GetBldgData,
	/// DBLoader.rewardDts, Global._sprDic and Global._SSdDic already being filled.
	/// </summary>
	public static void init()
	{
		_checkRateUs = PlayerPrefEx.getInt("_checkRateUs");
		
		_towerTutorial = PlayerPrefEx.getInt("_towerTutorial");
		
		
		_talLv = PlayerPrefEx.getInt("_talLv");
		_talPoint = PlayerPrefEx.getInt("_talPoint");
		_talResetCnt = PlayerPrefEx.getInt("_talResetCnt");

		// A stored talent level of 0 means no data yet. A new player starts at level 1 with one
		// talent point, and both values are saved.
		if (_talLv == 0)
		{
			_talLv = 1;
			_talPoint = 1;
			PlayerPrefEx.setInt("_talLv", 1);
			PlayerPrefEx.setInt("_talPoint", _talPoint);
		}
		
		_talExp = PlayerPrefEx.getInt("_talExp");
		
		_bldgLocalPush = PlayerPrefEx.getInt("_bldgLocalPush");
		_hallLocalPush = PlayerPrefEx.getInt("_hallLocalPush");

		_set1BuyCheck = PlayerPrefEx.getInt("_set1BuyCheck");
		_set2BuyCheck = PlayerPrefEx.getInt("_set2BuyCheck");
		_set3BuyCheck = PlayerPrefEx.getInt("_set3BuyCheck");

		_BldgCnt = PlayerPrefEx.getInt("_BldgCnt");

		_TownOpen = PlayerPrefEx.getInt("_TownOpen");

		_CaUId = PlayerPrefEx.getString("_CaUId");

		// For the string and counter fields below, a missing value gets the same empty or zero
		// default written back to storage.
		if (_CaUId == string.Empty)
		{
			_CaUId = string.Empty;
			PlayerPrefEx.setString("_CaUId", _CaUId);
		}

		_nickName = PlayerPrefEx.getString("_nickName");
		if (_nickName == string.Empty)
		{
			_nickName = string.Empty;
			PlayerPrefEx.setString("_nickName", _nickName);
		}
		
		_payCount = PlayerPrefEx.getInt("_payCount");
		if (_payCount == 0)
		{
			_payCount = 0;
			PlayerPrefEx.setInt("_payCount", _payCount);
		}
		
		_autoManaCnt = PlayerPrefEx.getInt("_autoManaCnt");
		if (_autoManaCnt == 0)
		{
			_autoManaCnt = 0;
			PlayerPrefEx.setInt("_autoManaCnt", _autoManaCnt);
		}
		
		_speed2Cnt = PlayerPrefEx.getInt("_speed2Cnt");
		if (_speed2Cnt == 0)
		{
			_speed2Cnt = 0;
			PlayerPrefEx.setInt("_speed2Cnt", _speed2Cnt);
		}
		
		_speed3Cnt = PlayerPrefEx.getInt("_speed3Cnt");
		if (_speed3Cnt == 0)
		{
			_speed3Cnt = 0;
			PlayerPrefEx.setInt("_speed3Cnt", _speed3Cnt);
		}
		
		_speedInfinite = PlayerPrefEx.getInt("_speedInfinite");
		if (_speedInfinite == 0)
		{
			_speedInfinite = 0;
			PlayerPrefEx.setInt("_speedInfinite", _speedInfinite);
		}
		
		_autoManaInfinite = PlayerPrefEx.getInt("_autoManaInfinite");
		if (_autoManaInfinite == 0)
		{
			_autoManaInfinite = 0;
			PlayerPrefEx.setInt("_autoManaInfinite", _autoManaInfinite);
		}
		
		
		_autoSkillOnOff = PlayerPrefEx.getInt("_autoSkillOnOff");
		if (_autoSkillOnOff == 0)
		{
			_autoSkillOnOff = 0;
			PlayerPrefEx.setInt("_autoSkillOnOff", _autoSkillOnOff);
		}
		
		_autoBattleOnOff = PlayerPrefEx.getInt("_autoBattleOnOff");
		if (_autoBattleOnOff == 0)
		{
			_autoBattleOnOff = 0;
			PlayerPrefEx.setInt("_autoBattleOnOff", _autoBattleOnOff);
		}
		
		_currentSpeedRateIdx = PlayerPrefEx.getInt("_currentSpeedRateIdx");
		if (_currentSpeedRateIdx == 0)
		{
			_currentSpeedRateIdx = 0;
			PlayerPrefEx.setInt("_currentSpeedRateIdx", _currentSpeedRateIdx);
		}

		_keyAdsCnt = PlayerPrefEx.getInt("_keyAdsCnt");
		_buildInstantly = PlayerPrefEx.getInt("_buildInstantly");
		_workerSpeed = PlayerPrefEx.getInt("_workerSpeed");
		
		// Migration of the old int gold. Stored 0 (new player) becomes -1, and the double balance
		// becomes 0. A positive value, for example 1200, is copied into _myRealGold as 1200 and
		// saved as text, then the int becomes -1. Any value below -1 sets the fixed amount on the
		// line below. A value of exactly -1 is already migrated and changes nothing.
		_myGold = PlayerPrefEx.getInt("_myGold");
		if (_myGold == 0)
		{
			_myGold = -1;
			PlayerPrefEx.setInt("_myGold", _myGold);
			
			_myRealGold = 0.0f;
			PlayerPrefEx.setString("_myRealGold", _myRealGold.ToString());
		}
		else if (_myGold > 0)
		{
			_myRealGold = _myGold;
			PlayerPrefEx.setString("_myRealGold", _myRealGold.ToString());
			
			_myGold = -1;
			PlayerPrefEx.setInt("_myGold", _myGold);
		}
		else if (_myGold < -1)
		{
			_myRealGold = 3000000000;
			PlayerPrefEx.setString("_myRealGold", _myRealGold.ToString());
			
			_myGold = -1;
			PlayerPrefEx.setInt("_myGold", _myGold);
		}
		
		string amountText = PlayerPrefEx.getString("_myRealGold");
		if (!amountText.Equals(string.Empty))
		{
			_myRealGold = System.Convert.ToDouble(amountText);
		}
		
		
		_myJewel = PlayerPrefEx.getInt("_myJewel");
		if (_myJewel == 0)
		{
			_myJewel = 0;
			PlayerPrefEx.setInt("_myJewel", _myJewel);
		}
		
		_myWood = PlayerPrefEx.getInt("_myWood");
		if (_myWood == 0)
		{
			_myWood = 0;
			PlayerPrefEx.setInt("_myWood", _myWood);
		}
		
		// The same migration as gold, applied to enhance stones, with -1 as the migrated marker.
		_myEnhanceStone = PlayerPrefEx.getInt("_myEnhanceStone");
		if (_myEnhanceStone == 0)
		{
			_myEnhanceStone = -1;
			PlayerPrefEx.setInt("_myEnhanceStone", _myEnhanceStone);
			
			_myRealEnhanceStone = 0.0f;
			PlayerPrefEx.setString("_myRealEnhanceStone", _myRealEnhanceStone.ToString());
		}
		else if (_myEnhanceStone > 0)
		{
			_myRealEnhanceStone = _myEnhanceStone;
			PlayerPrefEx.setString("_myRealEnhanceStone", _myRealEnhanceStone.ToString());
			
			_myEnhanceStone = -1;
			PlayerPrefEx.setInt("_myEnhanceStone", _myEnhanceStone);
		}
		else if (_myEnhanceStone < -1)
		{
			_myRealEnhanceStone = 3000000000;
			PlayerPrefEx.setString("_myRealEnhanceStone", _myRealEnhanceStone.ToString());
			
			_myEnhanceStone = -1;
			PlayerPrefEx.setInt("_myEnhanceStone", _myEnhanceStone);
		}
		
		amountText = PlayerPrefEx.getString("_myRealEnhanceStone");
		if (!amountText.Equals(string.Empty))
		{
			_myRealEnhanceStone = System.Convert.ToDouble(amountText);
		}

		// A negative double balance after loading is replaced by the fixed amount below and saved.
		if (_myRealEnhanceStone < 0)
		{
			_myRealEnhanceStone = 500000000;
			PlayerPrefEx.setString("_myRealEnhanceStone", _myRealEnhanceStone.ToString());
		}

		// With no stored buildings, a town hall is built from the DB row, placed in slot 0 with
		// _endTime -1 and _upgradeCnt 1. SetBldg then adds it and saves the dictionary.
		_myBldgData = PlayerPrefEx.getDic<int, Bldg>("_myBldgData");
		if (_myBldgData.Count == 0)
		{
			Bldg bldg = new Bldg();
            bldg.CopyData(DBLoader.GetBldgData("bldg_townhall"));
			bldg._slotNo = 0;
			bldg._endTime = -1;
			bldg._upgradeCnt = 1;
			
			SetBldg(bldg);
		}

		Bldg buildLabCopy = null;

		// Refreshes each stored building from the DB. The entry keyed 30 is refilled from the
		// "bldg_lab" row and remembered for re-keying. Calling CopyData on values is allowed
		// during enumeration because the dictionary itself is not changed.
		foreach (var pair in _myBldgData)
		{
			if (pair.Key == 30)
			{
				pair.Value.CopyData(DBLoader.GetBldgData("bldg_lab"));
				buildLabCopy = pair.Value;
			}
			else
			{
				pair.Value.CopyData(pair.Value.GetBldgData());
			}
		}

		// The removal and re-insert happen after the loop because changing a Dictionary while
		// enumerating it throws InvalidOperationException. SetBldg re-adds the lab under whatever
		// its _bldgNo now holds.
		if (buildLabCopy != null)
		{
			_myBldgData.Remove(30);
			SetBldg(buildLabCopy);
		}

		PlayerPrefEx.setDic<int, Bldg>("_myBldgData", _myBldgData);	

		_myHeroData = PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData");
		if (_myHeroData.Count == 0)
		{
			// New player: tries ids 1500 through 1507 and adds a HeroData only for ids whose enum
			// name is a key in Global._sprDic.
			for (int i = 1500; i < 1508; i++)
			{
				if (Global._sprDic.ContainsKey(((ePrefabs)i).ToString()))
				{

					HeroData heroData = new HeroData((ePrefabs)i);
						

					_myHeroData.Add(heroData._myKind, heroData);
					Debug.Log("+++ 히어로 추가 +++ : " + heroData._myKind.ToString());
				}
			}
			
			PlayerPrefEx.setDic<ePrefabs, HeroData>("_myHeroData", _myHeroData);
		}
		
		_myHeroDeckList = PlayerPrefEx.getList<ePrefabs>("_myHeroDeckList");
		
		// Hero UI cards are never loaded from storage. They start empty on each init.
		_myHeroUiData = new Dictionary<ePrefabs, HeroUIData>();
		
		_myTowerData = PlayerPrefEx.getDic<ePrefabs, TowerData>("_myTowerData");
		if (_myTowerData.Count == 0)
		{
			// New player: adds a TowerData for each enum value from Ballista up to, but not
			// including, Max, when its name is a key in Global._SSdDic.
			for (int i = (int)ePrefabs.Ballista; i < (int)ePrefabs.Max; i++)
			{
				if (Global._SSdDic.ContainsKey(((ePrefabs)i).ToString()))
				{
					TowerData towerData = new TowerData((ePrefabs)i);
					_myTowerData.Add(towerData._myKind, towerData);
					Debug.Log("+++ 타워 추가 +++ : " + towerData._myKind.ToString());
				}
			}
			
			PlayerPrefEx.setDic<ePrefabs, TowerData>("_myTowerData", _myTowerData);
		}
		
		_myTowerDeckList = PlayerPrefEx.getList<ePrefabs>("_myTowerDeckList");
		if (_myTowerDeckList.Count == 0)
		{
			for (int i = 0; i < 6; i++)
			{
				_myTowerDeckList.Add(ePrefabs.None);
			}
			
			PlayerPrefEx.setList<ePrefabs>("_myTowerDeckList", _myTowerDeckList);
		}
		
		// A null result means no stored wave. The default starts at wave 1 with best wave 1, and
		// reads its return-stone value from the first reward row, so rewardDts must hold at least
		// one entry.
		_myWaveData = PlayerPrefEx.getClass<WaveData>("_myWaveData");
		if (_myWaveData == null)
		{
			WaveData waveData = new WaveData();
			waveData.idx = 1;
			waveData.groupMaxCount = 3;
			waveData.groupPtrnType = 1;
			waveData.monSpwanType = 1;
			waveData.monLevel = 1;
			waveData._myBestWaveIdx = waveData.idx;
			waveData._bWaveSkip = false;
		
			
			waveData.oldReturnStone = DBLoader.rewardDts[0].RerutnFirst;
			_myWaveData = waveData;
			PlayerPrefEx.setClass<WaveData>("_myWaveData", _myWaveData);
		}
		
		_myAutoBalData = PlayerPrefEx.getClass<AutoBalanceData>("_myAutoBalData");
		if (_myAutoBalData == null)
		{
			AutoBalanceData autoBalanceData = new AutoBalanceData();
			autoBalanceData.playCount = 0;
			autoBalanceData.lossCount = 0;
			autoBalanceData.winCount = 0;
			autoBalanceData.monAvgLevel = 1;
			autoBalanceData.adsCount = 0;
			_myAutoBalData = autoBalanceData;
			PlayerPrefEx.setClass<AutoBalanceData>("_myAutoBalData", _myAutoBalData);
		}
		
		_myGateData = PlayerPrefEx.getClass<GateData>("_myGateData");
		if (_myGateData == null)
		{
			GateData gateData = new GateData();
			gateData.lv = 1;
			gateData.enhanceLv = 0;
			gateData.enhanceNeedNum = 1;

			_myGateData = gateData;
			PlayerPrefEx.setClass<GateData>("_myGateData", _myGateData);
		}

		

		_GateLevel = PlayerPrefEx.getInt("_GateLevel");
		if (_GateLevel == 0)
		{
			_GateLevel = 1;
			PlayerPrefEx.setInt("_GateLevel", _GateLevel);
			Debug.Log("First Init _GateLevel");
		}






		// Bow-man data first falls back to the separate "_BowManLevel" int. A stored 7 gives lv 7,
		// and 0 gives lv 1. The other three minions start at lv 1.
		_BowManData = PlayerPrefEx.getClass<MinionData>("_BowManData");
		if (_BowManData == null)
		{
			MinionData data = new MinionData();

			int level = PlayerPrefEx.getInt("_BowManLevel");
			data.lv = level == 0 ? 1 : level;
			data.enhanceLv = 0;
			data.enhanceNeedNum = 1;

			_BowManData = data;
			PlayerPrefEx.setClass<MinionData>("_BowManData", _BowManData);
		}

		_FootManData = PlayerPrefEx.getClass<MinionData>("_FootManData");
		if (_FootManData == null)
		{
			MinionData data = new MinionData();
			data.lv = 1;
			data.enhanceLv = 0;
			data.enhanceNeedNum = 1;
			
			_FootManData = data;
			PlayerPrefEx.setClass<MinionData>("_FootManData", _FootManData);
		}



		_BombManData = PlayerPrefEx.getClass<MinionData>("_BombManData");
		if (_BombManData == null)
		{
			MinionData data = new MinionData();
			data.lv = 1;
			data.enhanceLv = 0;
			data.enhanceNeedNum = 1;
			
			_BombManData = data;
			PlayerPrefEx.setClass<MinionData>("_BombManData", _BombManData);
		}

		_CatapultData = PlayerPrefEx.getClass<MinionData>("_CatapultData");
		if (_CatapultData == null)
		{
			MinionData data = new MinionData();
			data.lv = 1;
			data.enhanceLv = 0;
			data.enhanceNeedNum = 1;
			
			_CatapultData = data;
			PlayerPrefEx.setClass<MinionData>("_CatapultData", _CatapultData);
		}


		_TowerBuildCount = PlayerPrefEx.getInt("_TowerBuildCount");
		if (_TowerBuildCount == 0)
		{
			_TowerBuildCount = 0;
			PlayerPrefEx.setInt("_TowerBuildCount", _TowerBuildCount);
			Debug.Log("First Init _TowerBuildCount");
		}

		_FirstReward = PlayerPrefEx.getInt("_FirstReward");
		if (_FirstReward == 0)
		{
			_FirstReward = 0;
			PlayerPrefEx.setInt("_FirstReward", _FirstReward);
			Debug.Log("First Init _FirstReward");
		}


		_LocalPushOldTime = PlayerPrefEx.getString("_LocalPushOldTime");
		if (_LocalPushOldTime == string.Empty)
		{
			_LocalPushOldTime = string.Empty;
			PlayerPrefEx.setString("_LocalPushOldTime", _LocalPushOldTime);
			Debug.Log("First Init _LocalPushOldTime");
		}

		_LocalPushCheck = PlayerPrefEx.getInt("_LocalPushCheck");
		if (_LocalPushCheck == 0)
		{
			_LocalPushCheck = 0;
			PlayerPrefEx.setInt("_LocalPushCheck", _LocalPushCheck);
			Debug.Log("First Init _LocalPushCheck");
		}

		_firstNoticeCheck = PlayerPrefEx.getString("_firstNoticeCheck");
		if (_firstNoticeCheck == string.Empty)
		{
			_firstNoticeCheck = string.Empty;
			PlayerPrefEx.setString("_firstNoticeCheck", _firstNoticeCheck);
			Debug.Log("First Init _firstNoticeCheck");
		}

		_FirstReturn = PlayerPrefEx.getInt("_FirstReturn");
		if (_FirstReturn == 0)
		{
			_FirstReturn = 0;
			PlayerPrefEx.setInt("_FirstReturn", _FirstReturn);
			Debug.Log("First Init _FirstReturn");
		}
	}

	/// <summary>
	/// Writes a snapshot of currencies, hero and tower data, decks, wave and balance data, gate
	/// level, the four minions, tower build count, first reward and talent values. The building
	/// dictionary and the speed and mana counters are not written here; their own setters save them
	/// when they change.
	/// </summary>
	public static void SaveAllData()
	{
		PlayerPrefEx.setInt("_towerTutorial", _towerTutorial);

		PlayerPrefEx.setInt("_keyAdsCnt", _keyAdsCnt);		
		
		PlayerPrefEx.setString("_myRealGold", _myRealGold.ToString());
		PlayerPrefEx.setInt("_myGold", _myGold);
		
		PlayerPrefEx.setInt("_myJewel", _myJewel);
		PlayerPrefEx.setInt("_myWood", _myWood);
		
		PlayerPrefEx.setString("_myRealEnhanceStone", _myRealEnhanceStone.ToString());
		PlayerPrefEx.setInt("_myEnhanceStone", _myEnhanceStone);

		PlayerPrefEx.setDic<ePrefabs, HeroData>("_myHeroData", _myHeroData);
		PlayerPrefEx.setList<ePrefabs>("_myHeroDeckList", _myHeroDeckList);
		
		PlayerPrefEx.setDic<ePrefabs, TowerData>("_myTowerData", _myTowerData);
		PlayerPrefEx.setList<ePrefabs>("_myTowerDeckList", _myTowerDeckList);
		
		PlayerPrefEx.setClass<WaveData>("_myWaveData", _myWaveData);
		PlayerPrefEx.setClass<AutoBalanceData>("_myAutoBalData", _myAutoBalData);

		PlayerPrefEx.setInt("_GateLevel", _GateLevel);
		
		PlayerPrefEx.setClass<MinionData>("_BowManData", _BowManData);
		PlayerPrefEx.setClass<MinionData>("_FootManData", _FootManData);

		PlayerPrefEx.setClass<MinionData>("_BombManData", _BombManData);
		PlayerPrefEx.setClass<MinionData>("_CatapultData", _CatapultData);

		PlayerPrefEx.setInt("_TowerBuildCount", _TowerBuildCount);
		PlayerPrefEx.setInt("_FirstReward", _FirstReward);

		PlayerPrefEx.setInt("_talLv", _talLv);
		PlayerPrefEx.setInt("_talPoint", _talPoint);
		PlayerPrefEx.setInt("_talExp", _talExp);

		PlayerPrefEx.setInt("_talResetCnt", _talResetCnt);
	}

	//스피드 2배속 횟수 업데이트
	public static void UpdateSpeed2(int cnt)
	{
		_speed2Cnt += cnt;
		PlayerPrefEx.setInt("_speed2Cnt", _speed2Cnt);
	}
	
	//스피드 3배속 횟수 업데이트
	public static void UpdateSpeed3(int cnt)
	{
		_speed3Cnt += cnt;
		PlayerPrefEx.setInt("_speed3Cnt", _speed3Cnt);
	}

	//마나 자동 사용 횟수 업데이트
	public static void UpdateMana(int cnt)
	{
		_autoManaCnt += cnt;
		PlayerPrefEx.setInt("_autoManaCnt", _autoManaCnt);
	}

	//스피드 영구 사용 여부 업데이트
	public static void BuySpeed()
	{
		_speedInfinite = 1;
		PlayerPrefEx.setInt("_speedInfinite", _speedInfinite);
	}
	
	//마나 자동 사용 영구 업데이트
	public static void BuyAutoMana()
	{
		_autoManaInfinite = 1;
		PlayerPrefEx.setInt("_autoManaInfinite", _autoManaInfinite);
	}

	/// <summary>
	/// Zeroes the per-item ad counter of every shop row, stored under "_{Index}_AdCount"; for
	/// example, Index 12 gives "_12_AdCount". It also clears _keyAdsCnt and the separate
	/// "intsAdCnt" key.
	/// </summary>
	public static void ResetAdCnt()
	{
		for (int i=0; i< DBLoader.shopDts.Count; ++i)
		{
			PlayerPrefEx.setInt(string.Format("_{0}_AdCount", DBLoader.shopDts[i].Index), 0);
		}
		
		_keyAdsCnt = 0;
		PlayerPrefEx.setInt("_keyAdsCnt", _keyAdsCnt);

		PlayerPrefEx.setInt("intsAdCnt", 0);
	}

	/// <summary>
	/// Linear search by the IndexName of each building's DB data. Returns the first match in
	/// dictionary enumeration order, or null when none matches.
	/// </summary>
	public static Bldg GetBldg(string indexName)
	{
		foreach (var item in _myBldgData)
		{
			if (item.Value.GetBldgData().IndexName == indexName)
				return item.Value;
		}

		return null;
	}

	//건물 재설정
	public static void SetBldg(Bldg bldg)
	{
		if (_myBldgData.ContainsKey(bldg._bldgNo) == false)
		{
			_myBldgData.Add(bldg._bldgNo, bldg);
		}
		else
		{
			_myBldgData[bldg._bldgNo] = bldg;
		}
		
		PlayerPrefEx.setDic<int, Bldg>("_myBldgData", _myBldgData);
	}

	/// <summary>
	/// Updates the level in memory and saves that minion's whole MinionData. Types other than the
	/// four minions are ignored. The minion fields must already be set by init.
	/// </summary>
	public static void SetMinionLevel(ePrefabs minionType, int level)
	{
		switch(minionType)
		{
		case ePrefabs.MinionHumanBow:
		{
			_BowManData.lv = level;
			PlayerPrefEx.setClass<MinionData>("_BowManData", _BowManData);
		}
			break;
		case ePrefabs.MinionHumanSword:
		{
			_FootManData.lv = level;
			PlayerPrefEx.setClass<MinionData>("_FootManData", _FootManData);
		}
			break;
		case ePrefabs.MinionHumanBomb:
		{
			_BombManData.lv = level;
			PlayerPrefEx.setClass<MinionData>("_BombManData", _BombManData);
		}
			break;
		case ePrefabs.MinionCatapult:
		{
			_CatapultData.lv = level;
			PlayerPrefEx.setClass<MinionData>("_CatapultData", _CatapultData);
		}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Reads the level from storage rather than from memory, then copies it into the in-memory
	/// data. A stored 0 is repaired to 1 through SetMinionLevel. Non-minion types return 0.
	/// </summary>
	public static int GetMinionLevel(ePrefabs minionType)
	{
		int level = 0;

		switch(minionType)
		{
		case ePrefabs.MinionHumanBow:
		{
			// getClass must return an object here, which holds once init has stored all four
			// minions.
			level = PlayerPrefEx.getClass<MinionData>("_BowManData").lv;
			if (level == 0)
			{
				SetMinionLevel(minionType, 1);
				level = 1;
			}

			_BowManData.lv = level;
		}
			break;
		case ePrefabs.MinionHumanSword:
		{
			level = PlayerPrefEx.getClass<MinionData>("_FootManData").lv;
			if (level == 0)
			{
				SetMinionLevel(minionType, 1);
				level = 1;
			}

			_FootManData.lv = level;
		}
			break;
		case ePrefabs.MinionHumanBomb:
		{
			level = PlayerPrefEx.getClass<MinionData>("_BombManData").lv;
			if (level == 0)
			{
				SetMinionLevel(minionType, 1);
				level = 1;
			}
			
			_BombManData.lv = level;
		}
			break;
		case ePrefabs.MinionCatapult:
		{
			level = PlayerPrefEx.getClass<MinionData>("_CatapultData").lv;
			if (level == 0)
			{
				SetMinionLevel(minionType, 1);
				level = 1;
			}
			
			_CatapultData.lv = level;
		}
			break;
		default:
			break;
		}

		return level;
	}

	/// <summary>
	/// Returns the live shared object, or null for other types. Changes made to it are kept only in
	/// memory until SetMinionData or SaveAllData writes them.
	/// </summary>
	public static MinionData GetMinionData(ePrefabs minionType)
	{
		switch(minionType)
		{
		case ePrefabs.MinionHumanBow:
			return _BowManData;
		case ePrefabs.MinionHumanSword:
			return _FootManData;
		case ePrefabs.MinionHumanBomb:
			return _BombManData;
		case ePrefabs.MinionCatapult:
			return _CatapultData;
		default:
			break;
		}

		return null;
	}

	/// <summary>
	/// Saves the current in-memory MinionData of the given minion. Other types write nothing.
	/// </summary>
	public static void SetMinionData(ePrefabs minionType)
	{
		switch(minionType)
		{
		case ePrefabs.MinionHumanBow:
		{
			PlayerPrefEx.setClass<MinionData>("_BowManData", _BowManData);
		}
			break;
		case ePrefabs.MinionHumanSword:
		{
			PlayerPrefEx.setClass<MinionData>("_FootManData", _FootManData);
		}
			break;
		case ePrefabs.MinionHumanBomb:
		{
			PlayerPrefEx.setClass<MinionData>("_BombManData", _BombManData);
		}
			break;
		case ePrefabs.MinionCatapult:
		{
			PlayerPrefEx.setClass<MinionData>("_CatapultData", _CatapultData);
		}
			break;
		default:
			break;
		}
	}

	public static void SetBldgCompleteCnt(int cnt)
	{
		_BldgCnt = cnt;
		PlayerPrefEx.setInt("_BldgCnt", _BldgCnt);
	}

	/// <summary>
	/// The talent index name is used directly as the storage key. Reset stores 0, and upgrade reads
	/// the value and writes it plus one, so a stored 2 becomes 3.
	/// </summary>
	public static void SetTalentsReset(string indexName)
	{
		PlayerPrefEx.setInt(indexName, 0);
	}

	public static void SetTalentsUpgrade(string indexName)
	{
		PlayerPrefEx.setInt(indexName, PlayerPrefEx.getInt(indexName) + 1); 
	}

	public static int GetTalentsUpgrade(string indexName)
	{
		return PlayerPrefEx.getInt(indexName);
	}

	/// <summary>
	/// Adds experience, then levels up while the current level's requirement is strictly less than
	/// the experience. For example, if level 1 needs 100, level 2 needs 200, and experience becomes
	/// 250: 250 &gt; 100 gives level 2 with 150 left and one more point. 150 &gt; 200 is false, so
	/// the loop stops. Experience equal to the requirement does not level up.
	/// </summary>
	public static void UpdateTalExp(int addExp)
	{
		_talExp += addExp;
		while (true)
		{
			// At or above the cap, leftover experience is cleared to 0 and the loop ends.
			if (MAX_TAL_LV <= _talLv)
			{
				_talExp = 0;
				break;
			}
			else
			{
				if (DBLoader.GetTalentsExpData(_talLv) < _talExp)
				{
					_talExp -= DBLoader.GetTalentsExpData(_talLv);
					_talLv++;
					_talPoint ++;

				}
				else
				{
					break;
				}
			}
		}

		PlayerPrefEx.setInt("_talLv", _talLv);
		PlayerPrefEx.setInt("_talPoint", _talPoint);
		PlayerPrefEx.setInt("_talExp", _talExp);

	}

	/// <summary>
	/// Averages the gate and the four minions' enhance levels over 5, then applies Mathf.Round. For
	/// example, a sum of 12 gives 2.4, which rounds to 2, and a sum of 13 gives 2.6, which rounds
	/// to 3.
	/// </summary>
	public static float GetMinionEnhanceAvgLv()
	{
		return Mathf.Round((_myGateData.enhanceLv + _BowManData.enhanceLv + _FootManData.enhanceLv + _BombManData.enhanceLv + _CatapultData.enhanceLv) / 5.0f);

	}

	/// <summary>
	/// Averages over every deck slot. Slots whose kind has no entry in _myTowerData add 0 but still
	/// count in the divisor. For example, six slots with towers at 3 and 4 give 7/6 ≈ 1.17, which
	/// rounds to 1.
	/// </summary>
	public static float GetTowerEnhanceAvgLv()
	{
		int towerEnhanceSum = 0;
		int deckCount = _myTowerDeckList.Count;
				
		for (int i = 0; i < deckCount; ++i)
		{
			ePrefabs kind = _myTowerDeckList[i];
			
			if (_myTowerData.ContainsKey(kind))
			{
				towerEnhanceSum += _myTowerData[kind]._enhanceLv;
			}
		}

		// An empty deck returns 0 instead of dividing by zero.
		if (deckCount == 0)
			return 0.0f;

		return Mathf.Round((float)towerEnhanceSum / deckCount);
	}

	/// <summary>
	/// The same slot-based average as towers, over the hero deck and _myHeroData.
	/// </summary>
	public static float GetHeroEnhanceAvgLv()
	{
		int heroEnhanceSum = 0;
		int deckCount = _myHeroDeckList.Count;
		
		for (int i = 0; i < deckCount; ++i)
		{
			ePrefabs kind = _myHeroDeckList[i];
			
			if (_myHeroData.ContainsKey(kind))
			{
				heroEnhanceSum += _myHeroData[kind]._enhanceLv;
			}
		}

		if (deckCount == 0)
			return 0.0f;
		
		return Mathf.Round((float)heroEnhanceSum / deckCount);
	}

	/// <summary>
	/// Mean of the three already rounded averages, rounded to an int. For example, 2, 1 and 3 give
	/// 2.
	/// </summary>
	public static int GetUserAvgLv()
	{
		float minionEnhanceAvgLv = GetMinionEnhanceAvgLv();
		float towerEnhanceAvgLv = GetTowerEnhanceAvgLv();
		float heroEnhanceAvgLv = GetHeroEnhanceAvgLv();

		return Mathf.RoundToInt((minionEnhanceAvgLv + towerEnhanceAvgLv + heroEnhanceAvgLv) / 3);
	}
}

/// <summary>
/// 클래스명 : sItemBaseData
/// </summary>
public struct sItemBaseData
{
	public float _itemVictoryAddGoldPercent; 		//전투 승리보상 추가 골드 획득
	public float _itemVictoryAddRes; 				//전투 승리보상 추가 자원 획득
	public float _itemVictoryAddStone; 				//전투 승리보상 추가 강화석 획득

	public float _itemWorkerGetAmount; 				//건축시 일꾼 추가 획득
	public float _itemWorkerGetSpeed; 				//건축시 일꾼 건축 시간 획득
	public float _itemManaSpeed; 					//마나 획득 속도
	public float _itemStartAutoManaPercent; 		//시작시 마나 보유량
	public float _itemWaveJumpPercent; 				//웨이브 뛰어넘기 확률
	public float _itemWaveJumpCnt; 					//웨이브 추가 뛰어넘기
	public float _itemReturnAddStone; 				//주점 오픈시 복귀 추가 강화석 보상
	public float _itemReturnWave; 					//주점 오픈시 복귀 추가 웨이브 보상
	
	public float _itemGameSpeed;
	public float _itemWaveSpawPercent;

	/// <summary>
	/// Sets every bonus to 0. Because this is a struct, calling Clear on a copy leaves the original
	/// unchanged.
	/// </summary>
	public void Clear()
	{
		_itemVictoryAddGoldPercent		= 0.0f;
		_itemVictoryAddRes				= 0.0f;
		_itemVictoryAddStone			= 0.0f;
		_itemWorkerGetAmount			= 0.0f;
		_itemWorkerGetSpeed				= 0.0f;
		_itemManaSpeed					= 0.0f;
		_itemStartAutoManaPercent		= 0.0f;
		_itemWaveJumpPercent			= 0.0f;
		_itemWaveJumpCnt				= 0.0f;
		_itemReturnAddStone				= 0.0f;
		_itemReturnWave					= 0.0f;
		_itemGameSpeed					= 0.0f;
		_itemWaveSpawPercent			= 0.0f;
	}
}
