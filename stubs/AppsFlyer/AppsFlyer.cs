// Stand-in for the AppsFlyer SDK (not available here): records what it is sent.
using System.Collections.Generic;

public class AppsFlyer
{
	internal static readonly List<(string eventName, Dictionary<string, string> eventValues)> events = new List<(string, Dictionary<string, string>)>();
	internal static string devKey, appId;

	public static void setAppsFlyerKey(string key) { devKey = key; }
	public static void setAppID(string id) { appId = id; }
	/// <summary>
	/// Recorded with no values; the real SDK reports the launch instead.
	/// </summary>
	public static void trackAppLaunch() { events.Add(("trackAppLaunch", null)); }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		events.Add((eventName, eventValues == null ? null : new Dictionary<string, string>(eventValues)));
	}
}
