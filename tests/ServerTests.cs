/*
 * Tests that drive the game's network client and its popups against a local GameServer. The
 * constructor starts the server, stores its URL in the setting the client reads and resets the
 * static UserData fields the tests depend on, and Dispose undoes all of that. Each test seeds the
 * server, either with raw HTTP posts or through the server's own members, and then starts a
 * request through MGNetwork or a UI button. Because the answers arrive asynchronously, it polls
 * with Until before it checks UI text, UserData and PlayerPrefs.
 */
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
		// The URL that Start returns goes into the environment setting, so every request MGNetwork
		// makes during the test reaches this server.
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, _server.Start());
		// Empty strings mean no user yet. The rank test takes a non-empty _CaUId as its sign that
		// the server answered.
		UserData._CaUId = UserData._nickName = "";
		UserData._myWaveData = new WaveData();
		UserData._myGateData = new GateData { enhanceLv = 3 };
		// The chained assignment gives all four minion fields the same MinionData instance, so a
		// change to one shows in all.
		UserData._BowManData = UserData._FootManData = UserData._BombManData = UserData._CatapultData = new MinionData { enhanceLv = 3 };
		_net = Make<MGNetwork>();
	}

	public override void Dispose()
	{
		// Clearing the setting means a later test runs offline unless it sets its own URL.
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, null);
		_server.Stop();
		base.Dispose();
	}

	void Post(string protocol, string json)
	{
		// This blocks on Result, and EnsureSuccessStatusCode throws on a non-success status, so a
		// failed seeding stops the test before any assertion runs.
		new HttpClient().PostAsync(_server.Url + protocol, new StringContent(json, Encoding.UTF8)).Result.EnsureSuccessStatusCode();
	}

	static string[] Row(Transform content, string name)
	{
		// Find looks up a direct child by name. The five strings are the rank, nickname, wave,
		// enhance level and arrow visibility, which lets a whole row be compared as one array.
		var cell = content.Find(name).GetComponent<UIRankCell>();
		return new[] { cell._txtRank.text, cell._txtNick.text, cell._txtWave.text, cell._txtEnhanceLv.text, cell._goArrowIcon.activeSelf.ToString() };
	}

	[Fact]
	public void ClearedWaveGoesToTheRankShownAroundMeAndAtTheTop()
	{
		// Player pi gets score 2i, so P12 leads with 24. A best wave of 13 falls between P7 (14)
		// and P6 (12), which puts the player at rank 7 of 13.
		for (int i = 1; i <= 12; i++) Post("rank_set_wave", $"{{\"ca_uid\":\"p{i}\",\"nickname\":\"P{i}\",\"score\":{i * 2},\"lv_enhance_avg\":{i}}}");
		UserData._nickName = "Me";
		UserData._myWaveData._myBestWaveIdx = 13;
		_net.Protocol_rank_set_wave_Req();
		// The answer assigns the id, and the same value must also be saved under "_CaUId".
		Until(() => UserData._CaUId != "");
		Assert.Equal(UserData._CaUId, PlayerPrefs.GetString("_CaUId"));

		Make<UIRootTopBars.UIRootTopBar>();
		// The callback gives the popup a scroll content rect and a _cellClone placed under it,
		// ready for its rank rows.
		var popup = Scene<UIPopupRank>(null, p =>
		{
			p._scrollRt.content = Scene<RectTransform>(p._scrollRt.transform);
			p._cellClone = Scene<UIRankCell>(p._scrollRt.content);
		});
		// The loading bar hiding marks the moment the rows are in place.
		Until(() => !popup._loadingBarImg.gameObject.activeSelf);

		// Rank 7: five above, me, five below.
		Transform content = popup._scrollRt.content;
		// Row names are "Rank_" plus the rank minus one. The around-me view holds ranks 2 to 12,
		// which gives Rank_1 to Rank_11.
		Assert.Equal(11, Enumerable.Range(0, content.childCount).Count(i => content.GetChild(i).name.StartsWith("Rank_")));
		Assert.Equal(new[] { "2", "P11", "WAVE 22", "11", "False" }, Row(content, "Rank_1"));
		Assert.Equal(new[] { "7", "Me", "WAVE 13", "1", "True" }, Row(content, "Rank_6"));
		Assert.Equal(new[] { "12", "P2", "WAVE 4", "2", "False" }, Row(content, "Rank_11"));

		// The world view lists all 13 entries from rank 1, so Rank_0 holds P12, and the button for
		// returning to the player's own rank appears.
		popup._btnGetWorldRank.onClick.Invoke();
		// One frame passes before the wait, so the loading check applies to the new request.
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
		// Another user claims "Taken" first, so the player's own attempt to take it gets refused.
		Post("check_nickname", "{\"ca_uid\":\"other\",\"nickname\":\"Taken\"}");
		var currency = Scene<UIhowCurrencys.UIShowCurrency>(null);
		var profile = Scene<UIPopupMyProfile>(null, null, false);
		var nick = Scene<UIPopupNickEdit>(null, null, false);
		GameObject profileGo = profile.gameObject, nickGo = nick.gameObject;
		// With the top bar wired to both popups, OnClickProfile opens the profile, and its change
		// button opens the nickname editor.
		var top = Scene<UIRootTopBars.UIRootTopBar>(null, t => { t._profilePopupObj = profile; t._changeNickPopupObj = nickGo; });

		top.OnClickProfile();
		profile._changeNickBtn.onClick.Invoke();
		Assert.True(nickGo.activeSelf);

		// Confirming empty input changes nothing: the button stays usable, no loading shows and
		// the input stays visible.
		nick._btnConfirm.onClick.Invoke();
		Assert.True(nick._btnConfirm.interactable && !nick._loadingObj.activeSelf && nick._ifNick.gameObject.activeSelf);

		nick._ifNick.text = "Taken";
		nick._btnConfirm.onClick.Invoke();
		// While a request is out, the input hides. After the refusal it returns with a warning,
		// the popup stays open and neither UserData nor PlayerPrefs changes.
		Assert.False(nick._ifNick.gameObject.activeSelf);
		Until(() => !nick._loadingObj.activeSelf);
		Assert.True(nick._ifNick.gameObject.activeSelf && nick._warningTextObj.activeSelf && nickGo.activeSelf);
		Assert.Equal("", UserData._nickName);
		Assert.Equal("", PlayerPrefs.GetString("_nickName"));

		nick._ifNick.text = "Hero";
		nick._btnConfirm.onClick.Invoke();
		// A successful change closes the popup and shows the new name in the profile and the
		// currency bar.
		Until(() => !nickGo.activeSelf);
		Assert.Equal("Hero", PlayerPrefs.GetString("_nickName"));
		Assert.Equal("Hero", profile._nicknameText.text);
		Assert.Equal("Hero", currency._nickNameText.text);
		// The profile is hidden and shown again to prove it still displays the saved name after
		// re-enabling.
		profileGo.SetActive(false);
		profileGo.SetActive(true);
		Assert.Equal("Hero", profile._nicknameText.text);
	}

	static UIPopupCheckUpdate MakeCheckUpdate()
	{
		// Both panels start hidden, so the test can see which one the check turns on.
		return Scene<UIPopupCheckUpdate>(null, c => { c.newUpdatePanelObj.SetActive(false); c.intotheGamePanelObj.SetActive(false); });
	}

	[Fact]
	public void VersionCheckWaitsForTheNetThenGoesIntoTheGameWithOrWithoutANewerVersion()
	{
		// Once one frame passes with both components on one object, GameSceneClass._gIRVManager
		// reports the net as verified.
		var irv = new GameObject("IRV");
		irv.AddComponent<InternetReachabilityVerifier>();
		irv.AddComponent<IRVManager>();
		var check = MakeCheckUpdate();
		Frames(1);
		Assert.Equal(InternetReachabilityVerifier.Status.NetVerified, GameSceneClass._gIRVManager.CurrentNetStatus);
		// The server starts at "0.0.0". After the check reaches MainScene, the server holds the
		// game's bundle version and the into-the-game panel is shown.
		Assert.Equal("0.0.0", _server.latestVersion);
		Until(() => SceneManager._active == "MainScene");
		Assert.Equal(BundleVersion.bundleversion, _server.latestVersion);
		Assert.True(check.intotheGamePanelObj.activeSelf);

		// A newer version sends the game to the store page, which gives no answer here; the code goes on.
		SceneManager._active = "";
		// With a newer version on the server, neither panel is shown, yet MainScene is still
		// loaded.
		_server.latestVersion = "9.0.0";
		check = MakeCheckUpdate();
		Until(() => SceneManager._active == "MainScene");
		Assert.False(check.intotheGamePanelObj.activeSelf || check.newUpdatePanelObj.activeSelf);
	}

	[Fact]
	public void NoticesAndPostOpenWithWhatTheServerSent()
	{
		// With the id "me", only the post addressed to "me" is meant for this player, and the
		// "other" one must not show.
		UserData._CaUId = "me";
		_server.AddMessage("notice", "", "Update", "New heroes");
		_server.AddMessage("post", "me", "Gift", "100 gems");
		_server.AddMessage("post", "other", "Gift", "not mine");
		// The scene holds both active so they register, then they hide.
		var noti = Scene<UIServerNotiPopup>(null);
		var post = Scene<UIPostPopup>(null);
		Assert.False(noti.gameObject.activeSelf || post.gameObject.activeSelf);

		_net.Protocol_Message_Get_Req();
		Until(() => noti.gameObject.activeSelf);
		// The notice shows its title and body on two lines. Removing "\r" keeps the check
		// independent of line endings.
		Assert.Equal("Update\nNew heroes", noti._txtNotice.text.Replace("\r", ""));
		noti._btnClose.onClick.Invoke();
		// Init(false) keeps the notice hidden and Init(true) shows it.
		noti.Init(false);
		Assert.False(noti.gameObject.activeSelf);
		noti.Init(true);
		Assert.True(noti.gameObject.activeSelf);

		// Init is called without a new request, and it shows the single post fetched earlier, so
		// the empty marker stays hidden.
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
		// Both answers are awaited: the receipt check reports unpaid, and the wave log gains one
		// line built from idx 4 and best 9.
		Until(() => paid != null && _server.log.Count == 1);
		Assert.False(paid);
		Assert.EndsWith("wave 4 best 9", _server.log[0]);

		// Offline: the version check and receipt answer no at once; a rank request shows the scene's connect popup.
		Environment.SetEnvironmentVariable(ServerConnection.URL_SETTING, null);
		bool? update = null;
		// With no URL set, both callbacks run before their calls return, so the checks below need
		// no Until.
		_net.Protocol_check_version_Req(b => update = b);
		_net.Protocol_game_buy_product_Req(1.99f, 1, "sig", "{}", b => paid = b);
		Assert.False(update);
		Assert.False(paid);
		// The UIRoot gets a connect popup whose only button is named "CloseButton", and a
		// CanvasScaler is added to it.
		var root = Scene<UIRoot>(null, r => r.netConnectPopupObj = Scene<UIPopupNetConnect>(r.transform, p => p._myButtons = new[] { Scene<Button>(p.transform, b => b.name = "CloseButton") }, false), true, typeof(CanvasScaler));
		var netPopup = root.netConnectPopupObj;
		GameObject go = netPopup.gameObject;
		bool answered = false;
		// Offline, the rank callback never runs. Instead the connect popup shows error code -1,
		// and its button hides it again.
		_net.Protocol_rank_get_top_wave_Req(r => answered = true);
		Assert.True(go.activeSelf && !answered);
		Assert.Equal("Error Code : -1", netPopup.errorCodeText.text);
		netPopup._myButtons[0].onClick.Invoke();
		Assert.False(go.activeSelf);
	}
}
