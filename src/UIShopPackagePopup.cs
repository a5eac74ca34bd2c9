using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// Popup offering one shop package: its name, price and sale price.
/// </summary>
public class UIShopPackagePopup : UIPopup
{
    public Text _txtTitle;
    public Text _txtPrice;
    public Text _txtSalePrice;

    public override void Awake()
    {
        base.Awake();
        GameSceneClass._gUIShopPackagePopup = this;
    }

    public void DrawCell(GDEShopData shopData)
    {
        gameObject.SetActive(true);
        _txtTitle.text = Global.getText(string.Format("UI_ShopItemName_{0}", shopData.Name));
        _txtPrice.text = string.Format("${0}", shopData.Price);
        _txtSalePrice.text = string.Format("${0}", shopData.SalePrice);
    }
}
