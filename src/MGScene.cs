using UnityEngine;

/// <summary>
/// 화면 전환 : MainScene 안의 로비 / 전투 / 마을 UI 전환, 로딩 화면을 거쳐 MainScene 다시 읽기
/// </summary>
public class MGScene : MonoBehaviour
{
	private static MGScene _instance;

	public static MGScene instance
	{
		get
		{
			if (_instance == null)
			{
				new GameObject("MGScene").AddComponent<MGScene>();
			}
			return _instance;
		}
	}

	public eSceneName _curScene;
	private GameObject _loadingGo;

	// 팝업을 붙이는 UI 루트 캔버스
	public Transform _uiRootTransform { get { return GameSceneClass._gUiRoot != null ? GameSceneClass._gUiRoot.transform : null; } }
	// 팝업 뒤로 보내는 마을 하단 UI
	public Transform _subUiTs { get { return GameSceneClass._gTownSubUi != null ? GameSceneClass._gTownSubUi.transform : null; } }

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void generate()
	{
		_curScene = eSceneName.Lobby;
	}

	/// <summary>
	/// 로비 -> 전투 UI. 전투 UI 루트는 UI 루트 아래 꺼진 채 있다가 켜질 때 Awake 한다.
	/// </summary>
	public void changeUiGo(eSceneName sceneName)
	{
		_curScene = sceneName;
		bool bGame = sceneName == eSceneName.Game;
		GameSceneClass._gLobbyUiRoot.gameObject.SetActive(!bGame);
		_uiRootTransform.GetComponentInChildren<UIRootGames.UIRootGame>(true).gameObject.SetActive(bGame);
	}

	/// <summary>
	/// 로비 <-> 마을. 마을로 가면 true. 일꾼 소리는 마을에서만 들린다.
	/// </summary>
	public bool changeTownGO()
	{
		bool bTown = !GameSceneClass._gTownUiRoot.gameObject.activeSelf;
		GameSceneClass._gTownUiRoot.gameObject.SetActive(bTown);
		GameSceneClass._gLobbyUiRoot.gameObject.SetActive(!bTown);
		GameSceneClass._gTownSubUi._townBtnObj.SetActive(!bTown);
		GameSceneClass._gTownSubUi.SoundVolum(bTown);
		if (bTown)
		{
			// 마을에 들어가 보면 건물 완료 표시를 지운다.
			UserData.SetBldgCompleteCnt(0);
			GameSceneClass._gTownSubUi._bldgComplete.SetActive(false);
		}
		return bTown;
	}

	/// <summary>
	/// 로딩 화면(씬 로드에도 남는다)을 띄운다. UIRootLoading이 MainScene을 다시 읽고 changeSceneToMain을 부른다.
	/// 결과 화면은 매 프레임 부르므로 로딩 중에는 무시한다.
	/// </summary>
	public void changeSceneWithLoading(eSceneName sceneName)
	{
		if (_loadingGo != null)
		{
			return;
		}
		_curScene = sceneName;
		_loadingGo = Instantiate(Resources.Load<GameObject>("Prefabs/UIRootLoading"));
		DontDestroyOnLoad(_loadingGo);
	}

	// MainScene은 로비로 시작한다
	public void changeSceneToMain()
	{
		_curScene = eSceneName.Lobby;
		Destroy(_loadingGo);
	}
}
