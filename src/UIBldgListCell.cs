/*
 * Shows one building in the town list: its name and level, a Spine preview, the three resource
 * costs, and a countdown gauge while it is being built. MakeCell fills the display from the bound
 * Bldg. CheckTextColor then colours each cost by affordability, and its last step, CheckHallLevel,
 * can override the button when the hall level is too low. StartGage and CellReset run UpdateGage
 * under the tag "Gage_BldgCell_" plus the building number. UpdateGage polls every 0.2 seconds
 * until the build finishes, then raises the level, updates the town UI and redraws the cell.
 * OnEnable calls CellReset, so a reactivated cell picks up a running build again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using MovementEffects;
using DG.Tweening;
using Spine.Unity;

public class UIBldgListCell : MonoBehaviour
{
    public Text _txtName;
    public Text _txtGold;
    public Text _txtWood;
    public Text _txtJewel;
    public Text _txtBtn;
    public Text _txtNeedHall;
    public Sprite _btnBlack;
    public Sprite _btnGreen;
    public Sprite _btnBlue;
    public Button _btnShowPopup;

    public Bldg _bldg;
    public GameObject _goComplete;
    public GameObject _goSellLaout;
    public GameObject _goGageLaout;
    public GameObject _goNeedHallLayout;

    public RectTransform _rtGageBar;
    public Text _txtGageTime;
    public SkeletonGraphic _uiSpine;

    Sequence _seq;

    void Awake()
    {
        // Unity runs Awake before the first OnEnable, so clearing the binding here makes that
        // first CellReset do nothing until MakeCell binds a building.
        _bldg = null;

        if (_btnShowPopup == null)//비할당이고
        {
            // Uses the Button on this same object when none was assigned in the inspector.
            _btnShowPopup = GetComponent<Button>();

        }
        _btnShowPopup.onClick.AddListener(OnClickCell);
        // The build/upgrade button selects the cell just like a click on the cell itself.
        _goSellLaout.GetComponent<Button>().onClick.AddListener(OnClickCell);
    }

    void OnEnable()
    {
        CellReset();
    }

    public void CellReset()
    {
        // An _endTime of 0 or -1 means no build is running; any other value restores the gauge and
        // restarts polling.
        if (_bldg != null)
        {
            MakeCell(_bldg);
            if (_bldg._endTime != 0 && _bldg._endTime != -1)
            {
                GageSetting();
                Timing.RunCoroutine(UpdateGage(), "Gage_BldgCell_" + _bldg._bldgNo);
            }
        }
    }

    public void MakeCell(Bldg bldg)
    {
        _bldg = bldg;

        _goNeedHallLayout.SetActive(false);
        // Buildings without their own Spine asset fall back to the "bldg_storage" asset, and the
        // asset is only reassigned when it differs from the current one.
        if (Global._spineBldgDic.ContainsKey(_bldg.GetBldgData().IndexName))
        {
            if (_uiSpine.skeletonDataAsset != Global._spineBldgDic[_bldg.GetBldgData().IndexName])
                _uiSpine.skeletonDataAsset = Global._spineBldgDic[_bldg.GetBldgData().IndexName];
        }
        else if (_uiSpine.skeletonDataAsset != Global._spineBldgDic["bldg_storage"])
            _uiSpine.skeletonDataAsset = Global._spineBldgDic["bldg_storage"];

        // Clamps the level to the data's maximum so that later skin names and texts never go past
        // it.
        if (_bldg._upgradeCnt >= _bldg.GetBldgData().UpgradeCnt)
        {
            _bldg._upgradeCnt = _bldg.GetBldgData().UpgradeCnt;
        }
        // The skin is "Lv_" plus the level, and an unbuilt building (level 0) uses "Lv_1"; for
        // example, level 3 gives "Lv_3".
        _uiSpine.initialSkinName = string.Format("Lv_{0}", (_bldg._upgradeCnt > 0 ? _bldg._upgradeCnt : 1));
        _uiSpine.Initialize(true);
        // Turning the object off and on again runs its disable and enable callbacks after the
        // re-initialisation.
        _uiSpine.gameObject.SetActive(false);
        _uiSpine.gameObject.SetActive(true);


        // An unbuilt building shows its plain name; otherwise the level is prefixed, for example
        // "LV2 " followed by the name.
        if (_bldg._upgradeCnt == 0)
        {
            _txtName.text = Global.getText(_bldg.GetBldgData().IndexName);
        }
        else
        {
            _txtName.text = string.Format("LV{0} {1}", _bldg._upgradeCnt, Global.getText(_bldg.GetBldgData().IndexName));
        }

        _txtGold.text = Util.GetThousandCommaText(bldg.GetNeedGold());
        _txtWood.text = Util.GetThousandCommaText(bldg.GetNeedWood());
        _txtJewel.text = Util.GetThousandCommaText(bldg.GetNeedJewel());
        CheckTextColor();

        // At maximum level the gauge and button are hidden, the completion marker is shown, and
        // the building is stored through UserData.SetBldg.
        if (_bldg._upgradeCnt >= _bldg.GetBldgData().UpgradeCnt)
        {
            _goGageLaout.SetActive(false);
            _goSellLaout.SetActive(false);
            _goComplete.SetActive(true);

            UserData.SetBldg(_bldg);
        }
    }

    /// <summary>
    /// When the required hall level is above the upgrade count of the first entry in _myBldgData,
    /// this turns the button black and writes the requirement on both the button and the need-hall
    /// layout. MakeCell hides that layout first, so it only shows when this check enables it.
    /// </summary>
    public void CheckHallLevel()
    {
        if (_bldg.GetBldgData().RequiredHallLv > UserData._myBldgData[0]._upgradeCnt)
        {
            _goSellLaout.GetComponent<Image>().sprite = _btnBlack;
            _txtBtn.color = Color.white;

            _txtBtn.text = string.Format(Global.getText("UI_Town_TownRequire_Text"), _bldg.GetBldgData().RequiredHallLv);
            _goNeedHallLayout.SetActive(true);
            _txtNeedHall.text = string.Format(Global.getText("UI_Town_TownRequire_Text"), _bldg.GetBldgData().RequiredHallLv);

        }
    }

    /// <summary>
    /// Labels the button Build at level 0 and Upgrade otherwise, paints each cost black when
    /// affordable or red when short, and turns the button text red if any cost is short.
    /// </summary>
    public void CheckTextColor()
    {
        if (_bldg._upgradeCnt > 0)
            _txtBtn.text = Global.getText("UI_Town_Upgrade");
        else
            _txtBtn.text = Global.getText("UI_Town_Build");

        bool isEnough = true;

        if (UserData._myRealGold >= _bldg.GetNeedGold())
            _txtGold.color = new Color(0 / 255f, 0 / 255f, 0 / 255f, 1f);
        else
        {
            _txtGold.color = new Color(220 / 255f, 0 / 255f, 3 / 255f, 1f);
            isEnough = false;
        }

        if (UserData._myWood >= _bldg.GetNeedWood())
            _txtWood.color = new Color(0 / 255f, 0 / 255f, 0 / 255f, 1f);
        else
        {
            _txtWood.color = new Color(220 / 255f, 0 / 255f, 3 / 255f, 1f);
            isEnough = false;
        }

        if (UserData._myJewel >= _bldg.GetNeedJewel())
            _txtJewel.color = new Color(0 / 255f, 0 / 255f, 0 / 255f, 1f);
        else
        {
            _txtJewel.color = new Color(220 / 255f, 0 / 255f, 3 / 255f, 1f);
            isEnough = false;
        }

        if (isEnough == false)
            _txtBtn.color = new Color(220 / 255f, 0 / 255f, 3 / 255f, 1f);
        else
            _txtBtn.color = Color.white;

        if (_bldg._upgradeCnt == 0)
            _goSellLaout.GetComponent<Image>().sprite = _btnBlue;
        else
            _goSellLaout.GetComponent<Image>().sprite = _btnGreen;

        // Runs last so that a hall requirement overrides the sprite and label chosen above.
        CheckHallLevel();

    }

    public void OnClickCell()
    {
        GameSceneClass._gTownUiRoot.SetSelectCell(_bldg);
    }

    public void StartBuilding()
    {
        // A positive _endTime means a build is in progress; otherwise the cell returns to showing
        // the upgrade button.
        if (_bldg._endTime > 0)
        {
            StartGage();
        }
        else
        {
            _goSellLaout.SetActive(true);
            _goGageLaout.SetActive(false);
            _txtBtn.text = Global.getText("UI_Town_Upgrade");
        }
    }

    public void StartGage()
    {
        CheckTextColor();
        _goGageLaout.SetActive(true);
        GageSetting();
        // Completes and kills the previous sequence before creating a new empty one.
        _seq.Kill(true);
        _seq = DOTween.Sequence();
        Timing.RunCoroutine(UpdateGage(), "Gage_BldgCell_" + _bldg._bldgNo);

        // Stores the building with its new end time.
        UserData.SetBldg(_bldg);
    }

    /// <summary>
    /// Draws the gauge once from the current clock. For example, with a build time of 100 seconds
    /// and 25 remaining, percent is 0.75 and the bar is 232 × 0.75 = 174 wide.
    /// </summary>
    private void GageSetting()
    {
        int time = Util.GetUnixTime();
        int remainSec = _bldg._endTime - time;
        float percent = 1f - (float)remainSec / (float)_bldg.GetNeedTime();
        _rtGageBar.sizeDelta = new Vector2(232 * percent, _rtGageBar.sizeDelta.y);
        _txtGageTime.text = string.Format("{0}", Util.GetReplaceTime(remainSec));

    }

    IEnumerator<float> UpdateGage()
    {
        while (true)
        {
            int time = Util.GetUnixTime();
            // Each tick overwrites _startTime with the current Unix time, and the remaining time
            // is measured from it.
            _bldg._startTime = time;
            int remainSec = _bldg._endTime - _bldg._startTime;
            float percent = 1f - (float)remainSec / (float)_bldg.GetNeedTime();
            _rtGageBar.sizeDelta = new Vector2(232 * percent, _rtGageBar.sizeDelta.y);
            _txtGageTime.text = string.Format("{0}", Util.GetReplaceTime(remainSec));

            // Finishes once the end time has passed, or at once when the instant-build flag is 1,
            // except for the first build of "bldg_workerhut".
            if (remainSec < 0 || (UserData._buildInstantly == 1 && !(_bldg.GetBldgData().IndexName == "bldg_workerhut" && _bldg._upgradeCnt == 0)))
            {
                _bldg._upgradeCnt++;
                    
                // Counts the completion, refreshes the map label if this building is placed on the
                // map, and shows the completion popup.
                UserData.SetBldgCompleteCnt(UserData._BldgCnt + 1);

                if(GameSceneClass._gTownUiRoot._mapBldgDic.ContainsKey(_bldg._bldgNo))
                    GameSceneClass._gTownUiRoot._mapBldgDic[_bldg._bldgNo].UpdateLevelText();
                
                GameSceneClass._gTownSubUi._bldgComplete.SetActive(true);

                // Completing the town hall also resets the town UI's cells; SettingSlot runs for
                // every building.
                if (_bldg.GetBldgData().IndexName == "bldg_townhall")
                {
                    GameSceneClass._gTownUiRoot.CellReset();
                }
                    GameSceneClass._gTownUiRoot.SettingSlot();
                // At maximum level the building is stored before _endTime becomes -1, and MakeCell
                // stores it again. In the other branch MakeCell runs first, and the building is
                // then stored with _endTime set to -1.
                if (_bldg._upgradeCnt >= _bldg.GetBldgData().UpgradeCnt)
                {
                    _bldg._upgradeCnt = _bldg.GetBldgData().UpgradeCnt;
                    _goGageLaout.SetActive(false); 
                    _goSellLaout.SetActive(false);
                    _goComplete.SetActive(true);
                    
                    UserData.SetBldg(_bldg);
                    _bldg._endTime = -1;
                    MakeCell(_bldg);
                }
                else
                {
                    _rtGageBar.sizeDelta = new Vector2(0, _rtGageBar.sizeDelta.y);
                    _goSellLaout.SetActive(true);
                    _goGageLaout.SetActive(false);
                    _txtBtn.text = Global.getText("UI_Town_Upgrade");
                    
                    MakeCell(_bldg);
                    
                    _bldg._endTime = -1;
                    UserData.SetBldg(_bldg);
                }

                // Killing by tag also stops any other coroutine started with the same tag for this
                // building, and yield break ends this one.
                Timing.KillCoroutines("Gage_BldgCell_" + _bldg._bldgNo);
                yield break;
            }

            yield return Timing.WaitForSeconds(0.2f);

        }
    }


}
