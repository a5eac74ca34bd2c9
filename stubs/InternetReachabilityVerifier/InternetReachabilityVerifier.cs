// Replacement for the InternetReachabilityVerifier store asset: contacts no host; the net counts as verified from the first frame on.
using System;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { Offline, PendingVerification, NetVerified }

	public static InternetReachabilityVerifier Instance;
	public event Action<Status> statusChangedDelegate;
	public Status status = Status.PendingVerification;

	void Awake() { Instance = this; }

	void Update()
	{
		if (status == Status.NetVerified) return;
		status = Status.NetVerified;
		statusChangedDelegate?.Invoke(status);
	}
}
