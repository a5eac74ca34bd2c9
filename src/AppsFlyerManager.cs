/*
 * Reports to AppsFlyer: generate sets the dev key and the bundle id as app id, then tracks the
 * launch; trackEventLog forwards each named event with its string values.
 */
using System.Collections.Generic;

/// <summary>
/// AppsFlyer : 부팅 때 앱 실행을 알리고, 이벤트를 보낸다
/// </summary>
public class AppsFlyerManager
{
	public static AppsFlyerManager instance = new AppsFlyerManager();
	public static string devKey = "YOUR_APPSFLYER_DEV_KEY";

	public void generate()
	{
		AppsFlyer.setAppsFlyerKey(devKey);
		AppsFlyer.setAppID(BundleVersion.bundleid);
		AppsFlyer.trackAppLaunch();
	}

	public static void trackEventLog(string eventName, Dictionary<string, string> eventValues)
	{
		AppsFlyer.trackRichEvent(eventName, eventValues);
	}
}
