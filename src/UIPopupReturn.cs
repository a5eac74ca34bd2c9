/*
 * Shows the return (progress reset) confirmation. When enabled it fills in the current wave, the
 * enhance-stone reward and the wave the player would restart from. The button then resets wave,
 * auto-balance, gate, hero, tower and minion progress, saves each through PlayerPrefEx, grants the
 * reward, and fades to black before loading the Lobby scene. btnReturn reuses the reward that
 * OnEnable stored in _returnRewardNum, so the popup must be enabled before the button is clicked.
 * OnEnable and btnReturn compute the restart wave with the same formula, so a change to one must
 * be copied to the other.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Text;

public class UIPopupReturn : UIPopup
{
    StringBuilder _mySb;
    public Text _waveText;
    public Text _returnRewardText;
    public Text _txtDesc;

    public Button _returnBtn;

    /// <summary>
    /// Reward set in OnEnable and granted by btnReturn; it stays 0 if no OnEnable has run.
    /// </summary>
    double _returnRewardNum = 0;

    public UIPopupReturn() : base()
    {

    }

    public override void Awake()
    {
        base.Awake();

        _mySb = new StringBuilder();

        // Clearing first leaves btnReturn as the only handler on the button.
        _returnBtn.onClick.RemoveAllListeners();
        _returnBtn.onClick.AddListener(() =>
        {
            btnReturn();
        });

    }

    public override void OnEnable()
    {
        base.OnEnable();

        _waveText.text = "WAVE " + UserData._myWaveData.idx.ToString();

        _returnRewardNum = Global.GetReturnStoneNum();

        // The base stone count is scaled by the item bonus, e.g. 1000 stones with
        // _itemReturnAddStone 0.2 gives 1200.
        _returnRewardNum *= 1 + UserItemData._itemBaseData._itemReturnAddStone;

        _returnRewardText.text = Util.GetNumberByKMBT(_returnRewardNum);

        int nResetWaveNum = 1;
        // Upgrade count of bldg_lab_02 times its per-upgrade value, e.g. 3 upgrades at 0.1 gives
        // 0.3; at wave 47 the restart wave is then ceil(14.1) = 15.
        float nUpVal = UserTownData.GetUpgradeCnt("bldg_lab_02") * DBLoader.GetBldgData("bldg_lab_02").UpgradeVal;

        if (nUpVal == 0)
        {
            nResetWaveNum = 1;
        }
        else
        {
            nResetWaveNum = (int)Math.Ceiling(UserData._myWaveData.idx * nUpVal);
        }

        // The cast truncates, e.g. 15 with _itemReturnWave 0.5 gives (int)22.5 = 22; with no lab
        // upgrades this is (int)(1 * 1.5) = 1.
        nResetWaveNum = (int)(nResetWaveNum * (1 + UserItemData._itemBaseData._itemReturnWave));

        _txtDesc.text = string.Format(Global.getText("UI_Return_Popup_Description"), nResetWaveNum);

        // First sibling draws the top bar beneath this popup.
        GameSceneClass._gTopBarUiRoot.transform.SetAsFirstSibling();
    }

    void btnReturn()
    {

        // A fresh WaveData replaces the current one, and only the best-wave record is carried
        // over.
        WaveData myWaveData = new WaveData();

        float nUpVal = UserTownData.GetUpgradeCnt("bldg_lab_02") * DBLoader.GetBldgData("bldg_lab_02").UpgradeVal;

        if (nUpVal == 0)
        {
            myWaveData.idx = 1;
            myWaveData._bWaveSkip = false;
        }
        else
        {
            myWaveData.idx = (int)Math.Ceiling(UserData._myWaveData.idx * nUpVal);
            // _bWaveSkip is set only when lab upgrades give a restart wave derived from the
            // current one.
            myWaveData._bWaveSkip = true;
        }
        myWaveData.idx = (int)(myWaveData.idx * (1 + UserItemData._itemBaseData._itemReturnWave));

        myWaveData.groupMaxCount = 3; // 소환할 몬스터 그룹의 총 개수.
        myWaveData.groupPtrnType = 1; // 소환할 몬스터 그룹의 패턴타입.
        myWaveData.monSpwanType = 1;
        myWaveData.monLevel = 1;
        myWaveData._myBestWaveIdx = UserData._myWaveData._myBestWaveIdx; // 최대 웨이브기록은 리턴에 영향이 없게 함.

        UserData._myWaveData = myWaveData;
        // Each changed UserData field is saved right after assignment so the stored state matches
        // memory.
        PlayerPrefEx.setClass<WaveData>("_myWaveData", UserData._myWaveData);

        AutoBalanceData myAutoBalData = new AutoBalanceData();

        myAutoBalData.playCount = 0; // 플레이 횟수
        myAutoBalData.lossCount = 0; // 패배 횟수
        myAutoBalData.winCount = 0; // 승리 횟수
        myAutoBalData.monAvgLevel = 1f; // 몬스터 레벨 배수가 1인 상태로 시작.
        myAutoBalData.adsCount = 0; // 광고시청횟수.

        UserData._myAutoBalData = myAutoBalData;
        PlayerPrefEx.setClass<AutoBalanceData>("_myAutoBalData", UserData._myAutoBalData);

        UserData._GateLevel = 6; //리턴시 시작 함정 슬롯 수
        PlayerPrefEx.setInt("_GateLevel", UserData._GateLevel);

        // Hero ids 1500 to 1507 inclusive are reset to level 1; ids not in the dictionary are
        // skipped.
        for (int nHeroIdx = 1500; nHeroIdx < 1508; nHeroIdx++)
        {
            if (UserData._myHeroData.ContainsKey((ePrefabs)nHeroIdx))
            {
                UserData._myHeroData[(ePrefabs)nHeroIdx]._myLv = 1;
            }
        }
        PlayerPrefEx.setDic<ePrefabs, HeroData>("_myHeroData", UserData._myHeroData);

        // Checks every ePrefabs value from Ballista up to, but not including, Max.
        for (int nTowerIdx = (int)ePrefabs.Ballista; nTowerIdx < (int)ePrefabs.Max; nTowerIdx++)
        {
            if (UserData._myTowerData.ContainsKey((ePrefabs)nTowerIdx))
            {
                UserData._myTowerData[(ePrefabs)nTowerIdx]._myLv = 1;
            }
        }
        PlayerPrefEx.setDic<ePrefabs, TowerData>("_myTowerData", UserData._myTowerData);
        GameSceneClass._gUiCurrency.UpdateEnhanceStone(_returnRewardNum, true);
        // Incremented on every return, so it counts returns rather than flagging the first.
        UserData._FirstReturn++;
        PlayerPrefEx.setInt("_FirstReturn", UserData._FirstReturn);

        UserData._BowManData.lv = 1;
        UserData._BombManData.lv = 1;
        UserData._CatapultData.lv = 1;
        UserData._FootManData.lv = 1;

        PlayerPrefEx.setClass<MinionData>("_BowManData", UserData._BowManData);
        PlayerPrefEx.setClass<MinionData>("_FootManData", UserData._FootManData);
        PlayerPrefEx.setClass<MinionData>("_BombManData", UserData._BombManData);
        PlayerPrefEx.setClass<MinionData>("_CatapultData", UserData._CatapultData);

        UIRootLoading._gLoadingType = 1;
        FacebookAppEvent.LogAppEvent_ReturnMaxCount();

        // The scene change happens only at the end of FadeOut.
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Raises the black panel alpha by Time.deltaTime per step, waiting 0.025 s and one frame
    /// between steps, so the fade takes about a second of scaled time. It then clears the alpha and
    /// loads the Lobby scene with loading.
    /// </summary>
    IEnumerator FadeOut()
    {
        float alpha = 0f;
        bool bFading = true;
        GameSceneClass._gTopBarUiRoot.transform.SetAsFirstSibling();
        // As last sibling the panel draws over everything, this popup included.
        Global._blackPannel.gameObject.transform.SetAsLastSibling();

        while (bFading)
        {
            if (alpha < 1)
            {
                alpha += Time.deltaTime;
            }
            else
            {
                // The loop ends on the pass after alpha reaches 1, so one more fully opaque step
                // is drawn before exiting.
                bFading = false;
            }
            yield return new WaitForSeconds(0.025f);
            alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);
            Global._blackPannel.color = new Color(Global._blackPannel.color.r, Global._blackPannel.color.g, Global._blackPannel.color.b, alpha);

            yield return null;
        }

        // Alpha goes back to 0 just before the scene change so the shared panel is not left black.
        alpha = 0f;
        Global._blackPannel.color = new Color(Global._blackPannel.color.r, Global._blackPannel.color.g, Global._blackPannel.color.b, alpha);

        MGScene.instance.changeSceneWithLoading(eSceneName.Lobby);
    }
}
