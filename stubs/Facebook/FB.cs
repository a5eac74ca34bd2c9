// Stand-in for the Facebook SDK's FB class (not available here): records the app events it is sent.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static class FB
	{
		internal static readonly List<(string name, float? valueToSum, Dictionary<string, object> parameters)> loggedEvents = new List<(string, float?, Dictionary<string, object>)>();

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			loggedEvents.Add((logEvent, valueToSum, parameters == null ? null : new Dictionary<string, object>(parameters)));
		}
	}
}
