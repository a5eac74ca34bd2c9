/*
 * Drives the persistent town sub-panel: building and worker indicators, worker counts against the
 * worker hut's upgrade limit, looping worker sounds, the town entry button and the sale package
 * shortcut. Awake registers the panel as GameSceneClass._gTownSubUi and refreshes its indicators.
 * It starts the worker sounds muted and, 0.1 seconds later, sets their volume from whether the
 * town UI root is active. Button listeners are wired 0.8 seconds after Awake, and changeTown
 * switches to town only when the lock overlay is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRootTownSub : MonoBehaviour
{
    public Text									_txtGold;
	public Text									_txtWood;
	public Text									_txtJewel;
    public Text                                 _txtTime;
    public GameObject                           _goBldgIcon;
	public GameObject                           _goWorkerSpeed;
	public GameObject							_townBtnObj;
	public GameObject							_townLock;
	public GameObject							_townText;
	public GameObject							_bldgComplete;
	/// <summary>
	/// Slots 0, 1 and 2 hold the gold, wood and jewel worker loops; a null slot means that sound
	/// has not started yet.
	/// </summary>
	private EffectSource[]						_soundCheck;
    // Use this for initialization

    private void Awake()
    {
		_soundCheck = new EffectSource[3];
        DontDestroyOnLoad( gameObject );

        GameSceneClass._gTownSubUi = this;

        UpdateBldgIcon();
        UpdateWorkerTime();
		UpdateWorkerUI();
		Init();
		Util.CallFuncAfterTime(0.1f, () =>
			{
				SoundVolum(GameSceneClass._gTownUiRoot.gameObject.activeSelf);
			});
    }

	void Init()
	{

		TownBtnCheck();
		Util.CallFuncAfterTime(0.8f, () => 
		{
			// Removing the lobby button's listeners first leaves changeTown as its only handler.
			GameSceneClass._gTownUiRoot._btnLobby.onClick.RemoveAllListeners();
			GameSceneClass._gTownUiRoot._btnLobby.onClick.AddListener(changeTown);
			_townBtnObj.GetComponent<Button>().onClick.AddListener(changeTown);
		});
	}
	private void OnEnable()
	{
		if(UserData._BldgCnt > 0)
		{
			GameSceneClass._gTownSubUi._bldgComplete.SetActive(true);
		}
		else
		{
			GameSceneClass._gTownSubUi._bldgComplete.SetActive(false);
		}
		
	}

	public void TownBtnCheck()
	{
		// Only hides the lock; nothing here shows it again if _TownOpen drops below 1.
		if(UserData._TownOpen >= 1)
		{
			_townLock.SetActive(false);
		}
	}

	public void changeTown()
	{
		if(_townLock.activeSelf)
		{
			return;
		}
		GameSceneClass._gLobbyUiRoot.heroDetailPopupObj.SetActive(false);
		GameSceneClass._gLobbyUiRoot.towerDetailPopupObj.SetActive(false);
		GameSceneClass._gLobbyUiRoot.subPopupObj.SetActive(false);
		MGSound._instance.playEff("fx_click_02", 1f, false);
		GameSceneClass._gTopBarUiRoot.OffMoreBtn();
		// The town button hides only when MGScene reports that the change started.
		if(MGScene.instance.changeTownGO())
		{
			_townBtnObj.SetActive(false);
		}
	}
    /// <summary>
    /// UpdateBldgIcon : 1 이면 즉시 건설 아이콘 표시, 아니면 숨김
    /// </summary>
    public void UpdateBldgIcon()
    {
        if( UserData._buildInstantly == 1 )
        {
            _goBldgIcon.SetActive( true );
        }
        else
        {
            _goBldgIcon.SetActive( false );
        }
    }
    /// <summary>
    /// UpdateWorkerTime : 0이 아니면 등장 시간 세팅
    /// </summary>
    public void UpdateWorkerTime()
    {
        if( UserData._workerSpeed != 0 )
        {
            _goWorkerSpeed.SetActive( true );
            _txtTime.text = Util.GetReplaceTime2( UserData._workerSpeed );
        }
        else
        {
            _goWorkerSpeed.SetActive( false );
        }
    }
	public void SoundVolum(bool volum)
	{
		// Sets each started worker loop to full volume or to silence; empty slots are skipped.
		for(int i = 0;i < _soundCheck.Length;i++)
		{
			if(_soundCheck[i] != null)
			{
				if(volum)
				{
					_soundCheck[i].mySource.volume = 1;
				}
				else
				{
					_soundCheck[i].mySource.volume = 0;
				}
			}
		}
	}
	/// <summary>
	/// UpdateWorkerUI : 일꾼 건설현황 업뎃
	/// </summary>
	public void UpdateWorkerUI()
    { 
		// Each loop starts once, the first time that worker type has an upgrade, at volume 0 until
		// SoundVolum sets it.
		if(UserTownData.GetWorkerUpgradeCnt(eWorkerType.GoldWorker) >= 1 && _soundCheck[0] == null)
		{
			_soundCheck[0] = MGSound._instance.playEff("worker_gold", 0f, true);
		}

		if(UserTownData.GetWorkerUpgradeCnt(eWorkerType.WoodWorker) >= 1 && _soundCheck[1] == null)
		{
			_soundCheck[1] = MGSound._instance.playEff("worker_wood", 0f, true);
		}

		if(UserTownData.GetWorkerUpgradeCnt(eWorkerType.JewelWorker) >= 1 && _soundCheck[2] == null)
		{
			_soundCheck[2] = MGSound._instance.playEff("worker_jewel", 0f, true);
		}

		// Shows text such as 2/5: the worker's upgrade count over the worker hut's UpgradeCnt, the
		// same limit for all three types.
		_txtGold.text = string.Format("{0}/{1}", UserTownData.GetWorkerUpgradeCnt(eWorkerType.GoldWorker), DBLoader.GetBldgData("bldg_workerhut").UpgradeCnt);
		_txtWood.text = string.Format("{0}/{1}", UserTownData.GetWorkerUpgradeCnt(eWorkerType.WoodWorker), DBLoader.GetBldgData("bldg_workerhut").UpgradeCnt);
		_txtJewel.text = string.Format("{0}/{1}", UserTownData.GetWorkerUpgradeCnt(eWorkerType.JewelWorker), DBLoader.GetBldgData("bldg_workerhut").UpgradeCnt);
	}

	// 인앱 세일 패키지
	public void OnClickSalePackage()
	{
		// While either infinite item is unowned, the offer is set_2 if the player has any speed3
		// items and set_1 otherwise; owning both shows set_4.
		if(UserData._speedInfinite == 0 || UserData._autoManaInfinite == 0)
		{
			if(UserData._speed3Cnt > 0)
			{
				GameSceneClass._gUIShopPackagePopup.DrawCell(DBLoader.GetShopData("set_2"));
			}
			else
			{
				GameSceneClass._gUIShopPackagePopup.DrawCell(DBLoader.GetShopData("set_1"));
			}
		}
		//already sold all skills
		else
		{
			GameSceneClass._gUIShopPackagePopup.DrawCell(DBLoader.GetShopData("set_4"));
		}
	}

	
}
