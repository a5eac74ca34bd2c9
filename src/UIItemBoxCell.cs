/*
 * Manages one box slot on the board. Init binds an Item, or hides the slot when given null.
 * UpdateTextColor shows a green open button when the player holds enough keys for the box's
 * NeedKeyCnt and a gray one otherwise, and plays the box animation and effect only when the box is
 * open. OnClickBtn spends keys, removes the box, rebuilds the board and shows the reward popup.
 * OnClickRemove discards the box either directly or through a confirmation popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIItemBoxCell : MonoBehaviour {
	public Sprite[] _bgSprList;
	public UIItemBoxBoard _uiBoxBoard;
	public Item _item;
	public Text _txtTitle;
	public Text _txtBtn;
	public Button _btnOpen;
	public Button _btnRemove;
	public Image _imgBox;
	public Image _imgBg;
	public Image _imgOpenBtn;
	public GameObject _gameObject;
	public GameObject _effect;
	public GameObject _newIcon;
	void Awake(){
		_gameObject = this.gameObject;
		_item = null;
		_btnOpen.onClick.AddListener (()=>{
			OnClickBtn();
		});
		_btnRemove.onClick.AddListener (()=>{
			OnClickRemove();
		});
		_txtTitle.color = Color.white;
	}
	public void UpdateTextColor() {
		if (_item == null) {
			return;
		}
		// The tween is paused first so that only open boxes keep animating.
		_imgBox.GetComponent<DOTweenAnimation> ().DOPause ();
		if (_item._open == 1) {
			_imgBox.GetComponent<DOTweenAnimation> ().DOPlay ();
		}
		if (UserItemData._keyCnt >= DBLoader.GetItemBoxData (_item._iNo).NeedKeyCnt) {
			_imgOpenBtn.sprite = MGRes.instance._greenBtn;
		} else {
			_imgOpenBtn.sprite = MGRes.instance._grayBtn;
		}
		_effect.SetActive (_item._open == 1);
	}
	public void OnClickBtn() {
		_newIcon.SetActive (false);
		_item._newIcon = false;
		if(_item._open == 0) {
			GameDataEditor.GDEItemBoxData boxData = DBLoader.GetItemBoxData (_item._iNo);
			if(UserItemData._keyCnt >= boxData.NeedKeyCnt ) {
				// Storage holds 20 slots plus 25 per upgrade. With one item upgrade and 40 items
				// held, 45 - 40 = 5 slots are free, so a box giving 6 items is refused.
				if(( 20 + 25 * UserItemData._itemStorageCnt ) - UserItemData._myItemList.Count < boxData.ItemCnt
					|| (20 + 25 * UserItemData._gemStorageCnt) - UserItemData._myGemList.Count < boxData.GemCnt) {
					GameSceneClass._gUiRoot.ShowSimpleAlert (Global.getText("UI_Item_33"));
				} else {
					_uiBoxBoard.ActMinusKey(DBLoader.GetItemBoxData (_item._iNo).NeedKeyCnt);
					UserItemData._keyCnt = UserItemData._keyCnt-boxData.NeedKeyCnt;
					_uiBoxBoard.UpdateKey ();
					// An end time of 0 is turned into -1 here, and the board's Update then starts
					// the countdown from -1.
					if (UserItemData._keyCnt < 5 && UserItemData._keyEndTime == 0) {
						UserItemData._keyEndTime = -1;
					}
					UserItemData.SaveData ();
					MGSound._instance.playEff("00_gt_sfx_item_box_use_key", 1.0f);
					// The box number is saved before the item is removed from the list and the
					// cell is destroyed.
					int chooseNo = _item._iNo;
					UserItemData._myItemBoxList.Remove (_item);
					// ResetBox destroys every row, including this cell's own row, and rebuilds the
					// board from the updated list.
					_uiBoxBoard.ResetBox ();
					GameSceneClass._gUIGetItemPopup.Init (chooseNo);
					UserItemData._newBox = 0;
					UserItemData.SaveData ();
					GameSceneClass._gUIItemBoard.NewIconActive ();
                    GameSceneClass._gUIItemBoard._txtTab3.text = string.Format(Global.getText("UI_Item_13"), UserItemData._myItemBoxList.Count, Util.GetBoxStorageCnt());
                    Destroy (this.gameObject);
				}
			} else {
				GameSceneClass._gUiRoot.ShowSimpleAlert (Global.getText("UI_Item_34"));
			}
		}
	}
	public void RemoveItem(Item item) {
		UserItemData._myItemBoxList.Remove (_item);
		_uiBoxBoard.ResetBox ();
		UserItemData.SaveData ();
		GameSceneClass._gUIItemBoard._txtTab3.text = string.Format(Global.getText("UI_Item_13"), UserItemData._myItemBoxList.Count, Util.GetBoxStorageCnt());
		Destroy (this.gameObject);
	}
	public void OnClickRemove() {
		// Box number 8 is removed at once. Any other box goes to the remove popup, which receives
		// RemoveItem as its callback.
		if (_item._iNo == 8) {
			RemoveItem(_item);
		} else {
			GameSceneClass._gUIItemRemovePopup.Init (_item, RemoveItem);
		}
	}
	/// <summary>
	/// Passing null hides the cell. Only a non-null item sets the sprite and the key-cost label.
	/// </summary>
	public void Init(Item item) {
		_item = item;
		_newIcon.SetActive (false);
		if (_item == null) {
			this.gameObject.SetActive(false);
			_newIcon.SetActive (false);
		} else {
			// The new flag is cleared and saved as soon as it is shown, so the icon appears only
			// on the first display.
			if (item._newIcon) {
				_newIcon.SetActive(true);
				item._newIcon = false;
				UserItemData.SaveData ();
			}
			print (item._iNo + "------");
			this.gameObject.SetActive(true);
			_imgBox.sprite = MGRes.instance.GetItemSprite (item._iNo);
			_txtTitle.text = string.Format(" {0}", DBLoader.GetItemBoxData (_item._iNo).NeedKeyCnt);
		}
		UpdateTextColor ();
	}
}
