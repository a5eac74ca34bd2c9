/*
 * Drives one minion row in the lobby upgrade list. Awake replaces _btnUpgrade and _imgGreenBtn
 * with the Button and Image on this object, disables both, and wires the two click handlers.
 * OnEnable schedules CheckLock, which draws the row and enables upgrading once the barrack has
 * unlocked the unit, and later allows the lock button to respond. A single upgrade spends gold for
 * one level. Repeated taps bring up the shared level-up button, whose callbacks add 10 or 100
 * levels. Enhancing spends stones. Every change redraws the row and refreshes the lobby board's
 * text colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyMinionCell : MonoBehaviour
{
    public Text _txtLv;
    public Text _txtAttack;
    public Text _txtPrice;
    public Text _txtEnhance;
    public Text _txtEnhanceLv;
    public GameObject _lockObj;

    public Button _btnUpgrade;
    public Button _btnEnhance;
    public Image _imgGreenBtn;
    /// <summary>
    /// Selects this row's data in UserData, DBLoader and the stage manager.
    /// </summary>
    public ePrefabs _minionType;

    /// <summary>
    /// Set by a lock-button click and cleared 0.3 s later, so repeated clicks within that window do
    /// nothing.
    /// </summary>
    bool _lockBtn;
    /// <summary>
    /// Stays false until 1 s after enabling. OnClickLockBtn ignores clicks until then.
    /// </summary>
    private bool _btnEnable;
    /// <summary>
    /// Counts upgrade taps until OnCallBackEnd resets it when the level-up button flow ends.
    /// </summary>
    private int _btnCnt;

    private void Awake()
    {
        // Any inspector-assigned button and image are replaced here. Both stay disabled until
        // CheckLock finds the unit unlocked.
        _btnUpgrade = GetComponent<Button>();
        _imgGreenBtn = GetComponent<Image>();
        _imgGreenBtn.enabled = false;
        _btnUpgrade.enabled = false;

        _txtAttack.text = string.Empty;
        _txtLv.text = "0";
        _txtEnhanceLv.text = "0";

        _btnUpgrade.onClick.RemoveAllListeners();
        _btnEnhance.onClick.RemoveAllListeners();
        _btnUpgrade.onClick.AddListener(() =>
        {
            OnClickUpgrade();
        });

        _btnEnhance.onClick.AddListener(() =>
        {
            OnClickEnhanceUpgrade();
        });

        

    }

    private void OnEnable()
    {
        // CheckLock runs 0.1 s after enabling. Its own guards cover the cell having been destroyed
        // or deactivated by then.
        Util.CallFuncAfterTime(0.1f, () =>
        {
            CheckLock();
        });

        // Lock-button clicks start working 1 s after the cell is enabled.
        Util.CallFuncAfterTime(1f, () =>
        {
            _btnEnable = true;
        });
    }

    public void DrawCell()
    {
        _txtLv.text = string.Format("{0}", UserData.GetMinionLevel(_minionType));

        int minionIndex = 0;

        // Maps the type to its row in DBLoader.upgradeDts: Bow 1, Sword 2, Bomb 3, Catapult 4. Any
        // other type uses row 0.
        switch (_minionType)
        {
            case ePrefabs.MinionHumanBow:
                minionIndex = 1;
                break;
            case ePrefabs.MinionHumanSword:
                minionIndex = 2;
                break;
            case ePrefabs.MinionHumanBomb:
                minionIndex = 3;
                break;
            case ePrefabs.MinionCatapult:
                minionIndex = 4;
                break;
        }

        // The next level costs CostFirst + CostIncrease × (level − 1). For example, at level 5
        // with 100 and 20, the cost is 100 + 20 × 4 = 180.
        int needGold = DBLoader.upgradeDts[minionIndex].CostFirst +
            DBLoader.upgradeDts[minionIndex].CostIncrease * (UserData.GetMinionLevel(_minionType) - 1);

        // Price shows red when current gold cannot cover it and white otherwise.
        if (UserData._myRealGold < needGold)
        {
            _txtPrice.color = Color.red;
        }
        else
        {
            _txtPrice.color = Color.white;
        }

        _txtPrice.text = Util.GetThousandCommaText(needGold);

        if (GameSceneClass._gMGGame != null && GameSceneClass._gMGGame._gStageManager != null)
        {
            _txtAttack.text = Util.GetNumberByKMBT(GameSceneClass._gMGGame._gStageManager.GetMinionAttackPower(_minionType));
        }

        SetEnhanceText();
    }

    public void CheckLock()
    {
        // this == null catches a component destroyed before the delayed call fires, since Unity
        // reports destroyed objects as equal to null.
        if (this == null || !gameObject.activeSelf) return;
        if (_imgGreenBtn == null) return;

        // A unit not yet unlocked in the barrack stays as Awake left it: disabled and with
        // placeholder texts.
        if (UserTownData.GetBarrackUnitCheck(_minionType))
        {
            if (_lockObj != null)
                _lockObj.SetActive(false);

            _imgGreenBtn.enabled = true;
            _btnUpgrade.enabled = true;

            DrawCell();
        }
    }
    public void OnClickUpgrade()
    {
       
        

        // Uses the same row mapping and cost formula as DrawCell, so the gold charged matches the
        // price shown.
        int minionIndex = 0;

        switch (_minionType)
        {
            case ePrefabs.MinionHumanBow:
                minionIndex = 1;
                break;
            case ePrefabs.MinionHumanSword:
                minionIndex = 2;
                break;
            case ePrefabs.MinionHumanBomb:
                minionIndex = 3;
                break;
            case ePrefabs.MinionCatapult:
                minionIndex = 4;
                break;
        }

        int needGold = DBLoader.upgradeDts[minionIndex].CostFirst +
              DBLoader.upgradeDts[minionIndex].CostIncrease * (UserData.GetMinionLevel(_minionType) - 1);

        // Without enough gold the tap returns before the sound, the charge or the tap count.
        if (UserData._myRealGold < needGold)
        {
            
            return;
        }

       

        _btnCnt++;
        MGSound.instance.playEff("effect_etc_coin");

        GameSceneClass._gUiCurrency.UpdateGold(-needGold, true);
        UserData.SetMinionLevel(_minionType, UserData.GetMinionLevel(_minionType) + 1);

        if (_minionType == ePrefabs.MinionHumanBow)
        {
            // Bow upgrades also create one bow man, passing the level held in
            // UserData._BowManData.
            GameSceneClass._gMGGame._gStageManager.createOneBowMan(UserData._BowManData.lv);
        }
        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(_minionType);
        DrawCell();

        // Level is read after the increment. Below level 9, the level-up button appears after 9
        // taps, and from level 9 on after 2. For example, at level 12 the second tap brings it up.
        int tapsNeeded = 2;
        if (UserData.GetMinionLevel(_minionType) < 9) { tapsNeeded = 9; }
        
        if (_btnCnt >= tapsNeeded)
        {
            // Hands over the callbacks for buying 10 or 100 levels and for the end of the flow.
            GameSceneClass._gLevelUpBtn.OnShow(_btnUpgrade.transform.position, _minionType,
                OnCallbackLv10, OnCallbackLv100, OnCallBackEnd, _btnUpgrade.name);
        }

        GameSceneClass._gLevelUpBtn.SettingTextColor();

        GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
    }

    private void OnCallBackEnd()
    {
        _btnCnt = 0;
    }

    private void OnCallbackLv10()
    {
        // Charges the level-up button's _priceLv10 and adds 10 levels. Bow and sword also refresh
        // their skins.
        GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv10, true);
        UserData.SetMinionLevel(_minionType, UserData.GetMinionLevel(_minionType) + 10);

        if (_minionType == ePrefabs.MinionHumanBow)
        {
            GameSceneClass._gMGGame._gStageManager.UpdateBowManSkin();
        }

        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(_minionType);

        if (_minionType == ePrefabs.MinionHumanSword)
        {
            GameSceneClass._gMGGame._gStageManager.UpdateFootManSkin();
        }
        
        DrawCell();
        GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
    }

    private void OnCallbackLv100()
    {
        // Same steps as OnCallbackLv10, but with _priceLv100 and 100 levels.
        GameSceneClass._gUiCurrency.UpdateGold(-GameSceneClass._gLevelUpBtn._priceLv100, true);
        UserData.SetMinionLevel(_minionType, UserData.GetMinionLevel(_minionType) + 100);

        if (_minionType == ePrefabs.MinionHumanBow)
        {
            GameSceneClass._gMGGame._gStageManager.UpdateBowManSkin();
        }

        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(_minionType);

        if (_minionType == ePrefabs.MinionHumanSword)
        {
            GameSceneClass._gMGGame._gStageManager.UpdateFootManSkin();
        }
        DrawCell();
        GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
    }

    private void SetEnhanceText()
    {
        var md = UserData.GetMinionData(_minionType);
        // Base stone cost is 1 + Util.GetSumNfromM(0, enhanceLv − 1) × MinionEhncIncrese, rounded.
        var stoneNum = System.Math.Round(1 + (Util.GetSumNfromM(0, md.enhanceLv - 1) * DBLoader.rewardDts[0].MinionEhncIncrese));

        // At enhance level 0 the base cost is fixed at 1.
        if(md.enhanceLv == 0)
        {
            stoneNum = 1;
        }

        // The bldg_lab_05 upgrade count scales the base cost, which is then rounded up. For
        // example, base 5 with 2 upgrades at 0.1 gives ceil(5 × 1.2) = 6.
        var finalStoneNum = (int)System.Math.Ceiling(stoneNum * (1 + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));

        _txtEnhance.text = Util.GetNumberByKMBT(finalStoneNum);
        _txtEnhanceLv.text = string.Format("{0}", md.enhanceLv);

        // When there are enough stones, the button gets the enhance sprite and white text.
        // Otherwise it gets the gray sprite and red text.
        if (UserData._myRealEnhanceStone >= finalStoneNum)
        {
            _btnEnhance.GetComponent<Image>().sprite = MGRes.instance._enhanceBtn;
            _txtEnhance.color = Color.white;
        }
        else
        {
            _btnEnhance.GetComponent<Image>().sprite = MGRes.instance._grayBtn;
            _txtEnhance.color = Color.red;
        }
    }

    public void OnClickEnhanceUpgrade()
    {
        // Same formula as SetEnhanceText, so the stones charged equal the number shown.
        var md = UserData.GetMinionData(_minionType);
        var stoneNum = System.Math.Round(1 + (Util.GetSumNfromM(0, md.enhanceLv - 1) * DBLoader.rewardDts[0].MinionEhncIncrese));

        if (md.enhanceLv == 0)
        {
            stoneNum = 1;
        }

        var finalStoneNum = (int)System.Math.Ceiling(stoneNum * (1 + (UserTownData.GetUpgradeCnt("bldg_lab_05") * DBLoader.GetBldgData("bldg_lab_05").UpgradeVal)));

        if (UserData._myRealEnhanceStone < finalStoneNum)
        {
            return;
        }

        // enhanceLv is raised on md before the stones are spent and SetMinionData is called for
        // this type.
        md.enhanceLv += 1;
        

        GameSceneClass._gUiCurrency.UpdateEnhanceStone(-finalStoneNum, true);
        UserData.SetMinionData(_minionType);

        GameSceneClass._gMGGame._gStageManager.LevelUpMinion(_minionType);
        DrawCell();

        MGSound._instance.playEff("gt_sfx_main_levelup");

        GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();

    }

    public void OnClickLockBtn()
    {
        // Ignored during the first second after enabling.
        if (_btnEnable == false) return;

        Util.CallFuncAfterTime(0.3f, () =>
        {
            _lockBtn = false;
        });

        // Acts only when the town is open (_TownOpen of 1 or more). It switches to the town view
        // and opens the barrack's building info.
        if (!_lockBtn)
        {
            if (UserData._TownOpen >= 1)
            {
                _lockBtn = true;

                GameSceneClass._gTownSubUi.changeTown();
                GameSceneClass._gTownUiRoot.OnShowBldgInfo("bldg_barrack", true);
            }
        }

    }
}
