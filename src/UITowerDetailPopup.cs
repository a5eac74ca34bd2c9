/*
 * Fills the detail popup for the tower named in UICursorData._pickTowerName and runs its two
 * reinforce upgrades. refreshTowerPopupData reads that tower's levels from UserData._myTowerData,
 * loads the matching base data into _myTowerDt and calls updateTowerDetailPopup, which sets the
 * labels and, through SetText, the costs and button sprites. A reinforce click spends jewels and
 * wood and raises one level. reinforceTower then refreshes the popup, re-initialises the tower if
 * it is in the deck, updates the opening card and saves all tower data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TitanTower.Upgrade;
using Spine.Unity;
using UnityEngine.UI;

public class UITowerDetailPopup : MonoBehaviour
{
    StringBuilder _mySb;

    public Text enhanceLvText;

    public Text nameText;

    public Text detailText;

    public Text reinforce1LvText;

    public Text reinforce1StatText;

    public Text reinforce1DetailText;

    public Text reinforce1NumText;

    public Text reinforce2LvText;

    public Text reinforce2StatText;

    public Text reinforce2DetailText;

    public Text reinforce2NumText;

    public SkeletonGraphic picSkelGrap;

    public SkeletonGraphic enhanceEffGrap;

    public Button reinforceing1OnButton;

    public Button reinforceing2OnButton;

    public Button closeButton;

    public GameObject _res1;

    public GameObject _res2;

    public Text _towerDamageText;

    public Text _towerHitSpeedText;

    public Text _towerRangeText;

    public Text _towerTargetText;

    public Text _towerTargetCountText;

    public Text _towerSetTitleText;

    public Text _towerSetName1Text;

    public Text _towerSetName2Text;

    public Text _towerSetEffText;

    public Text _towerSetDescrpText;

    /// <summary>
    /// One instance is reused for every tower shown; each refresh reloads it from the database
    /// entry and the current levels.
    /// </summary>
    MyCharacterData _myTowerDt;

    /// <summary>
    /// Copies of the picked tower's levels, taken in refreshTowerPopupData. SetText and the click
    /// handlers price against these copies, so a refresh must follow any level change.
    /// </summary>
    int pickTowerLv, towerEnhanceLv;
    int reinforce1Lv, reinforce2Lv;

    int enhanceNeedNum, enhanceNeedNum2;
    int reinforce1NeedNum, reinforce2NeedNum;

    /// <summary>
    /// The card that opened the popup. Calls with a null card keep the previous one, so a reinforce
    /// still updates that card.
    /// </summary>
    UIShowTowerBtn _towerBtnObj;

    private void Awake()
    {
        _mySb = new StringBuilder();

        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => closeBtnClick());

        reinforceing1OnButton.onClick.RemoveAllListeners();
        reinforceing1OnButton.onClick.AddListener(() => reinforceing1BtnClick());

        reinforceing2OnButton.onClick.RemoveAllListeners();
        reinforceing2OnButton.onClick.AddListener(() => reinforceing2BtnClick());

        // Created here, so the null check in refreshTowerPopupData only stops calls made before
        // Awake has run.
        _myTowerDt = new MyCharacterData();
    }

    private void OnEnable()
    {
        refreshTowerPopupData(null);
    }

    public void refreshTowerPopupData(GameObject towerCard, bool sort = true)
    {
        if (_myTowerDt == null)
        {
            return;
        }
        // Moving the top bar to first sibling draws it behind the rest of its parent's UI;
        // closeBtnClick moves it back to last.
        if (sort)
        {
            GameSceneClass._gTopBarUiRoot.transform.SetAsFirstSibling();
        }

        if (towerCard != null)
        {
            _towerBtnObj = towerCard.GetComponent<UIShowTowerBtn>();
        }


        _myTowerDt.getCharDB(UICursorData._pickTowerName.ToString());

        pickTowerLv = UserData._myTowerData[UICursorData._pickTowerName]._myLv;

        reinforce1Lv = UserData._myTowerData[UICursorData._pickTowerName]._reinforce1Lv;
        // Upgrade row 8's CostFirst plus the current level; for example, CostFirst 3 at level 2
        // gives 5. A reinforce click subtracts this from the tower's obtained count.
        reinforce1NeedNum = DBLoader.upgradeDts[8].CostFirst + reinforce1Lv;

        reinforce2Lv = UserData._myTowerData[UICursorData._pickTowerName]._reinforce2Lv;
        reinforce2NeedNum = DBLoader.upgradeDts[8].CostFirst + reinforce2Lv;

        towerEnhanceLv = UserData._myTowerData[UICursorData._pickTowerName]._enhanceLv;

        _myTowerDt.initData(pickTowerLv, towerEnhanceLv, reinforce1Lv, reinforce2Lv);

        updateTowerDetailPopup();
    }

    public void SetText()
    {
        // Cost is the star-grade row's CostFirst times the next level: CostFirst 50 at level 2
        // costs 150 jewels and 150 wood.
        reinforce1NumText.text = (DBLoader.GetUpgradeData("TowerReinforce" + UserData._myTowerData[UICursorData._pickTowerName]._starGrade).CostFirst * (reinforce1Lv + 1)).ToString();
        reinforce2NumText.text = (DBLoader.GetUpgradeData("TowerReinforce" + UserData._myTowerData[UICursorData._pickTowerName]._starGrade).CostFirst * (reinforce2Lv + 1)).ToString();
        int R1Cost = DBLoader.GetUpgradeData("TowerReinforce" + UserData._myTowerData[UICursorData._pickTowerName]._starGrade).CostFirst * (reinforce1Lv + 1);
        int R2Cost = DBLoader.GetUpgradeData("TowerReinforce" + UserData._myTowerData[UICursorData._pickTowerName]._starGrade).CostFirst * (reinforce2Lv + 1);

        // A button turns gray when either resource is short. The click handlers read the gray
        // sprite as disabled.
        if (UserData._myJewel < R1Cost || UserData._myWood < R1Cost)
        {
            reinforceing1OnButton.image.sprite = MGRes.instance._grayBtn;
        }
        else
        {
            reinforceing1OnButton.image.sprite = MGRes.instance._blueBtn;
        }
        if (UserData._myJewel < R2Cost || UserData._myWood < R2Cost)
        {
            reinforceing2OnButton.image.sprite = MGRes.instance._grayBtn;
        }
        else
        {
            reinforceing2OnButton.image.sprite = MGRes.instance._blueBtn;
        }


        // Level 10 or more overrides the cost check: the button stays gray, the cost reads MAX and
        // _res1 is hidden.
        if (reinforce1Lv >= 10)
        {
            reinforceing1OnButton.image.sprite = MGRes.instance._grayBtn;
            reinforce1NumText.text = "MAX";
            _res1.SetActive(false);
        }
        else
        {
            _res1.SetActive(true);
        }
        if (reinforce2Lv >= 10)
        {
            reinforceing2OnButton.image.sprite = MGRes.instance._grayBtn;
            reinforce2NumText.text = "MAX";
            _res2.SetActive(false);
        }
        else
        {
            _res2.SetActive(true);
        }
    }
    void updateTowerDetailPopup()
    {
        towerEnhanceLv = UserData._myTowerData[UICursorData._pickTowerName]._enhanceLv;

        _mySb.Remove(0, _mySb.Length);
        // The name key uses the tower's kind, while the description and set keys below use the
        // picked name.
        _mySb.AppendFormat("UI_Tower_Name_{0}", UserData._myTowerData[UICursorData._pickTowerName]._myKind.ToString());
        nameText.text = Global.getText(_mySb.ToString());

        picSkelGrap.startingAnimation = "Attack";
        picSkelGrap.startingLoop = true;

        picSkelGrap.skeletonDataAsset = Global._SSdDic[UICursorData._pickTowerName.ToString()];
        // Reinitialising with the new skeleton data and toggling the object off and on restarts
        // the looping Attack animation for the picked tower.
        picSkelGrap.Initialize(true);

        picSkelGrap.gameObject.SetActive(false);
        picSkelGrap.gameObject.SetActive(true);

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Tower_Description_{0}", UICursorData._pickTowerName.ToString());
        detailText.text = Global.getText(_mySb.ToString());

        SetText();

        enhanceLvText.text = towerEnhanceLv.ToString();

        _mySb.Remove(0, _mySb.Length);
        float extraDamage = _myTowerDt.getAttackDamage();
        extraDamage -= _myTowerDt.getBaseAttackDamage();

        // Example: damage 12.5 over a base of 10 shows "10 +2.5". With no bonus, a single number
        // is shown with at most one decimal.
        if (extraDamage != 0)
        {
            _mySb.AppendFormat("{0} +{1}", _myTowerDt.getBaseAttackDamage().ToString("0.#"), extraDamage.ToString("0.#")); //기초 데미지(
        }
        else
        {
            _mySb.AppendFormat("{0}", _myTowerDt.getAttackDamage().ToString("0.#")); //기초 데미지
        }
        _towerDamageText.text = _mySb.ToString();

        // The interval is the Attack animation's length plus the after-attack delay, shown 0.05 s
        // shorter: 1.0 + 0.55 shows "1.5s".
        float duration = picSkelGrap.skeletonDataAsset.GetSkeletonData(true).FindAnimation("Attack").duration;

        float hitInterval = (duration + _myTowerDt.getAttackAfterDelay());
        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("{0}s", (hitInterval - 0.05f).ToString("0.#")); // 기초 공격 속도
        _towerHitSpeedText.text = _mySb.ToString();
        _towerRangeText.text = _myTowerDt.getAttackRange().ToString(); // 기초 사정거리

        // Only the exact string Melee selects the first description; any other attack type gets
        // the second.
        if (_myTowerDt.getAttackType().Equals("Melee"))//근접 ? 원거리
        {
            _towerTargetText.text = Global.getText("UI_Stat_Description_1");
        }
        else
        {
            _towerTargetText.text = Global.getText("UI_Stat_Description_2");
        }

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("{0}", _myTowerDt.getAttackMaxCount());
        _towerTargetCountText.text = _mySb.ToString();

        // Hidden first so that the "+n" label shows only for levels above 0, and no label from a
        // previously shown tower lingers.
        reinforce1LvText.gameObject.SetActive(false);
        if (reinforce1Lv > 0)
        {
            reinforce1LvText.gameObject.SetActive(true);
            reinforce1LvText.text = "+" + reinforce1Lv.ToString();
        }

        reinforce1StatText.text = _myTowerDt.getReinforceStrData(_myTowerDt.getBaseDt().Reinforce1);

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Detail_Popup_RF_{0}", _myTowerDt.getBaseDt().Reinforce1);
        reinforce1DetailText.text = Global.getText(_mySb.ToString());

        reinforce2LvText.gameObject.SetActive(false);
        if (reinforce2Lv > 0)
        {
            reinforce2LvText.gameObject.SetActive(true);
            reinforce2LvText.text = "+" + reinforce2Lv.ToString();
        }

        reinforce2StatText.text = _myTowerDt.getReinforceStrData(_myTowerDt.getBaseDt().Reinforce2);

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Detail_Popup_RF_{0}", _myTowerDt.getBaseDt().Reinforce2);
        reinforce2DetailText.text = Global.getText(_mySb.ToString());

        // The effect graphic is hidden on every refresh.
        enhanceEffGrap.gameObject.SetActive(false);


        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Tower_Set_Name_{0}", UICursorData._pickTowerName.ToString());
        _towerSetTitleText.text = Global.getText(_mySb.ToString());

        _mySb.Remove(0, _mySb.Length);
        // The tower name is appended straight after List1 and List2 with no underscore, unlike the
        // other keys.
        _mySb.AppendFormat("UI_Tower_Set_List1{0}", UICursorData._pickTowerName.ToString());
        _towerSetName1Text.text = Global.getText(_mySb.ToString());

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Tower_Set_List2{0}", UICursorData._pickTowerName.ToString());
        _towerSetName2Text.text = Global.getText(_mySb.ToString());

        _towerSetEffText.text = Global.getText("UI_Tower_Common_Set_Effect");

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Tower_Set_{0}", UICursorData._pickTowerName.ToString());
        _towerSetDescrpText.text = Global.getText(_mySb.ToString());
    }

    void closeBtnClick()
    {
        // Hides this popup and its lobby entries, and puts the top bar back in front by making it
        // last sibling.
        gameObject.SetActive(false);
        GameSceneClass._gLobbyUiRoot.towerDetailPopupObj.SetActive(false);
        GameSceneClass._gLobbyUiRoot.subPopupObj.SetActive(false);
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
        MGSound._instance.playEff("fx_click_02");
    }

    void reinforceing1BtnClick()
    {
        // Returns without spending anything when SetText left the button gray.
        if(reinforceing1OnButton.image.sprite == MGRes.instance._grayBtn)
        {
            return;
        }

        // Prices against reinforce1Lv as cached by the last refresh, and takes the same amount
        // from both jewels and wood.
        int priceJewel = DBLoader.GetUpgradeData("TowerReinforce" + UserData._myTowerData[UICursorData._pickTowerName]._starGrade).CostFirst * (reinforce1Lv + 1);
        GameSceneClass._gUiCurrency.UpdateJewel(-priceJewel, true);
        GameSceneClass._gUiCurrency.UpdateWood(-priceJewel, true);
        UserData._myTowerData[UICursorData._pickTowerName]._reinforce1Lv++;
        // Subtracts reinforce1NeedNum, which was computed from the level before this increment.
        UserData._myTowerData[UICursorData._pickTowerName]._obtainNum -= reinforce1NeedNum;

        reinforceTower();
    }

    void reinforceing2BtnClick()
    {
        if (reinforceing2OnButton.image.sprite == MGRes.instance._grayBtn)
        {
            return;
        }

        int priceJewel = DBLoader.GetUpgradeData("TowerReinforce" + UserData._myTowerData[UICursorData._pickTowerName]._starGrade).CostFirst * (reinforce2Lv + 1);
        GameSceneClass._gUiCurrency.UpdateJewel(-priceJewel, true);
        GameSceneClass._gUiCurrency.UpdateWood(-priceJewel, true);
        UserData._myTowerData[UICursorData._pickTowerName]._reinforce2Lv++;
        UserData._myTowerData[UICursorData._pickTowerName]._obtainNum -= reinforce2NeedNum;

        reinforceTower();
    }

    void reinforceTower()
    {
        // Runs first, so the text, the cached levels and the button state reflect the new level
        // before the tower is re-initialised and saved.
        refreshTowerPopupData(null);

        // A _myDeckNum of 0 gives -1, which skips re-initialising an equipped tower; a _myDeckNum
        // of 1 maps to slot 0.
        int deckIndex = UserData._myTowerData[UICursorData._pickTowerName]._myDeckNum - 1;
        int myLv = UserData._myTowerData[UICursorData._pickTowerName]._myLv;
        int enhanceLv = UserData._myTowerData[UICursorData._pickTowerName]._enhanceLv;
        // These locals shadow the fields of the same name and hold the values just stored in
        // UserData.
        int reinforce1Lv = UserData._myTowerData[UICursorData._pickTowerName]._reinforce1Lv;
        int reinforce2Lv = UserData._myTowerData[UICursorData._pickTowerName]._reinforce2Lv;

        if (deckIndex > -1)
        {
            GameSceneClass._gMGGame._gStageManager._equipTowerEn[deckIndex].initTower(myLv, enhanceLv, reinforce1Lv, reinforce2Lv);
        }
        if (_towerBtnObj != null)
        {
            _towerBtnObj.updateTowerData();
        }

        // Saves the whole tower dictionary, not just this entry.
        PlayerPrefEx.setDic("_myTowerData", UserData._myTowerData);

        MGSound._instance.playEff("gt_sfx_main_levelup");
    }
}
