/*
 * Fills a package cell's texts from its shop row, then shows the purchased overlay and disables
 * Buy if the package is owned. DrawCell hides the base method with new, so it runs only through a
 * UIShopPackageCell reference.
 */
using UnityEngine;

/// <summary>
/// 패키지 상품 셀 : 구매한 패키지는 구매 완료로 표시
/// </summary>
public class UIShopPackageCell : UIShopBaseCell
{
	public new void DrawCell(GameDataEditor.GDEShopData shopData)
	{
		_shopData = shopData;
		_btnBuy.onClick.RemoveAllListeners();
		_btnBuy.onClick.AddListener(() => { OnClickBuyBtn(); });
		_TitleText.text = Global.getText(string.Format("UI_ShopItemName_{0}", shopData.Name));
		_txtDesc.text = _TitleText.text;
		_btnPriceText.text = string.Format("${0}", shopData.Price);
		_txtSale.text = string.Format("${0}", shopData.SalePrice);
		BuyCheck();
	}

	public void BuyCheck()
	{
		bool bought = false;
		switch (_shopData.Name)
		{
			case "set_1": bought = UserData._set1BuyCheck == 1; break;
			// set_2 also counts as bought when both infinite speed and infinite auto mana are
			// owned; any name not listed stays unbought.
			case "set_2": bought = UserData._set2BuyCheck == 1 || (UserData._speedInfinite == 1 && UserData._autoManaInfinite == 1); break;
			case "set_3": bought = UserData._set3BuyCheck == 1; break;
			case "set_4": bought = UserData._buildInstantly == 1; break;
		}
		_goPurchased.SetActive(bought);
		_btnBuy.interactable = !bought;
	}
}
