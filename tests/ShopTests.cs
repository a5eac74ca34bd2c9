using System;
using System.Linq;
using System.Text;
using TitanTower.Server;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : TestWorld
{
	readonly UIShopBoard _board;
	readonly UIPopupShop _popup;
	readonly UIPopupPurchased _purchased;
	readonly UIRootTownSub _townSub;
	readonly UIRootTown _town;

	public ShopTests()
	{
		foreach (var s in DBLoader.stringDts) Global._textDic[s.id] = s.Eng;
		DBLoader.setSpriteDic(Resources.LoadAll<Sprite>("UI/ETC/"));
		UserData._myWaveData = new WaveData { _myBestWaveIdx = 5 };
		UnityPurchasing.purchasesAsked.Clear();
		MGSound.instance.init();
		MGPurchaser.instance.generate();

		var cur = Inactive<UIhowCurrencys.UIShowCurrency>();
		Set(cur, "_mySb", new StringBuilder());
		GameSceneClass._gUiCurrency = cur;
		GameSceneClass._gTownUiRoot = _town = Inactive<UIRootTown>();
		GameSceneClass._gTownSubUi = _townSub = Inactive<UIRootTownSub>();
		_popup = Inactive<UIPopupShop>(10);
		_purchased = Inactive<UIPopupPurchased>(10);

		_board = Inactive<UIShopBoard>(0);
		_board._cells = new[] { Cell<UIShopBaseCell>(), Cell<UIShopBaseCell>(), Cell<UIShopBaseCell>(), Cell<UIShopPackageCell>() };
		_board._scrolls = Enumerable.Range(0, 4).Select(i =>
		{
			var sr = Child(_board.gameObject, "Scroll" + i).AddComponent<ScrollRect>();
			sr.content = Child(sr.gameObject, "Content").AddComponent<RectTransform>();
			return sr;
		}).ToArray();
		_board._topTgls = Enumerable.Range(0, 4).Select(i => Child(_board.gameObject, "Tab" + i).AddComponent<Toggle>()).ToArray();

		var lobby = Inactive<UIRootLobby>(-1);
		lobby._lobbyBoards = new UIBoard[] { null, null, null, _board };
		lobby._shopPopupObj = _popup;
		lobby._purchasedPopupObj = _purchased;
		GameSceneClass._gLobbyUiRoot = lobby;
		_board.gameObject.SetActive(true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static GameObject[] Children(GameObject parent, int n)
	{
		return Enumerable.Range(0, n).Select(i => Child(parent, "Icon" + i)).ToArray();
	}

	// The component on an inactive object with every object field of the scene set (markers start hidden; arrays get n entries; n < 0 sets none).
	static T Inactive<T>(int n = 2) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		foreach (var f in typeof(T).GetFields().Where(f => n >= 0 && f.GetValue(c) == null))
		{
			if (f.FieldType == typeof(GameObject)) f.SetValue(c, Hidden(Child(go, f.Name)));
			else if (f.FieldType == typeof(GameObject[])) f.SetValue(c, Children(go, n));
			else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(go, f.Name).transform);
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && (f.FieldType.Namespace ?? "").StartsWith("UnityEngine"))
				f.SetValue(c, Child(go, f.Name).AddComponent(f.FieldType));
		}
		return c;
	}

	static GameObject Cell<T>() where T : UIShopBaseCell
	{
		var cell = Inactive<T>();
		Child(cell._imgIcon.gameObject, "Glow");
		return cell.gameObject;
	}

	T[] Cells<T>(int tab) where T : Component
	{
		var content = _board._scrolls[tab].content;
		return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<T>()).ToArray();
	}

	UIShopBaseCell CellOf(string name)
	{
		return Enumerable.Range(0, 4).SelectMany(Cells<UIShopBaseCell>).First(c => c._shopData.Name == name);
	}

	void Buy(string name, bool paid = true)
	{
		CellOf(name)._btnBuy.onClick.Invoke();
		UnityPurchasing.succeedNextPurchaseForTest = paid;
		_popup._btnBuy.onClick.Invoke();
	}

	[Fact]
	public void ListsItemsByTabWithPriceAndSalePrice()
	{
		Assert.Equal(new[] { 8, 9, 3, 4 }, Enumerable.Range(0, 4).Select(i => Cells<Transform>(i).Length));
		Assert.Equal(new[] { true, false, false, false }, _board._scrolls.Select(s => s.gameObject.activeSelf));
		var gold2 = CellOf("gold_2");
		Assert.Equal("Gold 2", gold2._TitleText.text);
		Assert.Equal("$0.99", gold2._btnPriceText.text);
		Assert.False(gold2._imgSale.activeSelf);
		var gold4 = CellOf("gold_4");
		Assert.Equal("$9.99", gold4._btnPriceText.text);
		Assert.Equal("$14.99", gold4._txtSale.text);
		Assert.True(gold4._imgSale.activeSelf);
		Assert.Equal("(0/10)", CellOf("gold_1")._txtAdCnt.text);
		var set1 = (UIShopPackageCell)CellOf("set_1");
		Assert.Equal(("$4.99", "$9.99"), (set1._btnPriceText.text, set1._txtSale.text));

		_board.OnClickTab(2);
		Assert.Equal(new[] { false, false, true, false }, _board._scrolls.Select(s => s.gameObject.activeSelf));
	}

	[Fact]
	public void CellOpensShopPopupAndBuyAsksPurchaser()
	{
		CellOf("res_3")._btnBuy.onClick.Invoke();
		Assert.True(_popup.gameObject.activeSelf);
		Assert.Equal("$4.99", _popup._txtPrice.text);
		Assert.Equal("Wood and jewels x600", _popup._txtDesc.text);
		Assert.True(_popup._iconObjs[(int)UIPopupShop.eShopPopup.Res].activeSelf);

		_popup._btnBuy.onClick.Invoke();
		Assert.Equal(new[] { "res_3" }, UnityPurchasing.purchasesAsked);
		// The billing stand-in answers unpaid: nothing is given.
		Assert.Equal((0, 0), (UserData._myWood, UserData._myJewel));
		Assert.False(_purchased.gameObject.activeSelf);
	}

	[Fact]
	public void PaidPurchasePaysOnceShowsPurchasedAndMarksUnlimitedOffer()
	{
		Buy("speed_3");
		Assert.Equal(1, UserData._speedInfinite);
		Assert.False(_popup.gameObject.activeSelf);
		Assert.True(_purchased.gameObject.activeSelf);
		Assert.True(_purchased._iconObjs[(int)UIPopupShop.eShopPopup.Speed3].activeSelf);
		Assert.True(CellOf("speed_3")._goPurchased.activeSelf);
		Assert.True(CellOf("speed_1")._goPurchased.activeSelf);
		Assert.False(CellOf("mana_3")._goPurchased.activeSelf);

		Buy("gold_2");
		Assert.Equal((100 + 5 * 30) * 10, UserData._myRealGold);
		Buy("gold_2", false);
		Assert.Equal((100 + 5 * 30) * 10, UserData._myRealGold);
	}

	[Fact]
	public void PurchasedProductRewardPerProductKind()
	{
		Buy("res_2");
		Assert.Equal((100, 100), (UserData._myWood, UserData._myJewel));
		Buy("work_1");
		Assert.Equal(1800, UserData._workerSpeed);
		Assert.True(_townSub._goWorkerSpeed.activeSelf);
		Assert.True(_town._goSpeedX2.activeSelf);
		Assert.True(_purchased._iconObjs[(int)UIPopupShop.eShopPopup.Work1].activeSelf);
		Buy("speed_2");
		Assert.Equal(250, UserData._speed3Cnt);
		Buy("mana_2");
		Assert.Equal(250, UserData._autoManaCnt);
		Buy("key_2");
		Assert.Equal(20, UserItemData._keyCnt);
		Assert.Equal("20 keys", _purchased._txtDesc.text);

		Buy("bldg_1");
		Assert.Equal(1, UserData._buildInstantly);
		Assert.True(_townSub._goBldgIcon.activeSelf);
		Assert.True(CellOf("bldg_1")._goPurchased.activeSelf);
		Assert.True(CellOf("set_4")._goPurchased.activeSelf);

		Buy("set_1");
		Assert.Equal((100 + 5 * 30) * 10, UserData._myRealGold);
		Assert.Equal((200, 200, 25), (UserData._myWood, UserData._myJewel, UserItemData._keyCnt));
		Assert.Equal(1, UserData._set1BuyCheck);
		Assert.True(CellOf("set_1")._goPurchased.activeSelf);
		Assert.False(CellOf("set_1")._btnBuy.interactable);
		Assert.True(_purchased._setIcon[0].activeSelf);
		Assert.DoesNotContain(_purchased._iconObjs, o => o.activeSelf);

		Assert.False(CellOf("set_2")._goPurchased.activeSelf);
		Buy("mana_3");
		Assert.True(CellOf("mana_1")._goPurchased.activeSelf && !CellOf("mana_1")._txtAdCnt.gameObject.activeSelf);
		Assert.False(CellOf("speed_3")._goPurchased.activeSelf);
		Buy("speed_3");
		Assert.Equal(1, UserData._autoManaInfinite);
		Assert.True(CellOf("set_2")._goPurchased.activeSelf);
	}

	[Fact]
	public void SalePackageButtonOffersPackageByOwnedItems()
	{
		var package = GameSceneClass._gUIShopPackagePopup = Inactive<UIShopPackagePopup>();
		_townSub.OnClickSalePackage();
		Assert.True(package.gameObject.activeSelf);
		Assert.Equal(("Package 1", "$4.99", "$9.99"), (package._txtTitle.text, package._txtPrice.text, package._txtSalePrice.text));
		UserData._speed3Cnt = 1;
		_townSub.OnClickSalePackage();
		Assert.Equal("Package 2", package._txtTitle.text);
		UserData._speedInfinite = UserData._autoManaInfinite = 1;
		_townSub.OnClickSalePackage();
		Assert.Equal("Package 4", package._txtTitle.text);
	}

	[Fact]
	public void AndroidReceiptRefusedByServerGivesNothing()
	{
		var platform = Application.platform;
		var server = new GameServer();
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, server.Start());
		Application.platform = RuntimePlatform.Android;
		try
		{
			Make<MGNetwork>();
			Buy("gold_3");
			Assert.True(_popup.gameObject.activeSelf);
			Until(() => !_popup.gameObject.activeSelf);
			Assert.False(_purchased.gameObject.activeSelf);
			Assert.Equal((0, 0), (UserData._myRealGold, UserData._payCount));
		}
		finally
		{
			Application.platform = platform;
			Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, null);
			server.Stop();
		}
	}
}
