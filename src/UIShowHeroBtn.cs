/*
 * Drives one hero card in the lobby list. It reads the hero's saved record from
 * UserData._myHeroData, using the ePrefabs value parsed from this GameObject's name, and shows
 * level, attack, enhance level, costs and deck buttons. Gold level-ups, the 10/100 bulk level-up
 * callbacks and stone enhancing all change that shared record and save it with PlayerPrefEx. They
 * then call updateHeroData, which rebuilds every label from the saved state. The level-up, equip
 * and remove buttons are wired only in InitHeroData; the enhance and lock buttons are wired in
 * Awake.
 */
using DG.Tweening;
using JsonFx.Json;
using Spine.Unity;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIShowHeroBtn : MonoBehaviour
{
    private StringBuilder _mySb;

    /// <summary>
    /// Re-parsed from gameObject.name by InitHeroData, updateHeroData and updateHeroData2;
    /// Enum.Parse throws if the name is not an ePrefabs member.
    /// </summary>
    private ePrefabs eHeroName;

    public Text attackPowerText; //공격력
    public Text levelText; //레벨
    public Text enhanceLvText;
    public Text _txtName;
    public Text _txtNeedStone;

    public GameObject levelupOnBtnObj;
    public GameObject equipBtnObj;
    public GameObject removeBtnObj;
    public GameObject fixedBtnObj;

    public Button _btnEnhanceUp;

    public Text levelupOnCostText; //레벨업 가격

    public Sprite _sprGrayBtn;
    public Sprite _sprGreenBtn;

    /// <summary>
    /// Stat calculator filled by getCharDB and initData in updateHeroData; the attack label reads
    /// from it.
    /// </summary>
    private MyCharacterData _myHeroDt;
    private int myLv;
    /// <summary>
    /// Gold price of the next single level-up. refreshPriceColorText sets it from the saved record,
    /// and it is recomputed after each level gain.
    /// </summary>
    private int levelupCost;
    private int heroEnhanceLv;
    /// <summary>
    /// Counts paid single level-ups since the bulk menu last closed; OnCallBackEnd resets it.
    /// </summary>
    private int _btnCnt;


    private UIHeroDetailPopup detailPopupObj;

    public GameObject lockObj;
    public Button lockHeroBtn;
    public Text lockNameText;
    public Text lockDetailText;

    /// <summary>
    /// Set while a lock-cover click is handled, so repeat taps are ignored until the delayed reset
    /// clears it.
    /// </summary>
    private bool _lockBtn;

    private void Awake()
    {
        this._mySb = new StringBuilder();
        this._myHeroDt = new MyCharacterData();
        // Looks up the shared detail popup once, so level and enhance changes can refresh it.
        this.detailPopupObj = GameSceneClass._gLobbyUiRoot.heroDetailPopupObj.GetComponent<UIHeroDetailPopup>();

        this._btnEnhanceUp.onClick.AddListener(() =>
        {
            this.OnClickEnhanceUp();
        });

        this.lockHeroBtn.onClick.AddListener(() =>
        {
            this.OnClickLockHero();
        });

        // The lock cover starts shown, and updateHeroData hides it only for owned heroes.
        this.lockObj.SetActive(true);
    }

    void OnEnable()
    {
        // Objects whose name contains "NewHeroUx" skip the refresh, because updateHeroData parses
        // the name as an ePrefabs value.
        if (!name.Contains("NewHeroUx"))
        {
            updateHeroData();
        }
    }

    //버튼에 필요한 경우 DB에 있는 캐릭터 정보를 불러온다.
    public void InitHeroData(ePrefabs eSpineName)
    {
        // The parameter only picks the Spine skeleton; the hero identity still comes from the
        // GameObject name.
        eHeroName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), gameObject.name);

        this.fixedBtnObj.SetActive(false);
        this._txtName.text = Global.getText(string.Format("UI_Hero_Name_{0}", eHeroName));

        if (this.levelupOnBtnObj != null)
        {
            // Listeners are cleared first, so calling InitHeroData again does not stack duplicate
            // handlers.
            this.levelupOnBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            this.levelupOnBtnObj.GetComponent<Button>().onClick.AddListener(() => { this.btnLevlup(); });
            this.levelupOnCostText = this.levelupOnBtnObj.transform.Find("moneyText").GetComponent<Text>();
        }
        if (this.equipBtnObj != null)
        {
            this.equipBtnObj.SetActive(false);
            this.equipBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            this.equipBtnObj.GetComponent<Button>().onClick.AddListener(() => { this.btnClickEquip(); });

            // Paladin can be neither equipped nor removed, so its button is made non-interactable
            // and the fixed marker is shown.
            if (this.eHeroName.Equals(ePrefabs.Paladin))
            {
                this.equipBtnObj.GetComponent<Button>().interactable = false;
                this.fixedBtnObj.SetActive(true);
            }
        }
        if (this.removeBtnObj != null)
        {
            this.removeBtnObj.SetActive(false);
            this.removeBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            this.removeBtnObj.GetComponent<Button>().onClick.AddListener(() => { this.btnClickRemove(); });

            if (this.eHeroName.Equals(ePrefabs.Paladin))
            {
                this.removeBtnObj.GetComponent<Button>().interactable = false;
                this.fixedBtnObj.SetActive(true);
            }
        }

        updateHeroData();

        // Loads the chosen skeleton into the icon with a looping Idle animation; Global._SSdDic
        // must hold a key equal to eSpineName's name.
        SkeletonGraphic sp = gameObject.transform.Find("Frame/IMG_Icon/Hero").GetComponent<SkeletonGraphic>();
        sp.startingAnimation = "Idle";
        sp.startingLoop = true;
        sp.skeletonDataAsset = Global._SSdDic[eSpineName.ToString()];
        sp.Initialize(true);
        sp.gameObject.SetActive(false);
        sp.gameObject.SetActive(true);

        // Names the level-up button after the hero; ShowLevelUpBtn passes this name to the bulk
        // level-up menu.
        this.levelupOnBtnObj.name = string.Format("BTN_{0}", eHeroName.ToString());
    }


    public void updateHeroData()
    {
        eHeroName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), gameObject.name);

        if (UserData._myHeroData[eHeroName]._bOwned)
        {
            lockObj.SetActive(false);
        }

        lockNameText.text = Global.getText(string.Format("UI_Hero_Name_{0}", eHeroName));

        // Warrior gets a different unlock hint from every other hero.
        if (eHeroName.Equals(ePrefabs.Warrior))
        {
            lockDetailText.text = Global.getText("UI_LockButtonText1");
        }
        else
        {
            lockDetailText.text = Global.getText("UI_LockButtonText2");
        }

        // DB stats are loaded before initData combines them with the saved level and enhance
        // level.
        _myHeroDt.getCharDB(eHeroName.ToString());

        myLv = UserData._myHeroData[eHeroName]._myLv;

        _myHeroDt.initData(myLv, UserData._myHeroData[eHeroName]._enhanceLv, 0, 0, eHeroName);

        // Must run before refreshStatText, which prints the levelupCost this sets.
        refreshPriceColorText();

        // A _myDeckNum above zero means the hero is in the deck, so Remove is offered instead of
        // Equip.
        if (UserData._myHeroData[eHeroName]._myDeckNum > 0)
        {
            this.equipBtnObj.SetActive(false);
            this.removeBtnObj.SetActive(true);
        }
        else
        {
            this.removeBtnObj.SetActive(false);
            this.equipBtnObj.SetActive(true);
        }

        // Runs after the deck check, so Paladin always ends with both deck buttons hidden.
        if (eHeroName == ePrefabs.Paladin)
        {
            this.equipBtnObj.SetActive(false);
            this.removeBtnObj.SetActive(false);
            this.fixedBtnObj.SetActive(true);
        }

        refreshStatText();
        SetEnhanceUI();
    }

    public void updateHeroData2()
    {
        eHeroName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), gameObject.name);


        int deckIndex = UserData._myHeroData[eHeroName]._myDeckNum - 1;
        int myLv = UserData._myHeroData[eHeroName]._myLv;
    }

    public void refreshPriceColorText()
    {
        levelupCost = UserData._myHeroData[eHeroName]._levelUpCost;

        // Red when gold cannot cover the price; the <= 0 test also makes a zero price show red
        // when gold is zero.
        if (UserData._myRealGold <= 0 || UserData._myRealGold < levelupCost)
        {
            levelupOnCostText.color = Color.red;
        }
        else
        {
            levelupOnCostText.color = Color.white;
        }
    }

    public void refreshStatText()
    {
        heroEnhanceLv = UserData._myHeroData[eHeroName]._enhanceLv;

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("{0}", _myHeroDt.getAttackDamage().ToString("##.#"));
        this.enhanceLvText.text = heroEnhanceLv.ToString();

        // Attack and cost are shortened by Util.GetNumberByKMBT. The cost uses the levelupCost
        // field, so refreshPriceColorText must have run first.
        this.attackPowerText.text = Util.GetNumberByKMBT(_myHeroDt.getAttackDamage());   //공격력
        
        this.levelText.text = UserData._myHeroData[eHeroName]._myLv.ToString();    //레벨

        this.levelupOnCostText.text = Util.GetNumberByKMBT(levelupCost);
    }

    private void btnLevlup()
    {


        // Gold is only compared here; the deduction goes through the currency UI.
        if (UserData._myRealGold >= levelupCost)
        {
            MGSound.instance.playEff("effect_etc_coin", 1);
            // The first paid level-up is only counted. From the second onward, each tap opens the
            // bulk level-up menu at this button.
            _btnCnt++;
            if (_btnCnt >= 2)
            {
                ShowLevelUpBtn();
            }

            // The current levelupCost is paid; the new price is computed only after the level
            // rises.
            GameSceneClass._gUiCurrency.UpdateGold(-levelupCost, true);

            UserData._myHeroData[eHeroName]._myLv++;

            int deckIndex = UserData._myHeroData[eHeroName]._myDeckNum - 1;
            int myLv = UserData._myHeroData[eHeroName]._myLv;

            // The popup is refreshed only while it is open, with this hero set as the picked one.
            if (detailPopupObj != null && detailPopupObj.gameObject.activeSelf)
            {
                UICursorData._pickHeroName = eHeroName;

                detailPopupObj.setHeroEnDt();
                detailPopupObj.refreshHeroPopupData(null, true);
            }
            // The price grows linearly with the new level, using upgrade row 5. With CostFirst
            // 100, CostIncrease 20 and new level 5, it is 100 + 20 × 4 = 180.
            this.levelupCost = DBLoader.upgradeDts[5].CostFirst + DBLoader.upgradeDts[5].CostIncrease * (myLv - 1);
            UserData._myHeroData[eHeroName]._levelUpCost = levelupCost;
            // Saves the whole hero dictionary; updateHeroData then redraws this card from it.
            PlayerPrefEx.setDic("_myHeroData", UserData._myHeroData);
            GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
            updateHeroData();
        }
    }

    /// <summary>
    /// Adds plusLv levels without checking or spending gold; the bulk callbacks pay before calling
    /// it.
    /// </summary>
    public void LevelUp(int plusLv)
    {
        UserData._myHeroData[eHeroName]._myLv = UserData._myHeroData[eHeroName]._myLv + plusLv;

        int deckIndex = UserData._myHeroData[eHeroName]._myDeckNum - 1;
        int myLv = UserData._myHeroData[eHeroName]._myLv;

        if (detailPopupObj != null && detailPopupObj.gameObject.activeSelf)
        {
            UICursorData._pickHeroName = eHeroName;

            detailPopupObj.setHeroEnDt();
            detailPopupObj.refreshHeroPopupData(null, true);
        }
        // Same price formula as btnLevlup, so a 10-level jump yields the price for the new level
        // directly.
        this.levelupCost = DBLoader.upgradeDts[5].CostFirst + DBLoader.upgradeDts[5].CostIncrease * (myLv - 1);
        UserData._myHeroData[eHeroName]._levelUpCost = levelupCost;
        PlayerPrefEx.setDic("_myHeroData", UserData._myHeroData);
        GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
        updateHeroData();
    }

    public void ShowLevelUpBtn()
    {
        // Opens the shared bulk level-up menu with callbacks for 10 levels, 100 levels and
        // closing.
        GameSceneClass._gLevelUpBtn.OnShow(levelupOnBtnObj.transform.position, eHeroName, OnCallbackLv10, OnCallbackLv100, OnCallBackEnd, levelupOnBtnObj.name);
    }

    private void OnCallBackEnd()
    {
        // Closing the menu restarts the counting, so the next single level-up again only counts.
        _btnCnt = 0;
    }

    private void OnCallbackLv10()
    {
        // Pays the menu's 10-level price, then applies the levels.
        GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv10, true);
        LevelUp(10);
    }
    private void OnCallbackLv100()
    {
        GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv100, true);
        LevelUp(100);
    }

    private void btnClickEquip()
    {
        MGSound._instance.playEff("fx_click_02", 1);
        UICursorData._pickHeroName = eHeroName;

        // The deck holds at most five heroes; a full deck only logs a message.
        if (UserData._myHeroDeckList.Count >= 5)
        {
            print("출전 슬롯이 꽉 찼단다.");
        }
        else
        {
            // Adds the hero, saves the list, adds it to the stage and shows its face cut before
            // redrawing the card.
            UserData._myHeroDeckList.Add(UICursorData._pickHeroName);

            PlayerPrefEx.setList("_myHeroDeckList", UserData._myHeroDeckList);

            GameSceneClass._gMGGame._gStageManager.addHero(UICursorData._pickHeroName);
            GameSceneClass._gLobbyUiRoot.SetHeroFaceCut(UICursorData._pickHeroName.ToString(), true);
            updateHeroData();
        }
    }

    private void btnClickRemove()
    {
        UICursorData._pickHeroName = eHeroName;

        // Reverses equip in the same order, then resets _myDeckNum to 0 so updateHeroData shows
        // Equip again.
        UserData._myHeroDeckList.Remove(UICursorData._pickHeroName);

        PlayerPrefEx.setList("_myHeroDeckList", UserData._myHeroDeckList);

        GameSceneClass._gMGGame._gStageManager.delHero(UICursorData._pickHeroName);
        GameSceneClass._gLobbyUiRoot.SetHeroFaceCut(UICursorData._pickHeroName.ToString(), false);

        UserData._myHeroData[eHeroName]._myDeckNum = 0;

        PlayerPrefEx.setDic("_myHeroData", UserData._myHeroData);

        updateHeroData();

        MGSound._instance.playEff("fx_click_02", 1);
    }

    public void SetEnhanceUI()
    {
        heroEnhanceLv = UserData._myHeroData[eHeroName]._enhanceLv;

        // A level-0 hero pays 1 stone. Otherwise the price is 1 plus GetSumNfromM(0, level - 1)
        // times the HeroEhncIncrese rate, rounded.
        double needStone = System.Math.Round(1f + Util.GetSumNfromM(0, heroEnhanceLv - 1) * DBLoader.rewardDts[0].HeroEhncIncrese);

        if (heroEnhanceLv == 0)
        {
            needStone = 1;
        }

        // The lab building bonus scales the price up: 10 stones with 2 upgrades and UpgradeVal 0.1
        // gives ceil(10 × 1.2) = 12. OnClickEnhanceUp repeats this formula, so both must change
        // together.
        needStone = System.Math.Ceiling(needStone * (1 + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));

        _txtNeedStone.text = Util.GetNumberByKMBT(needStone);

        // Affordable enhancing shows the enhance sprite and white text; otherwise the button is
        // gray and the text red.
        if (UserData._myRealEnhanceStone >= needStone)
        {
            this._btnEnhanceUp.GetComponent<Image>().sprite = MGRes.instance._enhanceBtn;
            this._txtNeedStone.color = Color.white;
        }
        else
        {
            this._btnEnhanceUp.GetComponent<Image>().sprite = this._sprGrayBtn;
            this._txtNeedStone.color = Color.red;
        }
    }

    public void OnClickEnhanceUp()
    {
        heroEnhanceLv = UserData._myHeroData[eHeroName]._enhanceLv;

        double needStone = System.Math.Round(1f + Util.GetSumNfromM(0, heroEnhanceLv - 1) * DBLoader.rewardDts[0].HeroEhncIncrese);

        if (heroEnhanceLv == 0)
        {
            needStone = 1;
        }

        needStone = System.Math.Ceiling(needStone * (1 + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));

        // Stones are spent only when they cover the same price SetEnhanceUI displays.
        if (UserData._myRealEnhanceStone >= needStone)
        {
            UICursorData._pickHeroName = eHeroName;

            GameSceneClass._gUiCurrency.UpdateEnhanceStone(-needStone, true);

            UserData._myHeroData[eHeroName]._enhanceLv++;
            PlayerPrefEx.setDic("_myHeroData", UserData._myHeroData);

            updateHeroData();
            this.detailPopupObj.refreshHeroPopupData(null, false);
            GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();

            MGSound._instance.playEff("gt_sfx_main_levelup", 1);
        }
    }

    private void OnClickLockHero()
    {
        // Each click schedules the flag to clear after 0.3 seconds, so a second tap inside that
        // window is ignored.
        Util.CallFuncAfterTime(0.3f, () =>
        {
            this._lockBtn = false;
        }, null);

        // The jump needs _TownOpen of at least 1; it switches to the town and opens the guild
        // building info.
        if (!this._lockBtn && UserData._TownOpen >= 1)
        {
            this._lockBtn = true;

            GameSceneClass._gTownSubUi.changeTown();
            GameSceneClass._gTownUiRoot.OnShowBldgInfo("bldg_guild", true);
        }

        Debug.LogWarning("타운 퀵 메뉴 호출");
    }
}
