/*
 * Turns elapsed time into worker rewards, shows the amounts, and passes them to the currency UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UITownRewardPopup : MonoBehaviour
{
    public Text _txtGold;
    public Text _txtWood;
    public Text _txtJewel;

    void OnEnable()
    {
        // Both enabling and disabling move the top bar to the last sibling, so it draws above the
        // rest.
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
    }

    void OnDisable()
    {
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
    }

    public void SetText(int time)
    {
        int workerTime = DBLoader.extraValDts[0].WorkerTime;
        int workerCnt = DBLoader.extraValDts[0].WorkerGetCnt;

        // The elapsed time is capped at workerTime × workerCnt.
        if (time > workerTime * workerCnt)
            time = workerTime * workerCnt;

        int goldLevel = UserTownData.GetWorkerUpgradeCnt(eWorkerType.GoldWorker);
        int woodLevel = UserTownData.GetWorkerUpgradeCnt(eWorkerType.WoodWorker);
        int jewelLevel = UserTownData.GetWorkerUpgradeCnt(eWorkerType.JewelWorker);

        // Counts whole worker intervals; for example, with workerTime 3600, a time of 9000 gives
        // 2.
        int hour = (int)Math.Truncate((double)time / (double)workerTime);
        // Gold per interval is the base plus best wave × increase, times 1.5 / 100, truncated to
        // an integer and then multiplied by the interval count. The gold worker level scales it
        // below, while wood and jewels are the interval count × their worker level.
        double gold = (int)((DBLoader.rewardDts[0].GoldFirst + UserData._myWaveData._myBestWaveIdx * DBLoader.rewardDts[0].GoldIncrease) * 1.5f / 100f) * hour;

        _txtGold.text =  string.Format("{0}", gold * goldLevel);
        _txtWood.text =  string.Format("{0}", hour * woodLevel);
        _txtJewel.text =  string.Format("{0}", hour * jewelLevel);



        // Each call passes these amounts to the currency UI again.
        GameSceneClass._gUiCurrency.UpdateGold(gold * goldLevel, true);
        GameSceneClass._gUiCurrency.UpdateWood(hour * woodLevel, true, false);
        GameSceneClass._gUiCurrency.UpdateJewel(hour * jewelLevel, true, false);

    }
}
