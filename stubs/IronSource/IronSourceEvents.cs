// Stand-in for the ironSource SDK's event component: raises the SDK's events at the frame loop's end (after the asking call returns), as the native side would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
	public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent, onInterstitialAdLoadFailedEvent, onInterstitialAdShowFailedEvent;
	public static event Action onInterstitialAdReadyEvent, onInterstitialAdOpenedEvent, onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent, onInterstitialAdClosedEvent;

	static readonly List<Action> _due = new List<Action>();
	static IronSourceEvents() { EngineLoop.onFrame += RaiseDue; }

	static void RaiseDue()
	{
		Action[] due = _due.ToArray();
		_due.Clear();
		foreach (Action raise in due) raise();
	}

	internal static void RewardedVideoAvailabilityChanged(bool available) { _due.Add(() => onRewardedVideoAvailabilityChangedEvent?.Invoke(available)); }
	internal static void RewardedVideoShowFailed(IronSourceError error) { _due.Add(() => onRewardedVideoAdShowFailedEvent?.Invoke(error)); }

	internal static void RewardedVideoShown(IronSourcePlacement placement)
	{
		// All four rewarded-video events come in one frame here, while with the SDK they follow
		// the ad as it plays and closes.
		_due.Add(() =>
		{
			onRewardedVideoAdOpenedEvent?.Invoke();
			onRewardedVideoAdStartedEvent?.Invoke();
			onRewardedVideoAdRewardedEvent?.Invoke(placement);
			onRewardedVideoAdClosedEvent?.Invoke();
		});
	}

	internal static void InterstitialLoaded() { _due.Add(() => onInterstitialAdReadyEvent?.Invoke()); }

	internal static void InterstitialShown(IronSourceError error)
	{
		_due.Add(() =>
		{
			if (error != null) { onInterstitialAdShowFailedEvent?.Invoke(error); return; }
			onInterstitialAdOpenedEvent?.Invoke();
			onInterstitialAdShowSucceededEvent?.Invoke();
			onInterstitialAdClosedEvent?.Invoke();
		});
	}
}
