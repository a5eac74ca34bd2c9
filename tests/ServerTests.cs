using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using TitanTower.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in server runs on a free loopback port; GAME_SERVER_URL points the game at it.
public class ServerTests : TestWorld
{
	readonly GameServer _server = new GameServer();
	readonly MGNetwork _net;

	public ServerTests()
	{
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, _server.Start());
		UserData._CaUId = UserData._nickName = "";
		UserData._myWaveData = new WaveData();
		UserData._myGateData = new GateData { enhanceLv = 3 };
		UserData._BowManData = UserData._FootManData = UserData._BombManData = UserData._CatapultData = new MinionData { enhanceLv = 3 };
		_net = Make<MGNetwork>();
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, null);
		_server.Stop();
		base.Dispose();
	}

	void Post(string protocol, string json)
	{
		new HttpClient().PostAsync(_server.Url + protocol, new StringContent(json, Encoding.UTF8)).Result.EnsureSuccessStatusCode();
	}

	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++) { Frames(1); System.Threading.Thread.Sleep(5); }
		Assert.True(done());
	}

	static T Child<T>(GameObject parent, string name = null) where T : Component
	{
		T c = Make<T>(name);
		c.transform.SetParent(parent.transform);
		return c;
	}

	static GameObject Hidden(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static string[] Row(Transform content, string name)
	{
		var cell = content.Find(name).GetComponent<UIRankCell>();
		return new[] { cell._txtRank.text, cell._txtNick.text, cell._txtWave.text, cell._txtEnhanceLv.text, cell._goArrowIcon.activeSelf.ToString() };
	}

	[Fact]
	public void ClearedWaveGoesToTheRankShownAroundMeAndAtTheTop()
	{
		for (int i = 1; i <= 12; i++) Post("rank_set_wave", $"{{\"ca_uid\":\"p{i}\",\"nickname\":\"P{i}\",\"score\":{i * 2},\"lv_enhance_avg\":{i}}}");
		UserData._nickName = "Me";
		UserData._myWaveData._myBestWaveIdx = 13;
		_net.Protocol_rank_set_wave_Req();
		Until(() => UserData._CaUId != "");
		Assert.Equal(UserData._CaUId, PlayerPrefs.GetString("_CaUId"));

		Make<UIRootTopBars.UIRootTopBar>();
		GameObject go = Hidden("RankPopup");
		var popup = go.AddComponent<UIPopupRank>();
		popup._scrollRt = Child<ScrollRect>(go);
		popup._scrollRt.content = Child<RectTransform>(popup._scrollRt.gameObject, "Content");
		var cell = Child<UIRankCell>(popup._scrollRt.content.gameObject, "Cell");
		cell._txtRank = Child<Text>(cell.gameObject); cell._txtNick = Child<Text>(cell.gameObject);
		cell._txtWave = Child<Text>(cell.gameObject); cell._txtEnhanceLv = Child<Text>(cell.gameObject);
		cell._goArrowIcon = new GameObject("Arrow"); cell._goArrowIcon.transform.SetParent(cell.transform);
		popup._cellClone = cell;
		popup._loadingBarImg = Child<Image>(go); popup._txtNick = Child<Text>(go);
		popup._btnNickEdit = Child<Button>(go); popup._btnGetMyRank = Child<Button>(go); popup._btnGetWorldRank = Child<Button>(go);
		go.SetActive(true);
		Until(() => !popup._loadingBarImg.gameObject.activeSelf);

		// Rank 7: five above, me, five below.
		Transform content = popup._scrollRt.content;
		Assert.Equal(11, Enumerable.Range(0, content.childCount).Count(i => content.GetChild(i).name.StartsWith("Rank_")));
		Assert.Equal(new[] { "2", "P11", "WAVE 22", "11", "False" }, Row(content, "Rank_1"));
		Assert.Equal(new[] { "7", "Me", "WAVE 13", "1", "True" }, Row(content, "Rank_6"));
		Assert.Equal(new[] { "12", "P2", "WAVE 4", "2", "False" }, Row(content, "Rank_11"));

		popup._btnGetWorldRank.onClick.Invoke();
		Frames(1);
		Until(() => !popup._loadingBarImg.gameObject.activeSelf);
		Assert.Equal(13, Enumerable.Range(0, content.childCount).Count(i => content.GetChild(i).name.StartsWith("Rank_")));
		Assert.Equal(new[] { "1", "P12", "WAVE 24", "12", "False" }, Row(content, "Rank_0"));
		Assert.Equal(new[] { "7", "Me", "WAVE 13", "1", "True" }, Row(content, "Rank_6"));
		Assert.True(popup._btnGetMyRank.gameObject.activeSelf);
	}

	[Fact]
	public void NewNicknameIsSavedAndShownTakenOneWarnsEmptyDoesNothing()
	{
		Post("check_nickname", "{\"ca_uid\":\"other\",\"nickname\":\"Taken\"}");
		GameObject curGo = Hidden("Currency");
		var currency = curGo.AddComponent<UIhowCurrencys.UIShowCurrency>();
		currency._nickNameText = Child<Text>(curGo); currency._enhanceLvText = Child<Text>(curGo);
		currency._myGoldText = Child<Text>(curGo); currency._myWoodText = Child<Text>(curGo);
		currency._myJewelText = Child<Text>(curGo); currency._myEnhanceStoneText = Child<Text>(curGo);
		curGo.SetActive(true);
		GameObject profileGo = Hidden("Profile");
		var profile = profileGo.AddComponent<UIPopupMyProfile>();
		profile._nicknameText = Child<Text>(profileGo); profile._totalEnhLvText = Child<Text>(profileGo);
		profile._minionEnhLvText = Child<Text>(profileGo); profile._heroEnhLvText = Child<Text>(profileGo);
		profile._towerEnhLvText = Child<Text>(profileGo); profile._changeNickBtn = Child<Button>(profileGo);
		GameObject nickGo = Hidden("NickEdit");
		var nick = nickGo.AddComponent<UIPopupNickEdit>();
		nick._ifNick = Child<InputField>(nickGo); nick._btnConfirm = Child<Button>(nickGo);
		nick._warningTextObj = new GameObject("Warning"); nick._loadingObj = new GameObject("Loading");
		var top = Make<UIRootTopBars.UIRootTopBar>();
		top._profilePopupObj = profile;
		top._changeNickPopupObj = nickGo;
		top._moreBtnObj = new GameObject("More");

		top.OnClickProfile();
		profile._changeNickBtn.onClick.Invoke();
		Assert.True(nickGo.activeSelf);

		nick._btnConfirm.onClick.Invoke();
		Assert.True(nick._btnConfirm.interactable && !nick._loadingObj.activeSelf && nick._ifNick.gameObject.activeSelf);

		nick._ifNick.text = "Taken";
		nick._btnConfirm.onClick.Invoke();
		Assert.False(nick._ifNick.gameObject.activeSelf);
		Until(() => !nick._loadingObj.activeSelf);
		Assert.True(nick._ifNick.gameObject.activeSelf && nick._warningTextObj.activeSelf && nickGo.activeSelf);
		Assert.Equal("", UserData._nickName);
		Assert.Equal("", PlayerPrefs.GetString("_nickName"));

		nick._ifNick.text = "Hero";
		nick._btnConfirm.onClick.Invoke();
		Until(() => !nickGo.activeSelf);
		Assert.Equal("Hero", PlayerPrefs.GetString("_nickName"));
		Assert.Equal("Hero", profile._nicknameText.text);
		Assert.Equal("Hero", currency._nickNameText.text);
		profileGo.SetActive(false);
		profileGo.SetActive(true);
		Assert.Equal("Hero", profile._nicknameText.text);
	}

	UIPopupCheckUpdate MakeCheckUpdate()
	{
		var check = Make<UIPopupCheckUpdate>();
		check.checkUpdatePanelObj = Child<Transform>(check.gameObject, "Check").gameObject;
		check.newUpdatePanelObj = Hidden("New"); check.newUpdatePanelObj.transform.SetParent(check.transform);
		check.intotheGamePanelObj = Hidden("IntoGame"); check.intotheGamePanelObj.transform.SetParent(check.transform);
		return check;
	}

	[Fact]
	public void VersionCheckWaitsForTheNetThenGoesIntoTheGameWithOrWithoutANewerVersion()
	{
		var irv = new GameObject("IRV");
		irv.AddComponent<InternetReachabilityVerifier>();
		irv.AddComponent<IRVManager>();
		var check = MakeCheckUpdate();
		Frames(1);
		Assert.Equal(InternetReachabilityVerifier.Status.NetVerified, GameSceneClass._gIRVManager.CurrentNetStatus);
		Assert.Equal("0.0.0", _server.latestVersion);
		Until(() => SceneManager._active == "MainScene");
		Assert.Equal(BundleVersion.bundleversion, _server.latestVersion);
		Assert.True(check.intotheGamePanelObj.activeSelf);

		// A newer version sends the game to the store page, which gives no answer here; the code goes on.
		SceneManager._active = "";
		_server.latestVersion = "9.0.0";
		check = MakeCheckUpdate();
		Until(() => SceneManager._active == "MainScene");
		Assert.False(check.intotheGamePanelObj.activeSelf || check.newUpdatePanelObj.activeSelf);
	}

	[Fact]
	public void NoticesAndPostOpenWithWhatTheServerSent()
	{
		UserData._CaUId = "me";
		_server.AddMessage("notice", "", "Update", "New heroes");
		_server.AddMessage("post", "me", "Gift", "100 gems");
		_server.AddMessage("post", "other", "Gift", "not mine");
		// The scene holds both active so they register, then they hide.
		var noti = Hidden("Noti").AddComponent<UIServerNotiPopup>();
		noti._txtNotice = Child<Text>(noti.gameObject); noti._btnClose = Child<Button>(noti.gameObject);
		var post = Hidden("Post").AddComponent<UIPostPopup>();
		post._txtPost = Child<Text>(post.gameObject); post._btnClose = Child<Button>(post.gameObject);
		post._emptyObj = new GameObject("Empty");
		noti.gameObject.SetActive(true);
		post.gameObject.SetActive(true);
		Assert.False(noti.gameObject.activeSelf || post.gameObject.activeSelf);

		_net.Protocol_Message_Get_Req();
		Until(() => noti.gameObject.activeSelf);
		Assert.Equal("Update\nNew heroes", noti._txtNotice.text.Replace("\r", ""));
		noti._btnClose.onClick.Invoke();
		noti.Init(false);
		Assert.False(noti.gameObject.activeSelf);
		noti.Init(true);
		Assert.True(noti.gameObject.activeSelf);

		post.Init();
		Assert.Equal("Gift\n100 gems", post._txtPost.text.Replace("\r", ""));
		Assert.False(post._emptyObj.activeSelf);
	}

	[Fact]
	public void OfflineUnpaidAndLoggedRules()
	{
		// The receipt check answers unpaid; the wave log is kept.
		bool? paid = null;
		_net.Protocol_game_buy_product_Req(1.99f, 1, "sig", "{}", b => paid = b);
		UserData._myWaveData.idx = 4;
		UserData._myWaveData._myBestWaveIdx = 9;
		_net.Protocol_log_game_wave_Req();
		Until(() => paid != null && _server.log.Count == 1);
		Assert.False(paid);
		Assert.EndsWith("wave 4 best 9", _server.log[0]);

		// Offline: the version check and receipt answer no at once; a rank request shows the connect popup.
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, null);
		bool? update = null;
		_net.Protocol_check_version_Req(b => update = b);
		_net.Protocol_game_buy_product_Req(1.99f, 1, "sig", "{}", b => paid = b);
		Assert.False(update);
		Assert.False(paid);
		GameObject go = Hidden("NetConnect");
		var netPopup = go.AddComponent<UIPopupNetConnect>();
		netPopup.errorCodeText = Child<Text>(go);
		netPopup._myButtons = new[] { Child<Button>(go, "CloseButton") };
		_net._netConnectPopup = netPopup;
		bool answered = false;
		_net.Protocol_rank_get_top_wave_Req(r => answered = true);
		Assert.True(go.activeSelf && !answered);
		Assert.Equal("Error Code : -1", netPopup.errorCodeText.text);
		netPopup._myButtons[0].onClick.Invoke();
		Assert.False(go.activeSelf);
	}
}
