using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item screen: tab 0 lists items, tab 1 gems (both beside the equipment panel), tab 2 the chest
/// board. UIItemDrag, on the list cells and equipment slots, calls EquipItem and UnEquipItem.
/// </summary>
public class UIItemBoard : UIBoard
{
	public Toggle[] _tab;
	public int _tabIdx;
	public Text _txtTab1;
	public Text _txtTab2;
	public Text _txtTab3;
	public GameObject[] _newIconList;		// 0 아이템, 1 보석, 2 상자
	public GameObject _goItemList;
	public GameObject _goBoxBoard;
	public UIItemRow _row;					// 비활성 원본 줄
	public Transform _content;
	public List<UIItemRow> _rowList = new List<UIItemRow>();
	public UIEquipment _uiEquipment;

	void Awake()
	{
		GameSceneClass._gUIItemBoard = this;
		for (int i = 0; i < _tab.Length; i++)
		{
			int idx = i;
			_tab[i].onValueChanged.AddListener((bool value) => { if (value) OnTab(idx); });
		}
	}

	void OnEnable()
	{
		// 새 상자가 있으면 상자 탭부터
		if (UserItemData._newBox == 1) _tabIdx = 2;
		if (_tab[_tabIdx].isOn) OnTab(_tabIdx);
		else _tab[_tabIdx].isOn = true;
	}

	public void OnTab(int idx)
	{
		_tabIdx = idx;
		// 열어본 탭의 신규 표시는 끈다
		if (idx == 0) UserItemData._newItem = 0;
		else if (idx == 1) UserItemData._newGem = 0;
		else UserItemData._newBox = 0;
		UserItemData.SaveData();
		NewIconActive();

		_goItemList.SetActive(idx != 2);
		_goBoxBoard.SetActive(idx == 2);
		_uiEquipment.gameObject.SetActive(idx != 2);
		if (idx != 2)
		{
			ResetList();
			_uiEquipment.ResetSlot();
		}
	}

	List<Item> GetList()
	{
		return _tabIdx == 0 ? UserItemData._myItemList : UserItemData._myGemList;
	}

	int GetStorage(int tab)
	{
		return 20 + 25 * (tab == 0 ? UserItemData._itemStorageCnt : UserItemData._gemStorageCnt);
	}

	/// <summary>
	/// Puts each item of the open tab in the cell of its _slotIdx, adding rows from _row as needed.
	/// </summary>
	public void ResetList()
	{
		List<Item> list = GetList();
		int storage = GetStorage(_tabIdx);
		_txtTab1.text = string.Format("{0}/{1}", UserItemData._myItemList.Count, GetStorage(0));
		_txtTab2.text = string.Format("{0}/{1}", UserItemData._myGemList.Count, GetStorage(1));
		_txtTab3.text = string.Format(Global.getText("UI_Item_13"), UserItemData._myItemBoxList.Count, Util.GetBoxStorageCnt());

		int slot = 0;
		for (int r = 0; slot < storage || r < _rowList.Count; r++)
		{
			if (r == _rowList.Count)
			{
				GameObject go = Instantiate(_row.gameObject) as GameObject;
				go.transform.SetParent(_content, false);
				go.SetActive(true);
				UIItemRow newRow = go.GetComponent<UIItemRow>();
				foreach (UIItemCell c in newRow._slotList)
				{
					UIItemCell cell = c;
					cell.GetComponent<Button>().onClick.AddListener(() => { OnClickCell(cell); });
				}
				_rowList.Add(newRow);
			}
			UIItemRow row = _rowList[r];
			row.gameObject.SetActive(slot < storage);
			for (int j = 0; j < row._slotList.Length; j++, slot++)
			{
				row._slotList[j]._slotIdx = slot;
				row._slotList[j].SetSlotVisible(slot < storage);
				row._slotList[j].SetItem(slot < storage ? list.Find(x => x._slotIdx == slot) : null);
			}
		}
	}

	public void OnClickCell(UIItemCell cell)
	{
		if (cell._item == null) return;
		MGSound._instance.playEff("fx_click_02");
		GameSceneClass._gUIItemInfoPopup.ShowItemPopup(cell._item, cell);
	}

	/// <summary>
	/// A cell dropped on equipment slot slotIdx: a placed item leaves the list, a displaced one
	/// takes its cell.
	/// </summary>
	public void EquipItem(UIItemCell cell, int slotIdx)
	{
		Item item = cell._item;
		if (item == null || item._unknown) return;
		Item back = _uiEquipment.SetEquipment(item, slotIdx);
		if (back == item) return;
		GetList().Remove(item);
		if (back != null)
		{
			back._slotIdx = item._slotIdx;
			GetList().Add(back);
		}
		UserItemData.SaveData();
		ResetList();
	}

	// 장착 슬롯을 목록으로 끌어 놓으면 해제
	public void UnEquipItem(int slotIdx)
	{
		if (!UserItemData._equipmentList.ContainsKey(slotIdx)) return;
		if (GetList().Count >= GetStorage(_tabIdx))
		{
			GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_33"));
			return;
		}
		Item item = UserItemData._equipmentList[slotIdx];
		item._slotIdx = Util.GetItemSlotNo(GetList());
		GetList().Add(item);
		_uiEquipment._dragSlotIdx = slotIdx;
		_uiEquipment.RemoveEquipment();
		ResetList();
	}

	// 정보창/삭제 팝업에서 버린 아이템
	public void CallBackRemoveItem(Item item)
	{
		UserItemData._myItemList.Remove(item);
		UserItemData._myGemList.Remove(item);
		UserItemData.SaveData();
		ResetList();
	}

	public void NewIconActive()
	{
		_newIconList[0].SetActive(UserItemData._newItem == 1);
		_newIconList[1].SetActive(UserItemData._newGem == 1);
		_newIconList[2].SetActive(UserItemData._newBox == 1);
	}

	public void StoragePopupActive(bool active)
	{
		if (GameSceneClass._gUIBoxStoragePopup != null)
			GameSceneClass._gUIBoxStoragePopup.gameObject.SetActive(active);
	}

	/// <summary>
	/// Tutorial gem-drag step done for the player: the first gem goes into equipment slot 0.
	/// </summary>
	public void Tutorial()
	{
		UIItemCell cell = _rowList[0]._slotList[0];
		if (cell._item != null)
			EquipItem(cell, 0);
	}
}
