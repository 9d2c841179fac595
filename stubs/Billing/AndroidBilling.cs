// Stand-in for the phone's in-app billing service, which does not run here: there is no store, so
// every purchase of a known product is answered as not paid (cancelled). Only a test's own call to
// PayNextPurchase makes the next purchase paid.
using System;
using System.Collections.Generic;

public static class AndroidBilling
{
	private static List<string> s_products = new List<string>();
	private static bool s_payNext;

	public static void init(List<string> a_productIds)
	{
		s_products = new List<string>(a_productIds);
	}

	public static void PayNextPurchase()
	{
		s_payNext = true;
	}

	public static void purchase(string a_productId, Action<string> a_onPaid, Action<string> a_onCancelled, Action<string> a_onFailed)
	{
		bool pay = s_payNext;
		s_payNext = false;
		if (!s_products.Contains(a_productId))
			a_onFailed(a_productId);
		else if (pay)
			a_onPaid(a_productId);
		else
			a_onCancelled(a_productId);
	}
}
