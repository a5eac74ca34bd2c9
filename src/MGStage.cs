/*
 * Builds and resets one battle stage: it copies the wave table, creates the main camera if none
 * exists, and derives the left and right spawn bounds from it. It then spawns the two bases, the
 * gate decoration and Team1's archers, towers, heroes, footmen, bomb men and catapults. The
 * constructor runs loadStageData before initSubStage because genBase and loadBowMan read
 * Environments._genPos1, and BaseSetting must come before loadBowMan, which takes its depth from
 * _baseEn[0]. startWave sets the monster level, spends mana and speed charges and marks the stage
 * as running. defeatMessage records the losing team once and pays the wave reward; Update then
 * feeds checkWinTeam, which waits CHANGE_SCENE_TIME seconds before applying the loss or win and
 * saving progress.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MGStage
{
	/// <summary>
	/// Reused buffer for "Level{n}" and "Base_{n}" skin names; every use empties it with Remove
	/// before appending, so leftover text never leaks into the next name.
	/// </summary>
	private StringBuilder _sb;
	public float _remainTimer;

	/// <summary>
	/// Two-step result guard: [0] is set by defeatMessage once a result is recorded, [1] by
	/// checkWinTeam once the delayed result is applied; initSubStage and initStageByAutoBattle
	/// clear both.
	/// </summary>
	private bool[] _bDefeatCheckDone;
	/// <summary>
	/// Countdown in seconds that starts at CHANGE_SCENE_TIME, is decreased by checkWinTeam only
	/// after _bDefeatCheckDone[0] is set, and is refilled when it reaches zero.
	/// </summary>
	private float _changeSceneTime;

	/// <summary>
	/// Losing team from defeatMessage; eTeam.None until a result is recorded, and checkWinTeam
	/// treats any value other than Team1 as a win.
	/// </summary>
	private eTeam _defeatTeam;

	// 기본 스파이너
	public readonly float DEF_GEN_POS_X = 14.07f;
	/// <summary>
	/// Delay between a recorded result and its win or loss handling; DEF_GEN_POS_X above is the
	/// half-width of the spawn range around the camera x.
	/// </summary>
	private readonly float CHANGE_SCENE_TIME = 2.0f;


	//======================================
	public CONEntity[] _baseEn; // 본진

	// 유닛
	public CONEntity[] _bowmanEn;
	public CONEntity[] _footManEn;
	public CONEntity[] _bombmanEn;
	public CONEntity[] _catapultEn;
	public CONEntity[] _equipTowerEn;
	public CONEntity[] _equipHeroEn;


	/// <summary>
	/// Gate decoration built beside the Team1 base; genBase deactivates the previous one before
	/// replacing it.
	/// </summary>
	public CONCharacter _baseDeco;
	
	//======================================
	public GameDataEditor.GDEWaveData[] _curWaveDt;

	
	/// <summary>
	/// Rolled in startWave; when true the wave gets auto mana from the item and no auto mana charge
	/// is spent.
	/// </summary>
	public bool _itemAutoMana;

	//======================================
	public int _waveMax;
	/// <summary>
	/// Set true in checkWinTeam when a win is applied; within this class only the constructor sets
	/// it false.
	/// </summary>
	public bool _bVictory;

	//======================================
	public int _monAverageLevel;
	/// <summary>
	/// Set to 1 on wave 1 in startWave and copied into the saved auto-balance monAvgLevel when a
	/// win is applied.
	/// </summary>
	private float _monAvgTemp;

	//======================================
	private double _returnReward;
	/// <summary>
	/// Final gold of the last waveClearReward call, after kill scaling and the item bonus.
	/// </summary>
	public double _rewardGoldTemp;
	/// <summary>
	/// Jewel amount of the last win; waveClearReward leaves it untouched on a loss.
	/// </summary>
	public int _victoryRewardJewel;
	/// <summary>
	/// Reward table row 0, reloaded at the start of each waveClearReward call.
	/// </summary>
	private GameDataEditor.GDERewardData rewdDt;
    //==================================================================

	public MGStage()
	{
		_sb = new StringBuilder();
		_changeSceneTime = CHANGE_SCENE_TIME;

		// Slot counts fix each group's maximum: 2 bases indexed by eTeam value, 9 archers, 5
		// footmen, 2 bomb men, 2 catapults, 6 tower slots and 5 hero slots; the spawn code writes
		// by index and relies on these sizes.
		_baseEn = new CONEntity[2];
		_bowmanEn = new CONEntity[9];
		_footManEn = new CONEntity[5];
		_bombmanEn = new CONEntity[2];
		_catapultEn = new CONEntity[2];
		_equipTowerEn = new CONEntity[6];
		_equipHeroEn = new CONEntity[5];

		// Index 0 marks a recorded result, index 1 its applied handling.
		_bDefeatCheckDone = new bool[2];

		//======================================
    	_waveMax = 0;

    	_bVictory = false;

    	//======================================
		loadStageData();

		// Needs the spawn bounds set by loadStageData and the team and hero managers reachable
		// through GameSceneClass._gMGGame.
		initSubStage();
	}

	/// <summary>
	/// Only result handling runs here; until defeatMessage sets the first flag, checkWinTeam
	/// returns at once.
	/// </summary>
	public void Update()
	{
		// 승패 처리
		checkWinTeam();
	}

	/// <summary>
	/// Wave indices are 1-based, so wave idx reads row idx - 1.
	/// </summary>
	public GameDataEditor.GDEWaveData getCurWaveDt()
	{
		// An index past the table is clamped back into UserData itself, so later waves reuse the
		// last row: with 10 rows and idx 12, idx becomes 10 and row 9 is returned.
		if(UserData._myWaveData.idx >= _curWaveDt.Length)
		{
			UserData._myWaveData.idx = _curWaveDt.Length;
		}
		return _curWaveDt[UserData._myWaveData.idx - 1];
	}

	
	

	//======================================
	private void loadStageData()
	{
		// 길이는 DB개수와 동일
		for(int i = 0; i < DBLoader.waveDts.Count; i++)
		{
    			// The counting loop leaves _waveMax equal to DBLoader.waveDts.Count, which sizes
    			// the copy below.
    			_waveMax++;
    	}
		_curWaveDt = new GameDataEditor.GDEWaveData[_waveMax];
		for(int i = 0; i < DBLoader.waveDts.Count; i++)
		{
    			_curWaveDt[i] = DBLoader.waveDts[i];
    	}

    	Debug.Log("현재 등록된 Wave 최대갯수는 : " + _curWaveDt.Length);

    	// The camera is created once and kept in static GameSceneClass fields, so a later stage
    	// reuses it and only recomputes the spawn bounds.
    	if(GameSceneClass._gMainCamTs == null)
    	{
    		Debug.Log("======= 카메라 최초 생성");

    		GameSceneClass._gMainCamTs = GameObject.Instantiate(Global._prefabDic[ePrefabs.MainCamera]).transform;
			GameSceneClass._gMainCamTs.name = ePrefabs.MainCamera.ToString();
			GameSceneClass._mainCam = GameSceneClass._gMainCamTs.GetComponent<Camera>();
    	}

    	// Spawn bounds sit DEF_GEN_POS_X either side of the camera x: a camera at x 3 gives -11.07
    	// and 17.07.
    	if(GameSceneClass._gMainCamTs != null)
    	{		
         	Debug.Log("======= 카메라가 존재한다면 세팅");

		 	Environments._genPos1 = GameSceneClass._gMainCamTs.position.x - DEF_GEN_POS_X;
			Environments._genPos2 = GameSceneClass._gMainCamTs.position.x + DEF_GEN_POS_X;
    	}
    	else
    	{
    		Debug.Log("======= 카메라가 없다면 세팅");

		 	// Without a camera the bounds center on x 0, at -14.07 and 14.07.
		 	Environments._genPos1 = -DEF_GEN_POS_X;
			Environments._genPos2 = DEF_GEN_POS_X;
    	}
	}

	/// <summary>
	/// Old bases are deactivated, not reused; genBase also replaces the gate decoration and
	/// rewrites the shared base HP values.
	/// </summary>
	public void BaseSetting()
	{
		GameSceneClass._gMGGame._gTeamManager.removeBaseAttackers();

		// 팀1, 팀2의 본진 생성 및 재생성
		for(int i = 0; i < 2; i++)
		{
			if(_baseEn[i] != null)
			{
				_baseEn[i].setActive(false);
			}
	
			_baseEn[i] = genBase((eTeam)i);
		}

		// The index 1 base is created only to be hidden here; the index 0 base stays active and is
		// healed to full.
		_baseEn[1].setActive(false);
		((CONBoss)_baseEn[0]).restoreMyHp();
	}

	public void initSubStage()
	{
		// Entity ids restart from 0 for each rebuilt stage.
		Global._entityIdNumber = 0;
			
		GameSceneClass._gMGGame._gTeamManager.removeMinions(eTeam.Team1);
		GameSceneClass._gMGGame._gTeamManager.removeBaseAttackers();
		BaseSetting();

		// loadBowMan creates every archer slot up to the level count afresh, while loadMinion
		// fills only empty minion slots.
		loadBowMan();
		createTower(); // 딥 카피 장착된 타워 돌림
		createHeros(); // 필드에 장착된 영웅 생성
		loadMinion();

		// Clearing both flags lets the next defeatMessage record a new result.
		for(int i = 0; i < 2; i++)
		{
			_bDefeatCheckDone[i] = false;
		}
		_defeatTeam = eTeam.None;

		// The stage stays idle until startWave sets this flag.
		Global._bDuringStage = false;
	}

	/// <summary>
	/// Lighter restart that keeps the spawned units: the index 0 base is healed, base attackers
	/// removed, footmen sent back before the base, the top bar and wave bar shown and the boss HP
	/// bar hidden.
	/// </summary>
	public void initStageByAutoBattle()
	{
		((CONBoss)_baseEn[0]).restoreMyHp();
		GameSceneClass._gMGGame._gTeamManager.removeBaseAttackers();
		setFootmanToBase();
		GameSceneClass._gTopBarUiRoot.gameObject.SetActive(true);
		GameSceneClass._gTopBarUiRoot._bossHpBarObj.SetActive(false);
		GameSceneClass._gGameUiRoot._waveBarObj.SetActive(true);

		for(int i = 0; i < 2; i++)
		{
			_bDefeatCheckDone[i] = false;
		}
		_defeatTeam = eTeam.None;

		// Each auto-battle restart adds one to the saved ads counter.
		UserData._myAutoBalData.adsCount++;

		Global._bDuringStage = false;
	}

	public void startWave()
	{
		GameSceneClass._gGameUiRoot.setWinUi(eTeam.None, false);

		// Wave 1 pins both the level and _monAvgTemp to 1; later waves leave _monAvgTemp as it
		// was.
		if(UserData._myWaveData.idx == 1)
		{
			_monAvgTemp = 1;
			_monAverageLevel = 1;
		}
		else
		{
			// 자동전투 편의성을 위한 몬스터 레벨 변경
			Debug.Log("UserData._myAutoBalData.monAvgLevel : " + UserData._myAutoBalData.monAvgLevel);
			// Up to MonLvFreeSet the monster level equals the wave index, e.g. wave 4 gives level
			// 4.
			if(UserData._myWaveData.idx <= DBLoader.extraValDts[0].MonLvFreeSet)
			{
				_monAverageLevel = UserData._myWaveData.idx;
			}
			else
			{
				// Past that point only the Util.GetSumNfromM term is scaled by MonLvRate;
				// MonLvFreeSet is added unscaled, and the result is rounded and cast to int.
				_monAverageLevel = (int)(Math.Round((DBLoader.extraValDts[0].MonLvFreeSet + (Util.GetSumNfromM(DBLoader.extraValDts[0].MonLvFreeSet, UserData._myWaveData.idx-1)) * DBLoader.extraValDts[0].MonLvRate)));
			}
		}

		Debug.Log(string.Format("{0}, {1}", (UserData._myWaveData.idx-1) * DBLoader.extraValDts[0].MonLvRate, _monAvgTemp));
		Debug.Log("===================== _monAverageLevel : " + _monAverageLevel);

		_itemAutoMana = false;

		// 스타트할 때 아이템 관련된 처리
		int rand = UnityEngine.Random.Range(1, 101);
		// Random.Range with ints excludes the upper bound, so rand is 1 to 100 and the item
		// percent compares directly: 0 never grants auto mana, 100 always does.
		if(rand <= UserItemData._itemBaseData._itemStartAutoManaPercent)
		{
			_itemAutoMana = true;
		}

		// 아이템 사용했을 땐, 마나 개수 감소 X
		if(!_itemAutoMana)
		{
			// 자동발동 마나 사용 횟수가 남아 있으면 횟수감소
			if(UserData._autoManaCnt > 0)
			{
				// A charge is spent only when the item did not trigger and at least one charge
				// remains.
				UserData.UpdateMana(-1);
			}
		}

		// 배속 사용 횟수가 남아 있으면 횟수감소
		// 아이템 적용 속도
		Debug.Log(UserData._currentSpeedRateIdx + "------------");
		// A speed item of exactly 2.5 skips the 2x charge; any other value spends one 2x charge
		// per wave played at 2.5x (rate index 3) while charges remain.
		if(UserItemData._itemBaseData._itemGameSpeed != 2.5f && UserData._currentSpeedRateIdx == 3)
		{
			if(UserData._speed2Cnt > 0)
			{
				UserData.UpdateSpeed2(-1);

				// When the last 2x charge is used, the speed index falls back to 1 and is saved
				// with PlayerPrefEx.
				if(UserData._speed2Cnt <= 0)
				{
					UserData._currentSpeedRateIdx = 1;
					PlayerPrefEx.setInt("_currentSpeedRateIdx", UserData._currentSpeedRateIdx);
				}
			}
		}

		// The same rule applies to the 3x charge, the item value 3 and rate index 4.
		if(UserItemData._itemBaseData._itemGameSpeed != 3f && UserData._currentSpeedRateIdx == 4)
		{
			if(UserData._speed3Cnt > 0)
			{
				UserData.UpdateSpeed3(-1);

				// Same fallback after the last 3x charge.
				if(UserData._speed3Cnt <= 0)
				{
					UserData._currentSpeedRateIdx = 1;
					PlayerPrefEx.setInt("_currentSpeedRateIdx", UserData._currentSpeedRateIdx);
				}
			}
		}
		// 영웅 관련 버프 쪽 아이콘 갱신
		GameSceneClass._gTopBarUiRoot._buffBarObj.refreshBuffInfo();

		//=========================================
		for(int i = 0; i < _equipHeroEn.Length; i++)
		{
			// Each filled hero slot is reinitialized from the saved level and enhance level looked
			// up by the hero's _myKind.
			if(_equipHeroEn[i] != null)
			{
				int heroLv = UserData._myHeroData[_equipHeroEn[i]._myKind]._myLv;
				int heroEnhanceLv = UserData._myHeroData[_equipHeroEn[i]._myKind]._enhanceLv;
				((CONCharacter)GameSceneClass._gMGGame._gStageManager._equipHeroEn[i]).initChar(heroLv, heroEnhanceLv);
			}
		}

		// Footmen are set moving; empty slots are skipped.
		for(int i = 0; i < _footManEn.Length; i++)
		{
			if(_footManEn[i] != null)
			{
				((CONMinionHumanSword)_footManEn[i]).StartMoveStatus();
			}
		}

		// Marks the wave as running until defeatMessage or a reset clears it.
		Global._bDuringStage = true;
	}

	/// <summary>
	/// Indexes _baseEn by the eTeam's integer value, so only values 0 and 1 are in range.
	/// </summary>
	public CONEntity getBaseEntity(eTeam inTeam)
	{
		return _baseEn[(int)inTeam];
	}

	public CONCharacter getBaseDecoEntity()
	{
		return _baseDeco;
	}

	public void defeatMessage(eTeam inDefeatTeam)
	{
		Debug.Log("====== Call defeatMessage");

		// Base HP is zeroed before the duplicate guard below, so repeated calls still set it to 0;
		// only the first call per stage records the loser, shows the result UI and pays the
		// reward.
		GamePlayData._baseCurHp = 0;
		
		// 중복 방지
		if(_bDefeatCheckDone[0])
		{
			return;
		}

		_defeatTeam = inDefeatTeam;
		// The reward is paid here, before checkWinTeam advances the wave index, so it is computed
		// for the wave just played.
		GameSceneClass._gGameUiRoot.setWinUi(inDefeatTeam, true);

		// 승리시 보상
		waveClearReward(inDefeatTeam);
		
		_bDefeatCheckDone[0] = true;
		Global._bDuringStage = false;
	}

	
	//==============================================================
	private void checkWinTeam()
	{
		// Returns at once until defeatMessage has recorded a result.
		if(!_bDefeatCheckDone[0])
		{
			return;
		}

		_changeSceneTime -= Time.deltaTime;

		// The handling runs once: when the countdown expires the timer is refilled for the next
		// result and flag [1] blocks further runs.
		if(_changeSceneTime <= 0 && !_bDefeatCheckDone[1])
		{
			_changeSceneTime = CHANGE_SCENE_TIME;

			// A Team1 loss opens the result panel, hides the top bar, extends the loss streak and
			// resets the win streak.
			if(_defeatTeam == eTeam.Team1)
			{
				GameSceneClass._gGameUiRoot._resultObj.SetActive(true);
				GameSceneClass._gTopBarUiRoot.gameObject.SetActive(false);
				UserData._myAutoBalData.lossCount++;  //연속 승패 횟수 처리
				UserData._myAutoBalData.winCount = 0;
				MGSound.instance.playEff("effect_etc_lose");
			}
			else
			{
				// Any other losing team counts as a win: the wave index advances and the win
				// streak grows.
				_bVictory = true;
				UserData._myWaveData.idx++;

				// The >= also catches a tie: with best 8 and idx going from 7 to 8, best stays 8
				// and the rank request is still sent.
				if(UserData._myWaveData.idx >= UserData._myWaveData._myBestWaveIdx)
				{
					UserData._myWaveData._myBestWaveIdx = UserData._myWaveData.idx;
					GameSceneClass._gNetworkManager.Protocol_rank_set_wave_Req();
				}

				// Wave progress is saved before the next wave group is chosen, and the
				// auto-balance data after the streaks and monAvgLevel are updated.
				PlayerPrefEx.setClass("_myWaveData", UserData._myWaveData);
				GameSceneClass._gMGGame._gWaveManager.SetNextWaveGroupNum();

				UserData._myAutoBalData.winCount++;
				UserData._myAutoBalData.lossCount = 0;
				UserData._myAutoBalData.monAvgLevel = _monAvgTemp;

				PlayerPrefEx.setClass<AutoBalanceData>("_myAutoBalData", UserData._myAutoBalData);

				MGSound.instance.playEff("effect_etc_win");
			}
		
			_bDefeatCheckDone[1] = true;
		}
	}
	//==============================================================
	// 본진
	//==============================================================
	private CONEntity genBase(eTeam inTeam)
	{
		// Builds a base from the BaseBlank prefab for the given team; posX stays 0 for any team
		// but Team1, whose base sits 5.5 right of the left spawn bound.
		CONEntity newEntity = null;
		CONEntity decoEntity = null;
		float posX = 0;
		ePrefabs baseType = ePrefabs.BaseBlank;

		if(inTeam == eTeam.Team1)
		{
			posX = Environments._genPos1 + 5.5f;
		}

		//=====================================
		// Create Base
		//=====================================
		newEntity = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(baseType, inTeam);
		// The base keeps the prefab's y but moves 5 further on z.
		newEntity._myTransform.position = new Vector3(posX, newEntity._myTransform.position.y, newEntity._myTransform.position.z + 5);
		((CONBoss)newEntity).checkMyDirection();
		((CONBoss)newEntity).initChar(UserData._GateLevel, 0);
		// Both calls in BaseSetting write these shared HP values and the lobby gate text; both
		// bases use UserData._GateLevel, and the last base built sets the final values.
		GamePlayData._baseMaxHp = ((CONBoss)newEntity)._myCurHP;
		GamePlayData._baseCurHp = GamePlayData._baseMaxHp;
    	GameSceneClass._gLobbyUiRoot._gateHpText.text = Util.GetNumberByKMBT(GamePlayData._baseMaxHp);

    	//=====================================
    	// Create Deco
    	//=====================================
    	if(inTeam == eTeam.Team1)
    	{
			if(_baseDeco != null)
			{
				_baseDeco.setActive(false);
			}

			decoEntity = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(ePrefabs.BaseDeco, eTeam.Team1);
			// The decoration sits 1.2 right of the base at a fixed height, 5 deeper than the base.
			decoEntity._myTransform.position = new Vector3(posX + 1.2f, -0.96f, newEntity._myTransform.position.z + 5);

			_baseDeco = (CONCharacter)decoEntity;

			// 성문 값 설정됨
			int decoLv = UserData._GateLevel;
			// The gate level is capped at 45 for the animation name: level 60 gives "Base_45",
			// level 12 gives "Base_12".
			if(decoLv >= 45)
			{
				decoLv = 45;
			}

			_sb.Remove(0, _sb.Length); // 리셋
			_sb.AppendFormat("Base_{0}", decoLv);
			getBaseDecoEntity().changeAnimationWithBase(_sb.ToString());	
    	}

		return newEntity;
	}

	//==============================================================
	// 소환수
	//==============================================================
	public void UpdateFootManSkin()
	{
		// 첫번째 그룹의 레벨
		int firstLv = (int)Math.Ceiling((double)UserData._FootManData.lv / 5);
		firstLv = (firstLv <= 11) ? firstLv : 11;
		// count is how many leading footmen already wear the newest skin; the rest wear one level
		// lower.
		int count = UserData._FootManData.lv % 5;
		// From lv 55 on (firstLv capped at 11), all five share one skin; a multiple of 5 also
		// means the whole group has reached the new skin.
		if(count == 0 || UserData._FootManData.lv >= 55)
		{
			count = 5;
		}

		// Example at level 12: firstLv 3 and count 2, so footmen 0 and 1 get "Level3" and 2 to 4
		// "Level2"; at level 10 count becomes 5 and all wear "Level2". Empty slots are skipped,
		// and each filled one is also reinitialized at the current level.
		for(int i = 0; i < _footManEn.Length; i++)
		{
			if(_footManEn[i] == null)
			{
				continue;
			}

			_sb.Remove(0, _sb.Length); // 리셋
			if(i < count)
			{
				_sb.AppendFormat("Level{0}", firstLv);
			}
			else
			{
				_sb.AppendFormat("Level{0}", firstLv - 1);
			}
			((CONCharacter)_footManEn[i]).changeSkin(_sb.ToString());
			((CONCharacter)_footManEn[i]).initChar(UserData._FootManData.lv, UserData._FootManData.enhanceLv);
		}
	}
	/// <summary>
	/// Applies one level-up of the given unit type to its spawned units; each branch compares
	/// minionType separately, so other types change nothing.
	/// </summary>
	public void LevelUpMinion(ePrefabs minionType)
	{
		// 기사
		if(minionType == ePrefabs.MinionHumanSword)
		{
			// 첫번째 그룹의 레벨
			int firstLv = (int)Math.Ceiling((double)UserData._FootManData.lv / 5);
			firstLv = (firstLv <= 11) ? firstLv : 11;
			int count = UserData._FootManData.lv % 5;
			// Unlike UpdateFootManSkin this has no lv 55 rule, so count follows lv % 5 at every
			// level and names the footman whose skin just changed.
			if(count == 0)
			{
				count = 5;
			}
			// Up to level 5 each level adds a footman in slot lv - 1, e.g. level 3 fills slot 2,
			// with its skin set by CreateMinion.
			if(UserData._FootManData.lv <= 5)
			{
				if(_footManEn[UserData._FootManData.lv - 1] == null)
				{
					_footManEn[UserData._FootManData.lv - 1] = CreateMinion(ePrefabs.MinionHumanSword, UserData._FootManData.lv);
					Vector2 pos = GetFootManPos(UserData._FootManData.lv - 1);
					float z = _footManEn[UserData._FootManData.lv - 1].transform.position.z;
					_footManEn[UserData._FootManData.lv - 1].transform.position = new Vector3(pos.x, pos.y, z);
				}
			}
			// From level 6 one footman is re-skinned: at level 7 firstLv is 2 and count 2, so
			// footman 1 gets "Level2"; at level 10 count 5 picks footman 4. That slot must already
			// hold a footman.
			if(firstLv > 1)
			{
				((CONCharacter)_footManEn[count - 1]).changeSkin(string.Format("Level{0}", (firstLv > 0) ? firstLv : 1));
				((CONCharacter)_footManEn[count - 1]).initChar(UserData._FootManData.lv, UserData._FootManData.enhanceLv);
			}
		}
		// 폭탄병
		if(minionType == ePrefabs.MinionHumanBomb)
		{
			// The second bomb man appears exactly at level 2; CreateMinion gets idx 2, which takes
			// the second position, and the loop below sets its skin.
			if(UserData._BombManData.lv == 2)
			{
				_bombmanEn[1] = CreateMinion(ePrefabs.MinionHumanBomb, 2);
			}
			for(int i=0; i<_bombmanEn.Length; i++)
			{
				if(_bombmanEn[i] == null)
				{
					continue;
				}
				// Skin level is ceil(lv / 2) capped at 6, with the second unit one step behind on
				// odd levels: level 5 gives 3 for unit 0 and 2 for unit 1, level 4 gives 2 for
				// both.
				int lv = (int)Math.Ceiling((float)UserData._BombManData.lv / 2);
				if(i == 1 && (UserData._BombManData.lv % 2) != 0)
				{
					lv = lv -1;
				}
				lv = (lv <= 6) ? lv : 6;
				((CONCharacter)_bombmanEn[i]).changeSkin(string.Format("Level{0}", (lv > 0) ? lv : 1));
				((CONCharacter)_bombmanEn[i]).initChar(UserData._BombManData.lv, UserData._BombManData.enhanceLv);
			}
		}
		// 투석기
		if(minionType == ePrefabs.MinionCatapult)
		{
			// Catapults follow the bomb man rules: a second one at level 2 and the same ceil(lv /
			// 2) skin steps.
			if(UserData._CatapultData.lv == 2)
			{
				_catapultEn[1] = CreateMinion(ePrefabs.MinionCatapult, 2);
			}
			for(int i=0; i<_catapultEn.Length; i++)
			{
				if(_catapultEn[i] == null)
				{
					continue;
				}
				int lv = (int)Math.Ceiling((float)UserData._CatapultData.lv / 2);
				if(i == 1 && (UserData._CatapultData.lv % 2) != 0)
				{
					lv = lv -1;
				}
				lv = (lv <= 6) ? lv : 6;
				((CONCharacter)_catapultEn[i]).changeSkin(string.Format("Level{0}", (lv > 0) ? lv : 1));
				((CONCharacter)_catapultEn[i]).initChar(UserData._CatapultData.lv, UserData._CatapultData.enhanceLv);
			}
		}
		// 궁수
		if(minionType == ePrefabs.MinionHumanBow)
		{
			// Archers only have their stats refreshed here; their skins are changed by
			// createOneBowMan and UpdateBowManSkin.
			for(int i=0; i<_bowmanEn.Length; i++)
			{
				if(_bowmanEn[i] == null)
				{
					continue;
				}
				((CONCharacter)_bowmanEn[i]).initChar(UserData._BowManData.lv, UserData._BowManData.enhanceLv);
			}

			updateBowmanPowerUiInLobby();
		}
	}

	/// <summary>
	/// Creates one Team1 minion with skin and stats set; only bomb men and catapults are positioned
	/// here, idx 0 at the first spot and any other idx at the second, while footmen are placed by
	/// the caller.
	/// </summary>
	private CONEntity CreateMinion(ePrefabs minionType, int idx)
	{
		// 기사
		if(minionType == ePrefabs.MinionHumanSword)
		{
			// 프리팹, 팀1
			CONEntity minion = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(ePrefabs.MinionHumanSword, eTeam.Team1);
			
			// 첫번째 그룹의 레벨
			int firstLv = (int)Math.Ceiling((double)UserData._FootManData.lv / 5);
			// Footman skin example: level 13 gives ceil(13 / 5) = 3, so "Level3"; level 60 would
			// give 12, capped to 11.
			firstLv = (firstLv <= 11) ? firstLv : 11;

			((CONCharacter)minion).changeSkin(string.Format("Level{0}", (firstLv > 0) ? firstLv : 1));
			((CONCharacter)minion).initChar(UserData._FootManData.lv, UserData._FootManData.enhanceLv);
			return minion;
		}
		// 폭탄병
		if(minionType == ePrefabs.MinionHumanBomb)
		{
			// 프리팹, 팀1
			CONEntity minion = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(ePrefabs.MinionHumanBomb, eTeam.Team1);
			if(idx == 0)
			{
				minion.transform.position = new Vector2(-7.39f, 9 - 0.67f);
			}
			else
			{
				minion.transform.position = new Vector2(-7.39f, 9 - 7.67f);
			}

			int lv = (int)Math.Ceiling((float)UserData._BombManData.lv / 2);
			// Same one-step lag as in LevelUpMinion, applied only for idx 1.
			if(idx == 1 && (UserData._BombManData.lv % 2) != 0)
			{
				lv = lv -1;
			}
			lv = (lv <= 6) ? lv : 6;
			((CONCharacter)minion).changeSkin(string.Format("Level{0}", (lv > 0) ? lv : 1));
			((CONCharacter)minion).initChar(UserData._BombManData.lv, UserData._BombManData.enhanceLv);
			return minion;
		}
		// 투석기
		if(minionType == ePrefabs.MinionCatapult)
		{
			// 프리팹, 팀1
			CONEntity minion = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(ePrefabs.MinionCatapult, eTeam.Team1);
			if(idx == 0)
			{
				minion.transform.position = new Vector2(-10.98f, 9 - 4.25f);
			}
			else
			{
				minion.transform.position = new Vector2(-10.98f, 9 - 6.21f);
			}

			int lv = (int)Math.Ceiling((float)UserData._CatapultData.lv / 2);
			if(idx == 1 && (UserData._CatapultData.lv % 2) != 0)
			{
				lv = lv -1;
			}
			lv = (lv <= 6) ? lv : 6;
			((CONCharacter)minion).changeSkin(string.Format("Level{0}", (lv > 0) ? lv : 1));
			((CONCharacter)minion).initChar(UserData._CatapultData.lv, UserData._CatapultData.enhanceLv);
			return minion;
		}

		// Any other type returns null.
		return null;
	}
	/// <summary>
	/// Spawns missing footmen, bomb men and catapults for each type where
	/// UserTownData.GetBarrackUnitCheck returns true; filled slots keep their entity and skin.
	/// </summary>
	public void loadMinion()
	{
		// 기사
		if(UserTownData.GetBarrackUnitCheck(ePrefabs.MinionHumanSword))
		{
			CONEntity nCharacter = null;

			// 현재 레벨에 따른 구현된 병사 수
			int FootManNum = UserData._FootManData.lv < 5 ? UserData._FootManData.lv : 5;

			// 첫번째 그룹의 레벨
			int remainder1 = UserData._FootManData.lv % 5;
			// Here the whole group wears the top skin from level 11 on, unlike the level 55 cutoff
			// in UpdateFootManSkin. Level 7 gives firstLv 2 and remainder 2, so footmen 0 and 1
			// wear "Level2" and 2 to 4 "Level1"; level 13 gives all five "Level3".
			if(remainder1 == 0 || UserData._FootManData.lv >= 11)
			{
				remainder1 = 5;
			}
			int firstLv = (int)Math.Ceiling((double)UserData._FootManData.lv / 5);
			firstLv = (firstLv <= 11) ? firstLv : 11;


			for (int i=0; i<FootManNum; i++)
			{
				if(_footManEn[i] == null)
				{
					// 프리팹, 팀1
					nCharacter = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(ePrefabs.MinionHumanSword, eTeam.Team1);
				
					_sb.Remove(0, _sb.Length); // 리셋
					
					if(i < remainder1)
					{
						_sb.AppendFormat("Level{0}", firstLv);
					}
					else
					{
						_sb.AppendFormat("Level{0}", firstLv - 1);
					}

					((CONCharacter)nCharacter).changeSkin(_sb.ToString());
					((CONCharacter)nCharacter).initChar(UserData._FootManData.lv, UserData._FootManData.enhanceLv);

					_footManEn[i] = nCharacter;

					// Positions come from the fixed GetFootManPos table while the prefab's z is
					// kept.
					Vector2 pos = GetFootManPos(i);
					float z = _footManEn[i].transform.position.z;
					_footManEn[i].transform.position = new Vector3(pos.x, pos.y, z);
				}
			}
		}
		
		// 폭탄병
		if(UserTownData.GetBarrackUnitCheck(ePrefabs.MinionHumanBomb))
		{
			// One bomb man below level 2 and two from level 2 on; catapults below use the same
			// rule.
			int currentNum = UserData._BombManData.lv < 2 ? 1 : 2;
			for (int i=0; i<currentNum; i++)
			{
				if(_bombmanEn[i] == null)
				{
					_bombmanEn[i] = CreateMinion(ePrefabs.MinionHumanBomb, i);
				}
			}
		}

		// 투석기
		if(UserTownData.GetBarrackUnitCheck(ePrefabs.MinionCatapult))
		{
			int currentNum = UserData._CatapultData.lv < 2 ? 1 : 2;
			for (int i=0; i<currentNum; i++)
			{
				if(_catapultEn[i] == null)
				{
					_catapultEn[i] = CreateMinion(ePrefabs.MinionCatapult, i);
					Debug.Log("투석기 생성" + i);
				}
			}
		}
	}

	/// <summary>
	/// Spawns min(lv, 9) archers in a three-by-three block that starts 7.4 right of the left spawn
	/// bound.
	/// </summary>
	private void loadBowMan()
	{
		//======================================
		float genX = Environments._genPos1 + 7.4f;
		float posX = 0;
		float posY = 5.82f;
		float posYSet = 0;
		float posZGap = 0.01f;
		float posZ = _baseEn[0]._myTransform.position.z;

		//======================================
		int bowManNum = UserData._BowManData.lv;
		if(bowManNum > 9)
		{
			bowManNum = 9;
		}

		// remainder counts archers wearing the newest skin: at level 20 the skin level is 3 and
		// remainder 2, so archers 0 and 1 wear "Level3" and the other seven "Level2"; multiples of
		// 9 and levels from 162 give all nine the top skin.
		int remainder = UserData._BowManData.lv % 9;
		if(remainder == 0 || UserData._BowManData.lv >= 162)
		{
			remainder = 9;
		}

		int bowSkinLv = getBowmanSkinLevel(UserData._BowManData.lv);

		CONEntity nCharacter = null;

		for (int i=0; i<bowManNum; i++)
		{
			// Columns of three: slots 0 to 2 at x offset 0, 3 to 5 at -0.65, 6 to 8 at -1.3, each
			// row 0.57 lower; slot 4 lands at x offset -0.65 and y 5.25.
			if(i >= 0 && i < 3)
			{
				posX = 0;
				posYSet = -0.57f * i;
			}
			else if(i >= 3 && i < 6)
			{
				posX = -0.65f;
				posYSet = -0.57f * (i-3);
			}
			else if(i >= 6 && i < 9)
			{
				posX = -1.3f;
				posYSet = -0.57f * (i-6);
			}

			nCharacter = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(ePrefabs.MinionHumanBow, eTeam.Team1);
			// Each archer sits 0.01 lower on z than the one before, starting below the base's
			// depth, so no two share a depth.
			nCharacter._myTransform.position = new Vector3(genX + posX, posY + posYSet, posZ - (posZGap * (i+1)));
				
			_sb.Remove(0, _sb.Length); // 리셋
			if(i < remainder)
			{
				_sb.AppendFormat("Level{0}", bowSkinLv);
			}
			else
			{
				_sb.AppendFormat("Level{0}", bowSkinLv-1);
			}

			((CONCharacter)nCharacter).changeSkin(_sb.ToString());
			((CONCharacter)nCharacter).initChar(UserData._BowManData.lv, UserData._BowManData.enhanceLv);

			_bowmanEn[i] = nCharacter;
		}

		updateBowmanPowerUiInLobby();
	}
	/// <summary>
	/// Handles one archer level: bowLv maps to a 1-based slot by bowLv % 9, with 0 meaning slot 9.
	/// At skin level 1 (levels 1 to 9) a new archer is created there; above that the archer already
	/// in the slot is re-skinned.
	/// </summary>
	public void createOneBowMan(int bowLv)
	{
		//======================================
		float genX = Environments._genPos1 + 7.4f;
		float posX = 0;
		float posY = 5.82f;
		float posYSet = 0;
		float posZGap = 0.01f;
		float posZ = _baseEn[0]._myTransform.position.z;

		//======================================
		int bowSkinLv = getBowmanSkinLevel(bowLv);

		int bowSlot = bowLv % 9;
		if(bowSlot == 0)
		{
			bowSlot = 9;
		}
		// Example: bowLv 13 gives slot 4, the second column at x offset -0.65 in the top row, and
		// skin level 2, so archer index 3 becomes "Level2".
		if(bowSlot >= 1 && bowSlot <= 3)
		{
			posX = 0;
			posYSet = -0.57f * (bowSlot - 1);
		}
		else if(bowSlot >= 4 && bowSlot <= 6)
		{
			posX = -0.65f;
			posYSet = -0.57f * (bowSlot - 4);
		}
		else if(bowSlot >= 7 && bowSlot <= 9)
		{
			posX = -1.3f;
			posYSet = -0.57f * (bowSlot - 7);
		}

		if(bowSkinLv == 1)
		{
			CONEntity nCharacter = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(ePrefabs.MinionHumanBow, eTeam.Team1);
			// The z step uses bowSlot + 1, so slot 1 sits 0.02 below the base depth.
			nCharacter._myTransform.position = new Vector3(genX + posX, posY + posYSet, posZ - (posZGap * (bowSlot+1)));
			((CONCharacter)nCharacter).changeSkin("Level1");
			((CONCharacter)nCharacter).initChar(bowLv, UserData._BowManData.enhanceLv);
			_bowmanEn[bowSlot-1] = nCharacter;
		}

		if(bowSkinLv > 1)
		{
			_sb.Remove(0, _sb.Length); // 리셋
			_sb.AppendFormat("Level{0}", bowSkinLv);
			((CONCharacter)_bowmanEn[bowSlot-1]).changeSkin(_sb.ToString());
			((CONCharacter)_bowmanEn[bowSlot-1]).initChar(bowLv, UserData._BowManData.enhanceLv);
		}

		updateBowmanPowerUiInLobby();
	}
	/// <summary>
	/// All nine slots are cast and re-skinned without a null check, so each must hold an archer
	/// when this runs; the split between newest and previous skin follows the same remainder rule
	/// as loadBowMan.
	/// </summary>
	public void UpdateBowManSkin()
	{
		int bowSkinLv = getBowmanSkinLevel(UserData._BowManData.lv);

		int remainder = UserData._BowManData.lv % 9;
		if(remainder == 0 || UserData._BowManData.lv >= 162)
		{
			remainder = 9;
		}

		for (int i=0; i<_bowmanEn.Length; i++)
		{
			_sb.Remove(0, _sb.Length); // 리셋
			if(i < remainder)
			{
				_sb.AppendFormat("Level{0}", bowSkinLv);
			}
			else
			{
				_sb.AppendFormat("Level{0}", bowSkinLv-1);
			}

			((CONCharacter)_bowmanEn[i]).changeSkin(_sb.ToString());
		}
	}
	/// <summary>
	/// Skin level is ceil(lv / 9): levels 1 to 9 give 1, 10 gives 2, 161 gives 18; from 162 it is
	/// held at 18, so 163 gives 18 instead of 19.
	/// </summary>
	private int getBowmanSkinLevel(int bowLv)
	{
		double levelStep = 1;

		levelStep = Math.Ceiling(bowLv / (double)9);

		Debug.Log("============= skinLv : " + levelStep);
		if(bowLv >= 162)
		{
			levelStep = 18;
		}

		return (int)levelStep;
	}

	/// <summary>
	/// Counts filled archer slots wherever they are, not just the leading ones.
	/// </summary>
	private int getCurBowmanNum()
	{
		int count = 0;
		
		for (int i=0; i<_bowmanEn.Length; i++)
		{
			if(_bowmanEn[i] != null)
			{
				count++;
			} 
		}

		return count;
	}

	private float getBowmanAttackPower(int idx)
	{
		return ((CONCharacter)_bowmanEn[idx])._myCharDt.getAttackDamage();
	}

	//====================================================
	// 인게임 용병 파워
	//====================================================
	public float GetMinionAttackPower(ePrefabs minionType)
	{
		// Sums the attack damage of a unit group's spawned members; types without a case return 0.
		CONEntity[] minions = null;

		switch(minionType)
		{
			case ePrefabs.MinionHumanBow:
				// Above level 9 all nine archers are summed; otherwise the count of filled slots
				// is used as a length read from slot 0 onward.
				int bowmanNum = getCurBowmanNum();
				if(UserData._BowManData.lv > 9)
				{
					bowmanNum = 9;
				}
				
				float bowPower = 0;
				for(int i = 0; i < bowmanNum; i++) 
				{
					bowPower +=  getBowmanAttackPower(i);
				}
				return bowPower;
			case ePrefabs.MinionHumanSword:
				minions = _footManEn;
				break;
			case ePrefabs.MinionHumanBomb:
				minions = _bombmanEn;
				break;
			case ePrefabs.MinionCatapult:
				minions = _catapultEn;
				break;			
		}

		if(minions == null) return 0;

		float power = 0;

		for(int i=0; i<minions.Length; i++)
		{
			// Other groups stop at the first empty slot, so only the leading run of filled slots
			// counts.
			if(minions[i] == null) break;
			power +=  ((CONCharacter)minions[i])._myCharDt.getAttackDamage();
		}
		
		return power;
	}

	public void updateBowmanPowerUiInLobby()
	{
	}

	/// <summary>
	/// Fixed footman layout; indexes past 4 get (0, 0). Each case sets both fields, which the
	/// compiler requires before the struct is returned.
	/// </summary>
	private Vector2 GetFootManPos(int idx)
	{
		Vector2 pos;
		switch(idx)
		{
			case 0: pos.x = -0.57f; pos.y = 3.88f; break;
			case 1: pos.x = -0.96f; pos.y = 4.32f; break;
			case 2: pos.x = -0.96f; pos.y = 3.32f + 0.2f; break;
			case 3: pos.x = -1.71f; pos.y = 4.32f; break;
			case 4: pos.x = -1.71f; pos.y = 3.32f + 0.2f; break;
			default : pos.x = 0; pos.y = 0; break;
		}
		return pos;

	}

	private void setFootmanToBase()
	{
		for (int i = 0; i < _footManEn.Length; i++)
		{
			if (_footManEn[i] != null)
			{
				((CONCharacter)_footManEn[i]).clearTarget();
				// baseIdx is always 0, so every footman returns in front of the Team1 base.
				int baseIdx = 0;
				// After its target is cleared, the footman moves 5.5 right of the index 0 base's
				// x, keeping its own y and z.
				_footManEn[i].setPosition(
					new Vector3(
						GameSceneClass._gMGGame._gStageManager._baseEn[baseIdx]._myTransform.position.x + 5.5f,
						_footManEn[i]._myTransform.position.y,
						_footManEn[i]._myTransform.position.z)
				);
				((CONMinionHumanSword)_footManEn[i]).StartMoveStatus();
			}
		}
	}

	//==============================================================
	// 타워
	//==============================================================
	private void createTower()
	{
		CONEntity nCharacter = null;

		float posX = Environments._genPos1 + 10;
		float posZ = 9f + 2;

		// Six deck slots map to eTowerSlot by index; None slots are skipped and keep their
		// previous entry. Towers use their saved level with enhance level 0 and fixed world
		// positions at z 11, the top row at y 7.35 and the bottom at 0.73.
		for(int i = 0; i < 6; i++)
		{
			ePrefabs towerKind = UserData._myTowerDeckList[i];
			if(towerKind != ePrefabs.None)
			{
				nCharacter = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(towerKind, eTeam.Team1);
				((CONCharacter)nCharacter).initChar(UserData._myTowerData[towerKind]._myLv, 0);  //딥카피 된 레벨

				switch( (eTowerSlot)i )
				{
					case eTowerSlot.Top1:
						nCharacter._myTransform.position = new Vector3(-2.26f, 7.35f,posZ);
						break;
					case eTowerSlot.Bottom1:
						nCharacter._myTransform.position = new Vector3(-2.24f, 0.73f,posZ);
						break;
					case eTowerSlot.Top2:
						nCharacter._myTransform.position = new Vector3(3.28f, 7.35f, posZ);
						break;
					case eTowerSlot.Bottom2:
						nCharacter._myTransform.position = new Vector3(3.36f, 0.73f, posZ);
						break;
					case eTowerSlot.Top3:
						nCharacter._myTransform.position = new Vector3(8.79f, 7.35f,posZ);
						break;
					case eTowerSlot.Bottom3:
						nCharacter._myTransform.position = new Vector3(8.79f, 0.73f, posZ);
						break;
				}

				_equipTowerEn[i] = nCharacter;
			}
			
		}
	}

	private void createHeros()
	{
		// The hero deck length must not exceed the five hero slots, since slot i is written for
		// each deck entry.
		int deckCount = UserData._myHeroDeckList.Count;
		Debug.LogWarning("==================== 출전 용병 수 : " + deckCount);

		for(int i=0; i<deckCount; i++)
		{
			_equipHeroEn[i] = GameSceneClass._gMGGame._gHeroManager.createHeroInLobby(UserData._myHeroDeckList[i], i);
		}
	}

	public void addHero(ePrefabs eAddHero)
	{
		// Fills the first empty slot; with all five filled, nothing is created.
		for(int i = 0; i < _equipHeroEn.Length; i++)
		{
			if(_equipHeroEn[i] == null)
			{
				_equipHeroEn[i] = GameSceneClass._gMGGame._gHeroManager.createHeroInLobby(eAddHero, i);
				break;
			}
		}
	}

	public void delHero(ePrefabs eDelHero)
	{
		// Removes only the first hero of that kind; no match leaves the slots unchanged.
		for(int i = 0; i < _equipHeroEn.Length; i++)
		{
			if(_equipHeroEn[i] != null && _equipHeroEn[i]._myKind.Equals(eDelHero))
			{
				_equipHeroEn[i].setActive(false);
				_equipHeroEn[i] = null;
				break;
			}
		}
	}
    

   
	/// <summary>
	/// Pays the reward for the wave just played: gold grows linearly with the wave index and is
	/// scaled by kill share on a loss, jewels and wood are granted only on a win, then stones and
	/// talent experience follow for either result.
	/// </summary>
	private void waveClearReward(eTeam dTeam)
	{
		rewdDt = DBLoader.rewardDts[0];

		// Example: GoldFirst 100, GoldIncrease 20, ReturnGold 5, _FirstReturn 2 and wave 4 give
		// 100 + 3 × (20 + 10) = 190.
		double reward = rewdDt.GoldFirst + (UserData._myWaveData.idx - 1) * (rewdDt.GoldIncrease + (rewdDt.ReturnGold * UserData._FirstReturn)) ; 

		double killPercent = 0;
		if(dTeam == eTeam.Team1)
		{
			// On a loss the gold is scaled by the kill share as a 0 to 100 percentage: 40 turns
			// 190 into 76.
			killPercent = Global.GetPercentage(MGGameStatistics._instance.checkKillMonster(), GameSceneClass._gMGGame._gWaveManager.monMaxNumInWave, 2);
			reward *= (killPercent / 100);

			// 졌으면 젬 0개.
			GameSceneClass._gUiCurrency.UpdateWood(0, true);
			GameSceneClass._gUiCurrency.UpdateJewel(0, true);
		}
		else
		{
			_victoryRewardJewel = DBLoader.rewardDts[0].Jewel;

			// 5 웨이브마다 승리보상을 더 지급하는 보상 처리
			if(UserData._myWaveData.idx > 1 && UserData._myWaveData.idx % 5 == 0)
			{
				// Every fifth wave pays five times the table jewels: Jewel 3 at wave 10 gives 15,
				// before the item bonus is added.
				_victoryRewardJewel *= 5;
			}

			//아이템 횟수 만큼 보상 젬 추가 지급
			_victoryRewardJewel += (int)UserItemData._itemBaseData._itemVictoryAddRes;

			// Wood is granted in the same amount as the jewels.
			GameSceneClass._gUiCurrency.UpdateWood(_victoryRewardJewel, true);
			GameSceneClass._gUiCurrency.UpdateJewel(_victoryRewardJewel, true);
		}
		
		// 아이템 추가 보상
		reward = (int)((float)reward * (1f + UserItemData._itemBaseData._itemVictoryAddGoldPercent));

		// Stones are the return-stone count times the item multiplier, rounded up; a multiplier of
		// 0 grants none.
		double stone = Math.Ceiling((double)((float)Global.GetReturnStoneNum() * UserItemData._itemBaseData._itemVictoryAddStone));

		Debug.Log(stone + "----------------귀환석" + Global.GetReturnStoneNum() + "----" +
			UserItemData._itemBaseData._itemVictoryAddStone);

		// Gold here includes the item bonus, applied as 1 plus a fraction and truncated to int:
		// 190 with 0.1 becomes 209.
		_rewardGoldTemp = reward;
		// 돈 더해줌
		GameSceneClass._gUiCurrency.UpdateGold(reward, true);
		// 강화석 종류 더해줌
		GameSceneClass._gUiCurrency.UpdateEnhanceStone(stone, true);

		// 유저의 특성 경험치 획득
		int randExp = UnityEngine.Random.Range(DBLoader.extraValDts[0].TalExpRange[0], DBLoader.extraValDts[0].TalExpRange[1] + 1);
		// The roll includes both range ends thanks to the + 1; the talent then adds IncreaseValue
		// percent per upgrade: a roll of 15 with 5 and two upgrades gives 15 × 1.1 = 16.5,
		// truncated to 16.
		randExp = (int)(randExp * (1f + DBLoader.GetTalentsData("TALENTS_17").IncreaseValue / 100f * UserData.GetTalentsUpgrade("TALENTS_17")));
		UserData.UpdateTalExp(randExp);
		// _rewardExp adds up across waves and is not reset here.
		UserData._rewardExp += randExp;
		Debug.Log("======== 클리어 보상 처리  특성 경험치 : " + randExp);

	}

    
}
