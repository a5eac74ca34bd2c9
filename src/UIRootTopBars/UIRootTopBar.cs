using UnityEngine;

namespace UIRootTopBars
{
	/// <summary>
	/// 상단바: 재화, 더보기 메뉴, 상점 바로가기, 전투 중 일시정지, 보스 체력바, 버프바
	/// </summary>
	public class UIRootTopBar : MonoBehaviour
	{
		public GameObject _bossHpBarObj;
		public UIEtcBuffBar _buffBarObj;
		public GameObject _changeNickPopupObj;
		public GameObject _rateUsPopupObj;
		public UIPopupMyProfile _profilePopupObj;
		public GameObject _topSubOption;
		public GameObject _moreBtnObj;
		public GameObject _pauseBtnObj;
		public GameObject _pausePopupObj;
		private float _playTimeScale = 1f;

		void Awake()
		{
			GameSceneClass._gTopBarUiRoot = this;
		}

		public void initTopBarGameStart()
		{
			OffMoreBtn();
			_bossHpBarObj.SetActive(false);
			_pauseBtnObj.SetActive(true);
			_buffBarObj.refreshBuffInfo();
		}

		public void OnClickMore()
		{
			_moreBtnObj.SetActive(!_moreBtnObj.activeSelf);
		}

		public void OffMoreBtn()
		{
			_moreBtnObj.SetActive(false);
		}

		public void OnClickProfile()
		{
			OffMoreBtn();
			_profilePopupObj.gameObject.SetActive(true);
		}

		// 로비 상점 탭을 열고 상점 안의 탭(0 재화, 1 전투, 2 열쇠, 3 패키지)을 고른다.
		public void OnClickShop(int tabIdx)
		{
			UIRootLobby lobby = GameSceneClass._gLobbyUiRoot;
			OffMoreBtn();
			lobby.tglShop.isOn = true;
			if (lobby.bMainFrameHide)
			{
				lobby.tglShopFunc(true);
			}
			((UIShopBoard)lobby._lobbyBoards[(int)UIRootLobby.eLobbyBoard.ShopBoard]).OnClickTab(tabIdx);
		}

		// 일시정지 버튼과 일시정지 팝업의 계속하기: 전투 중 멈춤/재개를 바꾼다.
		public void setGameStatus()
		{
			if (Global._gameStat == eGameStatus.Playing)
			{
				Global._gameStat = eGameStatus.Paused;
				_playTimeScale = Time.timeScale;
				Time.timeScale = 0f;
				_pausePopupObj.SetActive(true);
			}
			else
			{
				Global._gameStat = eGameStatus.Playing;
				PlaySpeedChanger.Set(_playTimeScale);
				_pausePopupObj.SetActive(false);
			}
		}
	}
}
