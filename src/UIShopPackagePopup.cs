using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// Popup offering one shop package: its name, price and sale price; its buy button buys it through the shop's purchase path.
/// </summary>
public class UIShopPackagePopup : UIPopup
{
    public Text _txtTitle;
    public Text _txtPrice;
    public Text _txtSalePrice;
    public Button _btnBuy;
    GDEShopData _shopData;

    public override void Awake()
    {
        base.Awake();
        GameSceneClass._gUIShopPackagePopup = this;
        _btnBuy.onClick.AddListener(() => { OnClickBuyBtn(); });
    }

    public void DrawCell(GDEShopData shopData)
    {
        _shopData = shopData;
        gameObject.SetActive(true);
        _txtTitle.text = Global.getText(string.Format("UI_ShopItemName_{0}", shopData.Name));
        _txtPrice.text = string.Format("${0}", shopData.Price);
        _txtSalePrice.text = string.Format("${0}", shopData.SalePrice);
    }

    // The store's answer comes back to the shop popup (MGPurchaser.ProcessPurchase), which reads the package from its own data.
    void OnClickBuyBtn()
    {
        MGSound._instance.playEff("fx_click_02");
        GameSceneClass._gLobbyUiRoot._shopPopupObj._shopData = _shopData;
        MGPurchaser.instance.BuyProduct(_shopData.Name);
    }
}
