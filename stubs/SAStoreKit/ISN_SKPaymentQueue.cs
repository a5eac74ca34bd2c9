// Stand-in for Stan's Assets iOS StoreKit (SA.iOS.StoreKit): a payment queue that answers unpaid; only a test's own call lets one payment succeed.
using System;
using System.Collections.Generic;

namespace SA.iOS.StoreKit
{
	public enum ISN_SKPaymentTransactionState { Purchased, Failed }

	public static class ISN_SKPaymentQueue
	{
		internal static bool succeedNextPurchaseForTest;
		internal static readonly List<string> paymentsAsked = new List<string>();
		public static event Action<string, ISN_SKPaymentTransactionState> TransactionUpdated;

		public static void AddPayment(string productId)
		{
			paymentsAsked.Add(productId);
			ISN_SKPaymentTransactionState state = succeedNextPurchaseForTest ? ISN_SKPaymentTransactionState.Purchased : ISN_SKPaymentTransactionState.Failed;
			succeedNextPurchaseForTest = false;
			TransactionUpdated?.Invoke(productId, state);
		}
	}
}
