/*
 * Wraps the ironSource SDK for rewarded videos and interstitials and reports ad events to
 * AppsFlyer. A single persistent instance is reached through instance, which finds or creates it.
 * Start initializes the SDK and subscribes the SDK callbacks, and OnDestroy unsubscribes them.
 * ShowRewardAd stores the reward type, value and callback; SDK callbacks then pass through
 * HandleShowResult, which runs the callback on the rewarded event and resets the lobby ad popup on
 * close or failure. ShowInterstitialAd shows or loads an interstitial for players with no
 * purchases, capped by a PlayerPrefEx counter that InterstitialAdOpenedEvent increments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdNetworkManager : MonoBehaviour 
{
	/// <summary>
	/// Passed to IronSource.Agent.init in Start, so it must hold the real key before Start runs.
	/// </summary>
	public static string appKey = "YOUR_IRONSOURCE_APP_KEY";
	
	/// <summary>
	/// instance
	/// </summary>
	//----------------------------------------------//
	static AdNetworkManager _instance = null; 
		
	//----------------------------------------------//
	//  instance Method
	//----------------------------------------------//
	//property
	public static AdNetworkManager instance
	{
		get{ 
			if(_instance == null)
			{
				// Lookup order is the cached field, then any AdNetworkManager already in the
				// scene, then a new hidden GameObject. While AddComponent runs, Awake sees
				// _instance still null, adopts the new component and marks it DontDestroyOnLoad,
				// so the assignment here stores that same object.
				_instance = (AdNetworkManager)GameObject.FindObjectOfType(typeof(AdNetworkManager));
				if (_instance == null)
				{
					GameObject container = new GameObject();
					container.hideFlags = HideFlags.HideAndDontSave;
					_instance = container.AddComponent<AdNetworkManager>();
				} 
			}
			return _instance;
		}
	}
	//awake
	void Awake()
	{
		// The first instance to wake becomes the singleton and survives scene loads. Any later
		// copy destroys its own GameObject, so one AdNetworkManager persists.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
		
	}

	public void Init() 
	{
		// Adds an IronSourceEvents component on a new GameObject. The handlers subscribed in Start
		// hang off that class's static events.
		GameObject adManager = new GameObject ();
		adManager.AddComponent<IronSourceEvents> ();
	}

	/// <summary>
	/// ShowRewardAd sets this callback and HandleShowResult invokes it on the rewarded event.
	/// rwdType and rwdValue are the parameters sent with reward tracking events.
	/// </summary>
	System.Action rewardCallBack;
	string		rwdType;
	int			rwdValue;	

	void Start ()
	{		
		IronSource.Agent.reportAppStarted();
		IronSourceConfig.Instance.setClientSideCallbacks(true);
		string id = IronSource.Agent.getAdvertiserId();
		Debug.Log("IronSource.Agent.getAdvertiserId : " + id);

		// The user id and the client-side callback setting are applied before init. Init enables
		// only the rewarded video and interstitial units.
		IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
		
		IronSource.Agent.init (appKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);
		
		IronSource.Agent.validateIntegration ();


		//Add Rewarded Video Events
		IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		// Each += here has a matching -= in OnDestroy, so adding a handler means updating both
		// lists.
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
		

		//Add Interstitial Events
		IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
		IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
		IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
		IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
		IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
		
	}
	

	
	
	void OnDestroy ()
	{
		//Remove Rewarded Video Events
		IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
		
		
		//Remove Interstitial Events
		IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialAdReadyEvent;
		IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialAdLoadFailedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
		IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
		IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
		IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
	}

	void OnApplicationPause(bool isPaused) 
	{
		// Forwards each pause and resume to the SDK.
		IronSource.Agent.onApplicationPause(isPaused);
	}
	

	/// <summary>
	/// Returns true when a rewarded video was ready and show was requested; the reward itself
	/// arrives later through RewardedVideoAdRewardedEvent. Returns false when none is available,
	/// after closing the lobby ad popup, setting playCount to 0 and logging a reward request event.
	/// </summary>
	public bool ShowRewardAd(string _rwdType, int _rwdValue, Action _rewardCallBack = null)
	{
		IronSource.Agent.shouldTrackNetworkState(true);

		// Stored before the availability check so the tracking event on either path, and the later
		// started and completed events, carry this reward type and value.
		rwdType =	_rwdType;
		rwdValue =	_rwdValue;

		if (IsAdLoaded())
		{
			IronSource.Agent.showRewardedVideo ();
			this.rewardCallBack = _rewardCallBack;
			return true;
		}
		else
		{
			GameSceneClass._gLobbyUiRoot._adsPopupObj.gameObject.SetActive( false );
			UserData._myAutoBalData.playCount = 0;

			CallAFTrackEventByReward( AppsFlyerAppEventId.AD_RWD_REQUEST );
			
			return false;
		}
	}

    /// <summary>
	/// appsflyer rewardAD 이벤트 소스중복 처리.
	/// </summary>
	/// <param name="_adTypeName">Ad type name.</param>
	private void CallAFTrackEventByReward( string _adTypeName )
	{
		// Only Android and iOS builds send the event. The scene parameter is always ON_LOBBY, and
		// the reward fields come from the last ShowRewardAd call.
		if (Application.platform == RuntimePlatform.Android 
			    || Application.platform == RuntimePlatform.IPhonePlayer )
		    
		{
			Dictionary<string, string> evValues = new Dictionary<string, string>();
			
			evValues.Add ( AppsFlyerAppEventId.AD_RWD_SCENE	, "ON_LOBBY" );
			evValues.Add ( AppsFlyerAppEventId.AD_RWD_REWARD_TYPE		, rwdType);
			evValues.Add ( AppsFlyerAppEventId.AD_RWD_REWARD_VALUE	, rwdValue.ToString() );
			
			AppsFlyerManager.trackEventLog ( _adTypeName , evValues );
		}
	}
	
	// Interstitial
	private void CallAFTrackEventByInterstitial ( string _adTypeName, bool bAdCompletOption = false, int completeValue = 0)
	{
		if (Application.platform == RuntimePlatform.Android 
		    || Application.platform == RuntimePlatform.IPhonePlayer )
		    
		{
			Dictionary<string, string> evValues = new Dictionary<string, string>();
			
			evValues.Add ( AppsFlyerAppEventId.AD_RWD_SCENE	, "ON_LOBBY" );
			
			// The completion parameter is added only when requested. InterstitialAdClosedEvent
			// sends 0 and InterstitialAdShowSucceededEvent sends 1, both under the exit event id.
			if ( bAdCompletOption )
				evValues.Add ( AppsFlyerAppEventId.AD_INTS_COMPLETED , completeValue.ToString() );
			
			AppsFlyerManager.trackEventLog ( _adTypeName , evValues );
		}
	}
	
	void HandleShowResult(AdNetworkState result)
	{
		// Maps rewarded-video callbacks onto game actions. Started logs a watching event, and
		// Rewarded runs the stored callback and then logs completion. Closed and Failed both hide
		// the lobby ad popup and set playCount to 0.
		switch (result)
		{
		case AdNetworkState.Started:
			CallAFTrackEventByReward( AppsFlyerAppEventId.AD_RWD_WATCHING );
			break;
		case AdNetworkState.Rewarded:
			Debug.Log ("The ad was successfully shown.");
			// The callback is optional; with a null one, completion is still logged.
			if ( rewardCallBack != null )
				rewardCallBack();
			
			CallAFTrackEventByReward( AppsFlyerAppEventId.AD_RWD_COMPLETED );
			break;
		case AdNetworkState.Closed:
			Debug.Log ("The ad Closed to be shown.");
			GameSceneClass._gLobbyUiRoot._adsPopupObj.gameObject.SetActive( false );
			UserData._myAutoBalData.playCount = 0;
			break;
		case AdNetworkState.Failed:
			Debug.Log ("The ad failed to be shown.");
			GameSceneClass._gLobbyUiRoot._adsPopupObj.gameObject.SetActive( false );
			UserData._myAutoBalData.playCount = 0;
			break;
		}
	}
	
	public bool IsAdLoaded()
	{		
		return IronSource.Agent.isRewardedVideoAvailable ();
	}
	
	/************* RewardedVideo AdInfo Delegates *************/
	// Indicates that the ad has succesfully shown.
	void RewardedVideoAdOpenedEvent() {
		Debug.Log("I got RewardedVideoAdOpenedEvent");
	}
	// The Rewarded Video ad view has opened. Your activity will loose focus.
	void RewardedVideoAdStartedEvent() {
		Debug.Log("I got RewardedVideoAdStartedEvent");
		
		HandleShowResult (AdNetworkState.Started);
		
	}
	
	// The user completed to watch the video, and should be rewarded.
	// The placement parameter will include the reward data.
	// When using server-to-server callbacks, you may ignore this events and wait for the ironSource server callback.
	void RewardedVideoAdRewardedEvent(IronSourcePlacement ssp) {
		// Logs the SDK's reward name and amount. The game's reward comes from the stored callback,
		// not from this placement.
		Debug.Log("I got RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName ());
		
		HandleShowResult (AdNetworkState.Rewarded);
	}
	
	// Invoked when the video ad availability status changes.
	// The available parameter will be true if video ads are available to be shown, false if not.
	void RewardedVideoAvailabilityChangedEvent(bool canShowAd) {
		Debug.Log("I got RewardedVideoAvailabilityChangedEvent, value = " + canShowAd);
	}
	
	// Indicates that the ad has been closed.
	// You can use this event to resume you game logic.
	void RewardedVideoAdClosedEvent() {
		Debug.Log ("I got RewardedVideoAdClosedEvent");
		
		HandleShowResult (AdNetworkState.Closed);
	}
	
	// Invoked when the video ad failed
	void RewardedVideoAdShowFailedEvent(IronSourceError error) {
		Debug.Log("I got RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
		
		HandleShowResult (AdNetworkState.Failed);
		
	}


	/************* Interstitial AdInfo Delegates *************/
	public void ShowInterstitialAd() 
	{
		// Only players with _payCount 0 see interstitials, and only until intsAdCnt reaches 10.
		// With a count of 9 an ad can still show; its open event raises the count to 10, and later
		// calls do nothing.
		if(UserData._payCount == 0)
		{
			int intsAdCnt = PlayerPrefEx.getInt("intsAdCnt");
			if(intsAdCnt == 0)
			{
				PlayerPrefEx.setInt ("intsAdCnt", 0);
			}
			intsAdCnt = PlayerPrefEx.getInt("intsAdCnt");
			if(intsAdCnt < 10)
			{
				CallAFTrackEventByInterstitial( AppsFlyerAppEventId.AD_INTS_REQUEST );
				// A ready ad is shown. Otherwise a load starts and this call shows nothing, so a
				// later call is needed to show it.
				if(IsInterstitialAdLoaded())
				{
					IronSource.Agent.showInterstitial();
				}
				else
				{
					IronSource.Agent.loadInterstitial();
				}
			}
		}
	}
	
	public bool IsInterstitialAdLoaded()
	{
		return IronSource.Agent.isInterstitialReady ();
	}
	
	void InterstitialAdReadyEvent() {
		Debug.LogWarning("InterstitialAdReadyEvent");
	}
	
	void InterstitialAdLoadFailedEvent(IronSourceError error) {
		Debug.LogWarning("InterstitialAdLoadFailedEvent failed, code :  " + error.getCode() + ", description : " + error.getDescription());
	}
	
	void InterstitialAdOpenedEvent() {
		Debug.LogWarning("InterstitialAdOpenedEvent");
		
		// The count rises on open rather than on request, so calls that only trigger a load do not
		// use up the cap.
		int intsAdCnt = PlayerPrefEx.getInt("intsAdCnt");
		intsAdCnt ++;
		
		PlayerPrefEx.setInt ("intsAdCnt", intsAdCnt);
		
		CallAFTrackEventByInterstitial( AppsFlyerAppEventId.AD_INTS_IMPRESSION );
		
	}
	
	void InterstitialAdClickedEvent () {
		Debug.LogWarning("InterstitialAdClickedEvent");

		CallAFTrackEventByInterstitial( AppsFlyerAppEventId.AD_INTS_CLICK );

	}
	
	void InterstitialAdClosedEvent() {
		Debug.LogWarning("InterstitialAdClosedEvent");

		CallAFTrackEventByInterstitial( AppsFlyerAppEventId.AD_INTS_EXIT, true );
	}
	
	void InterstitialAdShowSucceededEvent() {
		Debug.LogWarning("Interstitial screen is about to open.");
		
		// Logged under the exit event id with completed value 1, while the close event logs it
		// with value 0.
		CallAFTrackEventByInterstitial( AppsFlyerAppEventId.AD_INTS_EXIT, true, 1 );

	}
	void InterstitialAdShowFailedEvent(IronSourceError error) {
		Debug.LogWarning("InterstitialAdShowFailedEvent failed, code :  " + error.getCode() + ", description : " + error.getDescription());
	}
}
