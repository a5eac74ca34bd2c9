/*
 * Sends Facebook app events through FB.LogAppEvent, building event names in a shared StringBuilder
 * that each helper clears first.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook app event.
/// </summary>
public static class FacebookAppEvent
{
    public static System.Text.StringBuilder sb = new System.Text.StringBuilder();
	public static Dictionary<string, object> eventParam = new Dictionary<string, object>();
	
	public static void SendAppEvent (string appEventName, float? valueToSum = null, Dictionary<string, object> parameters = null)
	{
		FB.LogAppEvent (appEventName, valueToSum, parameters);
	}

	// App Events list Definition...
	public static void LogAppEvent_CurrentWave (int curWave)
	{
		eventParam.Clear ();
		sb.Remove (0, sb.Length);
		// The wave is part of the name, so wave 5 logs CURRENT_WAVE_5 as its own event with no
		// value.
		sb.AppendFormat ("CURRENT_WAVE_{0}", curWave);
		SendAppEvent(sb.ToString());
	}
	
	public static void LogAppEvent_ReturnMaxCount ()
	{
		eventParam.Clear();
		sb.Remove(0, sb.Length);
		sb.Append ("RETURN_MAX_COUNT");
		
		// A valueToSum of 1 lets each call add one to the event's total.
		float sumValue = 1;
		SendAppEvent(sb.ToString(), sumValue);
	}
}
