/*
 * Cycles the game speed through the rates list and keeps the chosen index in UserData and
 * PlayerPrefEx. OnEnable falls back to index 1 when a paid speed is no longer owned, then applies
 * the rate. ChangeSpeedToNext steps to the next allowed index, and RefreshText updates the label
 * and the 1x/2x images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEtcPlaySpeedChange : MonoBehaviour
{
    public List<float> rates;
    public Text textUi;

    public GameObject imgSpeed1x;
    public GameObject imgSpeed2x;

    float currentRate;

    void Start()
    {
        // Start runs after the first OnEnable, so this replaces the rate chosen there with
        // Time.timeScale as it stands at that moment.
        currentRate = Time.timeScale;
    }

    void OnEnable()
    {
        if (UserData._currentSpeedRateIdx == 3 && UserItemData._itemBaseData._itemGameSpeed < 2.5f && UserData._speed2Cnt <= 0)
        {
            UserData._currentSpeedRateIdx = 1;
            PlayerPrefEx.setInt("_currentSpeedRateIdx", 1);
        }
        if (UserData._currentSpeedRateIdx == 4 && UserItemData._itemBaseData._itemGameSpeed < 3 && UserData._speedInfinite == 0 && UserData._speed3Cnt <= 0)
        {
            UserData._currentSpeedRateIdx = 1;
            PlayerPrefEx.setInt("_currentSpeedRateIdx", 1);
        }

        currentRate = rates[UserData._currentSpeedRateIdx];

        PlaySpeedChanger.Set(currentRate);

        RefreshText();
    }

    public void ChangeSpeedToNext()
    {
        // Compares floats for exact equality; if currentRate is not in the list, FindIndex returns
        // -1 and the increment below turns that into 0.
        int currentIdx = rates.FindIndex((float r) =>
        {
            return r == currentRate;
        });

        // idxMax is an exclusive bound; later checks override earlier ones, so with speed3
        // available the cycle runs up to index 4.
        int idxMax = 2;
        if(UserData._FirstReturn > 0)
        {
            idxMax = 3;
        }
        if (UserData._speed2Cnt > 0 || UserItemData._itemBaseData._itemGameSpeed == 2.5f)
        {
            idxMax = 4;
        }
        if (UserData._speed3Cnt > 0 || UserItemData._itemBaseData._itemGameSpeed == 3)
        {
            idxMax = 5;
        }
        if (UserData._speedInfinite == 1)
        {
            idxMax = rates.Count;
        }

        currentIdx++;
        // 2.5x is passed over while it is not owned, as OnEnable would reset it.
        if (currentIdx == 3 && UserItemData._itemBaseData._itemGameSpeed < 2.5f && UserData._speed2Cnt <= 0)
            currentIdx++;

        // Example: idxMax 3, current index 2, index 3 not owned. 2 becomes 3, is skipped to 4, and
        // 4 ≥ 3 wraps to 0.
        if (currentIdx < 0 || currentIdx >= idxMax)
        {
            currentIdx = 0;
        }
        UserData._currentSpeedRateIdx = currentIdx;
        PlayerPrefEx.setInt("_currentSpeedRateIdx", UserData._currentSpeedRateIdx);
        currentRate = rates[currentIdx];

        PlaySpeedChanger.Set(currentRate);

        RefreshText();
    }

    void RefreshText()
    {
        // Concatenating the float gives labels such as 1.5X. Any rate up to 1 shows the 1x image;
        // anything above shows the 2x image.
        textUi.text = currentRate + "X";
        if(currentRate <= 1)
        {
            imgSpeed1x.SetActive(true);
            imgSpeed2x.SetActive(false);
        }
        else
        {
            imgSpeed1x.SetActive(false);
            imgSpeed2x.SetActive(true);
        }
    }

}
