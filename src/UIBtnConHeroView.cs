/*
 * Each child card must be named after an ePrefabs value, since Enum.Parse throws otherwise. The
 * parsed kind is stored as the picked hero before the popup is filled. Listeners are cleared
 * before one is added, so a card never fires twice. The tower popup is hidden so that only one
 * detail popup shows.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 로비 영웅 그리드: 카드의 Frame 버튼을 누르면 그 영웅의 상세 팝업을 연다.
/// </summary>
public class UIBtnConHeroView : MonoBehaviour
{
	void Start()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject card = transform.GetChild(i).gameObject;
			Button btn = card.transform.Find("Frame").GetComponent<Button>();
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(() => OnClickHero(card));
		}
	}

	public void OnClickHero(GameObject card)
	{
		UIRootLobby lobby = GameSceneClass._gLobbyUiRoot;
		UICursorData._pickHeroName = (ePrefabs)System.Enum.Parse(typeof(ePrefabs), card.name);
		lobby.towerDetailPopupObj.SetActive(false);
		lobby.subPopupObj.SetActive(true);
		lobby.heroDetailPopupObj.SetActive(true);
		lobby.heroDetailPopupObj.GetComponent<UIHeroDetailPopup>().refreshHeroPopupData(card);
		MGSound._instance.playEff("fx_click_02");
	}
}
