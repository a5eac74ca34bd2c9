/// <summary>
/// Event and parameter names sent to AppsFlyer. The reward and interstitial scene keys share the
/// same string.
/// </summary>
public class AppsFlyerAppEventId 
{
	// IAP 이벤트.
	public const string IAP_PURCHASE			=	"af_purchase";
	public const string IAP_REVENUE				=	"af_revenue";
	public const string IAP_CURRENCY			=	"af_currency";
	public const string IAP_QUANTITY			=	"af_quantity";
	public const string IAP_CONTENT_ID			=	"af_content_id";
	public const string IAP_CONTENT_TYPE		=	"af_content_type";
	public const string IAP_RECEIPT_ID			=	"af_receipt_id";
	
	//- Reward AD
	public const string 	AD_RWD_REQUEST			=	"ca_ad_rv_requested";	// REQUET
	public const string 	AD_RWD_WATCHING			=	"ca_ad_rv_initiated";	// WATCHING
	public const string 	AD_RWD_COMPLETED		=	"ca_ad_rv_completed";	// COMPLETED
	public const string 	AD_RWD_SCENE			=	"ca_scene";		// PARAM : SCENE_NAME (예: ON_LOBBY )
	public const string 	AD_RWD_REWARD_VALUE		=	"ca_reward";		// PARAM : REWARD VALUE ( 예 : 20 )
	public const string 	AD_RWD_REWARD_TYPE		=	"ca_reward_type";	// REWARD TYPE ( 예 : COIN, GEM 등등 )
	
	
	//- Interstitial AD
	public const string 	AD_INTS_REQUEST			=	"ca_ad_interstitial_requested";//REQUET
	public const string 	AD_INTS_IMPRESSION		=	"ca_ad_interstitial_impression";//IMPRESSION
	public const string 	AD_INTS_CLICK			=	"ca_ad_interstitial_click";//CLICK
	public const string 	AD_INTS_EXIT			=	"ca_ad_interstitial_exit";//EXIT
	public const string 	AD_INTS_SCENE			=	"ca_scene";		// PARAM : SCENE_NAME (예: ON_LOBBY )
	public const string 	AD_INTS_COMPLETED		=	"ca_ad_completed";	// PARAM : TRUE / FALSE

}
