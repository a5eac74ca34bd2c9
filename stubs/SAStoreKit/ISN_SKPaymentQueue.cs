// Stand-in for Stan's Assets iOS StoreKit (SA.iOS.StoreKit): UIPopupAds imports the namespace and calls nothing in it.
namespace SA.iOS.StoreKit
{
	public static class ISN_SKPaymentQueue { }
}
