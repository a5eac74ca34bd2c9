/*
 * Popup that shows the current and next chest storage size with the gold price. On Buy it spends
 * the gold, counts one more expansion, saves, refreshes the item board's box tab and closes. Awake
 * registers it globally and hooks the buttons. Each OnEnable brings it to the front and recomputes
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buys BoxUpCnt more chest slots for StorageNeedGold times the next expansion number, at most
/// StorageMaxCnt times.
/// </summary>
public class UIBoxStoragePopup : UIPopup
{
	public Text _txtCnt;
	public Text _txtNeedGold;
	public Button _btnBuy;
	public Button _btnClose;

	public override void Awake()
	{
		base.Awake();
		GameSceneClass._gUIBoxStoragePopup = this;
		_btnBuy.onClick.AddListener(OnClickBuy);
		_btnClose.onClick.AddListener(OnClose);
	}

	public override void OnEnable()
	{
		base.OnEnable();
		transform.SetAsLastSibling();
		UpdateText();
	}

	int GetNeedGold()
	{
		// Example: StorageNeedGold 100 after 2 expansions costs 100 * 3 = 300.
		return DBLoader.itemEtcDts[0].StorageNeedGold * (UserItemData._boxStorageUpCnt + 1);
	}

	void UpdateText()
	{
		if (UserItemData._boxStorageUpCnt >= DBLoader.itemEtcDts[0].StorageMaxCnt)
		{
			_txtCnt.text = Util.GetBoxStorageCnt().ToString();
			_txtNeedGold.text = "MAX";
			return;
		}
		_txtCnt.text = string.Format("{0} > {1}", Util.GetBoxStorageCnt(), Util.GetBoxStorageCnt() + DBLoader.itemEtcDts[0].BoxUpCnt);
		_txtNeedGold.text = Util.GetThousandCommaText(GetNeedGold());
		// Red marks that the player cannot afford it.
		_txtNeedGold.color = UserData._myRealGold < GetNeedGold() ? Color.red : Color.white;
	}

	public void OnClickBuy()
	{
		MGSound._instance.playEff("fx_click_02");
		if (UserItemData._boxStorageUpCnt >= DBLoader.itemEtcDts[0].StorageMaxCnt) return;
		if (UserData._myRealGold < GetNeedGold())
		{
			GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_35"));
			return;
		}
		// Gold is taken before the count rises, because GetNeedGold reads the count and would
		// otherwise price the following expansion.
		GameSceneClass._gUiCurrency.UpdateGold(-GetNeedGold(), true);
		UserItemData._boxStorageUpCnt++;
		UserItemData.SaveData();
		GameSceneClass._gUIItemBoard._txtTab3.text = string.Format(Global.getText("UI_Item_13"), UserItemData._myItemBoxList.Count, Util.GetBoxStorageCnt());
		OnClose();
	}
}
