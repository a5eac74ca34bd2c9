/*
 * Static game-wide state shared across scenes: resource dictionaries keyed by prefab enum or name,
 * text lookup, game mode and status, and several UI references. Its helpers read from these and
 * from DBLoader and UserData to compute percentages and return-stone counts, add mana to Team1,
 * and spawn pooled particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 게임 전역 데이터 : 리소스 사전, 텍스트, 게임 상태
/// </summary>
public class Global
{
	public static Dictionary<ePrefabs, GameObject> _prefabDic = new Dictionary<ePrefabs, GameObject>();
	public static Dictionary<string, Sprite> _sprDic = new Dictionary<string, Sprite>();
	public static Dictionary<string, SkeletonDataAsset> _SSdDic = new Dictionary<string, SkeletonDataAsset>();
	public static Dictionary<string, SkeletonDataAsset> _spineBldgDic = new Dictionary<string, SkeletonDataAsset>();
	public static Dictionary<string, string> _textDic = new Dictionary<string, string>();
	public static Dictionary<ePrefabs, GameDataEditor.GDECharacterBasicData> _charBasicDtDic = new Dictionary<ePrefabs, GameDataEditor.GDECharacterBasicData>();
	public static Dictionary<ePrefabs, GameDataEditor.GDECharacterGrowthData> _charGrowthDtDic = new Dictionary<ePrefabs, GameDataEditor.GDECharacterGrowthData>();

	public static eNowGameMode _nowGameMode = eNowGameMode.GateLobby;
	public static eGameStatus _gameStat = eGameStatus.Playing;
	public static bool _bDuringStage;
	public static int _entityIdNumber;

	public static Image _blackPannel;
	public static Vector3 _wpIconPos;

	//없는 id는 id 그대로
	public static string getText(string id)
	{
		string text;
		return _textDic.TryGetValue(id, out text) ? text : id;
	}

	//a가 b의 몇 %인지 digits 자리까지
	public static double GetPercentage(double a, double b, int digits)
	{
		// This is double division, so b of 0 gives infinity or NaN instead of throwing. For
		// example, a 1, b 3 and digits 2 give 33.33.
		return Math.Round(a / b * 100d, digits);
	}

	//현재 웨이브의 귀환석 : (첫 값 + 웨이브당 증가) * (1 + 연구소1 업그레이드 보너스)
	public static double GetReturnStoneNum()
	{
		GameDataEditor.GDERewardData rewardDt = DBLoader.rewardDts[0];
		// Wave 1 yields RerutnFirst alone. For example, RerutnFirst 10, ReturnIncrease 2 and wave
		// idx 4 give 10 + 3*2 = 16, and an upgrade count of 2 with UpgradeVal 0.1 then gives 16 *
		// 1.2 = 19.2.
		double stone = rewardDt.RerutnFirst + (UserData._myWaveData.idx - 1) * (double)rewardDt.ReturnIncrease;
		return stone * (1d + UserTownData.GetRetunStonePlusUpgradeCnt() * DBLoader.GetBldgData("bldg_lab_01").UpgradeVal);
	}

	//마나 오브젝트 1개 = 마나 1, 최대치까지
	public static void genWPObj(Vector3 pos)
	{
		// The cap uses Mathf.Min, so 9.5 with a max of 10 becomes 10, not 10.5.
		GamePlayData._wpDic[eTeam.Team1] = Mathf.Min(GamePlayData._wpDic[eTeam.Team1] + 1f, Environments._maxWP);
	}

	public static void playParticle(ePrefabs kind, Vector3 pos)
	{
		GameSceneClass._gMGPool.createObj(kind, pos);
	}
}
