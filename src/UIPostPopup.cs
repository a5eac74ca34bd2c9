using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The post box: lists the post the server sent to the player, or shows the empty sign.
/// </summary>
public class UIPostPopup : UIPopup
{
	public Text _txtPost;
	public GameObject _emptyObj;
	public Button _btnClose;

	public override void Awake()
	{
		base.Awake();
		_btnClose.onClick.AddListener(OnClose);
		GameSceneClass._gUIPostPopup = this;
		DontDestroyOnLoad(gameObject);
		gameObject.SetActive(false);
	}

	public void Init()
	{
		var posts = GameSceneClass._gNetworkManager._posts;
		_txtPost.text = MESSAGE_INFO.ToText(posts);
		_emptyObj.SetActive(posts.Count == 0);
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
	}
}
