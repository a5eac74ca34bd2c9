// Replacement for the InternetReachabilityVerifier store asset: contacts no host; the net counts as verified from the first frame on.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { PendingVerification, NetVerified }

	public Status status = Status.PendingVerification;

	void Update()
	{
		status = Status.NetVerified;
	}
}
