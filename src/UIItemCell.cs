/*
 * Displays one inventory slot. SetItem binds an Item or clears the slot, writes the slot index
 * into the item, and sets the label to the gem tier or to the upgrade count, which is blank at +0.
 * The glow takes its colour from the item's rating and is hidden for Normal items and for every
 * gem. Unknown items are drawn black and show the extra image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIItemCell : MonoBehaviour {
	public Text _txtUpgrade;
	public Item _item;
	public int _slotIdx;
	public Image _imgEtc;
	public Image _imgSlot;
	public Image _imgItem;
	public Image _imgGlow;
	public GameObject _newIcon;
	void Awake() {
		_item = null;
		_imgSlot = this.GetComponent<Image> ();
		_newIcon.SetActive (false);
		_imgEtc.gameObject.SetActive (false);
		_imgGlow.gameObject.SetActive (false);
		_txtUpgrade.text = string.Empty;
	}
	public void SetItem(Item item) {
		_item = item;
		_imgItem.gameObject.SetActive (!(_item == null));
		if (_item != null) {
			// The item records which slot currently shows it.
			_item._slotIdx = _slotIdx;
			if (_item.GetEquipmentType () == eEquipment.Gem) {
				GameDataEditor.GDEGemData gemData = DBLoader.GetGemData (item._iNo);
				if (gemData == null) {
					_txtUpgrade.text = string.Empty;
				} else {
					_txtUpgrade.text = string.Format("{0}",gemData.Tier);
				}
			} else {
				_txtUpgrade.text = string.Format ("+{0}", _item._upgradeCnt);
				if (_item._upgradeCnt == 0) {
					_txtUpgrade.text = string.Empty;
				}
			}

			_imgItem.sprite = MGRes.instance.GetItemSprite (_item._iNo);
			_imgItem.SetNativeSize ();

			//신규 아이템 이미지 켬끔
			_newIcon.SetActive (_item._newIcon);
			// The new icon shows only on the first SetItem call for a flagged item.
			_item._newIcon = false;
			_imgGlow.gameObject.SetActive(true);
			if(_item.GetRating() == eRating.Normal) {
				_imgGlow.gameObject.SetActive(false);
			} else {
				_imgGlow.color = Util.GetRatingGlowColor(_item.GetRating());
			}
			_imgEtc.gameObject.SetActive(_item._unknown);
			if(_item._unknown){
				_imgItem.color = Color.black;
			}else{
				_imgItem.color = Color.white;
			}			
			if(_item.GetEquipmentType() == eEquipment.Gem){
				_imgGlow.gameObject.SetActive(false);
			}
		} else {
			_txtUpgrade.text = string.Empty;
			_imgItem.sprite = null;
			_newIcon.SetActive(false);
			_imgGlow.gameObject.SetActive(false);
			_imgEtc.gameObject.SetActive(false);
			_imgItem.material = null;
		}
	}
	public void SetSlotVisible(bool visible) {
		this.GetComponent<Image> ().enabled = visible;
	}
}
