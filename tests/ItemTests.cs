/*
 * Builds the lobby's item screen from bare GameObjects: the board with its tabs and rows, the
 * equipment slots, the chest board, and the info, remove, get-item and key popups. Tests drive it
 * with taps, direct OnDrop calls and frame steps. Results are read from UserItemData, UserData and
 * what PlayerPrefEx saved, and some tests restart the world and call UserItemData.Init to prove
 * the saved state reloads. Where a random roll matters, a test puts a FixedRandom into
 * UnityEngine.Random._rng, and Dispose puts a fresh System.Random back so no other test inherits
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EnumGame;
using UIRootGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ItemTests : TestWorld
{
	UIRoot _root;
	UIItemBoard _board;
	UIItemBoxBoard _boxBoard;
	UIGetItemPopup _get;
	UIItemInfoPopup _info;
	UIItemRemovePopup _remove;
	UIKeyPopup _key;

	public ItemTests()
	{
		// Boot runs for every test, so DBLoader rows and the Global dictionaries exist even in the
		// test that builds no lobby.
		new GameObject("GameAwake").AddComponent<UIGameAwake>();
	}

	public override void Dispose()
	{
		UnityEngine.Random._rng = new System.Random();
		base.Dispose();
	}

	// Rolls of UnityEngine.Random fixed by the test (Range(int,int) gives _next).
	class FixedRandom : System.Random
	{
		public int _next;
		/// <summary>
		/// Clamp keeps the fixed value inside the range asked for: _next 95 gives 95 for Next(0,
		/// 100) but 9 for Next(0, 10).
		/// </summary>
		public override int Next(int min, int max) { return Math.Clamp(_next, min, max - 1); }
	}

	static T[] Arr<T>(Component owner, int n, params Type[] with) where T : Component
	{
		// Each of the n children of owner carries T plus every component type in with.
		return Enumerable.Range(0, n).Select(i => Scene<T>(owner.transform, null, true, with)).ToArray();
	}

	static GameObject Obj(Component owner, bool active = true)
	{
		GameObject go = new GameObject("Obj");
		// The active state is set before parenting, so an inactive object stays hidden whatever
		// its parent does.
		go.SetActive(active);
		go.transform.SetParent(owner.transform, false);
		return go;
	}

	static GameObject[] Objs(Component owner, int n) { return Enumerable.Range(0, n).Select(i => Obj(owner)).ToArray(); }

	// A popup the scene wakes (it registers itself) and keeps hidden until used.
	static T Popup<T>(Transform parent, Action<T> set) where T : Component
	{
		T p = Scene<T>(parent, set);
		p.gameObject.SetActive(false);
		return p;
	}

	// The lobby scene's parts the item screen talks to, then the item screen and its popups.
	void BuildLobby()
	{
		// The quit popup's button must be named YesButton, since the quit step of the key test
		// finds it by that name.
		_root = Scene<UIRoot>(null, r =>
		{
			r.gameObject.AddComponent<CanvasScaler>();
			r.quitPopupObj = Scene<UIPopupQuit>(r.transform, q => q._myButtons = new[] { Scene<Button>(q.transform, b => b.name = "YesButton") }, false).gameObject;
		});
		// The lobby root is registered as GameSceneClass._gLobbyUiRoot here, and the tutorial test
		// takes tglItem from it.
		Scene<UIRootLobby>(_root.transform, l => { l._adsPopupObj = Scene<UIPopupAds>(l.transform, null, false); GameSceneClass._gLobbyUiRoot = l; }, false);
		Scene<UIRootTopBars.UIRootTopBar>(_root.transform, t => t._buffBarObj = Scene<UIEtcBuffBar>(t.transform));
		Scene<UIhowCurrencys.UIShowCurrency>(_root.transform);
		new GameObject("MGGame").AddComponent<MGGame>();
		// One frame lets everything above wake and start before the item screen is built on top of
		// it.
		Frames(1);

		_info = Popup<UIItemInfoPopup>(_root.transform, p =>
		{
			p._enhanceBtn.AddComponent<Button>();
			p._imgList = Arr<Image>(p, 3);
			p._txtName = Arr<Text>(p, 3);
			p._ratingStarList = Arr<Text>(p, 4);
			p._txtOptionList = Arr<Text>(p, 4);
			p._txtGemOptionList = Arr<Text>(p, 2);
			p._layout = Objs(p, 3);
			// Each ParticlePlay is made with a ParticleSystem on the same object.
			p._particle = Arr<ParticlePlay>(p, 2, typeof(ParticleSystem));
			p._identifyParicle = Arr<ParticlePlay>(p, 1, typeof(ParticleSystem))[0];
		});
		_remove = Popup<UIItemRemovePopup>(_root.transform, p => { p._itemImgList = Arr<Image>(p, 2); });
		_get = Popup<UIGetItemPopup>(_root.transform, p =>
		{
			p._getItemCell = Arr<UIItemGetCell>(p, 6).ToList();
			p._slotList = p._getItemCell.Select(c => c.gameObject).ToArray();
			p._bgList = Arr<Image>(p, 6);
			p._boxOpenList = Enumerable.Range(0, 4).Select(i => new Sprite()).ToArray();
			p._particleList = Arr<ParticlePlay>(p, 2, typeof(ParticleSystem));
		});
		_key = Popup<UIKeyPopup>(_root.transform, null);

		_board = Scene<UIItemBoard>(_root.transform, b =>
		{
			ToggleGroup group = b.gameObject.AddComponent<ToggleGroup>();
			b._tab = Arr<Toggle>(b, 3);
			// All three tabs share one ToggleGroup with tab 0 on, so setting another tab on turns
			// the previous one off and the board switches its view.
			for (int i = 0; i < 3; i++) { b._tab[i].group = group; b._tab[i].isOn = i == 0; }
			b._newIconList = Objs(b, 3);
			// The row is an inactive template under the item list. Cell searches the board's
			// _rowList, not this row.
			b._row = Scene<UIItemRow>(b._goItemList.transform, r => r._slotList = Arr<UIItemCell>(r, 5, typeof(Image), typeof(Button), typeof(UIItemDrag)), false);
			b._content = b._goItemList.transform;
			b._uiEquipment = Scene<UIEquipment>(b.transform, e =>
			{
				e._gemBgList = Objs(e, 5); e._itemBgList = Objs(e, 5);
				e._rtSlotList = Arr<RectTransform>(e, 5, typeof(UIItemDrag)); e._itemList = Arr<Image>(e, 5);
				e._glowList = Arr<Image>(e, 5); e._txtList = Arr<Text>(e, 5);
				// Each slot's UIItemDrag knows its own index, and both Slot(idx) and drops onto a
				// slot depend on it.
				for (int i = 0; i < 5; i++) e._rtSlotList[i].GetComponent<UIItemDrag>()._eqSlotIdx = i;
			});
			_boxBoard = Scene<UIItemBoxBoard>(b.transform, bb =>
			{
				bb._scroll.content = Scene<RectTransform>(bb.transform);
				bb._keyLisy = new[] { Scene<Image>(bb.transform, k => Scene<Text>(k.transform)).gameObject };
				bb._cell = Obj(bb, false);
				for (int i = 0; i < 3; i++)
					Scene<UIItemBoxCell>(bb._cell.transform, c => { c._uiBoxBoard = bb; c._imgBox.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>(); });
			}, false);
			b._goBoxBoard = _boxBoard.gameObject;
		}, false);
	}

	void Open(int tab)
	{
		// The board is activated before its tab is set, so it is awake when the tab change reaches
		// it.
		_board.gameObject.SetActive(true);
		_board._tab[tab].isOn = true;
	}

	List<string> Alerts()
	{
		// Lists the text of every alert under the root, including alerts still showing from
		// earlier steps, so Contains checks find them.
		return _root.GetComponentsInChildren<UISimpleAlert>().Select(a => a._txtDesc.text).ToList();
	}

	UIItemCell Cell(Item item)
	{
		// First throws when no listed cell holds the item, so Cell also fails any test whose item
		// is not shown.
		return _board._rowList.SelectMany(r => r._slotList).First(c => c._item == item);
	}

	UIItemDrag Slot(int idx)
	{
		return _board._uiEquipment._rtSlotList[idx].GetComponent<UIItemDrag>();
	}

	// The engine's drop: what the pointer dragged lands on the drop handler under it.
	static void Drag(Component from, Component to)
	{
		to.GetComponent<UIItemDrag>().OnDrop(new PointerEventData(EventSystem.current) { pointerDrag = from.gameObject });
	}

	static Item NewItem(int iNo, int rating, List<Item> list)
	{
		// The slot number is taken from the list before the item joins it.
		Item item = new Item { _iNo = iNo, _rating = rating, _slotIdx = Util.GetItemSlotNo(list) };
		list.Add(item);
		return item;
	}

	[Fact]
	public void ChestFromABossWaveReachesTheBoxBoardAndOpensForKeysIntoTheGetItemPopup()
	{
		BuildLobby();
		// Step 2 is the value the tutorial test saves once the tutorial is done, so this drop
		// happens outside the tutorial.
		UserItemData._tutorialStep = 2;
		UIRootGame game = Scene<UIRootGame>(_root.transform, g => GameSceneClass._gGameUiRoot = g, false);
		GameSceneClass._gMGGame._gWaveManager.monMaxNumInWave = 99;
		CONEntity boss = Scene<CONMonster>(null, null, false);
		// The boss is never activated, so its cached transform is filled in by hand.
		Set(boss, "_myTransform", boss.transform);
		// A death reported by team 2 with the boss prefab as sender is the boss kill that drops
		// the chest.
		MGGameStatistics.instance.sendMessage(new sGSD { _msg = eMsg.CharacterDeath, _senderTeam = eTeam.Team2, _senderObj = ePrefabs.MonBossOgre, _senderEn = boss });
		Frames(1);

		Item box = Assert.Single(UserItemData._waveGetItem);
		Assert.Equal(new[] { box }, UserItemData._myItemBoxList);
		// The chest kind is rolled, so any of these three is accepted.
		Assert.Contains(box._iNo, new[] { 12, 13, 14 });
		Assert.EndsWith("x1", game._txtBoxCnt.text);

		Open(2);
		UIItemBoxCell cell = Assert.Single(_boxBoard._boxList);
		Assert.Same(Global._sprDic["Item_" + box._iNo], cell._imgBox.sprite);
		int need = DBLoader.GetItemBoxData(box._iNo).NeedKeyCnt;
		// With one key too few, the press shows an alert, keeps the chest and leaves the get-item
		// popup closed.
		UserItemData._keyCnt = need - 1;
		cell._btnOpen.onClick.Invoke();
		Assert.Contains("Not enough keys.", Alerts());
		Assert.Single(UserItemData._myItemBoxList);
		Assert.False(_get.gameObject.activeSelf);

		UserItemData._keyCnt = 5;
		cell._btnOpen.onClick.Invoke();
		// Opening with 5 keys spends exactly NeedKeyCnt, both in memory and in the saved value.
		Assert.Equal(5 - need, UserItemData._keyCnt);
		Assert.Equal(5 - need, PlayerPrefEx.getInt("_keyCnt"));
		Assert.Empty(UserItemData._myItemBoxList);
		Assert.True(_get.gameObject.activeSelf);
		var data = DBLoader.GetItemBoxData(box._iNo);
		// The popup lists ItemCnt + GemCnt entries, which are split between the item list and the
		// gem list.
		Assert.Equal(data.ItemCnt + data.GemCnt, _get._getItemList.Count);
		Assert.Equal(data.ItemCnt, UserItemData._myItemList.Count);
		Assert.Equal(data.GemCnt, UserItemData._myGemList.Count);
		Assert.Equal(DBLoader.GetItemData(_get._getItemList[0]._iNo).NameEng, _get._getItemCell[0]._txtName.text);
		// New icons mark both the item tab and the gem tab.
		Assert.True(_board._newIconList[0].activeSelf && _board._newIconList[1].activeSelf);

		// A tap while the chest is still opening leaves the popup up. After 360 frames _close is
		// set, and the next tap hides the popup.
		_get.OnClickPanel();
		Assert.True(_get.gameObject.activeSelf);
		Frames(60 * 6);
		Assert.True(_get._close);
		_get.OnClickPanel();
		Assert.False(_get.gameObject.activeSelf);
	}

	[Fact]
	public void KeysRefillOverTimeUpToTheMaxAndTheKeyPopupRaisesTheMax()
	{
		BuildLobby();
		int reload = DBLoader.itemEtcDts[0].KeyCoolTime;
		UserItemData._keyCnt = 0;
		UserItemData._keyEndTime = Util.GetUnixTime() - 2 * reload - 100;     // board closed for two reloads and more: the key due then and two more
		Open(2);
		Assert.Equal(3, UserItemData._keyCnt);
		Assert.Equal("(3/5)", _boxBoard._txtKeyCnt.text);
		// Take r as the reload and e as the end time, now - 2r - 100. Three due times have passed
		// (e, e + r and e + 2r = now - 100), so the next key is due at e + 3r = now + r - 100. The
		// range allows a second either way.
		Assert.InRange(UserItemData._keyEndTime - Util.GetUnixTime(), reload - 101, reload - 99);

		UserItemData._keyEndTime = Util.GetUnixTime() - 1;                     // the next key is due
		Frames(1);
		Assert.Equal(4, UserItemData._keyCnt);
		// With ten reloads overdue, reopening the board refills only up to the cap of 5 and shows
		// MAX in place of a countdown.
		UserItemData._keyEndTime = Util.GetUnixTime() - 10 * reload;
		_boxBoard.gameObject.SetActive(false);
		_boxBoard.gameObject.SetActive(true);
		Assert.Equal(5, UserItemData._keyCnt);
		Assert.Equal("MAX", _boxBoard._txtKeyTime.text);

		// 150 stones pay for one raise of the key cap: 150 - 100 leaves 50, and the cap goes from
		// 5 to 6.
		UserData._myRealEnhanceStone = 150;
		_boxBoard.OnClickKeyAdd();
		Assert.True(_key.gameObject.activeSelf);
		Assert.Same(_key._sprOn, _key._btnEnhance.image.sprite);
		_key._btnEnhance.onClick.Invoke();
		Assert.Equal(1, UserItemData._keyMaxUpgradeCnt);
		Assert.Equal(6, UserItemData.GetKeyMaxCnt());
		Assert.Equal(50, UserData._myRealEnhanceStone);
		Assert.Equal("(5/6)", _boxBoard._txtKeyCnt.text);
		// After one raise the button shows its off sprite, and a second press changes nothing.
		Assert.Same(_key._sprOff, _key._btnEnhance.image.sprite);
		_key._btnEnhance.onClick.Invoke();
		Assert.Equal(1, UserItemData._keyMaxUpgradeCnt);

		Frames(1);
		// keys is read before the ad, and the two frames let the ad's reward land.
		int keys = UserItemData._keyCnt;
		Tap(_key._btnAds);
		Frames(2);
		Assert.Equal(keys + DBLoader.itemEtcDts[0].KeyAdsPlusCnt, UserItemData._keyCnt);
		Assert.Equal(1, UserData._keyAdsCnt);
		// The ad's key reached the cap; a key spent on a box starts a countdown, no key comes free.
		UserItemData._myItemBoxList.Add(new Item { _iNo = 12 });
		_boxBoard.ResetBox();
		_boxBoard._boxList[0]._btnOpen.onClick.Invoke();
		Frames(1);
		// keys + KeyAdsPlusCnt was 6, the raised cap. The box took one key, leaving 5 and a fresh
		// countdown of about one reload.
		Assert.Equal(5, UserItemData._keyCnt);
		Assert.InRange(UserItemData._keyEndTime - Util.GetUnixTime(), reload - 1, reload);
		// keys is decremented so that keys + KeyAdsPlusCnt stays the current count for the saved
		// and reloaded checks below.
		keys--;

		// Escape, the quit popup's Yes: the player ends its objects, and the box board saves the keys as it goes; a restart reads them.
		Input._held.Add(KeyCode.Escape);
		// Escape is held for one frame only, so the quit popup opens once.
		Frames(1);
		Input._held.Clear();
		Tap(_root.quitPopupObj.transform.Find("YesButton").GetComponent<Button>());
		Frames(1);
		Assert.Equal(keys + DBLoader.itemEtcDts[0].KeyAdsPlusCnt, PlayerPrefEx.getInt("_keyCnt"));
		// Restart resets the world but keeps the saved values, and Init reads the key count back
		// from them.
		Restart();
		UserItemData.Init();
		Assert.Equal(keys + DBLoader.itemEtcDts[0].KeyAdsPlusCnt, UserItemData._keyCnt);
	}

	[Fact]
	public void InfoPopupShowsRatingOptionsAndStatsAndUpgradeSpendsItsCost()
	{
		BuildLobby();
		Item sword = NewItem(10001, (int)eRating.Rare, UserItemData._myItemList);
		// Options are rolled before the board opens: a Rare sword gets three options and three
		// stars.
		_info.SetOption(sword);
		Open(0);
		Tap(Cell(sword).GetComponent<Button>());

		Assert.True(_info.gameObject.activeSelf && _info._layout[0].activeSelf);
		Assert.Equal(3, _info._ratingStarList.Count(s => s.gameObject.activeSelf));
		Assert.Equal("Weapon", _info._txtType.text);
		Assert.EndsWith("Short Sword", _info._txtName[0].text);
		Assert.Equal(3, sword._optionList.Count);
		Assert.Equal(3, _info._txtOptionList.Count(t => t.text.Length > 0));
		// The option text carries its roll range in silver, and {0} takes the rolled value.
		string stat = "+Victory gold +{0}% <color=silver>[5 ~ 10]</color>";
		Assert.Equal(string.Format(stat, sword._optionList[0]._value), _info._txtOptionList[0].text);
		Assert.Equal("20", _info._txtNeedWood.text);
		Assert.Equal("Success chance 90%", _info._txtPercent.text);

		UserData._myWood = 100; UserData._myJewel = 100;
		// With _next 95 the upgrade fails against the 90% chance; the later _next 0 makes it
		// succeed.
		var rng = new FixedRandom { _next = 95 };
		UnityEngine.Random._rng = rng;
		Button enhance = _info._enhanceBtn.GetComponent<Button>();
		Tap(enhance);
		Assert.Equal(0, sword._upgradeCnt);
		// A failed try still costs its 20 wood and 20 jewel.
		Assert.Equal(80, UserData._myWood);
		Assert.Contains("Upgrade failed.", Alerts());
		Tap(enhance);
		Assert.Equal(80, UserData._myJewel);                                     // ignored while the result particle plays

		Frames(60 * 5);                                                          // the effect has run its time
		rng._next = 0;
		Tap(enhance);
		Assert.Equal(1, sword._upgradeCnt);
		// A success costs another 20 of each (80 down to 60), and the next try costs 40 wood at
		// 80%.
		Assert.Equal(60, UserData._myWood);
		Assert.Equal(60, UserData._myJewel);
		Assert.Equal("40", _info._txtNeedWood.text);
		Assert.Equal("Success chance 80%", _info._txtPercent.text);
		// The upgrade adds 1 to the first option's value and marks it with a red +1.
		Assert.Equal(string.Format(stat, sword._optionList[0]._value + 1) + " <color=red>+1</color>", _info._txtOptionList[0].text);
		Assert.Equal("+1", Cell(sword)._txtUpgrade.text);
		Assert.Equal(1, PlayerPrefEx.getList<Item>("_myItemList")[0]._upgradeCnt);

		// Closed and opened again, the popup takes the next upgrade: its effect stopped with it.
		_info.OnClose();
		Tap(Cell(sword).GetComponent<Button>());
		Tap(enhance);
		Assert.Equal(2, sword._upgradeCnt);
		// The second upgrade took the 40 wood shown after the first: 60 - 40 = 20.
		Assert.Equal(20, UserData._myWood);
		Assert.Equal(2, PlayerPrefEx.getList<Item>("_myItemList")[0]._upgradeCnt);
	}

	[Fact]
	public void ItemAndGemDraggedOnSlotsAreEquippedDraggedBackTakenOffAndTheirStatsReachTheBattle()
	{
		BuildLobby();
		Item ring = NewItem(40001, 1, UserItemData._myItemList);
		// This added option (ability 5, value 10) is what puts 10 into _itemWaveJumpPercent once
		// the ring is worn.
		ring._optionList.Add(new sItemOption { _abilIdx = 5, _suffixIdx = 201, _value = 10 });
		Item gem = NewItem(50002, 1, UserItemData._myGemList);
		Open(0);
		Drag(Cell(ring), Slot(0));

		Assert.Same(ring, UserItemData._itemEqList[3]);                         // an accessory goes to the accessory slots
		Assert.DoesNotContain(ring, UserItemData._myItemList);
		Assert.True(_board._uiEquipment._itemList[3].gameObject.activeSelf);
		Assert.Same(Global._sprDic["Item_40001"], _board._uiEquipment._itemList[3].sprite);
		Assert.Equal(40001, PlayerPrefEx.getDic<int, Item>("_itemEqList")[3]._iNo);
		Assert.Equal(10f, UserItemData._itemBaseData._itemWaveJumpPercent);       // the wave skip roll reads it

		// The gem tab is opened first so that Cell finds the gem among the listed rows.
		_board._tab[1].isOn = true;
		Drag(Cell(gem), Slot(2));
		Assert.Same(gem, UserItemData._gemList[2]);
		Assert.Empty(UserItemData._myGemList);
		Assert.Equal(0.02f, UserItemData._itemBaseData._itemVictoryAddGoldPercent);   // its data: Victory gold +2%
		// Dragging from a slot onto a row cell takes the gem off and lists it again, and its bonus
		// drops back to 0.
		Drag(Slot(2), _board._rowList[0]._slotList[4]);
		Assert.Empty(UserItemData._gemList);
		Assert.Same(gem, Cell(gem)._item);
		Assert.Equal(0f, UserItemData._itemBaseData._itemVictoryAddGoldPercent);

		_board._tab[0].isOn = true;
		Drag(Slot(3), _board._rowList[0]._slotList[4]);
		Assert.Empty(UserItemData._itemEqList);
		Assert.Contains(ring, UserItemData._myItemList);
		Assert.False(_board._uiEquipment._itemList[3].gameObject.activeSelf);
		Assert.Same(ring, Cell(ring)._item);
		// With nothing worn, every base stat is back to its default.
		Assert.Equal(default(sItemBaseData), UserItemData._itemBaseData);
	}

	[Fact]
	public void RolledItemWithANewEffectDraggedOnChangesWhatItsReaderGives()
	{
		BuildLobby();
		UserData._myWaveData.idx = 46;                                            // 10 + 45 * 2 = 100 return stones
		UIPopupReturn back = Popup<UIPopupReturn>(_root.transform, null);
		Item sword = NewItem(10001, (int)eRating.Rare, UserItemData._myItemList);
		// _next 334 makes the third rolled option number 334.
		UnityEngine.Random._rng = new FixedRandom { _next = 334 };
		_info.SetOption(sword);
		Assert.Equal((10, 7f), (sword._optionList[2]._abilIdx, sword._optionList[2]._value));   // option 334: Return stones +1 ~ 7%
		Open(0);
		Drag(Cell(sword), Slot(1));
		back.gameObject.SetActive(true);
		// 7% on 100 return stones gives 107 in the return popup.
		Assert.Equal("107", back._returnRewardText.text);
	}

	[Fact]
	public void ItemsGemsAndChestsAreRemovedThroughTheRemovePopup()
	{
		BuildLobby();
		Item armor = NewItem(30001, 2, UserItemData._myItemList);
		Item gem = NewItem(50001, 1, UserItemData._myGemList);
		Open(0);
		Cell(armor).GetComponent<Button>().onClick.Invoke();
		_info.OnClickRemoveItem();
		Assert.False(_info.gameObject.activeSelf);
		// The remove popup takes the info popup's place and shows its gem-and-item layout.
		Assert.True(_remove.gameObject.activeSelf && _remove._goGemItem.activeSelf);
		Assert.Equal("Leather Armor", _remove._itemName.text);
		_remove.OnClickRemove();
		Assert.Empty(UserItemData._myItemList);
		Assert.Empty(PlayerPrefEx.getList<Item>("_myItemList"));
		Assert.False(_remove.gameObject.activeSelf);

		_board._tab[1].isOn = true;
		Cell(gem).GetComponent<Button>().onClick.Invoke();
		// A gem's info names the tower colour that needs it.
		Assert.Equal("Needed to build Red towers", _info._needTowerGem.text);
		_info.OnClickRemoveItem();
		// Closing the remove popup keeps the gem. ShowItemPopup then reopens the info popup
		// directly for the second try.
		_remove.OnClose();
		Assert.Single(UserItemData._myGemList);
		_info.ShowItemPopup(gem);
		_info.OnClickRemoveItem();
		_remove.OnClickRemove();
		Assert.Empty(UserItemData._myGemList);

		UserItemData._myItemBoxList.Add(new Item { _iNo = 12 });
		UserItemData._myItemBoxList.Add(new Item { _iNo = 8 });
		_board._tab[2].isOn = true;
		// Chest 12 is first in the list, so removing it asks through the popup, which shows its
		// chest layout.
		_boxBoard._boxList[0]._btnRemove.onClick.Invoke();
		Assert.True(_remove._goBox.activeSelf);
		Assert.Equal("Wooden Chest", _remove._itemName.text);
		_remove.OnClickRemove();
		Assert.Equal(8, Assert.Single(UserItemData._myItemBoxList)._iNo);
		_boxBoard._boxList[0]._btnRemove.onClick.Invoke();                      // the gift chest goes without asking
		Assert.Empty(UserItemData._myItemBoxList);
		// With both chests gone, the tab reads 0 against the storage size of 20.
		Assert.Equal("Chests 0/20", _board._txtTab3.text);
	}

	[Fact]
	public void ItemTutorialStepsThroughOnceAndIsSavedAsDone()
	{
		BuildLobby();
		UserItemData._newBox = 1;
		GameObject go = UnityEngine.Object.Instantiate(Global._prefabDic[ePrefabs.UIItemTutorial]) as GameObject;
		go.transform.SetParent(MGScene.instance._uiRootTransform, false);
		UIItemTutorial tut = go.GetComponent<UIItemTutorial>();
		Frames(1);
		// The tutorial's first frame grants chest 11 and saves step 1.
		Assert.Equal(11, Assert.Single(UserItemData._myItemBoxList)._iNo);
		Assert.Equal(1, PlayerPrefEx.getInt("_tutorialStep"));
		Assert.Equal("You found a chest! Open it with a key.", tut._txtDesc.text);

		Toggle tglItem = GameSceneClass._gLobbyUiRoot.tglItem;                  // the lobby's item tab shows the item board
		tglItem.isOn = false;
		// The test itself wires the item tab toggle to the board's visibility.
		tglItem.onValueChanged.AddListener(v => _board.gameObject.SetActive(v));
		Button btn = go.transform.Find("Main/Btn").GetComponent<Button>();
		// Each button press follows a wait of frames for the tutorial's step to come up.
		Frames(70);
		btn.onClick.Invoke();
		Assert.True(_board.gameObject.activeSelf);
		Assert.Equal(2, _board._tabIdx);                                          // a new chest opens the chest tab
		Frames(110);
		btn.onClick.Invoke();
		// The second press saves step 2, opens the get-item popup and moves the board to the gem
		// tab.
		Assert.Equal(2, PlayerPrefEx.getInt("_tutorialStep"));
		Assert.True(_get.gameObject.activeSelf);
		Assert.Equal(1, _board._tabIdx);
		Item gem = UserItemData._myGemList.First(g => g._slotIdx == 0);
		// The tutorial's sword comes with suffix 205 on its first option.
		Assert.Equal(205, UserItemData._myItemList.Single(i => i._iNo == 10001)._optionList[0]._suffixIdx);
		Frames(110);
		Assert.True(tut._pnGemDrag.activeSelf);
		btn.onClick.Invoke();
		Frames(110);
		btn.onClick.Invoke();
		// The gem that had slot 0 in the gem list ends up equipped in gem slot 0.
		Assert.Same(gem, UserItemData._gemList[0]);
		Frames(110);
		Assert.True(tut._panel.activeSelf);
		tut._panel.GetComponent<Button>().onClick.Invoke();
		Frames(60);
		// The tutorial destroys itself, and a destroyed Unity object compares equal to null.
		Assert.True(tut == null);

		Restart();
		UserItemData.Init();
		Assert.Equal(2, UserItemData._tutorialStep);
		// Three gems survive the restart, counted across the owned and equipped lists.
		Assert.Equal(3, UserItemData._myGemList.Count + UserItemData._gemList.Count);
	}

	[Fact]
	public void EquipmentSlotAndChestStorageRules()
	{
		BuildLobby();
		Open(0);
		UIEquipment eq = _board._uiEquipment;
		List<Item> list = UserItemData._myItemList;
		Item sword = NewItem(10001, 1, list), sword2 = NewItem(10001, 1, list), blade = NewItem(10002, 1, list);
		Assert.Null(eq.SetEquipment(sword, 2));                                  // a weapon dropped on the armor slot takes its own slot
		Assert.Same(sword, UserItemData._itemEqList[0]);
		Assert.Same(sword2, eq.SetEquipment(sword2, 1));                         // the same item twice is refused
		Assert.Contains("The same item can't be equipped twice.", Alerts());
		Assert.Same(blade, eq.SetEquipment(blade, 2));                           // misplaced, and its slot is taken
		Assert.Same(sword, eq.SetEquipment(blade, 0));                           // a swap gives the old item back
		Assert.Same(blade, UserItemData._itemEqList[0]);

		// With 1,500 gold, the first storage raise (20 to 25) costs 1,000 and the second costs
		// 2,000, which the 500 left can't pay.
		UserData._myRealGold = 1500;
		_board._tab[2].isOn = true;
		_boxBoard.OnClickStorageAdd();
		UIBoxStoragePopup pop = GameSceneClass._gUIBoxStoragePopup;
		Assert.Equal("20 > 25", pop._txtCnt.text);
		Assert.Equal("1,000", pop._txtNeedGold.text);
		pop._btnBuy.onClick.Invoke();
		Assert.Equal(500, UserData._myRealGold);
		Assert.Equal(25, Util.GetBoxStorageCnt());
		Assert.Equal(1, PlayerPrefEx.getInt("_boxStorageUpCnt"));
		Assert.Equal("Chests 0/25", _board._txtTab3.text);
		Assert.False(pop.gameObject.activeSelf);
		_boxBoard.OnClickStorageAdd();
		Assert.Equal("2,000", pop._txtNeedGold.text);
		pop._btnBuy.onClick.Invoke();
		Assert.Contains("Not enough resources.", Alerts());
		Assert.Equal(25, Util.GetBoxStorageCnt());
		_board.StoragePopupActive(false);
		Assert.False(pop.gameObject.activeSelf);
	}

	[Fact]
	public void RemoveGemTakesOnlyThatGemUpToTheCount()
	{
		foreach (int no in new[] { 50001, 51001, 50001, 50001 }) NewItem(no, 1, UserItemData._myGemList);
		// Three of the four gems are 50001, and removal takes only that kind.
		Assert.Equal(3, UserItemData.GetMyItemCnt(50001));
		UserItemData.RemoveGem(50001, 2);
		Assert.Equal(1, UserItemData.GetMyItemCnt(50001));
		// Asking for 5 with only 1 left removes that one and leaves the other kind.
		UserItemData.RemoveGem(50001, 5);
		Assert.Equal(51001, Assert.Single(UserItemData._myGemList)._iNo);
	}
}
