/*
 * Shows the player's item boxes as cells in a scroll view and runs a timed key refill, with the
 * key count and countdown end time held in UserItemData statics. Update adds one key each time the
 * end time passes while keys are below the cap, and OnEnable credits the keys that came due while
 * the board was disabled. AddKey raises the count and stops the timer at the cap. Whenever the box
 * list changes (test add, sort, or a cell opening or removing a box), ResetBox destroys every row
 * and MakeItemBox rebuilds them from the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIItemBoxBoard : MonoBehaviour {

	public GameObject _cell;
	public  ScrollRect _scroll;
	public List<UIItemBoxCell> _boxList = new List<UIItemBoxCell>();
	public List<GameObject> _rowCell = new List<GameObject>();
	public GameObject[] _keyLisy;
	public Text _txtKeyTime;
	public Text _txtKeyCnt;
	/// <summary>
	/// Countdown length in the same units as Util.GetUnixTime; Awake overwrites the default from
	/// the item data table.
	/// </summary>
	public int KEY_RELOAD_TIME = 60;

	public InputField _input;
	public Button _btnSort;
	public Button _btnAddKey;
	bool _sort;
	public GameObject _btnTestKey;

	public void OnClickStorageAdd() {
		if (GameSceneClass._gUIBoxStoragePopup == null) {
			GameObject go = Instantiate (Global._prefabDic [ePrefabs.UIBoxStoragePopup]) as GameObject;
			Transform trans = go.transform;
			trans.SetParent (MGScene.instance._uiRootTransform, false);
			trans.localPosition = Vector3.zero;
			trans.localScale = new Vector3 (1f, 1f, 1f);
		} else {
			GameSceneClass._gUIBoxStoragePopup.gameObject.SetActive (true);
		}
	}
	public void OnClickTestBox() {
		if (_input.text.Length == 0) {return;}
		// Convert.ToInt32 throws on text that is not a whole number; only 11 to 20 inclusive pass
		// the check below.
		int boxNo = System.Convert.ToInt32 (_input.text);
		if (boxNo < 11 || boxNo > 20) {
			GameSceneClass._gUiRoot.ShowSimpleAlert ("11~20 사이 박스넘버를 입력하세용!! 뿡!!");
			return;
		}
		GameSceneClass._gUiRoot.ShowSimpleAlert (DBLoader.GetItemData (boxNo).NameKor);
		Item item = new Item ();
		// The index is the list position at insert time, so the new box gets the next free
		// position.
		item._idx = UserItemData._myItemBoxList.Count;
		item._iNo = boxNo;
		item._newIcon = true;
		UserItemData._myItemBoxList.Add (item);
		ResetBox ();
	}
	// Key갯수 종, 상자 테두리 색갈 갱신
	public void UpdateCell() {
		for (int i = 0; i < _boxList.Count; i++) {
			_boxList[i].UpdateTextColor ();
		}
	}
	public void OnClickKeyAdd() {
		GameSceneClass._gUIKeyPopup.Init ();
	}
	void Awake() {
		// Read before any countdown runs, and the board registers itself so cells and popups can
		// reach it through GameSceneClass.
		KEY_RELOAD_TIME = DBLoader.itemEtcDts [0].KeyCoolTime;
		GameSceneClass._gUIItemBoxBoard = this;
		_txtKeyTime.text = "MAX";
		MakeItemBox ();
		_btnSort.onClick.AddListener (()=>{
			OnClickTestBox();
		});
		_btnAddKey.onClick.AddListener (()=>{
			OnClickKeyAdd();
		});
	}

	public void AddKey(int cnt) {
		UserItemData._keyCnt += cnt;
		// Reaching the cap stops the timer; -1 is the stopped value, from which Update starts a fresh
		// countdown once keys drop below the cap.
		if (UserItemData._keyCnt >= UserItemData.GetKeyMaxCnt ()) {
			UserItemData._keyEndTime = -1;
			_txtKeyTime.text = "MAX";
		}
		UpdateKey ();
		UpdateCell ();
	}
	public void OnClickAddKey() {
		AddKey (10);
	}
	void OnEnable() {
		if (!DBLoader.gameVersionDts [0].BuildType.Equals ("TEST")) {
			_btnTestKey.SetActive (false);
			_input.gameObject.SetActive (false);
			_btnSort.gameObject.SetActive (false);
		}
		if (UserItemData._keyCnt >= UserItemData.GetKeyMaxCnt ()) {
			UserItemData._keyEndTime = -1;
		}
		if (UserItemData._keyEndTime > 0) {
			if (UserItemData._keyEndTime - Util.GetUnixTime () < 0) {
				// The key due at the stored end time, plus one for each whole reload interval that
				// passed after it while the board was closed.
				int addKeyCnt = Mathf.Abs (UserItemData._keyEndTime - Util.GetUnixTime ()) / KEY_RELOAD_TIME + 1;
				print (addKeyCnt);
				if(UserItemData._keyCnt >= UserItemData.GetKeyMaxCnt ()){
					addKeyCnt = 0;
				}else{
					// Keeps the partial interval: with a 60 s reload and 150 s elapsed past the
					// old end time, 3 keys are added and the next key is due in 60 - 150 % 60 = 30
					// s.
					UserItemData._keyEndTime = Util.GetUnixTime () + (KEY_RELOAD_TIME-(Util.GetUnixTime ()- UserItemData._keyEndTime) % KEY_RELOAD_TIME);
					print("UserItemData._keyEndTime : " + UserItemData._keyEndTime);
					// Clamps the credit to the cap: with a cap of 5 and 3 keys held, a credit of 4
					// becomes 2, and AddKey then stops the timer.
					if(UserItemData._keyCnt + addKeyCnt >= UserItemData.GetKeyMaxCnt ()) {
						addKeyCnt = UserItemData.GetKeyMaxCnt () - UserItemData._keyCnt;
					}
				}
				AddKey (addKeyCnt);
			}
		}
		UpdateKey ();
	}
	void OnDisable() {
		// Stores the time and saves, so the key state survives the board being closed.
		UserItemData._keyDisableTime = Util.GetUnixTime ();
		UserItemData.SaveData ();
		print (UserItemData._keyDisableTime);
	}
	/// <summary>
	/// Spawns a copy of the first key icon at that icon's place, labelled -N unless N is the
	/// default -1. The copy moves 30 units down over 0.5 s and is then destroyed. Its colour fades
	/// to alpha 0.1 over 0.3 s after a 0.2 s delay, so the fade also ends at 0.5 s.
	/// </summary>
	public void ActMinusKey(int minusKey = -1) {
		GameObject key = Instantiate (_keyLisy [0]) as GameObject;
		Transform keyTrans = key.transform;
		keyTrans.SetParent (this.transform);
		keyTrans.localScale = Vector3.one;
		keyTrans.rotation = _keyLisy [0].transform.rotation;
		keyTrans.position = _keyLisy [0].transform.position;

		keyTrans.GetChild(0).gameObject.SetActive(true);
		if(minusKey != -1){
			keyTrans.GetChild(0).GetComponent<Text>().text = string.Format("-{0}",minusKey);
		}
		Image keyImg = keyTrans.GetComponent<Image> ();
		DOTween.To (()=> keyImg.color, x=> keyImg.color = x, new Color (1f, 1f, 1f, 0.1f),0.3f).SetDelay(0.2F);
		keyTrans.DOLocalMoveY (key.transform.localPosition.y-30, 0.5f).OnComplete (()=>{
			Destroy(key.gameObject);
		});
	}
	public void UpdateKey(){
		_txtKeyCnt.text = string.Format ("({0}/{1})", UserItemData._keyCnt, UserItemData.GetKeyMaxCnt ());
		UpdateCell ();
	}
	public void ResetBox() {
		// Refreshes the box-count label on the item board before rebuilding the cells.
		GameSceneClass._gUIItemBoard._txtTab3.text = string.Format(Global.getText("UI_Item_13"), UserItemData._myItemBoxList.Count, Util.GetBoxStorageCnt());
		for (int i = 0; i < _rowCell.Count; i++) {
			Destroy(_rowCell[i]);
		}
		_rowCell.Clear ();
		_boxList.Clear ();
		MakeItemBox ();
	}
	public void MakeItemBox() {
		int itemCnt = 0;
		// The row count assumes three cells per row: 7 boxes give ceil(7 / 3) = 3 rows.
		for (int i = 0; i < (int)System.Math.Ceiling(UserItemData._myItemBoxList.Count / 3f); i++) {
			GameObject cell = Instantiate (_cell) as GameObject;
			cell.gameObject.SetActive (true);
			Transform cellTrans = cell.transform;
			cellTrans.SetParent (_scroll.content);
			cellTrans.localScale = Vector3.one;
			_rowCell.Add (cell);
			for(int j = 0 ; j < cellTrans.childCount; j++) {
				// itemCnt runs across all rows. Cells past the end of the list get Init(null),
				// which hides them, and only cells that received a box are added to _boxList.
				UIItemBoxCell uiCell = cellTrans.GetChild(j).GetComponent<UIItemBoxCell>();
				if (UserItemData._myItemBoxList.Count-1 < itemCnt) {
					uiCell.Init(null);
				} else {
					uiCell.Init(UserItemData._myItemBoxList[itemCnt]);
					_boxList.Add(uiCell);
				}
				itemCnt++;
			}
		}
	}
	void Update() {
		if (UserItemData._keyCnt < UserItemData.GetKeyMaxCnt ()) {
			// -1 marks a stopped timer, so the countdown starts fresh once keys drop below the
			// cap.
			if(UserItemData._keyEndTime == -1) {
				UserItemData._keyEndTime = Util.GetUnixTime()+KEY_RELOAD_TIME;
			}
			_txtKeyTime.text = Util.GetReplaceTime3 (UserItemData._keyEndTime - Util.GetUnixTime ());
			// At most one key is granted per frame. After a key is added, the timer restarts, or
			// it stops if the cap is reached.
			if (UserItemData._keyEndTime - Util.GetUnixTime () < 0) {
				UserItemData._keyCnt += 1;
				if (UserItemData._keyCnt >= UserItemData.GetKeyMaxCnt ()) {
					UserItemData._keyEndTime = -1;
				} else {
					UserItemData._keyEndTime = Util.GetUnixTime () + KEY_RELOAD_TIME;
				}
				UpdateKey ();
			}
		}
	}
	// 상자 정렬
	public void OnClickBoxSort() {
		UserItemData.SaveData ();
		// Orders boxes by _iNo, descending when _sort is true and ascending otherwise. List.Sort
		// is not stable, so boxes with equal _iNo may swap places.
		UserItemData._myItemBoxList.Sort((item1, item2) => {
			if (_sort) {
				if(item1._iNo < item2._iNo) {
					return 1;
				} else if(item1._iNo > item2._iNo) {
					return -1;
				}
			} else {
				if(item1._iNo < item2._iNo) {
					return -1;
				} else if(item1._iNo > item2._iNo) {
					return 1;
				}
			}
			return 0;
		});
		UserItemData.SaveData ();
		ResetBox ();
	}

	IEnumerator UpdateTime() {
		while (true) {
			yield return new WaitForSeconds(0.1f);
		}
	}
}
