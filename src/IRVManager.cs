using UnityEngine;

/// <summary>
/// Holds the network check that sits on the same object; the version check waits for NetVerified.
/// </summary>
public class IRVManager : MonoBehaviour
{
	InternetReachabilityVerifier _irv;

	public InternetReachabilityVerifier.Status CurrentNetStatus
	{
		get { return _irv.status; }
	}

	void Awake()
	{
		_irv = GetComponent<InternetReachabilityVerifier>();
		GameSceneClass._gIRVManager = this;
		DontDestroyOnLoad(gameObject);
	}
}
