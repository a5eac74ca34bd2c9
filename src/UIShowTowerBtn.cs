/*
 * A lobby list entry for one tower, keyed by parsing its GameObject name as an ePrefabs value into
 * UserData._myTowerData. InitTowerData wires the level-up, equip and remove buttons, shows the
 * name, the star grade and a looping Spine idle animation, then calls updateTowerData, which reads
 * the saved record into the level, attack, enhance and cost texts and picks whether equip or
 * remove is visible. Level-ups come from paid single taps or from the 10 and 100 options of the
 * shared level-up popup, which opens after repeated taps. Each level-up raises the saved level,
 * re-inits the deployed tower if it has a deck slot, recomputes the next cost, saves the
 * dictionary and refreshes. Enhancing spends enhance stones, with the same cost formula in
 * OnClickEnhanceUp and SetEnhanceUI.
 */
using System;
using System.Text;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIShowTowerBtn : MonoBehaviour
{
    private StringBuilder _mySb;
    public GameObject starGradeObj;
    public Text attackPowerText;
    public Text levelText;
    public Text enhanceLvText;
    public Text _txtNeedStone;
    public Text obtainTowerNum;
    public Text _txtTowerName;
    /// <summary>
    /// Copy of the saved enhance level, set in updateTowerData and read by both stone-cost
    /// formulas.
    /// </summary>
    private double towerEnhanceLv = 0;
    public Button _btnEnhance;
    public GameObject levelupOnBtnObj; // 레벨 업 버튼 
    public GameObject equipBtnObj; // 장착 버튼 
    public GameObject removeBtnObj; // 뺴기 버튼 
    public Text levelupOnCostText;
    /// <summary>
    /// Rebuilt on every updateTowerData from the DB row and the saved levels; only used here to
    /// produce the attack text.
    /// </summary>
    private MyCharacterData _myTowerDt;
    private ePrefabs eTowerName;
    private int myLv;
    private int levelupCost;
    /// <summary>
    /// Counts affordable single level-up taps since the level-up popup last ended; OnCallBackEnd
    /// sets it back to 0.
    /// </summary>
    private int _btnCnt = 0;

    private int reinforce1Lv;
    private int reinforce1NeedNum;
    private int reinforce2Lv;
    private int reinforce2NeedNum;
    private UITowerDetailPopup detailPopupObj;
    /// <summary>
    /// Needs GameSceneClass._gLobbyUiRoot to be set already. The enhance listener is added only
    /// here, while InitTowerData clears and re-adds the other button listeners.
    /// </summary>
    void Awake()
    {
        _mySb = new StringBuilder();
        _myTowerDt = new MyCharacterData();
        detailPopupObj =GameSceneClass._gLobbyUiRoot.towerDetailPopupObj.GetComponent<UITowerDetailPopup>();
        _btnEnhance.onClick.AddListener(() => { OnClickEnhanceUp(); });
    }
    

    // 캐릭 별 초기화 
    public void InitTowerData(ePrefabs eSpineName)
    {
        if (levelupOnBtnObj != null)
        {
            // Clearing first means repeated InitTowerData calls leave one handler per button
            // instead of stacking them.
            levelupOnBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            levelupOnBtnObj.GetComponent<Button>().onClick.AddListener(() => { btnLevlup(); });
            // The cost label is looked up under the button's "moneyText" child, replacing whatever
            // was assigned in the inspector.
            levelupOnCostText = levelupOnBtnObj.transform.Find("moneyText").GetComponent<Text>();
        }

        if(equipBtnObj != null)
        {
            equipBtnObj.SetActive(false);
            equipBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            equipBtnObj.GetComponent<Button>().onClick.AddListener(() => { btnClickEquip(); });
        }

        if(removeBtnObj != null)
        {
            removeBtnObj.SetActive(false);
            removeBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            removeBtnObj.GetComponent<Button>().onClick.AddListener(() => { btnClickRemove(); });
        }
        

        // gameObject.name must match an ePrefabs member exactly, or Enum.Parse throws; eSpineName
        // is used only to pick the skeleton asset.
        eTowerName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), gameObject.name);
        string _towerName = string.Format("UI_Tower_Name_{0}", UserData._myTowerData[eTowerName]._myKind.ToString());
        this._txtTowerName.text = Global.getText(_towerName);

        // All stars are hidden first, then the first _starGrade children are shown, so a lower
        // grade never leaves stale stars lit; a grade above childCount makes GetChild throw.
        for (int i = 0; i < starGradeObj.transform.childCount; i++)
        {
            starGradeObj.transform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < UserData._myTowerData[eTowerName]._starGrade; i++)
        {
            starGradeObj.transform.GetChild(i).gameObject.SetActive(true);
        }

        updateTowerData();
        // 스파인 세팅
        SkeletonGraphic skeleton = gameObject.transform.Find("Frame/IMG_Icon/Tower").GetComponent<SkeletonGraphic>();
        skeleton.startingAnimation = "Idle";
        skeleton.startingLoop = true;
        skeleton.skeletonDataAsset = Global._SSdDic[eSpineName.ToString()];
        // Initialize(true) rebuilds the skeleton from the new asset, and turning the object off
        // and on runs its enable handling again, so the Idle start animation plays.
        skeleton.Initialize(true);
        skeleton.gameObject.SetActive(false);
        skeleton.gameObject.SetActive(true);
        

        // This BTN_<tower> name is what ShowLevelUpBtn hands to the level-up popup.
        this.levelupOnBtnObj.name = string.Format("BTN_{0}",this.eTowerName.ToString());  
    }

    /// <summary>
    /// Called after every change in this class and, for each child, by
    /// UITowerBoard.RefreshTextColor.
    /// </summary>
    public void updateTowerData()
    {
        eTowerName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), gameObject.name);
        _myTowerDt.getCharDB(eTowerName.ToString());

        this.myLv = UserData._myTowerData[eTowerName]._myLv;
        _myTowerDt.initData(this.myLv, UserData._myTowerData[eTowerName]._enhanceLv, 0, 0, ePrefabs.None);
        towerEnhanceLv = UserData._myTowerData[eTowerName]._enhanceLv;
        // Must run before the cost text is set below, because it loads levelupCost from the saved
        // _upgradeCost.
        refreshPriceColorText();  
        // _myDeckNum is a 1-based deck slot; 0 or less means the tower is not in the deck, so only
        // the equip button shows.
        if(UserData._myTowerData[eTowerName]._myDeckNum>0)
        {
            this.equipBtnObj.SetActive(false);
            this.removeBtnObj.SetActive(true);
        }
        else
        {
            this.removeBtnObj.SetActive(false);
            this.equipBtnObj.SetActive(true);
        }

        // 강화1 에 필요한 돈
        this.reinforce1Lv = UserData._myTowerData[eTowerName]._reinforce1Lv;
        // One more per reinforce level on top of upgradeDts row 8; for example, level 3 needs
        // CostFirst + 3.
        this.reinforce1NeedNum = DBLoader.upgradeDts[8].CostFirst + (reinforce1Lv * 1);
        // 강화2 에 필요한 돈
        this.reinforce2Lv = UserData._myTowerData[eTowerName]._reinforce2Lv;
        this.reinforce2NeedNum = DBLoader.upgradeDts[8].CostFirst + (reinforce2Lv * 1);
        // 소지수
        int _getTowerCnt = UserData._myTowerData[eTowerName]._obtainNum;
        this.enhanceLvText.text = this.towerEnhanceLv.ToString();
        this.attackPowerText.text = Util.GetNumberByKMBT(this._myTowerDt.getAttackDamage());
        this.levelText.text = UserData._myTowerData[eTowerName]._myLv.ToString();
        this.levelupOnCostText.text = Util.GetNumberByKMBT(this.levelupCost);
        SetEnhanceUI();
    }

    /// <summary>
    /// Colors the level-up price red when gold is zero or less, or below the cost; for example, 500
    /// gold against a 600 cost is red, and 600 is white.
    /// </summary>
    public void refreshPriceColorText()
    {
        {
            this.levelupCost = UserData._myTowerData[eTowerName]._upgradeCost;
            if (UserData._myRealGold <= 0 || UserData._myRealGold < this.levelupCost)
            {
                this.levelupOnCostText.color = Color.red;
            }
            else
            {
                this.levelupOnCostText.color = Color.white;
            }
        }
    }

    /// <summary>
    /// With too little gold only the click sound plays. Otherwise it counts the tap, charges the
    /// cost, raises the level by one and does the same follow-up as LevelUp.
    /// </summary>
    void btnLevlup()
    {
        if (UserData._myRealGold >= this.levelupCost)
        {
            _btnCnt++;
            // From the second affordable tap on, the popup is opened while this tap still levels
            // up.
            if (_btnCnt >= 2)
            {
                ShowLevelUpBtn();
            }

            MGSound.instance.playEff("effect_etc_coin", 1f, false);
            GameSceneClass._gUiCurrency.UpdateGold(-this.levelupCost, true);
            UserData._myTowerData[eTowerName]._myLv++;

            if (detailPopupObj != null && detailPopupObj.gameObject.activeSelf)
            {
                // The popup refresh works from the tower picked in UICursorData, so it is set
                // first.
                UICursorData._pickTowerName = eTowerName;
                detailPopupObj.refreshTowerPopupData(null, true);
            }

            // Converts the 1-based deck slot into an index; an unequipped tower gives -1 and skips
            // the re-init.
            int _deckIndex = UserData._myTowerData[eTowerName]._myDeckNum - 1;
            int _nextLevel = UserData._myTowerData[eTowerName]._myLv;

            // 덱에 등록된 몬스터의 레벨도 올려준다 
            if (_deckIndex > -1)
            {
                GameSceneClass._gMGGame._gStageManager._equipTowerEn[_deckIndex].initChar(_nextLevel, 0);
            }

            // The next price grows linearly with level; for example, CostFirst 100, CostIncrease
            // 20 and a new level of 5 give 100 + 20 × 4 = 180.
            this.levelupCost = DBLoader.upgradeDts[6].CostFirst + DBLoader.upgradeDts[6].CostIncrease * (_nextLevel - 1);
            UserData._myTowerData[eTowerName]._upgradeCost = this.levelupCost;
            // The whole tower dictionary is saved on each level-up.
            PlayerPrefEx.setDic("_myTowerData", UserData._myTowerData);
            GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
            updateTowerData();
        }
        MGSound._instance.playEff("fx_click_02", 1f);
    }

    /// <summary>
    /// Same follow-up as btnLevlup but with no gold check or charge; callers pay first. Levels are
    /// added at once, so going from level 5 by 10 gives level 15 and a cost of CostFirst + 14 ×
    /// CostIncrease.
    /// </summary>
    public void LevelUp(int plusLv)
    {
        UserData._myTowerData[eTowerName]._myLv = UserData._myTowerData[eTowerName]._myLv + plusLv;

        if (detailPopupObj != null && detailPopupObj.gameObject.activeSelf)
        {
            UICursorData._pickTowerName = eTowerName;
            detailPopupObj.refreshTowerPopupData(null, true);
        }

        int _deckIndex = UserData._myTowerData[eTowerName]._myDeckNum - 1;
        int _nextLevel = UserData._myTowerData[eTowerName]._myLv;

        // 덱에 등록된 몬스터의 레벨도 올려준다 
        if (_deckIndex > -1)
        {
            GameSceneClass._gMGGame._gStageManager._equipTowerEn[_deckIndex].initChar(_nextLevel, 0);
        }

        this.levelupCost = DBLoader.upgradeDts[6].CostFirst + DBLoader.upgradeDts[6].CostIncrease * (_nextLevel - 1);
        UserData._myTowerData[eTowerName]._upgradeCost = this.levelupCost;
        PlayerPrefEx.setDic("_myTowerData", UserData._myTowerData);
        GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
        updateTowerData();
    }

    public void ShowLevelUpBtn()
    {
        // The popup is placed at the level-up button's position; its three callbacks are the
        // 10-level buy, the 100-level buy and the close.
        GameSceneClass._gLevelUpBtn.OnShow(levelupOnBtnObj.transform.position , eTowerName, () =>
        {
            OnCallbackLv10();
        }, () =>
        {
            OnCallbackLv100();
        }, () =>
        {
            OnCallBackEnd();
        }, this.levelupOnBtnObj.name);

    }
    /// <summary>
    /// After a reset, two more affordable taps are needed to open the popup again.
    /// </summary>
    void OnCallBackEnd()
    {
        _btnCnt = 0;
    }
    void OnCallbackLv10()
    {
        // The price is read from the popup object and deducted here without a balance check before
        // LevelUp.
        GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv10, true);
        this.LevelUp(10);
    }
    void OnCallbackLv100()
    {
        GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv100, true);
        this.LevelUp(100);
    }
    /// <summary>
    /// Records the picked tower, closes the detail and sub popups, moves the top bar to the first
    /// sibling and calls the back-shadow handler; it does not change the deck record itself.
    /// </summary>
    public void btnClickEquip()
    {
        UICursorData._pickTowerName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), gameObject.name);
        
        GameSceneClass._gLobbyUiRoot.towerDetailPopupObj.SetActive(false);
        GameSceneClass._gLobbyUiRoot.subPopupObj.SetActive(false);
        GameSceneClass._gTopBarUiRoot.transform.SetAsFirstSibling();
        GameSceneClass._gLobbyUiRoot.btnClickBackShadowWindow();
        MGSound._instance.playEff("fx_click_02", 1f);
    }

    
    void btnClickRemove()
    {
        UICursorData._pickTowerName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), gameObject.name);
        // After the lobby root's removeTower, updateTowerData reads the saved record again to
        // choose between the equip and remove buttons.
        UICursorData._pickTowerIdx = -1;
        GameSceneClass._gLobbyUiRoot.removeTower();

        updateTowerData();
        MGSound._instance.playEff("fx_click_02", 1f);
    }
    // 타워 강화 클릭 이벤트
    public void OnClickEnhanceUp()
    {
        // Base cost at level 0 is 1 stone; otherwise it is 1 plus GetSumNfromM(0, level - 1) times
        // TowerEhncIncrese, rounded.
        double needStone = System.Math.Round(1d + Util.GetSumNfromM(0d, towerEnhanceLv - 1d) * DBLoader.rewardDts[0].TowerEhncIncrese);
        if (towerEnhanceLv == 0)
        {
            needStone = 1d;
        }

        // The lab bonus scales the base cost up and rounds it up; for example, a base of 1 with 2
        // lab upgrades at 0.1 each gives Ceiling(1 × 1.2) = 2.
        needStone = System.Math.Ceiling(needStone * (1f + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));

        // Too few stones means nothing happens, not even a sound.
        if (UserData._myRealEnhanceStone >= needStone)
        {
            UICursorData._pickTowerName = eTowerName;
            GameSceneClass._gUiCurrency.UpdateEnhanceStone(-needStone, true);
            UserData._myTowerData[eTowerName]._enhanceLv++;
            UserData._myTowerData[eTowerName]._accumulatedStone += (int)needStone;
            // Runs after the increment so towerEnhanceLv, the label and the next stone cost
            // reflect the new level.
            updateTowerData();
            detailPopupObj.refreshTowerPopupData(null,false);
            GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
            MGSound._instance.playEff("gt_sfx_main_levelup", 1f, false);
        }
    }
    /// <summary>
    /// Repeats the OnClickEnhanceUp cost formula; if the two differ, the shown price will not match
    /// the charged one.
    /// </summary>
    public void SetEnhanceUI()
    {
        double needStone = System.Math.Round(1d + Util.GetSumNfromM(0d, towerEnhanceLv - 1d) * DBLoader.rewardDts[0].TowerEhncIncrese);
        if (towerEnhanceLv == 0)
        {
            needStone = 1d;
        }
        needStone = System.Math.Ceiling(needStone * (1f + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));
        _txtNeedStone.text = Util.GetNumberByKMBT(needStone);

        if (UserData._myRealEnhanceStone >= needStone)
        {
            _btnEnhance.GetComponent<Image>().sprite = MGRes.instance._enhanceBtn;
            _txtNeedStone.color = Color.white;
        }
        else
        {
            // The button is not disabled here; it only looks gray, and a tap does nothing until
            // enough stones are held.
            _btnEnhance.GetComponent<Image>().sprite = _sprGrayBtn;
            _txtNeedStone.color = Color.red;
        }
    }
    public Sprite _sprGrayBtn;
    public Sprite _sprGreenBtn;
}
