/*
 * Fills one reward entry with the item's sprite at 1.5× native size and its Korean or English
 * name, depending on system language. Gem names are white, and other names use the item's rating
 * colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemGetCell : MonoBehaviour {

	public Image _imgThum;
	public Text _txtCnt;
	public Text _txtName;
	public void SetItem(Item item) {
		_imgThum.sprite = MGRes.instance.GetItemSprite(item._iNo);
		_imgThum.SetNativeSize();
		_imgThum.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		if(Util.GetSystemLanguage() == "KOR") {
			_txtName.text = DBLoader.GetItemData(item._iNo).NameKor;
		} else {
			_txtName.text = DBLoader.GetItemData (item._iNo).NameEng;
		}
        if (item.GetEquipmentType () == eEquipment.Gem) {
			_txtName.color = Color.white;
		} else{
			_txtName.color = Util.GetRatingTextColor(item.GetRating(), false);
		}
    }
}
