using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the notices the server sent. Init(false) opens only for a notice not seen before;
/// Init(true) opens whenever there is one.
/// </summary>
public class UIServerNotiPopup : UIPopup
{
	public Text _txtNotice;
	public Button _btnClose;

	public override void Awake()
	{
		base.Awake();
		_btnClose.onClick.AddListener(OnClose);
		GameSceneClass._gUIServerNotiPopup = this;
		DontDestroyOnLoad(gameObject);
		gameObject.SetActive(false);
	}

	public void Init(bool bShowAlways)
	{
		var notices = GameSceneClass._gNetworkManager._notices;
		if (notices.Count == 0) return;
		int newestId = notices[notices.Count - 1].id;
		if (!bShowAlways && newestId <= PlayerPrefEx.getInt("_lastNoticeId")) return;

		PlayerPrefEx.setInt("_lastNoticeId", newestId);
		_txtNotice.text = MESSAGE_INFO.ToText(notices);
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
	}
}
