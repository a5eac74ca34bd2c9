using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using TitanTower.Server;

/// <summary>
/// The game's server calls. Each Protocol_*_Req posts to the server; answers are run in Update.
/// </summary>
public class MGNetwork : MonoBehaviour
{
	static JsonSerializerOptions _jsonOpt = new JsonSerializerOptions { IncludeFields = true };

	public List<MESSAGE_INFO> _notices = new List<MESSAGE_INFO>();
	public List<MESSAGE_INFO> _posts = new List<MESSAGE_INFO>();

	ServerConnection _conn = new ServerConnection();

	void Awake()
	{
		GameSceneClass._gNetworkManager = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		_conn.Poll();
	}

	JsonObject body()
	{
		return new JsonObject { ["ca_uid"] = UserData._CaUId ?? string.Empty };
	}

	/// <summary>
	/// Failures of requests the player waits on show the connect popup with the error code.
	/// </summary>
	void send(string protocol, JsonObject req, Action<JsonNode> onAnswer, Action onFail)
	{
		_conn.Send(protocol, req, (JsonNode ans, int code) =>
		{
			if (ans == null)
			{
				if (onFail != null) onFail();
				else if (GameSceneClass._gUiRoot != null) GameSceneClass._gUiRoot.netConnectPopupObj.ShowPopup(code);
				return;
			}
			string caUid = (string)ans["ca_uid"];
			if (!string.IsNullOrEmpty(caUid) && string.IsNullOrEmpty(UserData._CaUId))
			{
				UserData._CaUId = caUid;
				PlayerPrefEx.setString("_CaUId", caUid);
			}
			if (onAnswer != null) onAnswer(ans);
		});
	}

	static T[] list<T>(JsonNode node)
	{
		return node.Deserialize<T[]>(_jsonOpt);
	}

	public void Protocol_rank_set_wave_Req()
	{
		JsonObject req = body();
		req["nickname"] = UserData._nickName;
		req["score"] = UserData._myWaveData._myBestWaveIdx;
		req["lv_enhance_avg"] = UserData.GetUserAvgLv();
		send("rank_set_wave", req, null, () => { });
	}

	public void Protocol_rank_get_my_wave_Req(Action<RANK_MY_INFO, RANK_RANGE_INFO[]> onAnswer)
	{
		send("rank_get_my_wave", body(), (JsonNode ans) =>
		{
			onAnswer(ans["my"].Deserialize<RANK_MY_INFO>(_jsonOpt), list<RANK_RANGE_INFO>(ans["range"]));
		}, null);
	}

	public void Protocol_rank_get_top_wave_Req(Action<RANK_TOP_RANK[]> onAnswer)
	{
		send("rank_get_top_wave", body(), (JsonNode ans) => onAnswer(list<RANK_TOP_RANK>(ans["top"])), null);
	}

	/// <summary>
	/// Answers the accepted nickname, or an empty string when another player holds it.
	/// </summary>
	public void Protocol_check_nickname_Req(string nickname, Action<string> onAnswer)
	{
		JsonObject req = body();
		req["nickname"] = nickname;
		send("check_nickname", req, (JsonNode ans) => onAnswer((string)ans["nickname"]), null);
	}

	/// <summary>
	/// Answers whether the server knows a newer version; without an answer the game goes on.
	/// </summary>
	public void Protocol_check_version_Req(Action<bool> onAnswer)
	{
		JsonObject req = new JsonObject { ["version"] = BundleVersion.bundleversion };
		send("check_version", req, (JsonNode ans) => onAnswer((bool)ans["update"]), () => onAnswer(false));
	}

	/// <summary>
	/// Fetches the notices and the post box; new notices open the notice popup.
	/// </summary>
	public void Protocol_Message_Get_Req()
	{
		send("Message_Get", body(), (JsonNode ans) =>
		{
			_notices = new List<MESSAGE_INFO>(list<MESSAGE_INFO>(ans["notices"]));
			_posts = new List<MESSAGE_INFO>(list<MESSAGE_INFO>(ans["post"]));
			if (GameSceneClass._gUIServerNotiPopup != null)
			{
				GameSceneClass._gUIServerNotiPopup.Init(false);
			}
		}, () => { });
	}

	public void Protocol_log_game_wave_Req()
	{
		JsonObject req = body();
		req["wave"] = UserData._myWaveData.idx;
		req["best_wave"] = UserData._myWaveData._myBestWaveIdx;
		send("log_game_wave", req, null, () => { });
	}

	/// <summary>
	/// The server checks the store receipt; no answer counts as unpaid.
	/// </summary>
	public void Protocol_game_buy_product_Req(float price, int count, string signature, string receipt, Action<bool> onAnswer)
	{
		JsonObject req = body();
		req["price"] = price;
		req["count"] = count;
		req["signature"] = signature;
		req["receipt"] = receipt;
		send("game_buy_product", req, (JsonNode ans) => onAnswer((bool)ans["ok"]), () => onAnswer(false));
	}
}
