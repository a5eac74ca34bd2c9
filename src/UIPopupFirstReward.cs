/*
 * Shows the first-time reward amounts and grants them when the popup is closed. OnEnable fills the
 * three labels from the first reward row. The close handler credits the same values, saves the
 * claimed flag and starts the BowmanLvup tutorial. Start moves the top bar behind sibling UI, and
 * OnDisable brings it back in front.
 */
using UnityEngine.UI;

public class UIPopupFirstReward : UnityEngine.MonoBehaviour {
	
	private System.Text.StringBuilder _mySb;

	public Button _closeBtn;
	public Text _goldRewardText;
	public Text _woodRewardText;
    public Text _OreRewardText;
	
	private void Awake() {
		_mySb = new System.Text.StringBuilder();
		_closeBtn.onClick.RemoveAllListeners();
		_closeBtn.onClick.AddListener(() => {
			btnClose();
		});
	}
	
	private void OnEnable() {
		// Indices 0, 1 and 2 of FirstRewards fill the gold, wood and ore labels. btnClose credits
		// the same indices, with index 2 going through UpdateJewel.
		_goldRewardText.text = DBLoader.rewardDts[0].FirstRewards[0].ToString();
		_woodRewardText.text = DBLoader.rewardDts[0].FirstRewards[1].ToString();
        _OreRewardText.text = DBLoader.rewardDts[0].FirstRewards[2].ToString();
    }

	private void OnDisable() {
		GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
	}
	
	private void Start() {
		GameSceneClass._gTopBarUiRoot.transform.SetAsFirstSibling();
	}
	
	private void btnClose() {
		GameSceneClass._gUiCurrency.UpdateGold(DBLoader.rewardDts[0].FirstRewards[0], true);
		GameSceneClass._gUiCurrency.UpdateWood(DBLoader.rewardDts[0].FirstRewards[1], true, false);
        GameSceneClass._gUiCurrency.UpdateJewel(DBLoader.rewardDts[0].FirstRewards[2], true, false);
        MGSound._instance.playEff("fx_click_02", 1f, false);
		UserData._FirstReward = 1;
		PlayerPrefEx.setInt("_FirstReward", UserData._FirstReward);
		gameObject.SetActive(false);
		GameSceneClass._gLobbyUiRoot._notifyPopupObj.setTutorialData(eTutorialKind.BowmanLvup);
		GameSceneClass._gLobbyUiRoot.refreshUpgradePrice();
	}
}
