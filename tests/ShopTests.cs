/*
 * Tests for the shop board, the shop and purchased popups and the sale-package popup. The
 * constructor loads English text and sprites, clears the record of store requests, initialises
 * sound and the purchaser, builds every UI object hidden with the fields it needs and registers
 * them in GameSceneClass and UIRootLobby. It activates the board last, after which the board's
 * four tab scrolls hold cells. Buy finds a cell by its shop name, opens the shop popup from it,
 * sets whether the store pays and presses buy, and the tests then read UserData and UI state.
 */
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
		// Each string id maps to its English text, which makes the labels checked below English.
		foreach (var s in DBLoader.stringDts) Global._textDic[s.id] = s.Eng;
		DBLoader.setSpriteDic(Resources.LoadAll<Sprite>("UI/ETC/"));
		UserData._myWaveData = new WaveData { _myBestWaveIdx = 5 };
		// Clearing purchasesAsked means each test sees only the store requests it made itself.
		UnityPurchasing.purchasesAsked.Clear();
		MGSound.instance.init();
		MGPurchaser.instance.generate();

		GameSceneClass._gUiCurrency = Scene<UIhowCurrencys.UIShowCurrency>(null, c => Set(c, "_mySb", new StringBuilder()), false);
		// The speed X2 marker starts hidden, so the work_1 purchase can be seen turning it on.
		GameSceneClass._gTownUiRoot = _town = Scene<UIRootTown>(null, t => t._goSpeedX2.SetActive(false), false);
		_townSub = Scene<UIRootTownSub>(null, s => s._townBtnObj.AddComponent<Button>());
		// The popup gets ten icon children, which tests index with eShopPopup values.
		_popup = Scene<UIPopupShop>(null, p => p._iconObjs = Parts(p, 10), false);
		_purchased = Scene<UIPopupPurchased>(null, p => { p._iconObjs = Parts(p, 10); p._setIcon = Parts(p, 10); }, false);
		_board = Scene<UIShopBoard>(null, b =>
		{
			// Tabs 0 to 2 use a base cell as their template, and tab 3 uses a package cell.
			b._cells = new[] { Cell<UIShopBaseCell>(), Cell<UIShopBaseCell>(), Cell<UIShopBaseCell>(), Cell<UIShopPackageCell>() };
			b._scrolls = Enumerable.Range(0, 4).Select(i => Scene<ScrollRect>(b.transform, r => r.content = Scene<RectTransform>(r.transform))).ToArray();
			b._topTgls = Enumerable.Range(0, 4).Select(i => Scene<Toggle>(b.transform)).ToArray();
		}, false);
		GameSceneClass._gLobbyUiRoot = Scene<UIRootLobby>(null, l =>
		{
			// The board sits at index 3 of the lobby boards, and the other entries are null.
			l._lobbyBoards = new UIBoard[] { null, null, null, _board };
			l._shopPopupObj = _popup;
			l._purchasedPopupObj = _purchased;
		}, false);
		// Activation comes after all the registration above.
		_board.gameObject.SetActive(true);
	}

	// n icons, each its own child object.
	static GameObject[] Parts(Component c, int n)
	{
		return Enumerable.Range(0, n).Select(i => Scene<RectTransform>(c.transform).gameObject).ToArray();
	}

	// A shop cell as the board's template holds it: the purchased mark hidden, the icon's glow under it.
	static GameObject Cell<T>() where T : UIShopBaseCell
	{
		return Scene<T>(null, c =>
		{
			c._goPurchased.SetActive(false);
			// Each cell gets two key images, and the icon gets a child object of its own.
			c._imgKeyList = Parts(c, 2);
			Scene<RectTransform>(c._imgIcon.transform);
		}, false).gameObject;
	}

	T[] Cells<T>(int tab) where T : Component
	{
		var content = _board._scrolls[tab].content;
		// Returns component T from every child of the tab's scroll content in child order, so
		// Cells<Transform> gives the number of rows.
		return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<T>()).ToArray();
	}

	UIShopBaseCell CellOf(string name)
	{
		// Searches all four tabs. First throws if no cell carries the name.
		return Enumerable.Range(0, 4).SelectMany(Cells<UIShopBaseCell>).First(c => c._shopData.Name == name);
	}

	void Buy(string name, bool paid = true)
	{
		CellOf(name)._btnBuy.onClick.Invoke();
		// The flag is set after the cell opens the shop popup and before the popup's buy is
		// pressed, so it applies to that purchase.
		UnityPurchasing.succeedNextPurchaseForTest = paid;
		_popup._btnBuy.onClick.Invoke();
	}

	[Fact]
	public void ListsItemsByTabWithPriceAndSalePrice()
	{
		// The tabs hold 8, 9, 3 and 4 cells, and at first only the first tab's scroll is shown.
		Assert.Equal(new[] { 8, 9, 3, 4 }, Enumerable.Range(0, 4).Select(i => Cells<Transform>(i).Length));
		Assert.Equal(new[] { true, false, false, false }, _board._scrolls.Select(s => s.gameObject.activeSelf));
		var gold2 = CellOf("gold_2");
		Assert.Equal("Gold 2", gold2._TitleText.text);
		Assert.Equal("$0.99", gold2._btnPriceText.text);
		Assert.False(gold2._imgSale.activeSelf);
		var gold4 = CellOf("gold_4");
		Assert.Equal("$9.99", gold4._btnPriceText.text);
		// gold_4 shows its price of $9.99, a sale price of $14.99 and the sale mark, while gold_2
		// has no sale.
		Assert.Equal("$14.99", gold4._txtSale.text);
		Assert.True(gold4._imgSale.activeSelf);
		Assert.Equal("(0/10)", CellOf("gold_1")._txtAdCnt.text);
		var set1 = (UIShopPackageCell)CellOf("set_1");
		Assert.Equal(("$4.99", "$9.99"), (set1._btnPriceText.text, set1._txtSale.text));

		// OnClickTab(2) shows the third scroll only.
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

		// The succeed flag is left unset here. The store records the request for res_3, but
		// nothing is paid or given.
		_popup._btnBuy.onClick.Invoke();
		Assert.Equal(new[] { "res_3" }, UnityPurchasing.purchasesAsked);
		// The billing stand-in answers unpaid: nothing is given.
		Assert.Equal((0, 0), (UserData._myWood, UserData._myJewel));
		Assert.False(_purchased.gameObject.activeSelf);
	}

	[Fact]
	public void PaidPurchasePaysOnceShowsPurchasedAndMarksUnlimitedOffer()
	{
		// speed_3 sets _speedInfinite to 1, swaps the shop popup for the purchased popup and marks
		// both speed_3 and speed_1 as purchased, but not mana_3.
		Buy("speed_3");
		Assert.Equal(1, UserData._speedInfinite);
		Assert.False(_popup.gameObject.activeSelf);
		Assert.True(_purchased.gameObject.activeSelf);
		Assert.True(_purchased._iconObjs[(int)UIPopupShop.eShopPopup.Speed3].activeSelf);
		Assert.True(CellOf("speed_3")._goPurchased.activeSelf);
		Assert.True(CellOf("speed_1")._goPurchased.activeSelf);
		Assert.False(CellOf("mana_3")._goPurchased.activeSelf);

		Buy("gold_2");
		// gold_2 gives (100 + 5 * 30) * 10 = 2,500, where the 5 matches the constructor's best
		// wave. The second buy goes unpaid, so the total stays at 2,500.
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
		// work_1 sets worker speed to 1800 and shows the worker-speed and speed X2 markers.
		Assert.Equal(1800, UserData._workerSpeed);
		Assert.True(_townSub._goWorkerSpeed.activeSelf);
		Assert.True(_town._goSpeedX2.activeSelf);
		Assert.True(_purchased._iconObjs[(int)UIPopupShop.eShopPopup.Work1].activeSelf);
		Buy("speed_2");
		Assert.Equal(250, UserData._speed3Cnt);
		Buy("mana_2");
		Assert.Equal(250, UserData._autoManaCnt);
		// key_2 gives 20 keys, and the purchased popup's description says so.
		Buy("key_2");
		Assert.Equal(20, UserItemData._keyCnt);
		Assert.Equal("20 keys", _purchased._txtDesc.text);

		// Buying bldg_1 also marks set_4 as purchased.
		Buy("bldg_1");
		Assert.Equal(1, UserData._buildInstantly);
		Assert.True(_townSub._goBldgIcon.activeSelf);
		Assert.True(CellOf("bldg_1")._goPurchased.activeSelf);
		Assert.True(CellOf("set_4")._goPurchased.activeSelf);

		// set_1 adds 2,500 gold, 100 wood, 100 jewels and 5 keys on top of what was bought
		// earlier, and it disables its own buy button. The purchased popup shows only the set
		// icon, with no item icons.
		Buy("set_1");
		Assert.Equal((100 + 5 * 30) * 10, UserData._myRealGold);
		Assert.Equal((200, 200, 25), (UserData._myWood, UserData._myJewel, UserItemData._keyCnt));
		Assert.Equal(1, UserData._set1BuyCheck);
		Assert.True(CellOf("set_1")._goPurchased.activeSelf);
		Assert.False(CellOf("set_1")._btnBuy.interactable);
		Assert.True(_purchased._setIcon[0].activeSelf);
		Assert.DoesNotContain(_purchased._iconObjs, o => o.activeSelf);

		// set_2 is marked only once both mana_3 and speed_3 are bought. mana_3 also marks mana_1
		// and hides its ad counter.
		Assert.False(CellOf("set_2")._goPurchased.activeSelf);
		Buy("mana_3");
		Assert.True(CellOf("mana_1")._goPurchased.activeSelf && !CellOf("mana_1")._txtAdCnt.gameObject.activeSelf);
		Assert.False(CellOf("speed_3")._goPurchased.activeSelf);
		Buy("speed_3");
		Assert.Equal(1, UserData._autoManaInfinite);
		Assert.True(CellOf("set_2")._goPurchased.activeSelf);
	}

	[Fact]
	public void SalePackageButtonOffersPackageByOwnedItemsAndBuysItThroughTheShop()
	{
		var package = GameSceneClass._gUIShopPackagePopup = Scene<UIShopPackagePopup>(null, null, false);
		// Nothing is owned yet, so the button offers Package 1 at set_1's prices.
		_townSub.OnClickSalePackage();
		Assert.True(package.gameObject.activeSelf);
		Assert.Equal(("Package 1", "$4.99", "$9.99"), (package._txtTitle.text, package._txtPrice.text, package._txtSalePrice.text));
		// Its buy goes to the store, which answers unpaid: nothing is given; paid (a test's call), the shop pays it.
		package._btnBuy.onClick.Invoke();
		Assert.Equal(new[] { "set_1" }, UnityPurchasing.purchasesAsked);
		Assert.Equal((0, 0d), (UserData._set1BuyCheck, UserData._myRealGold));
		Assert.False(_purchased.gameObject.activeSelf);
		// With payment allowed, the second press gives set_1 through the shop and shows the set
		// icon.
		UnityPurchasing.succeedNextPurchaseForTest = true;
		package._btnBuy.onClick.Invoke();
		Assert.Equal(1, UserData._set1BuyCheck);
		Assert.True(_purchased._setIcon[0].activeSelf);
		// Owning speed items moves the offer to Package 2, and having both unlimited items moves
		// it to Package 4.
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
		// The platform and URL are restored in finally, so a failed assertion can't leave them
		// changed for later tests.
		var platform = Application.platform;
		var server = new GameServer();
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, server.Start());
		// On Android the receipt goes to the server. The popup stays open until the refusal
		// arrives, then closes with no gold given and no payment counted.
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
