using UnityEngine;
using MGHero;

// 전투 매니저 모음. 로비 씬에 놓여 Awake에서 GameSceneClass._gMGGame으로 등록되고 충돌 매니저도 붙인다.
// 스테이지는 로비 UI(_gLobbyUiRoot)가 Awake를 마친 뒤인 Start에서 만든다.
public class MGGame : MonoBehaviour
{
	public MGHeroManager _gHeroManager;
	public MGTeamManager _gTeamManager;
	public MGWaveManager _gWaveManager;
	public MGStage _gStageManager;

	int _manaCntBeforeWave;	// 웨이브 밖에서 본 마나 자동 충전 횟수 : 웨이브 시작에 줄었으면 그 웨이브는 자동 충전

	void Awake()
	{
		GameSceneClass._gMGGame = this;
		GameSceneClass._gMGPool = new MGPool();
		if(GameSceneClass._gColManager == null)
		{
			gameObject.AddComponent<MGUCCollider2D>();
		}

		_gHeroManager = new MGHeroManager();
		_gTeamManager = new MGTeamManager();
		_gTeamManager.InitMyTeamItemData();
		_gWaveManager = new MGWaveManager();
	}

	void Start()
	{
		MGGameStatistics.instance.initData();

		_gStageManager = new MGStage();
		_gWaveManager.InitAutoWaveData();
	}

	void Update()
	{
		if(_gStageManager == null)
		{
			return;
		}

		_gStageManager.Update();
		_gWaveManager.Update();
		_gHeroManager.Update();

		// 마나 자동 충전 : 웨이브 시작에 아이템이 발동했거나, 횟수를 하나 썼거나, 영구 사용인 웨이브에서
		// _WP_RATE_TIME 초마다 1, 마나나무 업그레이드 % 와 아이템 마나 속도만큼 빠르게
		if(!Global._bDuringStage)
			_manaCntBeforeWave = UserData._autoManaCnt;
		bool autoMana = _gStageManager._itemAutoMana || UserData._autoManaCnt < _manaCntBeforeWave || UserData._autoManaInfinite == 1;
		if(Global._bDuringStage && autoMana && Environments._WP_RATE_TIME > 0)
		{
			float manaTree = UserTownData.GetManaSpeedUpgradeCnt() * DBLoader.GetBldgData("bldg_manatree_01").UpgradeVal / 100f;
			float wp = GamePlayData._wpDic[eTeam.Team1] + Time.deltaTime / Environments._WP_RATE_TIME * (1f + manaTree + UserItemData._itemBaseData._itemManaSpeed);
			GamePlayData._wpDic[eTeam.Team1] = Mathf.Min(wp, Environments._maxWP);
		}
	}
}
