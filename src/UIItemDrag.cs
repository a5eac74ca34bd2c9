using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag and drop on the item screen. The scene puts it on each list cell (equipment slot -1) and on
/// each equipment slot (0 to 4): a list cell dropped on a slot is equipped there, and a slot dropped
/// on a list cell is taken off.
/// </summary>
public class UIItemDrag : MonoBehaviour, IDragHandler, IDropHandler
{
	public int _eqSlotIdx = -1;

	// Unity drags only what has a drag handler; nothing is drawn following the pointer.
	public void OnDrag(PointerEventData eventData)
	{
	}

	public void OnDrop(PointerEventData eventData)
	{
		UIItemDrag from = eventData.pointerDrag.GetComponent<UIItemDrag>();
		if (from == null) return;
		if (_eqSlotIdx != -1 && from._eqSlotIdx == -1)
			GameSceneClass._gUIItemBoard.EquipItem(from.GetComponent<UIItemCell>(), _eqSlotIdx);
		else if (_eqSlotIdx == -1 && from._eqSlotIdx != -1)
			GameSceneClass._gUIItemBoard.UnEquipItem(from._eqSlotIdx);
	}
}
