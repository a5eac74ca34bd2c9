/*
 * Shows and edits the equipped slots for two tabs, items and gems, which share one working
 * dictionary, UserItemData._equipmentList. ResetSlot loads the active tab's saved dictionary into
 * that working list. UpdateEquipment redraws every slot from it, copies it back to the tab's
 * dictionary, refreshes the lobby gate and team item data, and saves. SetEquipment and
 * RemoveEquipment change the working list and then always end in UpdateEquipment. _dragSlotIdx
 * marks the slot being dragged, with -1 meaning none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEquipment : MonoBehaviour
{
    public GameObject[] _gemBgList;
    public GameObject[] _itemBgList;

    public RectTransform[] _rtSlotList;
    public Image[]         _itemList;
    public Image[]         _glowList;
    public Text[]          _txtList;

    /// <summary>
    /// Index of the slot being dragged, or -1 when no drag is active; GetSelectEqRT,
    /// RemoveEquipment and ResetEquipment do nothing while it is -1.
    /// </summary>
    public int             _dragSlotIdx;

    private void Awake()
    {
        _dragSlotIdx = -1;
    }
    /// <summary>
    /// Every time the panel is shown, the working list is reloaded from whichever tab is currently
    /// selected.
    /// </summary>
    private void OnEnable()
    {
        ResetSlot();
    }

    public RectTransform GetSelectEqRT()
    {
        if (_dragSlotIdx != -1)
        {
            return _glowList[_dragSlotIdx].GetComponent<RectTransform>();
        }

        return null;
    }

    /// <summary>
    /// Tab 0 shows the item backgrounds and hides the gem backgrounds; any other tab does the
    /// reverse. Both arrays are walked with _gemBgList's length, so _itemBgList must be at least as
    /// long.
    /// </summary>
    public void BgActive()
    {
        for (int i = 0; i < _gemBgList.Length; i++)
        {
            _gemBgList[i].SetActive(!(GameSceneClass._gUIItemBoard._tabIdx == 0));
            _itemBgList[i].SetActive(GameSceneClass._gUIItemBoard._tabIdx == 0);
        }
    }

    /// <summary>
    /// Makes list hold exactly the entries of copyList. Clearing first keeps Add from throwing on
    /// keys already present.
    /// </summary>
    public void CopyList(System.Collections.Generic.Dictionary<int, Item> list, System.Collections.Generic.Dictionary<int, Item> copyList)
    {
        list.Clear();

        foreach (var item in copyList)
        {
            list.Add(item.Key, item.Value);
        }
    }

    /// <summary>
    /// The redraw must come after the copy, because UpdateEquipment reads only the working list and
    /// then writes it back to the same tab's dictionary.
    /// </summary>
    public void ResetSlot()
    {
        BgActive();

        if (GameSceneClass._gUIItemBoard._tabIdx == 0)
        {
            // 아이템 탭
            CopyList(UserItemData._equipmentList, UserItemData._itemEqList);
        }
        else
        {
            // 보석 탭
            CopyList(UserItemData._equipmentList, UserItemData._gemList);
        }

        UpdateEquipment();
    }

    /// <summary>
    /// Slot indices equal dictionary keys, so a missing key means an empty slot. Keys at or above
    /// _itemList.Length are never drawn.
    /// </summary>
    public void UpdateEquipment()
    {
        for (int i = 0; i < _itemList.Length; i++)
        {
            if (!UserItemData._equipmentList.ContainsKey(i))        // 장착한 프리셋에 아이템이 없는경우
            {
                _itemList[i].gameObject.SetActive(false);
                _txtList[i].text = string.Empty;
                _glowList[i].gameObject.SetActive(false);
            }
            else
            {
                var slotObj = _itemList[i];
                Item item = UserItemData._equipmentList[i];

                slotObj.gameObject.SetActive(true);
                slotObj.sprite = MGRes.instance.GetItemSprite(item._iNo);
                _glowList[i].gameObject.SetActive(true);
                // The glow is tinted by rating first; for gems it is switched off again further
                // down.
                _glowList[i].color = Util.GetRatingGlowColor(item.GetRating());

                // 보석일 경우 타입 숫자(1, 2, 3) 표시
                if (item.GetEquipmentType() == eEquipment.Gem)
                {
                    var gemData = DBLoader.GetGemData(item._iNo);
                    if (gemData == null)
                    {
                        _txtList[i].text = string.Empty;
                    }
                    else
                    {
                        // Gems show their tier number, or nothing when no gem data exists for the
                        // item number.
                        _txtList[i].text = string.Format("{0}", gemData.Tier);
                    }
                }
                else
                {
                    // Other equipment shows its upgrade level, for example _upgradeCnt 3 gives
                    // "+3", and stays blank at 0.
                    if (item._upgradeCnt == 0)
                    {
                        _txtList[i].text = string.Empty;
                    }
                    else
                    {
                        _txtList[i].text = string.Format("+{0}", item._upgradeCnt);
                    }
                }

                // 보석일 경우 프레임 제거
                if (item.GetEquipmentType() == eEquipment.Gem)
                {
                    _glowList[i].gameObject.SetActive(false);
                }

                slotObj.SetNativeSize();
            }
        }

        // Writes the edited working list back to the active tab's own dictionary, so every change
        // made through UpdateEquipment is kept and then saved.
        if (GameSceneClass._gUIItemBoard._tabIdx == 0)
        {
            // 아이템 탭
            CopyList(UserItemData._itemEqList, UserItemData._equipmentList);
        } 
        else
        {
            // 보석 탭
            CopyList(UserItemData._gemList, UserItemData._equipmentList);
        }

		GameSceneClass._gLobbyUiRoot.refreshGate();
        GameSceneClass._gMGGame._gTeamManager.InitMyTeamItemData();
        UserItemData.SaveData();
    }

    /// <summary>
    /// Returns null when the item is placed in an empty slot, the previous occupant when the item
    /// replaces it, or the item itself when it is rejected. The caller must put the returned item
    /// back into inventory.
    /// </summary>
    public Item SetEquipment(Item item, int slotIdx)
    {
        // Gems skip every type and duplicate check and go straight into the requested slot,
        // replacing whatever is there.
        if (item.GetItemData().Type == "Gem")
        {
            if (UserItemData._equipmentList.ContainsKey(slotIdx) == false)
            {
                UserItemData._equipmentList.Add(slotIdx, item);
                UpdateEquipment();
                return null;
            }
            else
            {
                var ret = UserItemData._equipmentList[slotIdx];
                UserItemData._equipmentList[slotIdx] = item;
                UpdateEquipment();
                return ret;
            }
        }

        // 같은 equipment인지 확인
        // 액세사리 동일 검사
        foreach (var i in UserItemData._equipmentList) 
        {
            // A weapon or accessory with the same item number as any equipped entry is rejected
            // with an alert, and the item is handed back unchanged.
            if((item.GetEquipmentType() == eEquipment.Accessories) && item._iNo == i.Value._iNo)
            {
                GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_Tutorial_6"));
                return item;
            }

            if ((item.GetEquipmentType() == eEquipment.Weapon) && item._iNo == i.Value._iNo)
            {
                GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_Tutorial_6"));
                return item;
            }
        }

        // 아이템 슬롯 타입 체크
        if (ReplaceSlotIdxToType(slotIdx) != (int)item.GetEquipmentType())
        {
            int accessoriesSlot = -1;
            if (item.GetEquipmentType() == eEquipment.Accessories)
            {
                for (int i = 3; i < 5; i++)
                {
                    if (UserItemData._equipmentList.ContainsKey(i) == false)
                    {
                        accessoriesSlot = i;
                        break;
                    }
                }

                if (accessoriesSlot != -1)
                {
                    _txtList[accessoriesSlot].text = item._rating.ToString();
                    UserItemData._equipmentList.Add(accessoriesSlot, item);
                    UpdateEquipment();
                    return null;
                }
            }
            else
            {
                if (UserItemData._equipmentList.ContainsKey((int)item.GetEquipmentType()) == false)
                {
                    UserItemData._equipmentList.Add((int)item.GetEquipmentType(), item);
                    UpdateEquipment();
                    return null;
                }
            }

            return item;
        }

        // The slot type matches here, so the item fills the slot or swaps with the item already in
        // it.
        if (UserItemData._equipmentList.ContainsKey(slotIdx) == false)
        {
            UserItemData._equipmentList.Add(slotIdx, item);
            UpdateEquipment();
            return null;
        }
        else
        {
            var ret = UserItemData._equipmentList[slotIdx];
            UserItemData._equipmentList[slotIdx] = item;
            UpdateEquipment();
            UserItemData.SaveData();
            return ret;
        }
    }

    /// <summary>
    /// Unequips the dragged slot. UpdateEquipment then redraws the slot and saves the shorter list.
    /// </summary>
    public void RemoveEquipment()
    {
        if (_dragSlotIdx != -1)
        {
            _itemList[_dragSlotIdx].color = Color.white;
            _itemList[_dragSlotIdx].gameObject.SetActive(false);
            _txtList[_dragSlotIdx].text = string.Empty;
            UserItemData._equipmentList.Remove(_dragSlotIdx);
            _dragSlotIdx = -1;
            UpdateEquipment();
        }
    }

    // 드래그하던 슬롯 빛 원상태로
    public void ResetEquipment()
    {
        if (_dragSlotIdx != -1)
        {
            _itemList[_dragSlotIdx].color = Color.white;
            _dragSlotIdx = -1;
        }
    }

    /// <summary>
    /// Maps the fixed slot layout to the type it accepts: slots 0 and 1 take weapons, slot 2 takes
    /// armory, and slots 3 and 4 take accessories. Any other index gives -1.
    /// </summary>
    public int ReplaceSlotIdxToType(int slotIdx)
    {
        switch (slotIdx)
        {
            case 0:
                return (int)eEquipment.Weapon;

            case 1:
                return (int)eEquipment.Weapon;

            case 2:
                return (int)eEquipment.Armory;

            case 3:
                return (int)eEquipment.Accessories;

            case 4:
                return (int)eEquipment.Accessories;
        }

        return -1;
    }
}
