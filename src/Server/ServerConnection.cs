using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace TitanTower.Server
{
	/// <summary>
	/// Posts a protocol as JSON to the server named by the GAME_SERVER_URL setting; unset means
	/// offline. Answers are handed over only in Poll, so callbacks run in the frame loop.
	/// </summary>
	public class ServerConnection
	{
		public const string URL_SETTING = "GAME_SERVER_URL";
		public const int ERROR_OFFLINE = -1;

		static readonly HttpClient _http = new HttpClient();
		readonly List<KeyValuePair<Task<JsonNode>, Action<JsonNode, int>>> _waiting = new List<KeyValuePair<Task<JsonNode>, Action<JsonNode, int>>>();

		public static string Url
		{
			get { return Environment.GetEnvironmentVariable(URL_SETTING); }
		}

		/// <summary>
		/// onDone gets the answer, or null with the HTTP status (ERROR_OFFLINE when no server answers).
		/// </summary>
		public void Send(string protocol, JsonObject body, Action<JsonNode, int> onDone)
		{
			if (string.IsNullOrEmpty(Url))
			{
				onDone(null, ERROR_OFFLINE);
				return;
			}
			_waiting.Add(new KeyValuePair<Task<JsonNode>, Action<JsonNode, int>>(post(Url.TrimEnd('/') + "/" + protocol, body.ToJsonString()), onDone));
		}

		public void Poll()
		{
			for (int i = 0; i < _waiting.Count; i++)
			{
				var w = _waiting[i];
				if (!w.Key.IsCompleted) continue;
				_waiting.RemoveAt(i--);
				if (w.Key.IsCompletedSuccessfully)
					w.Value(w.Key.Result, 200);
				else
					w.Value(null, w.Key.Exception.InnerException is HttpRequestException e && e.StatusCode != null ? (int)e.StatusCode : ERROR_OFFLINE);
			}
		}

		static async Task<JsonNode> post(string url, string json)
		{
			var res = await _http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
			res.EnsureSuccessStatusCode();
			return JsonNode.Parse(await res.Content.ReadAsStringAsync());
		}
	}
}
