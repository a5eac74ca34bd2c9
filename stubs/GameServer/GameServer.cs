// Stand-in for the game's server: keeps ranks, nicknames, the latest version, notices and post in memory on the loopback address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
	class Player { public string uid; public string nickname = ""; public int score = -1; public int lv; public int order; }

	readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
	readonly List<JsonObject> _messages = new List<JsonObject>();
	public readonly List<string> log = new List<string>();
	public string latestVersion = "0.0.0";
	HttpListener _listener;
	int _counter;

	public string Url { get; private set; }

	// Usage: GameServer [port] [latest version]
	static void Main(string[] args)
	{
		var server = new GameServer();
		if (args.Length > 1) server.latestVersion = args[1];
		Console.WriteLine("Game server stand-in at " + server.Start(args.Length > 0 ? int.Parse(args[0]) : 0));
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Port 0 takes a free one. Returns the URL to give the game.</summary>
	public string Start(int port = 0)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Url = "http://" + IPAddress.Loopback + ":" + port + "/";
		_listener = new HttpListener();
		_listener.Prefixes.Add(Url);
		_listener.Start();
		new Thread(serve) { IsBackground = true }.Start();
		return Url;
	}

	public void Stop()
	{
		_listener.Close();
	}

	void serve()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = _listener.GetContext(); } catch (Exception) { return; }
			JsonObject req = JsonNode.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd()).AsObject();
			JsonObject ans;
			lock (this) ans = answer(ctx.Request.Url.AbsolutePath.Trim('/'), req);
			ctx.Response.StatusCode = ans == null ? 404 : 200;
			byte[] bytes = Encoding.UTF8.GetBytes(ans == null ? "{}" : ans.ToJsonString());
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	/// <summary>Operator side: kind "notice" for everyone, or "post" to one ca_uid (empty: everyone).</summary>
	public void AddMessage(string kind, string to, string title, string text)
	{
		lock (this) _messages.Add(new JsonObject { ["kind"] = kind, ["to"] = to ?? "", ["id"] = ++_counter, ["title"] = title, ["text"] = text });
	}

	Player player(JsonObject req)
	{
		string uid = (string)req["ca_uid"];
		if (string.IsNullOrEmpty(uid)) uid = "u" + (++_counter);
		if (!_players.ContainsKey(uid)) _players[uid] = new Player { uid = uid };
		return _players[uid];
	}

	List<Player> ranked()
	{
		return _players.Values.Where(p => p.score >= 0).OrderByDescending(p => p.score).ThenBy(p => p.order).ToList();
	}

	static JsonArray rows(IEnumerable<Player> players)
	{
		return new JsonArray(players.Select(p => (JsonNode)new JsonObject { ["ca_uid"] = p.uid, ["nickname"] = p.nickname, ["score"] = p.score.ToString(), ["lv_enhance_avg"] = p.lv.ToString() }).ToArray());
	}

	static JsonArray messages(IEnumerable<JsonObject> list)
	{
		return new JsonArray(list.Select(m => (JsonNode)new JsonObject { ["id"] = (int)m["id"], ["title"] = (string)m["title"], ["text"] = (string)m["text"] }).ToArray());
	}

	static bool older(string a, string b)
	{
		int[] x = a.Split('.').Select(int.Parse).ToArray(), y = b.Split('.').Select(int.Parse).ToArray();
		for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
		{
			int xi = i < x.Length ? x[i] : 0, yi = i < y.Length ? y[i] : 0;
			if (xi != yi) return xi < yi;
		}
		return false;
	}

	JsonObject answer(string protocol, JsonObject req)
	{
		Player me;
		switch (protocol)
		{
			case "rank_set_wave":
				me = player(req);
				if (me.score < 0) me.order = ++_counter;
				me.score = (int)req["score"];
				me.lv = (int)req["lv_enhance_avg"];
				if (!string.IsNullOrEmpty((string)req["nickname"])) me.nickname = (string)req["nickname"];
				return new JsonObject { ["ca_uid"] = me.uid };
			case "rank_get_my_wave":
				var all = ranked();
				int i = all.FindIndex(p => p.uid == (string)req["ca_uid"]);
				var range = i < 0 ? new List<Player>() : all.Skip(Math.Max(0, i - 5)).Take(i - Math.Max(0, i - 5) + 6);
				return new JsonObject { ["my"] = new JsonObject { ["ca_uid"] = (string)req["ca_uid"], ["rank"] = (i + 1).ToString() }, ["range"] = rows(range) };
			case "rank_get_top_wave":
				return new JsonObject { ["top"] = rows(ranked().Take(50)) };
			case "check_nickname":
				me = player(req);
				string nick = (string)req["nickname"];
				bool taken = _players.Values.Any(p => p != me && p.nickname == nick);
				if (!taken) me.nickname = nick;
				return new JsonObject { ["ca_uid"] = me.uid, ["nickname"] = taken ? "" : nick };
			case "check_version":
				string version = (string)req["version"];
				if (older(latestVersion, version)) latestVersion = version;
				return new JsonObject { ["update"] = older(version, latestVersion) };
			case "Message_Get":
				string uid = (string)req["ca_uid"];
				return new JsonObject
				{
					["notices"] = messages(_messages.Where(m => (string)m["kind"] == "notice")),
					["post"] = messages(_messages.Where(m => (string)m["kind"] == "post" && ((string)m["to"] == "" || (string)m["to"] == uid)))
				};
			case "message_add":
				AddMessage((string)req["kind"], (string)req["to"], (string)req["title"], (string)req["text"]);
				return new JsonObject();
			case "log_game_wave":
				me = player(req);
				log.Add(me.uid + " wave " + req["wave"] + " best " + req["best_wave"]);
				return new JsonObject { ["ca_uid"] = me.uid };
			case "game_buy_product":
				return new JsonObject { ["ok"] = false };
		}
		return null;
	}
}
