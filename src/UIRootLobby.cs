/*
 * Runs the lobby screen between battles. It wires the tab toggles and the indexed button array to
 * handlers, slides the main panel in and out, and applies gate, tower and hero changes to the
 * shared UserData state. Awake registers this component in GameSceneClass, attaches listeners and
 * builds the hero and tower grids from saved data. Start and OnEnable then unlock tabs and show
 * tutorials, badges and popups according to the current wave index. A button press reaches
 * btnClick, which turns the button's array position into an eLobbyButtons value, so the inspector
 * order of _myButtons must match that enum. Gate level, enhance level, tower deck and hero
 * ownership changes are written back through PlayerPrefEx right after the in-memory data changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Spine;
using Spine.Unity;
using Facebook.Unity;
using NiobiumStudios;
using Assets.SimpleAndroidNotifications;


public class UIRootLobby : MonoBehaviour {
    /// <summary>
    /// A reused builder for the "Base_N" animation name. It is cleared before each use so text from
    /// an earlier name never carries into the next one.
    /// </summary>
    private StringBuilder _sb;
    /// <summary>
    /// CheckMinon rechecks the lock state of these cells, and only while the castle board is
    /// visible.
    /// </summary>
    public UILobbyMinionCell[] _minionCellList;
	public Button[] _myButtons;
    /// <summary>
    /// Indexed by eLobbyBoard. RefreshBoardTextColor refreshes only the first board that is active.
    /// </summary>
    public UIBoard[] _lobbyBoards;

    /// <summary>
    /// createHeroInGrid adds one entry for each hero button it creates, and refreshHeroBtnText
    /// walks the list in that order.
    /// </summary>
    public List<UIShowHeroBtn> _heroBtnList = new List<UIShowHeroBtn>();

    public enum eTempMenuState{ None = 0, FromStart, FromDeck }

    /// <summary>
    /// The values are indexes into _lobbyBoards. CheckMinon reads CastleBoard at index 0.
    /// </summary>
    public enum eLobbyBoard { CastleBoard = 0, HeroBoard, TowerBoard, ShopBoard }

    /// <summary>
    /// Each value is a position in _myButtons. Awake maps element i to value i, and code such as
    /// _myButtons[(int)eLobbyButtons.Return] relies on the same order.
    /// </summary>
    public enum eLobbyButtons {
        Battle = 0,
        UpgradeGate,
        UpgradeBowman,
        TowerPickClose,
        PickTop1,
        PickBottom1,
        PickTop2,
        PickBottom2,
        PickTop3,
        PickBottom3,
        PickGate,
        TowerBuild,
        TowerSort,
        Return,
        GateEnhance,
        TowerRemove
    }

    /// <summary>
    /// Built in Awake with one enum value per entry of _myButtons. btnClick reads it with the index
    /// of the pressed button.
    /// </summary>
    private eLobbyButtons[] btnNames;

	private RectTransform _heroTrm, _deckTrm;
	private Text btnBattleTitleText;
	private Text btnBattleWaveText;


    public Text _upgradeGateText, _upgradeBowmanText, _gateLevelText, _bowmanLevelText, _gateHpText, _bowmanDamageText;
    private int _gateUpgradeGold, _bowmanUpgradeGold, _bombUpgradeGold, _towerBuildJewel;

    public Text _baseEnhanceLvText;
    public Text _baseEnhanceNeedNumText;
    
    int needOldNum;
    int enhanceNeedNum;


    public static eTempMenuState _tempMenuState = eTempMenuState.None;


    // 메인프레임 1280 기준, x포지션 - 150
	readonly float MAINFRM_INIT_POS = -150f;
    /// <summary>
    /// OnEnable adds this to MAINFRM_INIT_POS, which puts the frame at x = -150 + -495 = -645. The
    /// tweens in setAniMainFrmUi move instead to the fixed values -5 and 490.
    /// </summary>
    readonly float MAINFRM_OPEN_POS = -495f;



    public GameObject popupCloseScreenObj;
	public GameObject subPopupShadowObj;
	public GameObject mainFrameObj;
    /// <summary>
    /// True while the panel is slid out of view. setAniMainFrmUi keeps it in step with the tweens,
    /// and moveMainFrameUi reads it to choose between opening and closing.
    /// </summary>
    public bool bMainFrameHide = true;
	private RectTransform mainFrmTrm;
	
	public GameObject tabBtnBaseObj;
	public GameObject tabBtnHeroObj;
	public GameObject tabBtnTowerObj;
	public GameObject tabBtnShopObj;
	public GameObject tabBtnItemObj;

    public GameObject _returnLockBtn;
	public GameObject _tabLockHeroObj;
	public GameObject _tabLockTowerObj;
	public GameObject _tabLockShopObj;
	public GameObject _tabLockItemObj;

	public Toggle tglBase;
	public Toggle tglHero;
	public Toggle tglTower;
	public Toggle tglShop;
	public Toggle tglItem;


	/// <summary>
	/// The last tab id passed to moveMainFrameUi: 1 base, 2 hero, 3 tower, 4 shop, 5 item.
	/// btnClickMaintabClose replays it so that the same tab toggles the panel.
	/// </summary>
	private int beforeTabId = 1; //default Base

	public GameObject subPopupObj;
	public ToggleGroup heroTglGrpObj;
	private Transform[] heroCards;
	private Toggle[] tglHeros;

	public GameObject heroDetailPopupObj, towerDetailPopupObj;


	public Image[] heroFaceImgObjs;
    public GameObject _gridTowerObj, _gridHeroObj;
    
    [System.NonSerialized]
    public UIBtnConTowerView towerConViewObj;
    public UIBtnConHeroView heroConViewObj;
    
    /// <summary>
    /// Active while the player is choosing a slot for the picked tower. equipTower treats an active
    /// shadow as the sign that a tower has been picked.
    /// </summary>
    public GameObject _towerEquipShadowObj, _clickBtnGroup1, _clickBtnGroup2;
    public SkeletonGraphic _pickTowerImg;

    
    [Header("Popup UI Elements")]
    public UIPopupTowerBuild _towerBuildPopupObj;
    public UIPopupHeroGet _heroGetPopupObj;
    public UIPopupAds _adsPopupObj;
    public UIPopupNotify _notifyPopupObj;

    public GameObject _firstRewardPopupObj;
    public GameObject _returnPopupObj;
    public GameObject _towerRemovePopupObj;
    public UIPopupShop _shopPopupObj;
    public UIPopupPurchased _purchasedPopupObj;
    public UIPopupNickEdit _nickEditPopupObj;
    
    public GameObject _updateButtons;
    
    public GameObject _waveTestObj;
    public InputField _waveInput;
    public InputField _levelInput;
 
    public Vector3 _baseLocalPosition;

	public GameObject _goSaleIcon;
	public GameObject _goNewItemIcon;
    public GameObject _goNewTalIcon;
    public GameObject _goTabTalNew;
    public GameObject _goNewTowerBuild1;
    public GameObject _goNewTowerBuild2;

    public GameObject _goReturnLock;
    public GameObject _goReturnParicle;

    /// <summary>
    /// Counts successful single gate upgrades. From 2 on, each further upgrade shows the bulk
    /// level-up widget, and OnCallBackEnd resets the count to 0 when the widget ends.
    /// </summary>
    private int _castleBtnCnt;


    /// <summary>
    /// Awake runs before OnEnable, which matters because OnEnable uses mainFrmTrm and
    /// btnBattleTitleText, and both are assigned only here.
    /// </summary>
    private void Awake(){

        // Handheld devices run the lobby at 60 fps. The Battle button lowers this to 45 for the
        // fight.
        if(SystemInfo.deviceType == DeviceType.Handheld) {
            Application.targetFrameRate = 60;
        }

        _sb = new StringBuilder();

        // Registers this instance as the global lobby root. Several handlers below, and other
        // screens, reach the lobby through GameSceneClass._gLobbyUiRoot.
        GameSceneClass._gLobbyUiRoot = this;

        // Init variables

        if(popupCloseScreenObj != null) {
            // Runtime listeners are cleared before adding, so the handler is registered only once
            // on this button.
            popupCloseScreenObj.GetComponent<Button>().onClick.RemoveAllListeners();
            popupCloseScreenObj.GetComponent<Button>().onClick.AddListener( () => btnClickMaintabClose() );
        }

        if(subPopupShadowObj != null) {
            subPopupShadowObj.GetComponent<Button>().onClick.RemoveAllListeners();
            subPopupShadowObj.GetComponent<Button>().onClick.AddListener( () => btnClickSubPopupShadow() );
        }

        // init
        if(mainFrameObj!=null){
            mainFrmTrm = mainFrameObj.transform.GetComponent<RectTransform>();
            // The panel starts at x = -150 and is flagged hidden. OnEnable then moves it to the
            // open position.
            mainFrmTrm.localPosition = new Vector3(MAINFRM_INIT_POS, 0, 0);
            bMainFrameHide = true;
            beforeTabId = 1;
        }
        

        if(tabBtnBaseObj!=null){
            tglBase = tabBtnBaseObj.GetComponent<Toggle>();
            tglBase.onValueChanged.RemoveAllListeners();
            tglBase.onValueChanged.AddListener( (bool value) => { tglBaseFunc(value); } );
        }
        if(tabBtnHeroObj!=null){
            tglHero = tabBtnHeroObj.GetComponent<Toggle>();
            tglHero.onValueChanged.RemoveAllListeners();
            // The hero and tower tabs also close the sub popup before the tab handler runs, so a
            // detail popup from the previous tab does not stay on screen.
            tglHero.onValueChanged.AddListener( (bool value) => { subPopupObj.SetActive(false); tglHeroFunc(value); } );
        }
        if(tabBtnTowerObj!=null){
            tglTower = tabBtnTowerObj.GetComponent<Toggle>();
            tglTower.onValueChanged.RemoveAllListeners();
            tglTower.onValueChanged.AddListener( (bool value) => { subPopupObj.SetActive(false); tglTowerFunc(value); } );
        }
        if(tabBtnShopObj!=null){
            tglShop = tabBtnShopObj.GetComponent<Toggle>();
            tglShop.onValueChanged.RemoveAllListeners();
            tglShop.onValueChanged.AddListener( (bool value) => { tglShopFunc(value); } );
        }
        if(tabBtnItemObj!=null){
            tglItem = tabBtnItemObj.GetComponent<Toggle>();
            tglItem.onValueChanged.RemoveAllListeners();
            tglItem.onValueChanged.AddListener( (bool value) => { tglItemFunc(value); } );
        }


        // 각 버튼별로 리스너를 붙여준다.
        if(_myButtons != null){
            // btnObj is captured separately on each pass, so each lambda hands its own button to
            // btnClick rather than the last one in the loop.
            foreach(Button btn in _myButtons){
                if(btn != null){
                GameObject btnObj = btn.gameObject;

                    btn.GetComponent<Button>().onClick.RemoveAllListeners();
                    btn.GetComponent<Button>().onClick.AddListener( () => btnClick(btnObj) );

                    // The battle button is found by its GameObject name. Its two child texts are
                    // cached so that OnEnable can rewrite the title on every visit.
                    if(btn.gameObject.name.Equals("BattleButton")) {
                        btnBattleTitleText = btn.gameObject.transform.Find("BattleText").GetComponent<Text>();
                        btnBattleWaveText = btn.gameObject.transform.Find("waveText").GetComponent<Text>();
						btnBattleWaveText.text = "WAVE " + UserData._myWaveData.idx.ToString();
                    }
                }
            }

            // btnNames gets one entry per button, and its values follow array order. Buttons are
            // dispatched by their index, not by their names.
            btnNames = new eLobbyButtons[_myButtons.Length];

            for(int i = 0; i < btnNames.Length; i++){
                btnNames[i] = (eLobbyButtons) i;
            }
        }


        if(_gridTowerObj != null) {
            towerConViewObj = _gridTowerObj.GetComponent<UIBtnConTowerView>();
        }

        if(_gridHeroObj != null) {
            heroConViewObj = _gridHeroObj.GetComponent<UIBtnConHeroView>();
        }


        // These calls index _myButtons and the text fields, so they run only after the wiring
        // above. InitLobbyData then builds the grids that the button handlers use.
        checkTowerSlots();

        refreshUpgradePrice();

        InitLobbyData();


		//Temp Market Tag Code 
		ShopSaleActive();
    }








    /// <summary>
    /// createHeroInGrid skips heroes with no data and heroes whose button already exists, so this
    /// whole setup can run again without duplicating hero buttons.
    /// </summary>
    void InitLobbyData() {
        Debug.Log("========== Init Set Lobby UI ");
        createHeroInGrid(ePrefabs.Paladin);
        createHeroInGrid(ePrefabs.Hunter);
        createHeroInGrid(ePrefabs.Warrior);
        createHeroInGrid(ePrefabs.Archer);
        createHeroInGrid(ePrefabs.Monk);
        createHeroInGrid(ePrefabs.FrostMage);
        
        // Paladin is granted silently once the wave index reaches 1. Ownership and the deck are
        // saved and a face cut is shown, but the hero-get popup is not.
        if(UserData._myWaveData.idx >= 1 && UserData._myHeroData[ePrefabs.Paladin]._bOwned == false) {
            UserData._myHeroData[ePrefabs.Paladin]._bOwned = true;
            PlayerPrefEx.setDic<ePrefabs, HeroData>("_myHeroData", UserData._myHeroData);
            UserData._myHeroDeckList.Add(ePrefabs.Paladin);
            PlayerPrefEx.setList<ePrefabs>("_myHeroDeckList", UserData._myHeroDeckList);
            SetHeroFaceCut(ePrefabs.Paladin.ToString(), true);
        }

        // Hunter at wave 2 and Warrior at wave 8 go through notifyHeroGetPopup, which shows the
        // popup and saves ownership, while the deck list is saved here. At wave 9 with neither
        // owned, both are granted in this single pass.
        if(UserData._myWaveData.idx >= 2 && UserData._myHeroData[ePrefabs.Hunter]._bOwned == false) {
            notifyHeroGetPopup(ePrefabs.Hunter);
            UserData._myHeroDeckList.Add(ePrefabs.Hunter);
            PlayerPrefEx.setList<ePrefabs>("_myHeroDeckList", UserData._myHeroDeckList);
            SetHeroFaceCut(ePrefabs.Hunter.ToString(), true);
        }

        if(UserData._myWaveData.idx >= 8 && UserData._myHeroData[ePrefabs.Warrior]._bOwned == false) {
            notifyHeroGetPopup(ePrefabs.Warrior);
            UserData._myHeroDeckList.Add(ePrefabs.Warrior);
            PlayerPrefEx.setList<ePrefabs>("_myHeroDeckList", UserData._myHeroDeckList);
            SetHeroFaceCut(ePrefabs.Warrior.ToString(), true);
        }
        // InitHerosUiData reloads the deck list from storage, so it must come after the setList
        // saves above, or the heroes just added would be missing from the face cuts.
        InitHerosUiData();
        

        // 첫 기본 타워 프리셋 지급
        for(int i = (int)ePrefabs.Ballista; i < (int)ePrefabs.Max; i++) { 
            // Every ePrefabs value from Ballista up to Max is tried. Values with no tower data are
            // skipped, and only owned towers get a grid button.
            if(UserData._myTowerData.ContainsKey((ePrefabs)i) == false) {
                continue;
            }

            if(UserData._myTowerData[(ePrefabs)i]._bOwned) {
                createTowerInGrid((ePrefabs)i);
            }
        }



        //UILoading에서 넘어왔는지 결정   
        UIRootLoading._gLoadingType = 0;

        //기본 배속 1
        PlaySpeedChanger.Set(1);
        // Game speed has been reset to 1 just above, before the lobby music starts.
        MGSound.instance.playBgm("BGM_Lobby");

        NewItemCheck();

        // Sends a wave log request to the network manager each time the lobby data is set up.
        GameSceneClass._gNetworkManager.Protocol_log_game_wave_Req();
    }
	

	/// <summary>
	/// The new-item badge shows if any of the gem, item or box flags equals 1. tglItemFunc hides it
	/// again when the item tab is touched.
	/// </summary>
	public void NewItemCheck(){
		_goNewItemIcon.SetActive(UserItemData._newGem == 1 || UserItemData._newItem == 1 || UserItemData._newBox == 1);
	}

    /// <summary>
    /// Reloads the hero deck from PlayerPrefEx and adds face sprites for heroes 1500 to 1507 that
    /// have data but no UI entry yet. It then shows one face-cut image per deck entry, in deck
    /// order.
    /// </summary>
    public void InitHerosUiData() { 
        UserData._myHeroDeckList.Clear();
        UserData._myHeroDeckList = PlayerPrefEx.getList<ePrefabs>("_myHeroDeckList");

        // Ids 1500 to 1507 are cast to ePrefabs, and ids without hero data are skipped.
        for(int i = 1500; i < 1508; i++) {
            ePrefabs eHero = (ePrefabs)i;
            if(UserData._myHeroData.ContainsKey(eHero) == false) {
                continue;
            }
            HeroUIData newHeroUIData = new HeroUIData();

            // Index 0 holds the normal face sprite and index 1 holds the sprite named with an
            // "Off" suffix.
            newHeroUIData._faceSpr = new Sprite[2];
            newHeroUIData._faceSpr[0] = Global._sprDic[eHero.ToString()];
            newHeroUIData._faceSpr[1] = Global._sprDic[eHero.ToString() + "Off"];

            HeroUIData _checkData;
            // An entry is added only when none exists. TryGetValue leaves _checkData null in that
            // case, and existing UI data is kept as it is.
            if(UserData._myHeroUiData.TryGetValue(eHero, out _checkData) == false && _checkData == null) {
                UserData._myHeroUiData.Add(eHero, newHeroUIData);
            }
        }

        // All face slots are hidden first, so slots left over from an earlier, larger deck do not
        // stay visible.
        for(int i = 0; i < heroFaceImgObjs.Length; i++) {
            heroFaceImgObjs[i].gameObject.SetActive(false);
        }

        string objName = string.Empty;
        // Deck entry i fills image slot i, so the deck must not hold more entries than
        // heroFaceImgObjs has images.
        for(int i = 0; i < UserData._myHeroDeckList.Count; i++) {
            objName = "FaceCut_" + UserData._myHeroDeckList[i].ToString();
            heroFaceImgObjs[i].sprite = Global._sprDic[objName];
            // The image is renamed after the hero so that SetHeroFaceCut can later find it by name
            // to hide it.
            heroFaceImgObjs[i].gameObject.name = objName;
            heroFaceImgObjs[i].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Showing fills the first inactive face slot, and does nothing if every slot is already
    /// active. Hiding deactivates the first slot whose GameObject name is "FaceCut_" plus the hero
    /// name.
    /// </summary>
    public void SetHeroFaceCut(string eHeroName, bool bOnOff) { 
        string objName = "FaceCut_" + eHeroName;

        if(bOnOff) {
            for(int i = 0; i < heroFaceImgObjs.Length; i++) {
                if(heroFaceImgObjs[i].gameObject.activeSelf == false) {
                    heroFaceImgObjs[i].sprite = Global._sprDic[objName];
                    heroFaceImgObjs[i].gameObject.name = objName;
                    heroFaceImgObjs[i].gameObject.SetActive(true);
                    break;
                }
            }
        }else { 
            for(int i = 0; i < heroFaceImgObjs.Length; i++) {
                if(objName.Equals(heroFaceImgObjs[i].gameObject.name)) {
                    heroFaceImgObjs[i].gameObject.SetActive(false);
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Hides the sale badge when the first extra-value row has ShopActive 0. Any other value leaves
	/// the badge as the scene set it.
	/// </summary>
	private void ShopSaleActive(){
        if (DBLoader.extraValDts[0].ShopActive == 0) {
            _goSaleIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Start runs once, after Awake and the first OnEnable. The unlock, tutorial and badge checks
    /// here therefore use the wave index from the first lobby opening, while OnEnable repeats its
    /// own checks on each visit.
    /// </summary>
    void Start() {
        // The wave test panel appears only when the build type is "TEST".
        if(DBLoader.gameVersionDts[0].BuildType.Equals("TEST")) {
            _waveTestObj.SetActive(true);
        }

        // The test inputs apply their value only when editing of the field ends.
        _waveInput.onEndEdit.AddListener((string a) => { LockWaveInput(_waveInput); });
        _levelInput.onEndEdit.AddListener((string a) => { LockMonLevelInput(_levelInput); });

        CheckMinon();
        checkTabOpen();
        checkTutorial();
        UpgradeOverCheck();


        // Messages are requested only when _CaUId is not empty.
        if(!UserData._CaUId.Equals(string.Empty)) {
            GameSceneClass._gNetworkManager.Protocol_Message_Get_Req();
        }

        if(GameSceneClass._gUIServerNotiPopup != null) {
            GameSceneClass._gUIServerNotiPopup.Init(false);
        }

        //화면 밝기를 0으로 화면효과 제거
        if(GameSceneClass._gUiRoot!=null){
            // Sets the black overlay to fully transparent so the lobby is visible.
            GameSceneClass._gUiRoot._blackPannel.color = new Color(0f,0f,0f,0f);
        }

        // Both talent badges show while the talent point count is non-zero.
        if(UserData._talPoint != 0) {
            _goNewTalIcon.SetActive(true);
            _goTabTalNew.SetActive(true);
        }else { 
            _goNewTalIcon.SetActive(false);
            _goTabTalNew.SetActive(false);
        }

        GameSceneClass._gTopBarUiRoot._topSubOption.SetActive(true);

        //타워미니언 새로생김 알림 아이콘
        NewTowerIconActive(false);

        if(GameSceneClass._gUIBuildTower != null) {
            // New-tower badges are considered only after at least one return or from wave 3.
            // equipTower uses the same rule to open the tower tab.
            if(UserData._FirstReturn > 0 || UserData._myWaveData.idx >= 3) {
                if(GameSceneClass._gUIBuildTower.NewTowerCheck() == true) {
                    NewTowerIconActive(true);
                }else { 
                    NewTowerIconActive(false);
                }
            }
        }


        //별점 주기 팝업이 나와야 되는 조건
        if(UserData._myWaveData.idx >= 21 && UserData._checkRateUs == 0) {
            GameSceneClass._gTopBarUiRoot._rateUsPopupObj.SetActive(true);
            UserData._checkRateUs = 1;
            PlayerPrefEx.setInt("_checkRateUs", UserData._checkRateUs);
        }

    }

    public void NewTowerIconActive(bool active) { 
        _goNewTowerBuild1.SetActive(active);
        _goNewTowerBuild2.SetActive(active);
    }

    // UI 갱신
    void OnEnable() {
        Global._nowGameMode = eNowGameMode.GateLobby;

        // The first reward popup opens at wave 1 while _FirstReward is still 0.
        if(UserData._myWaveData.idx == 1 && UserData._FirstReward == 0 ) {
            _firstRewardPopupObj.SetActive(true);
            MGSound._instance.playEff("effect_ship_comming", 1f);
        }

        // The panel is forced open on each entry: x = -645 and bMainFrameHide false, with the
        // close screen active to catch taps outside it.
        bMainFrameHide = false;
        mainFrmTrm.localPosition = new Vector3(MAINFRM_INIT_POS + MAINFRM_OPEN_POS, 0f, 0f);
        popupCloseScreenObj.SetActive(true);

        // Every fifth wave is labelled BOSS (idx 5, 10, 15 and so on). The first check keeps idx 0
        // from matching.
        if(UserData._myWaveData.idx > 0 && UserData._myWaveData.idx % 5 == 0) {
            btnBattleTitleText.text = "BOSS";
        } else {  
            btnBattleTitleText.text = Global.getText("Lobby_Battle_Button");
        }

        // Once the wave index reaches ReturnWave, the return button is unlocked and its particle
        // is shown. Nothing in this class locks it again.
        if(UserData._myWaveData.idx >= DBLoader.extraValDts[0].ReturnWave) {
            _goReturnLock.SetActive(false);
            _returnLockBtn.SetActive(false);

            _goReturnParicle.SetActive(true);
            _myButtons[(int)eLobbyButtons.Return].interactable = true;
        }


        // The ads popup opens on every even, non-zero play count. The Battle button raises that
        // count by one per press.
        if(UserData._myAutoBalData.playCount > 0 && UserData._myAutoBalData.playCount % 2 == 0) {
            Debug.Log("========================== UserData._myAutoBalData.playCount : " + UserData._myAutoBalData.playCount);
            _adsPopupObj.gameObject.SetActive(true);
        }

        //Deal with taimed rewards
        TimedRewards.onClaimPrize += OnClaimPrizeTimedRewards;


        // Stops every coroutine running on this component when the lobby is shown.
        Util.CallStopAllCoroutine(this);
    }




    void OnDisable() {
        TimedRewards.onClaimPrize -= OnClaimPrizeTimedRewards;
    }








    /// <summary>
    /// Each tab handler acts only when its toggle turns on. A toggle turning off is ignored.
    /// </summary>
    public void tglBaseFunc(bool value) {
        if(value) {
            moveMainFrameUi(1);
        }
    }
    public void tglHeroFunc(bool value) {
        if(value) {
            moveMainFrameUi(2);
        }
    }
    public void tglTowerFunc(bool value) {
        if(value) {
            moveMainFrameUi(3);
        }
    }
    public void tglShopFunc(bool value) {
        if(value) {
            moveMainFrameUi(4);
        }
    }
    /// <summary>
    /// The item tab clears its new-item badge on any change, whether on or off.
    /// </summary>
    public void tglItemFunc(bool value) {
        _goNewItemIcon.SetActive(false);
        if(value) {
            moveMainFrameUi(5);
        }
    }


    public void heroTabTglOn() {
        tglHero.isOn = true;
    }

    /// <summary>
    /// Flips the tower toggle rather than forcing it on, so a second call turns it off.
    /// </summary>
    public void towerTabTglOn() {
        if(tglTower.isOn == true) {
            tglTower.isOn = false;
        } else {
            tglTower.isOn = true;
        }
    }
    




	/// <summary>
	/// While the panel is open, choosing a different tab only records the new id and leaves the
	/// panel in place. The same tab again, or any tab while the panel is hidden, toggles it.
	/// Example: with the panel open on base (1), pressing tower sets beforeTabId to 3 and nothing
	/// slides; pressing tower again slides the panel out.
	/// </summary>
	void moveMainFrameUi(int tabId){

		MGSound._instance.playEff("fx_click_02", 1f);


        //탭ID가 이전과 다르면 무조건 열수있게
        if(beforeTabId != tabId && bMainFrameHide == false){
            beforeTabId = tabId;
            return;
        }

        beforeTabId = tabId;



		// When hidden, the panel slides in and the close screen is shown to catch outside taps.
		// When shown, the panel slides out and the close screen is removed.
		if(bMainFrameHide){
			setAniMainFrmUi(false);
			popupCloseScreenObj.SetActive(true);

            GameSceneClass._gTopBarUiRoot.OffMoreBtn();
		}else{
			setAniMainFrmUi(true);
			popupCloseScreenObj.SetActive(false);

            GameSceneClass._gTopBarUiRoot.OffMoreBtn();
		}
	}

	/// <summary>
	/// true slides the frame to x 490 and marks it hidden. false closes the sub popup, slides the
	/// frame to x -5 and marks it shown. The flag changes at once, before the 0.1 second tween
	/// finishes.
	/// </summary>
	void setAniMainFrmUi(bool bInOut){

		RefreshBoardTextColor();

		if(bInOut){
            mainFrmTrm.DOLocalMoveX(490f, 0.1f).SetEase(Ease.OutFlash);
		}
		else{
			subPopupObj.SetActive(false);
			mainFrmTrm.DOLocalMoveX(-5f, 0.1f).SetEase(Ease.InFlash);
		}

        bMainFrameHide = bInOut;
	}






    // 버튼타입
    private void btnClickType(eLobbyButtons btnType) {

        switch(btnType) {
            case eLobbyButtons.Battle:              // 전투시작

                // Lowers the handheld frame rate to 45 for battle. Awake sets the lobby rate of
                // 60.
                if(SystemInfo.deviceType == DeviceType.Handheld) {
                    Application.targetFrameRate = 45;
                }
                
				// In LIVE builds the wave is logged as an app event for every wave below 50, then
				// only for waves 50, 60 and so on up to 100. Waves past 100 are not logged.
				if(DBLoader.gameVersionDts[0].BuildType.Equals("LIVE")) {
					if(UserData._myWaveData.idx < 50) {
						FacebookAppEvent.LogAppEvent_CurrentWave(UserData._myWaveData.idx);
					} else if(UserData._myWaveData.idx % 10 == 0 && UserData._myWaveData.idx <= 100) {
						FacebookAppEvent.LogAppEvent_CurrentWave(UserData._myWaveData.idx);
					}
				}

                GameSceneClass._gTopBarUiRoot.initTopBarGameStart();

                // Both counters rise on each battle, and OnEnable opens the ads popup when
                // playCount is even. The reward experience is reset for the new fight.
                UserData._myAutoBalData.playCount++;
                UserData._myAutoBalData.adsCount++;
                UserData._rewardExp = 0;

                // Switches the UI to the game scene, then starts the wave and resets the storage
                // popup on the game UI.
                MGScene.instance.changeUiGo(eSceneName.Game);

                // 전투 시작
                GameSceneClass._gMGGame._gStageManager.startWave();
                GameSceneClass._gGameUiRoot.ResetStorageMaxPopup();

                GameSceneClass._gTopBarUiRoot._topSubOption.SetActive(false);
            break;

            case eLobbyButtons.Return:

                _returnPopupObj.SetActive(true);

            break;

            case eLobbyButtons.UpgradeGate:         // 업그레이드
               
                // The cost grows linearly: CostFirst + CostIncrease × (level − 1). With CostFirst
                // 100, CostIncrease 50 and level 3, the price is 100 + 50 × 2 = 200.
                _gateUpgradeGold = DBLoader.upgradeDts[0].CostFirst + (DBLoader.upgradeDts[0].CostIncrease * (UserData._GateLevel - 1));
						
				if(UserData._myRealGold >= _gateUpgradeGold) {

                    // From the second successful upgrade on, the bulk level-up widget appears
                    // until OnCallBackEnd resets the count.
                    _castleBtnCnt++;

					if (_castleBtnCnt >= 2) {
						ShowCastleLvUp();
					}

					// Gold is deducted before the level rises.
					GameSceneClass._gUiCurrency.UpdateGold(-_gateUpgradeGold, true);

                    // update Data
                    UserData._GateLevel++;
                    // The stage index is capped at 45, so every gate level above 45 uses the
                    // Base_45 animation.
                    int _stageIndex = UserData._GateLevel;
                    
                    if(_stageIndex >= 45) {
                        _stageIndex = 45;
                    }

                    _sb.Remove(0, _sb.Length);
                    _sb.AppendFormat("Base_{0}", _stageIndex);
                    GameSceneClass._gMGGame._gStageManager.getBaseDecoEntity().changeAnimationWithBase(_sb.ToString());
                    
                    
                    CONCharacter _baseChar;
                    // The first base entity is cast to CONBoss and rebuilt for the new level. Its
                    // HP is then reset to the full value for the current enhance level and stored
                    // as the base max HP.
                    _baseChar = (CONBoss)(GameSceneClass._gMGGame._gStageManager._baseEn[0]);
                    _baseChar.initChar(UserData._GateLevel, 0);
                    _baseChar._myCharDt.initEnhanceHp(UserData._myGateData.enhanceLv);
                    _baseChar._myCurHP = _baseChar._myCharDt.getHP();
                    GamePlayData._baseMaxHp = _baseChar._myCurHP;
                    _gateHpText.text = Util.GetNumberByKMBT(GamePlayData._baseMaxHp);

                    // A higher gate level can open more tower slots, so the slots are rechecked
                    // before the price refresh and the save.
                    checkTowerSlots();
                    refreshUpgradePrice();
                    PlayerPrefEx.setInt("_GateLevel", UserData._GateLevel);

                    MGSound.instance.playEff("effect_etc_coin", 1.0f);
                }
            break;

            case eLobbyButtons.GateEnhance: {       // 기지강화

                // Stone cost is 1 + Util.GetSumNfromM(0, enhanceLv − 1) × GateEhncIncrese,
                // rounded. refreshUpdateCastle uses the same formula, so the price shown matches
                // the charge.
                double _stoneCost = Math.Round(1 + Util.GetSumNfromM(0, UserData._myGateData.enhanceLv - 1) * DBLoader.rewardDts[0].GateEhncIncrese);

                // At enhance level 0 the formula is bypassed and the cost before the building
                // bonus is 1.
                if(UserData._myGateData.enhanceLv == 0) {
                    _stoneCost = 1;
                }
                // The lab_05 building bonus scales the cost up and rounds up. A cost of 10 with 2
                // upgrades and UpgradeVal 0.1 becomes ceil(10 × 1.2) = 12.
                _stoneCost = Math.Ceiling(_stoneCost * (1 + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));

                //강화석 갯수 만큼 보유한 강화석이 있는지 체크
                if(UserData._myRealEnhanceStone >= _stoneCost) {
                    UserData._myGateData.enhanceLv++;

                    GameSceneClass._gUiCurrency.UpdateEnhanceStone(-_stoneCost, true);

                    UserData._myGateData.enhanceNeedNum = enhanceNeedNum;

                    CONCharacter _baseChar;
                    // This path casts only to CONCharacter and does not rebuild the level. It
                    // recomputes the HP for the new enhance level alone.
                    _baseChar = (CONCharacter)(GameSceneClass._gMGGame._gStageManager._baseEn[0]);
                    
                    _baseChar._myCharDt.initEnhanceHp(UserData._myGateData.enhanceLv);
                    _baseChar._myCurHP = _baseChar._myCharDt.getHP();
                    GamePlayData._baseMaxHp = _baseChar._myCurHP;
                    _gateHpText.text = Util.GetNumberByKMBT(GamePlayData._baseMaxHp);

                    refreshUpgradePrice();

                    PlayerPrefEx.setClass<GateData>("_myGateData",UserData._myGateData);

                    MGSound._instance.playEff("gt_sfx_main_levelup", 1.0f);
                }
            break;
            }
            


            case eLobbyButtons.UpgradeBowman:       // 미사용
            break;

            case eLobbyButtons.TowerBuild:          // 타워빌드!!

                // Opens the tower build UI and closes the detail popups and sub popup behind it.
                GameSceneClass._gUIBuildTower.Init();

                GameSceneClass._gLobbyUiRoot.heroDetailPopupObj.SetActive(false);
                GameSceneClass._gLobbyUiRoot.towerDetailPopupObj.SetActive(false);
                subPopupObj.SetActive(false);

                break;

            case eLobbyButtons.TowerSort:
                // Sorts first, then steps _sortMode through 0, 1, 2 and back to 0 for the next
                // press.
                towerConViewObj.sortTowerListByEquip();
                towerConViewObj._sortMode++;
                if(towerConViewObj._sortMode > 2) {
                    towerConViewObj._sortMode = 0;
                }

                MGSound._instance.playEff("fx_click_02", 1f);
            break;

            case eLobbyButtons.TowerRemove:
                _towerRemovePopupObj.SetActive(true);

                MGSound._instance.playEff("fx_click_02", 1f);
            break;

            case eLobbyButtons.TowerPickClose:
                backToTheMainTab();
            break;
            // The six Pick buttons pass slot indexes 0 to 5 in the order Top1, Bottom1, Top2,
            // Bottom2, Top3, Bottom3.
            case eLobbyButtons.PickTop1:
                equipTower(0);
            break;
            case eLobbyButtons.PickBottom1:
                equipTower(1);
            break;
            case eLobbyButtons.PickTop2:
                equipTower(2);
            break;
            case eLobbyButtons.PickBottom2:
                equipTower(3);
            break;
            case eLobbyButtons.PickTop3:
                equipTower(4);
            break;
            case eLobbyButtons.PickBottom3:
                equipTower(5);
            break;
            case eLobbyButtons.PickGate:
                // Turns on the base tab. If the panel is still hidden afterwards, which happens
                // when that toggle was already on and so fired no change, the shop handler runs
                // and slides the panel in.
                tglBase.isOn = true;
                if(GameSceneClass._gLobbyUiRoot.bMainFrameHide) {
                    GameSceneClass._gLobbyUiRoot.tglShopFunc(true);
                }
                break;
          
            }
		
	}


    // 버튼 클릭
    private void btnClick(GameObject inGo) {

        // A linear search over _myButtons. The index of the matching button selects the enum value
        // from btnNames.
        for(int i = 0; i < _myButtons.Length; i++) {
            if(inGo == _myButtons[i].gameObject) {
                btnClickType(btnNames[i]);
            }
        }
    }



    /// <summary>
    /// Priest and heroes without data are skipped, and a hero that already has a grid child with
    /// its name is not created again. The level-up cost comes from upgrade row 5: CostFirst +
    /// (level − 1) × CostIncrease.
    /// </summary>
    void createHeroInGrid(ePrefabs eHeroKind) {
        
        int lvUpStartPrice = DBLoader.upgradeDts[5].CostFirst;
        int lvUpPriceInc = DBLoader.upgradeDts[5].CostIncrease;

        if(UserData._myHeroData.ContainsKey(eHeroKind) == false || eHeroKind.Equals(ePrefabs.Priest)) {
            return;
        }
        
        if(_gridHeroObj.transform.Find(eHeroKind.ToString()) == null) {
            // 레벨 설정
            int lv = UserData._myHeroData[eHeroKind]._myLv;
            UserData._myHeroData[eHeroKind]._levelUpCost = lvUpStartPrice + (lv - 1) * lvUpPriceInc;

            GameObject createGO = Instantiate(Global._prefabDic[ePrefabs.NewHeroUx]) as GameObject;

            // The button takes the hero's name so the Find check above can detect it on a later
            // call.
            createGO.name = eHeroKind.ToString();

            createGO.transform.SetParent(_gridHeroObj.transform, false);
            createGO.GetComponent<UIShowHeroBtn>().InitHeroData(eHeroKind);
            _heroBtnList.Add(createGO.GetComponent<UIShowHeroBtn>());
        }
    }

    /// <summary>
    /// There is no check for an existing button here, so each tower is created once by its caller:
    /// InitLobbyData for towers already owned and buildTower for a new one.
    /// </summary>
    void createTowerInGrid(ePrefabs eTowerKind) {
        
        int lvUpStartPrice = DBLoader.upgradeDts[6].CostFirst;
        int lvUpPriceInc = DBLoader.upgradeDts[6].CostIncrease;

        // 레벨 설정
        int lv = UserData._myTowerData[eTowerKind]._myLv;
        // The cost comes from upgrade row 6. With CostFirst 200, CostIncrease 20 and level 4, the
        // cost is 200 + 3 × 20 = 260.
        UserData._myTowerData[eTowerKind]._upgradeCost = lvUpStartPrice + (lv - 1) * lvUpPriceInc;

        GameObject createGO = Instantiate( Global._prefabDic[ePrefabs.NewTowerUx]) as GameObject;

        createGO.name = eTowerKind.ToString();

        createGO.transform.SetParent(_gridTowerObj.transform, false);
        createGO.GetComponent<UIShowTowerBtn>().InitTowerData(eTowerKind);
    }

    /// <summary>
    /// Marks the tower owned with an obtain count of 1, adds its grid button, refreshes the tower
    /// view, and then saves the tower data.
    /// </summary>
    public void buildTower(ePrefabs tower) {
        UserData._myTowerData[tower]._bOwned = true;
        UserData._myTowerData[tower]._obtainNum = 1;
        createTowerInGrid(tower);
        towerConViewObj.initTowerView();
        towerConViewObj.updateTowerGrid();

        PlayerPrefEx.setDic<ePrefabs, TowerData>("_myTowerData", UserData._myTowerData);
    }

    void equipTower(int slotNum) {

        // After at least one return or from wave 3, a Pick press with no tower picked opens the
        // tower tab instead of equipping, and slides the panel in if it was hidden.
        if(UserData._FirstReturn > 0 || UserData._myWaveData.idx >= 3) {
            if(_towerEquipShadowObj.activeSelf == false) {
                tglTower.isOn = true;
                if(bMainFrameHide) {
                    setAniMainFrmUi(false);
                    popupCloseScreenObj.SetActive(true);
                }
                return;
            }
        }
        // Before the unlock the tower tab stays shut: a Pick press with no tower selected does nothing.
        if(_towerEquipShadowObj.activeSelf == false) return;

        // 딱히 처리할 이벤트는 없다.
        // 해당 슬롯에 타워가 이미 있나 찾는다.
        if(UserData._myTowerDeckList[slotNum] != ePrefabs.None) {
            ePrefabs deleteTower = UserData._myTowerDeckList[slotNum];

            // 해당 슬롯 번호를 제거하고
            UserData._myTowerData[deleteTower]._myDeckNum = 0;
            towerConViewObj.refreshDeckCheckUi();
            // 해당 번호를 다시 None으로.
            UserData._myTowerDeckList[slotNum] = ePrefabs.None;
            // 인게임 상에도 제거.
            GameSceneClass._gMGGame._gStageManager._equipTowerEn[slotNum].setActive(false);
        }


        // 해당 슬롯에 타워를 만든다. 포지션 설정도 여기서
        CONEntity baseEn = null;

        // Creates a team-1 character for the picked tower and initialises it with the saved level,
        // enhance level and both reinforce levels.
        baseEn = GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(UICursorData._pickTowerName, eTeam.Team1);

        TowerData towerDt = UserData._myTowerData[UICursorData._pickTowerName];
        ((CONCharacter)baseEn).initTower(towerDt._myLv, towerDt._enhanceLv, towerDt._reinforce1Lv, towerDt._reinforce2Lv);

        // All slots share one z value: Environments._genPos1 plus 10, plus 1, which is 11 units
        // beyond it.
        float depth = Environments._genPos1+10f;
        float depthA = depth + 1f;

        // 위치 잡기
        switch((eTowerSlot)slotNum) {
            // Positions are fixed world points. Top slots sit at y 7.35 and bottom slots at y
            // 0.73, with columns near x −2.2, 3.3 and 8.8.
            case eTowerSlot.Top1:
                baseEn._myTransform.position = new Vector3(-2.26f, 7.35f, depthA);
            break;
            case eTowerSlot.Bottom1:
                baseEn._myTransform.position = new Vector3(-2.24f, 0.73f, depthA);
            break;
            case eTowerSlot.Top2:
                baseEn._myTransform.position = new Vector3(3.28f, 7.35f, depthA);
            break;
            case eTowerSlot.Bottom2:
                baseEn._myTransform.position = new Vector3(3.36f, 0.73f, depthA);
            break;
            case eTowerSlot.Top3:
                baseEn._myTransform.position = new Vector3(8.79f, 7.35f, depthA);
            break;
            case eTowerSlot.Bottom3:
                baseEn._myTransform.position = new Vector3(8.79f, 0.73f, depthA);
            break;
        }
        // The entity is stored so that a later equip or removeTower on this slot can deactivate
        // it.
        GameSceneClass._gMGGame._gStageManager._equipTowerEn[slotNum] = baseEn;

        // 데이터 갱신
        UserData._myTowerDeckList[slotNum] = UICursorData._pickTowerName;
        // _myDeckNum is 1-based (slot index + 1), so 0 can mean not equipped. removeTower
        // subtracts 1 to get the slot index back.
        UserData._myTowerData[UICursorData._pickTowerName]._myDeckNum = slotNum + 1;

        // 저장
        PlayerPrefEx.setDic<ePrefabs, TowerData>("_myTowerData", UserData._myTowerData);
        PlayerPrefEx.setList<ePrefabs>("_myTowerDeckList", UserData._myTowerDeckList);
        towerConViewObj.updateTowerGrid();

        // 탭으로 복귀한다.
        backToTheMainTab();
    }


    /// <summary>
    /// Unequips the tower picked in UICursorData. Its _myDeckNum must be between 1 and 6, because
    /// subtracting 1 turns it into the slot index for both the deck list and the entity array.
    /// </summary>
    public void removeTower() {
        TowerData towerDt = UserData._myTowerData[UICursorData._pickTowerName];
        Debug.Log(UICursorData._pickTowerName + "," + towerDt._myDeckNum);

        UserData._myTowerDeckList[towerDt._myDeckNum-1] = ePrefabs.None;
        GameSceneClass._gMGGame._gStageManager._equipTowerEn[towerDt._myDeckNum -1].setActive(false);

        towerDt._myDeckNum = 0;

        // 데이터 갱신
        UserData._myTowerData[UICursorData._pickTowerName]._myDeckNum = 0;

        // 저장
        PlayerPrefEx.setDic<ePrefabs, TowerData>("_myTowerData", UserData._myTowerData);
        PlayerPrefEx.setList<ePrefabs>("_myTowerDeckList", UserData._myTowerDeckList);
        towerConViewObj.updateTowerGrid();

    }

    /// <summary>
    /// Enters placement mode. It slides the panel out, shows the shadow layer that equipTower
    /// checks, and previews the picked tower's Spine skeleton looping its Attack animation. The
    /// frame moves to sibling index 3 during placement, and backToTheMainTab puts it back at 9.
    /// </summary>
    public void btnClickBackShadowWindow() {
        setAniMainFrmUi(true);
        _towerEquipShadowObj.SetActive(true);
        _pickTowerImg.skeletonDataAsset = Global._SSdDic[UICursorData._pickTowerName.ToString()];
        _pickTowerImg.startingAnimation = "Attack";
        _pickTowerImg.startingLoop = true;
        _pickTowerImg.Initialize(true);
        _clickBtnGroup1.SetActive(false);
        mainFrameObj.transform.SetSiblingIndex(3);
    }

    /// <summary>
    /// Leaves placement mode. The panel is hidden at this point, so moveMainFrameUi(3) records the
    /// tower tab and slides the panel back in.
    /// </summary>
    public void backToTheMainTab() {
        _towerEquipShadowObj.SetActive(false);
        moveMainFrameUi(3);
        _clickBtnGroup1.SetActive(true);
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
        mainFrameObj.transform.SetSiblingIndex(9);
    }




    /// <summary>
    /// Replays the last tab id, which closes the panel when it is open, and also hides the item
    /// storage popup if that board exists.
    /// </summary>
    private void btnClickMaintabClose() {
        moveMainFrameUi(beforeTabId);
		
		if(GameSceneClass._gUIItemBoard != null){
			GameSceneClass._gUIItemBoard.StoragePopupActive(false);
		}
    }

    /// <summary>
    /// Closes both detail popups and the sub popup, and puts the top bar back in front.
    /// </summary>
    private void btnClickSubPopupShadow() {
        GameSceneClass._gLobbyUiRoot.heroDetailPopupObj.SetActive(false);
        GameSceneClass._gLobbyUiRoot.towerDetailPopupObj.SetActive(false);
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
        subPopupObj.SetActive(false);

        GameSceneClass._gTopBarUiRoot.OffMoreBtn();
    }

    //우편함 관련
    public void btnClickPost() {
        if(GameSceneClass._gUIPostPopup != null) {
            GameSceneClass._gUIPostPopup.Init();
        }
    }

    /// <summary>
    /// Does nothing while the lobby root object is inactive. Otherwise it refreshes only the first
    /// active board.
    /// </summary>
    public void RefreshBoardTextColor() {
        if(!GameSceneClass._gLobbyUiRoot.gameObject.activeSelf) {
            Debug.Log("RefreshBoardTextColor(); 오류:_gLobbyUiRoot 액티브 꺼져있음");
            return;
        }

        for(int i = 0; i < _lobbyBoards.Length; i++) {
            if(_lobbyBoards[i].gameObject.activeSelf == true) {
                _lobbyBoards[i].RefreshTextColor();
                break;
            }
        }
    }


    void checkTutorial() {
        //튜토리얼 체크
        if(UserData._FirstReturn == 0) {
            if(UserData._myWaveData.idx == 3 && UserData._towerTutorial != 1)  {
                //타워 튜토리얼 동그라미 표시 등장
                GameObject createGO = Instantiate(Global._prefabDic[ePrefabs.UITowerTutorial]) as GameObject;
                Transform createTrm = createGO.transform;

                createTrm.SetParent(MGScene.instance._uiRootTransform, false);
                createTrm.localPosition = Vector3.zero;
                createTrm.localScale = new Vector3(1f, 1f, 1f);
                // Closing it sets and saves the flag, so it shows once.
                createGO.GetComponent<Button>().onClick.AddListener(() => {
                    UserData._towerTutorial = 1;
                    PlayerPrefEx.setInt("_towerTutorial", UserData._towerTutorial);
                });
            } else if(UserData._myWaveData.idx == 4) {
                _notifyPopupObj.setTutorialData(eTutorialKind.BaseLvup);
            } else if(UserData._myWaveData.idx == DBLoader.extraValDts[0].ReturnWave) {
                _notifyPopupObj.setTutorialData(eTutorialKind.Return);
            }
        }


        // The town unlocks from wave 10 while _TownOpen is 0 or 1. The lock is removed, and
        // InitTutorial gets 3 when _TownOpen is 1, otherwise 0. At _TownOpen 2 only the lock is
        // removed.
        if(UserData._TownOpen <= 1 && UserData._myWaveData.idx >= 10) {
            GameSceneClass._gTownSubUi._townText.SetActive(true);
            GameSceneClass._gTownSubUi._townLock.SetActive(false);

            if(UserData._TownOpen == 1) {
                GameSceneClass._gTownUiRoot.InitTutorial(3);
            }else { 
                GameSceneClass._gTownUiRoot.InitTutorial(0);
            }
        } else if(UserData._TownOpen == 2) {
            GameSceneClass._gTownSubUi._townText.SetActive(true);
            GameSceneClass._gTownSubUi._townLock.SetActive(false);
        }






    }

    void checkTabOpen() {
        // From wave 6, and until the item tutorial step reaches 2, the new-box flag is set and
        // saved and the item tutorial prefab is shown each time this runs.
        if(UserData._myWaveData.idx >= 6 && UserItemData._tutorialStep != 2) {
            _goNewItemIcon.SetActive(true);
            UserItemData._newBox = 1;
            UserItemData.SaveData();

            GameObject createGO = Instantiate(Global._prefabDic[ePrefabs.UIItemTutorial]) as GameObject;
            Transform createTrm = createGO.transform;

            createTrm.SetParent(MGScene.instance._uiRootTransform, false);
            createTrm.localPosition = Vector3.zero;
            createTrm.localScale = new Vector3(1f, 1f, 1f);
        }

        // After a return every tab is unlocked at once. Before that, tabs unlock by wave: hero at
        // 2, tower with the build and first Pick button at 3, and item and shop at 6.
        if(UserData._FirstReturn > 0) {
            _goReturnLock.SetActive(false);
            _tabLockHeroObj.SetActive(false);
            _tabLockTowerObj.SetActive(false);
            _tabLockShopObj.SetActive(false);
            _tabLockItemObj.SetActive(false);

            tglHero.interactable = true;
            tglTower.interactable = true;
            tglShop.interactable = true;
            tglItem.interactable = true;
        } else { 
            if(UserData._myWaveData.idx >= 2) {
                _tabLockHeroObj.SetActive(false);
                tglHero.interactable = true;
            }

            if(UserData._myWaveData.idx >= 3) {
                _myButtons[(int)eLobbyButtons.TowerBuild].gameObject.SetActive(true);
                _tabLockTowerObj.SetActive(false);
                tglTower.interactable = true;
                _myButtons[(int)eLobbyButtons.PickTop1].gameObject.SetActive(true);
            }

            if(UserData._myWaveData.idx >= 6) {
                _tabLockItemObj.SetActive(false);
                tglItem.interactable = true;
            }

            if(UserData._myWaveData.idx >= 6) {
                _tabLockShopObj.SetActive(false);
                tglShop.interactable = true;
            }
        }
    }

    /// <summary>
    /// Recomputes the gate price with the same formula as the upgrade handler and colours it red
    /// when gold is short. Minion locks are rechecked only when the castle board is showing.
    /// </summary>
    public void CheckMinon() { 
        _gateUpgradeGold = DBLoader.upgradeDts[0].CostFirst + (DBLoader.upgradeDts[0].CostIncrease * (UserData._GateLevel - 1));
        if(UserData._myRealGold < _gateUpgradeGold) {
            _upgradeGateText.color = Color.red;
        }else
        {
            _upgradeGateText.color = Color.white;
        }
        _upgradeGateText.text = Util.GetThousandCommaText(_gateUpgradeGold);
        _gateLevelText.text = UserData._GateLevel.ToString();

        //미니온 미오픈 시
        if(_lobbyBoards[(int)eLobbyBoard.CastleBoard].gameObject.activeSelf) {
            for(int i = 0; i < _minionCellList.Length; i++) {
                _minionCellList[i].CheckLock();
            }
        }
    }

    /// <summary>
    /// The gate level opens Pick slots: level 2 shows both slot-1 buttons, then each level up to 6
    /// adds one more. Level 4 shows Top1, Bottom1, Top2 and Bottom2. Buttons are only activated
    /// here, never hidden.
    /// </summary>
    private void checkTowerSlots() {
        if(UserData._GateLevel >= 2) {
            _myButtons[(int)eLobbyButtons.PickTop1].gameObject.SetActive(true);
            _myButtons[(int)eLobbyButtons.PickBottom1].gameObject.SetActive(true);
        }
        if(UserData._GateLevel >= 3) {
            _myButtons[(int)eLobbyButtons.PickTop2].gameObject.SetActive(true);
        }
        if(UserData._GateLevel >= 4) {
            _myButtons[(int)eLobbyButtons.PickBottom2].gameObject.SetActive(true);
        }
        if(UserData._GateLevel >= 5) {
            _myButtons[(int)eLobbyButtons.PickTop3].gameObject.SetActive(true);
        }
        if(UserData._GateLevel >= 6) {
            _myButtons[(int)eLobbyButtons.PickBottom3].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Calls updateHeroData2 before updateHeroData on every hero button in the list.
    /// </summary>
    public void refreshHeroBtnText() {
        for(int i = 0; i < _heroBtnList.Count; i++) {
            _heroBtnList[i].updateHeroData2();
            _heroBtnList[i].updateHeroData();
        }
    }



    /// <summary>
    /// Repeats the base rebuild from a gate upgrade without the cost, art change or save. It
    /// re-inits the base at the current gate level and resets its HP and the shown max HP.
    /// </summary>
    public void refreshGate() {
        CONCharacter _baseChar;
        _baseChar = (CONBoss)(GameSceneClass._gMGGame._gStageManager._baseEn[0]);
        _baseChar.initChar(UserData._GateLevel, 0);
        _baseChar._myCharDt.initEnhanceHp(UserData._myGateData.enhanceLv);
        _baseChar._myCurHP = _baseChar._myCharDt.getHP();
        GamePlayData._baseMaxHp = _baseChar._myCurHP;
        _gateHpText.text = Util.GetNumberByKMBT(GamePlayData._baseMaxHp);
    }

    /// <summary>
    /// Updates the gate price text and colour and the gate and enhance level texts, then the
    /// enhance cost through refreshUpdateCastle. CheckMinon at the end recomputes the gate price
    /// and rechecks minion locks.
    /// </summary>
    public void refreshUpgradePrice() {
        _gateUpgradeGold = DBLoader.upgradeDts[0].CostFirst + (DBLoader.upgradeDts[0].CostIncrease * (UserData._GateLevel - 1));
        
        if(UserData._myRealGold < _gateUpgradeGold) {
            _upgradeGateText.color = Color.red;
        } else {
            _upgradeGateText.color = Color.white;
        }
        _upgradeGateText.text = Util.GetThousandCommaText(_gateUpgradeGold);
        
        _gateLevelText.text = UserData._GateLevel.ToString();

        //기지 블드업
        _baseEnhanceLvText.gameObject.SetActive(true);
        _baseEnhanceLvText.text = UserData._myGateData.enhanceLv.ToString();


        refreshUpdateCastle();

        CheckMinon();
    }

    public void refreshUpdateCastle() {
        //기지 강화석 보유량 표시
        double _stoneCost = Math.Round(1 + Util.GetSumNfromM(0, UserData._myGateData.enhanceLv - 1) * DBLoader.rewardDts[0].GateEhncIncrese);

        if(UserData._myGateData.enhanceLv == 0) {
            _stoneCost = 1;
        }
        _stoneCost = Math.Ceiling(_stoneCost * (1 + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));

        _baseEnhanceNeedNumText.text = Util.GetNumberByKMBT(_stoneCost);

        //비용 보유여부에 따라 버튼 체인지
        if(UserData._myRealEnhanceStone >= _stoneCost) {
            _myButtons[(int)eLobbyButtons.GateEnhance].GetComponent<Image>().sprite = MGRes.instance._enhanceBtn;
            _baseEnhanceNeedNumText.color = Color.white;
        } else {
            _myButtons[(int)eLobbyButtons.GateEnhance].GetComponent<Image>().sprite = MGRes.instance._grayBtn;
            _baseEnhanceNeedNumText.color = Color.red;
        }
    }


    /// <summary>
    /// Shows the hero-get popup only if the hero is not yet owned. The hero is then marked owned
    /// and the hero data is saved in either case.
    /// </summary>
    void notifyHeroGetPopup(ePrefabs eHero) {
        if(UserData._myHeroData[eHero]._bOwned==false) {
            _heroGetPopupObj.gameObject.SetActive(true);
			_heroGetPopupObj.updateHeroGetPopup(eHero);
        }

        UserData._myHeroData[eHero]._bOwned = true;
        PlayerPrefEx.setDic<ePrefabs, HeroData>("_myHeroData", UserData._myHeroData);
    }


    /// <summary>
    /// Handles a timed reward claim. A "Wood&amp;Ore" prize adds its amount to both wood and jewel;
    /// other units add nothing here. A local notification is then scheduled LocalPushRewardTime
    /// seconds ahead, and the gate price display is refreshed.
    /// </summary>
    public void OnClaimPrizeTimedRewards(int index) {
        Reward prize = TimedRewards.instance.GetReward(index);


        if(prize.unit.Equals("Wood&Ore")) {
            GameSceneClass._gUiCurrency.UpdateWood(prize.reward, true);
            GameSceneClass._gUiCurrency.UpdateJewel(prize.reward, true);

        }

        string title = Global.getText("Alarm_Reward_Title");
        string content = Global.getText("Alarm_Reward_Script");

        NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(Environments.LocalPushRewardTime), title, content, new Color(0, 0.6f, 1), NotificationIcon.Bell, false);


        MGSound._instance.playEff("effect_tower_build", 1f);

        CheckMinon();
    }

    /// <summary>
    /// A test input that sets the wave index from the field and jumps the wave manager there.
    /// Convert.ToInt32 throws on text that is not a whole number, and empty text only logs.
    /// </summary>
    void LockWaveInput(InputField input) {
        if(input.text.Length > 0) {
            UserData._myWaveData.idx = Convert.ToInt32(input.text);
            Debug.Log("설정된 웨이브인덱스 : " + UserData._myWaveData.idx);

            //테스트 단계용 소스
            GameSceneClass._gMGGame._gWaveManager.WaveJump();
            GameSceneClass._gMGGame._gWaveManager.InitAutoWaveData();
        } else {
            if(input.text.Length == 0) {
                Debug.Log("Main Input Empty");
            }
        }
    }

    /// <summary>
    /// Sets the monster level from the field and rebuilds the wave data. Non-numeric text makes
    /// Convert.ToInt32 throw.
    /// </summary>
    void LockMonLevelInput(InputField input) {
        if(input.text.Length > 0) {
            UserData._myWaveData.monLevel = Convert.ToInt32(input.text);
            GameSceneClass._gMGGame._gWaveManager.InitAutoWaveData();
        }
        else {
            if(input.text.Length == 0) {
                Debug.Log("Main Input Empty");
            }
        }
    }

    /// <summary>
    /// Raises the wave index by one and mirrors it in the input field before moving to the next
    /// wave group and rebuilding the wave data.
    /// </summary>
    public void btnClickWaveUp() {
        UserData._myWaveData.idx++;
        _waveInput.text = UserData._myWaveData.idx.ToString();

        GameSceneClass._gMGGame._gWaveManager.SetNextWaveGroupNum();
        GameSceneClass._gMGGame._gWaveManager.InitAutoWaveData();
    }

    public void btnClickMonLevelUp() {
        UserData._myWaveData.monLevel++;

        _levelInput.text = UserData._myWaveData.monLevel.ToString();
        GameSceneClass._gMGGame._gWaveManager.InitAutoWaveData();
    }

    /// <summary>
    /// The monster level never goes below 1.
    /// </summary>
    public void btnClickMonLevelDown() {
        UserData._myWaveData.monLevel--;
        if(UserData._myWaveData.monLevel<1) {
            UserData._myWaveData.monLevel = 1;
        }

        _levelInput.text = UserData._myWaveData.monLevel.ToString();
        GameSceneClass._gMGGame._gWaveManager.InitAutoWaveData();
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, along with all progress saved there.
    /// </summary>
    public void DeleteSaveData() {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// A test helper that adds a fixed large amount of gold.
    /// </summary>
    public void GiveMeGold() {
        GameSceneClass._gUiCurrency.UpdateGold(100000000, true);
    }

    /// <summary>
    /// A test helper that adds the same large amount of jewel and wood.
    /// </summary>
    public void GiveMeJewel() {
        GameSceneClass._gUiCurrency.UpdateJewel(10000000, true);
        GameSceneClass._gUiCurrency.UpdateWood(10000000, true);
    }

    public void GiveMeEnhanceStone() {
        GameSceneClass._gUiCurrency.UpdateEnhanceStone(10000000, true);
    }

    /// <summary>
    /// Opens the bulk level-up widget at the gate upgrade button, with callbacks for +10 levels,
    /// +100 levels and the widget ending.
    /// </summary>
    public void ShowCastleLvUp() {
        GameSceneClass._gLevelUpBtn.OnShow(_myButtons[(int)eLobbyButtons.UpgradeGate].transform.position, ePrefabs.Castle, OnCallbackLv10, OnCallbackLv100, OnCallBackEnd, _myButtons[(int)eLobbyButtons.UpgradeGate].name);
    }

    private void OnCallBackEnd() {
        _castleBtnCnt = 0;
    }

    /// <summary>
    /// Charges the widget's +10 price and applies ten gate levels at once, then runs the same
    /// refresh and save steps as a single upgrade. Example: level 40 becomes 50, the art uses
    /// Base_45, and the tower slots and prices update.
    /// </summary>
    void OnCallbackLv10() {
        if(UserData._myRealGold >= GameSceneClass._gLevelUpBtn._priceLv10) {
            GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv10, true);

            // update Data
            UserData._GateLevel += 10;
            int _stageIndex = UserData._GateLevel;

            if(_stageIndex >= 45) {
                _stageIndex = 45;
            }

            _sb.Remove(0, _sb.Length);
            _sb.AppendFormat("Base_{0}", _stageIndex);
            GameSceneClass._gMGGame._gStageManager.getBaseDecoEntity().changeAnimationWithBase(_sb.ToString());


            CONCharacter _baseChar;
            _baseChar = (CONBoss)(GameSceneClass._gMGGame._gStageManager._baseEn[0]);
            _baseChar.initChar(UserData._GateLevel, 0);
            _baseChar._myCharDt.initEnhanceHp(UserData._myGateData.enhanceLv);
            _baseChar._myCurHP = _baseChar._myCharDt.getHP();
            GamePlayData._baseMaxHp = _baseChar._myCurHP;
            _gateHpText.text = Util.GetNumberByKMBT(GamePlayData._baseMaxHp);

            checkTowerSlots();
            refreshUpgradePrice();
            PlayerPrefEx.setInt("_GateLevel", UserData._GateLevel);
        }
    }

    /// <summary>
    /// The same steps as the +10 path, using 100 levels and the +100 price.
    /// </summary>
    void OnCallbackLv100() {
        if(UserData._myRealGold >= GameSceneClass._gLevelUpBtn._priceLv100) {
            GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv100, true);

            // update Data
            UserData._GateLevel += 100;
            int _stageIndex = UserData._GateLevel;

            if(_stageIndex >= 45) {
                _stageIndex = 45;
            }

            _sb.Remove(0, _sb.Length);
            _sb.AppendFormat("Base_{0}", _stageIndex);
            GameSceneClass._gMGGame._gStageManager.getBaseDecoEntity().changeAnimationWithBase(_sb.ToString());


            CONCharacter _baseChar;
            _baseChar = (CONBoss)(GameSceneClass._gMGGame._gStageManager._baseEn[0]);
            _baseChar.initChar(UserData._GateLevel, 0);
            _baseChar._myCharDt.initEnhanceHp(UserData._myGateData.enhanceLv);
            _baseChar._myCurHP = _baseChar._myCharDt.getHP();
            GamePlayData._baseMaxHp = _baseChar._myCurHP;
            _gateHpText.text = Util.GetNumberByKMBT(GamePlayData._baseMaxHp);

            checkTowerSlots();
            refreshUpgradePrice();
            PlayerPrefEx.setInt("_GateLevel", UserData._GateLevel);
        }
    }
    
    /// <summary>
    /// When no building push is booked, schedules one notification for the building whose upgrade
    /// ends soonest among those with at least 1780 seconds left. Its number is saved, so later
    /// calls skip this part. Key 0 of the building data is then checked as the hall, with its own
    /// once-only flag.
    /// </summary>
    public void TownLocalPushCheck() {
        if(UserData._bldgLocalPush == 0) {    
            string _buildName = string.Empty;
            int soonestEndTime = 0, bldgNo = -1;


            foreach(var item in UserData._myBldgData) {
                // Buildings numbered 0 are left out of this search.
                if(item.Value._bldgNo == 0) {
                    continue;
                }

                // Seconds left until the upgrade ends. The 1780-second cut-off is 29 minutes 40
                // seconds.
                int remainSec = item.Value._endTime - Util.GetUnixTime();

                //30분 이상이며(1800초 이상) 로컬 푸쉬 예약 시간보다 클때 최대로 작은 시간이 걸리는 건물골라냄

                if(remainSec >= 1780) {
                    // A soonestEndTime of 0 means nothing has been chosen yet. After that, an earlier end
                    // time replaces the current choice.
                    if(soonestEndTime == 0 || soonestEndTime > item.Value._endTime) {
                        if(item.Value._endTime > 0) {
                            bldgNo = item.Value._bldgNo;
                            soonestEndTime = item.Value._endTime;
                            _buildName = item.Value.GetBldgData().IndexName;
                        }
                    }
                }
            }


            Debug.Log("------------------------------------------30분 이상짜리 로컬 푸쉬 보낼 건물 : " + _buildName);
            
            if(_buildName != string.Empty && bldgNo != -1) {

                // The delay is recomputed from the chosen end time at the moment the notification
                // is scheduled.
                int remainSec = soonestEndTime - Util.GetUnixTime();

                // The saved building number is non-zero, so later calls skip the building search.
                UserData._bldgLocalPush = bldgNo;
                PlayerPrefEx.setInt("_bldgLocalPush", UserData._bldgLocalPush);

                string title = string.Format(Global.getText("LocalPush_Title"), Global.getText(UserData._myBldgData[bldgNo].GetBldgData().IndexName));
                string content = string.Format(Global.getText("LocalPush_desc"), Global.getText(UserData._myBldgData[bldgNo].GetBldgData().IndexName));

                //(remainSec로 나온 완료 초 이후 푸쉬 보냄
                NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(remainSec), title, content, new Color(0, 0.6f, 1), NotificationIcon.Bell, false);
            }
        }

        {
            // The hall is read at key 0 of _myBldgData, so that entry must exist.
            int remainSec = (UserData._myBldgData[0]._endTime - Util.GetUnixTime());

            //회관 로컬 푸쉬 체크 : 기존에 예약이 2개 이상이지만 그래도 유저가 심심해 할까봐 (회관은 업그레이드 완료 되면 다시 응급조치 로컬푸쉬 체크되는 선에서,.)
            if(UserData._hallLocalPush == 0) {
                // Sent once, while _hallLocalPush is 0 and the hall has at least 1780 seconds
                // left. The flag is then set to 1 and saved.
                if(remainSec >= 1780) {
                    Debug.Log("회관 로컬 푸쉬 보낸다.");
                    string title = string.Format(Global.getText("LocalPush_Title"), Global.getText(UserData._myBldgData[0].GetBldgData().IndexName));
                    string content = string.Format(Global.getText("LocalPush_desc"), Global.getText(UserData._myBldgData[0].GetBldgData().IndexName));
                    NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(remainSec), title, content, new Color(0, 0.6f, 1), NotificationIcon.Bell, false);

                    UserData._hallLocalPush = 1;
                    PlayerPrefEx.setInt("_hallLocalPush", 1);
                }
            }else {
                Debug.Log("회관은 이미 로컬푸쉬 보냈음");
            }
        }
        




    }


    /// <summary>
    /// Caps lab upgrade counts at 100 and refunds each level above the cap in currency. The totals
    /// are gathered so that one reward popup can report them.
    /// </summary>
    public void UpgradeOverCheck() {
        //#획득재화값 기입되지 않았을 경우 에러방지
        int GoldCnt = 0;	
        int WoodCnt = 0;
        int JewelCnt = 0;

        if(UserTownData.GetRetunStonePlusUpgradeCnt() > 100) {
            // Example: a count of 103 gives overUpgrade 3, sets the count back to 103 − 3 = 100,
            // and refunds 1500000 gold, 150 wood and 150 jewel.
            int overUpgrade = UserTownData.GetRetunStonePlusUpgradeCnt() - 100;
            int currUpgrade = UserTownData.GetRetunStonePlusUpgradeCnt();
            
            UserTownData.SetUpgradeCnt("bldg_lab_01", (currUpgrade - overUpgrade));
			
			GameSceneClass._gUiCurrency.UpdateGold(500000 * overUpgrade, true);
			GameSceneClass._gUiCurrency.UpdateWood(50 * overUpgrade, true, true);
			GameSceneClass._gUiCurrency.UpdateJewel(50 * overUpgrade, true, true);	
			
			GoldCnt += 500000 * overUpgrade;
			WoodCnt += 50 * overUpgrade;
            JewelCnt += 50 * overUpgrade;
		}
		
		// The heroes and minions whose base attack counts are capped. By default each extra level
		// refunds 25000 gold, 5 wood and 5 jewel.
		ePrefabs[] _rangeName = new ePrefabs[] { ePrefabs.Archer, ePrefabs.Paladin, ePrefabs.Monk, ePrefabs.Warrior, ePrefabs.Hunter, ePrefabs.MinionHumanBomb, ePrefabs.MinionHumanBow, ePrefabs.MinionCatapult, ePrefabs.MinionHumanSword };


        for(int i = 0; i < _rangeName.Length; i++) { 
            int basePrefabNameCnt = UserTownData.GetBaseAttackCnt(_rangeName[i]);
            // overUpgrade is negative for counts under 100, but it is used only inside the branch
            // for counts above 100.
            int overUpgrade = basePrefabNameCnt - 100;

            int _nowGold = 25000;
            int _nowWood = 5;
            int _nowJewel = 5;

            // MinionHumanSword refunds 10000 gold per extra level, MinionHumanBomb 20000, and
            // MinionCatapult 10 wood and 10 jewel.
            if(_rangeName[i] == ePrefabs.MinionHumanSword || 
                _rangeName[i] == ePrefabs.MinionHumanSword) {
                _nowGold = 10000;
            }else if(_rangeName[i] == ePrefabs.MinionHumanBomb) {
                _nowGold = 20000;
            } else if(_rangeName[i] == ePrefabs.MinionCatapult) {
                _nowWood = 10;
                _nowJewel = 10;
            }

            // Example: MinionCatapult at 102 is reset to 100 and refunds 50000 gold, 20 wood and
            // 20 jewel.
            if(basePrefabNameCnt > 100) {
                UserTownData.SetBaseAttackCnt(_rangeName[i], 100);

                GameSceneClass._gUiCurrency.UpdateGold(_nowGold * overUpgrade, true);
                GameSceneClass._gUiCurrency.UpdateWood(_nowWood * overUpgrade, true, true);
                GameSceneClass._gUiCurrency.UpdateJewel(_nowJewel * overUpgrade, true, true);

                GoldCnt += _nowGold * overUpgrade;
                WoodCnt += _nowWood * overUpgrade;
                JewelCnt += _nowJewel * overUpgrade;
            }
        }


        // The reward popup opens only if at least one of the totals is non-zero.
        if(GoldCnt != 0 || WoodCnt != 0 || JewelCnt != 0) {
            GameSceneClass._gUIRewardPopup.Init(GoldCnt, WoodCnt, JewelCnt,
              Global.getText("Lab_Enhance_Reward_Title"), Global.getText("Lab_Enhance_Reward_Desc"));
        }
    }

    /// <summary>
    /// Plays the shared click sound used by the tab and sort buttons.
    /// </summary>
    public void PlayClickSound() {
        MGSound._instance.playEff("fx_click_02", 1f);
    }
}
