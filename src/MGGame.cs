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

		// 전투 중 WP 자동 증가 : _WP_RATE_TIME 초마다 1
		if(Global._bDuringStage && Environments._WP_RATE_TIME > 0)
		{
			float wp = GamePlayData._wpDic[eTeam.Team1] + Time.deltaTime / Environments._WP_RATE_TIME * (1f + UserItemData._itemBaseData._itemManaSpeed);
			GamePlayData._wpDic[eTeam.Team1] = Mathf.Min(wp, Environments._maxWP);
		}
	}
}
