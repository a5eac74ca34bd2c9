/*
 * Hooks each UIShowTowerBtn card's Frame button to open the tower detail popup. Every sort
 * reorders the cards as siblings and then refreshes their data. Card names must parse as ePrefabs
 * and have an entry in UserData._myTowerData, since both the click and the sort look them up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 로비 타워 그리드: 카드 갱신, 정렬 (0 장착순, 1 레벨순, 2 등급순), 카드의 Frame 버튼으로 상세 팝업
/// </summary>
public class UIBtnConTowerView : MonoBehaviour
{
	public int _sortMode;

	UIShowTowerBtn[] GetCells()
	{
		// true includes inactive cards, so hidden ones are hooked and sorted too.
		return GetComponentsInChildren<UIShowTowerBtn>(true);
	}

	void Start()
	{
		initTowerView();
	}

	public void initTowerView()
	{
		foreach (UIShowTowerBtn btn in GetCells())
		{
			GameObject card = btn.gameObject;
			Button frame = card.transform.Find("Frame").GetComponent<Button>();
			frame.onClick.RemoveAllListeners();
			frame.onClick.AddListener(() => OnClickTower(card));
		}
		sortTowerListByEquip();
	}

	public void OnClickTower(GameObject card)
	{
		UIRootLobby lobby = GameSceneClass._gLobbyUiRoot;
		UICursorData._pickTowerName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), card.name);
		lobby.heroDetailPopupObj.SetActive(false);
		lobby.subPopupObj.SetActive(true);
		lobby.towerDetailPopupObj.SetActive(true);
		lobby.towerDetailPopupObj.GetComponent<UITowerDetailPopup>().refreshTowerPopupData(card);
		MGSound._instance.playEff("fx_click_02");
	}

	public void updateTowerGrid()
	{
		foreach (UIShowTowerBtn btn in GetCells())
		{
			btn.updateTowerData();
		}
	}

	public void refreshDeckCheckUi()
	{
		updateTowerGrid();
	}

	public void sortTowerListByEquip()
	{
		UIShowTowerBtn[] cells = GetCells();
		System.Array.Sort(cells, (a, b) =>
		{
			TowerData da = UserData._myTowerData[(ePrefabs)System.Enum.Parse(typeof(ePrefabs), a.name)];
			TowerData db = UserData._myTowerData[(ePrefabs)System.Enum.Parse(typeof(ePrefabs), b.name)];
			int cmp = 0;
			if (_sortMode == 0)
			{
				// Comparing b to a puts larger first: equipped cards (deck number above 0) come
				// before unequipped ones, and the other modes put higher level or star grade
				// first.
				cmp = (db._myDeckNum > 0).CompareTo(da._myDeckNum > 0);
			}
			else if (_sortMode == 1)
			{
				cmp = db._myLv.CompareTo(da._myLv);
			}
			else
			{
				cmp = db._starGrade.CompareTo(da._starGrade);
			}
			// Ties fall back to ascending kind, so cards with equal keys keep a fixed order.
			return cmp != 0 ? cmp : da._myKind.CompareTo(db._myKind);
		});

		for (int i = 0; i < cells.Length; i++)
		{
			cells[i].transform.SetSiblingIndex(i);
		}
		updateTowerGrid();
	}
}
