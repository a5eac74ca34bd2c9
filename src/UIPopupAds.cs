/*
 * Offers gold for watching a rewarded ad. OnEnable works out the reward from the first reward row
 * and the current wave. The reward button disables itself and asks AdNetworkManager to show an ad,
 * passing RewardDone as the callback that credits the gold and hides the popup. The reward, close
 * and done paths each reset the auto-balance play count.
 */
using TitanTower.Reward;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using SA.iOS.StoreKit;
using System.Text;

public class UIPopupAds : MonoBehaviour
{
    #region Variables (Private)
    StringBuilder _mySb;

    public Button getRewardButton;
    public Button closeButton;

    public Text goldText;

    double rewardGold;
    #endregion




    #region Initialize
    private void Awake()
    {
        _mySb = new StringBuilder();

        getRewardButton.onClick.RemoveAllListeners();
        getRewardButton.onClick.AddListener(() => btnGetReward());
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => btnClose());
    }

    private void OnEnable()
    {
        var rewardDt = DBLoader.rewardDts[0];

        // Example: GoldFirst 100, GoldIncrease 10, wave idx 5 and GoldAds 3 give (100 + 4 × 10) ×
        // 3 = 420; wave 1 gets just GoldFirst × GoldAds.
        rewardGold = (rewardDt.GoldFirst + (UserData._myWaveData.idx - 1) * rewardDt.GoldIncrease) * rewardDt.GoldAds;

        goldText.text = Util.GetNumberByKMBT(rewardGold);

        getRewardButton.interactable = true;
    }

    #endregion




    #region Unity Methods
    private void btnGetReward()
    {
        // Disabled before the ad starts, so repeated taps do not reach this method again; OnEnable
        // and btnClose turn it back on.
        getRewardButton.interactable = false;

        // The amount is truncated to int for the ad call, while RewardDone credits the full
        // double.
        AdNetworkManager.instance.ShowRewardAd("Coin", (int)rewardGold, RewardDone);

        UserData._myAutoBalData.playCount = 0;

        MGSound._instance.playEff("fx_click_02");
    }

    private void btnClose()
    {
        gameObject.SetActive(false);
        MGSound._instance.playEff("fx_click_02");

        UserData._myAutoBalData.playCount = 0;

        getRewardButton.interactable = true;
    }
    #endregion

    void RewardDone()
    {
        Debug.Log("RewardDone");
        GameSceneClass._gUiCurrency.UpdateGold(rewardGold, true);

        GameSceneClass._gLobbyUiRoot._adsPopupObj.gameObject.SetActive(false);

        UserData._myAutoBalData.playCount = 0;
    }
}
