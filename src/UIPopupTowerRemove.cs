/*
 * Tower removal popup for the tower in UICursorData._pickTowerName. On enable it previews the
 * tower and computes a refund from its upgrade cost, reinforce levels and accumulated stones,
 * using divisors that depend on star grade. btnRemove destroys the tower's lobby grid entry,
 * clears its deck slot, resets its TowerData to unowned level 1, saves, refreshes the tower view,
 * closes the related popups and pays the refund computed in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Spine.Unity;

public class UIPopupTowerRemove : UIPopup
{
    StringBuilder _mySb;

    public Text _goldText;
    public Text _woodText;
    public Text _oreText;
    public Text _enhanceStoneText;

    public SkeletonGraphic picSkelGrap;

    public Button _removeBtn;
    public Button _closeBtn;

    /// <summary>
    /// Refund divisors, reassigned per star grade in OnEnable; a grade outside 1 to 3 keeps the
    /// values from the last enable.
    /// </summary>
    int GOLD_STD_VAL = 2;
    int WOOD_STD_VAL = 10;
    int ORE_STD_VAL = 10;
    int ENHANCESTONE_STD_VAL = 2;

    int rewardGold = 0;
    int rewardWood = 0;
    int rewardOre = 0;
    int rewardEnhanceStone = 0;

    TowerData _towerDt;

    public UIPopupTowerRemove() : base()
    {

    }

    public override void Awake()
    {
        base.Awake();

        _mySb = new StringBuilder();

        _removeBtn.onClick.RemoveAllListeners();
        _removeBtn.onClick.AddListener(() =>
        {
            btnRemove();
        });
    }

    public override void OnEnable()
    {
        base.OnEnable();

        picSkelGrap.startingAnimation = "Idle";
        picSkelGrap.startingLoop = true;
        picSkelGrap.skeletonDataAsset = Global._SSdDic[UICursorData._pickTowerName.ToString()];
        picSkelGrap.Initialize(true);
        // Toggling the object off and on after Initialize makes it show the newly assigned
        // skeleton asset.
        picSkelGrap.gameObject.SetActive(false);
        picSkelGrap.gameObject.SetActive(true);

        _towerDt = UserData._myTowerData[UICursorData._pickTowerName];


        if (_towerDt._starGrade == 1)
        {
            GOLD_STD_VAL = 2;
            WOOD_STD_VAL = 10;
            ORE_STD_VAL = 10;
            ENHANCESTONE_STD_VAL = 2;
        }
        else if (_towerDt._starGrade == 2)
        {
            GOLD_STD_VAL = 2;
            WOOD_STD_VAL = 5;
            ORE_STD_VAL = 5;
            ENHANCESTONE_STD_VAL = 2;
        }
        else if (_towerDt._starGrade == 3)
        {
            GOLD_STD_VAL = 2;
            WOOD_STD_VAL = 2;
            ORE_STD_VAL = 2;
            ENHANCESTONE_STD_VAL = 2;
        }

        //환급 할 양
        rewardGold = rewardWood = rewardOre = rewardEnhanceStone = 0;

        //골드 하나 환급
        rewardGold = _towerDt._upgradeCost / GOLD_STD_VAL;

        int upgradeAdd = DBLoader.upgradeDts[7].CostFirst;

        // The multiplication comes before the division, e.g. reinforce levels 3 and 2 with
        // upgradeAdd 40 give 5 × 40 / 2 = 100; wood with divisor 10 is then 4 + 100 = 104.
        int upgradeVal = (_towerDt._reinforce1Lv + _towerDt._reinforce2Lv) * upgradeAdd / 2;

        //나무 하나 환급
        rewardWood = upgradeAdd / WOOD_STD_VAL + upgradeVal;
        //철 하나 환급
        rewardOre = upgradeAdd / ORE_STD_VAL + upgradeVal;
        //강화석 환급
        rewardEnhanceStone = UserData._myTowerData[UICursorData._pickTowerName]._accumulatedStone / ENHANCESTONE_STD_VAL;

        _goldText.text = rewardGold.ToString();
        _woodText.text = rewardWood.ToString();
        _oreText.text = rewardOre.ToString();
        _enhanceStoneText.text = rewardEnhanceStone.ToString();
    }

    void btnRemove()
    {
        // 그리드로 조절.
        GameObject towerDeckObj = GameSceneClass._gLobbyUiRoot._gridTowerObj.transform.Find(_towerDt._myKind.ToString()).gameObject;
        // Destroy takes effect at the end of the frame, so detaching now keeps the entry out of
        // the grid's layout and lookups in the meantime.
        Destroy(towerDeckObj);
        towerDeckObj.transform.SetParent(null);

        // Deck numbers are 1-based and 0 means the tower is not in the deck, hence the index minus
        // 1.
        if (_towerDt._myDeckNum > 0)
        {
            UserData._myTowerDeckList[_towerDt._myDeckNum - 1] = ePrefabs.None;
            GameSceneClass._gMGGame._gStageManager._equipTowerEn[_towerDt._myDeckNum - 1].setActive(false);
            _towerDt._myDeckNum = 0;
            UserData._myTowerData[UICursorData._pickTowerName]._myDeckNum = 0;

            PlayerPrefEx.setList<ePrefabs>("_myTowerDeckList", UserData._myTowerDeckList);
        }

        TowerData towerData = UserData._myTowerData[UICursorData._pickTowerName];
        towerData._bOwned = false;
        towerData._myLv = 1;
        // With _myLv just set to 1, this reduces to upgradeDts[6].CostFirst.
        towerData._upgradeCost = DBLoader.upgradeDts[6].CostFirst + (towerData._myLv - 1) * DBLoader.upgradeDts[6].CostIncrease;
        towerData._obtainNum = 0;
        towerData._myDeckNum = 0;

        towerData._enhanceLv = 0;
        towerData._reinforce1Lv = 0;
        towerData._reinforce2Lv = 0;
        towerData._enhanceNeedNum = 1;
        towerData._accumulatedStone = 0;

        PlayerPrefEx.setDic<ePrefabs, TowerData>("_myTowerData", UserData._myTowerData);

        // -1 clears the selection before the tower view is rebuilt.
        UICursorData._pickTowerIdx = -1;
        GameSceneClass._gLobbyUiRoot.towerConViewObj.initTowerView();

        gameObject.SetActive(false);
        GameSceneClass._gLobbyUiRoot.towerDetailPopupObj.SetActive(false);
        GameSceneClass._gLobbyUiRoot.subPopupObj.SetActive(false);

        // Pays the refund cached in OnEnable; the ore amount is credited as jewel.
        GameSceneClass._gUiCurrency.UpdateGold(rewardGold, true);
        GameSceneClass._gUiCurrency.UpdateWood(rewardWood, true, false);
        GameSceneClass._gUiCurrency.UpdateJewel(rewardOre, true, false);
        GameSceneClass._gUiCurrency.UpdateEnhanceStone(rewardEnhanceStone, true);

        MGSound._instance.playEff("effect_towerCrash");


    }

    public override void OnCloseFunc()
    {
        MGSound._instance.playEff("fx_click_02");
        GameSceneClass._gTopBarUiRoot.transform.SetAsFirstSibling();
    }
}
