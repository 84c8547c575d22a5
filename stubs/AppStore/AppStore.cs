// Stand-in for the app store's billing service (there is no store here): every purchase answers
// unpaid. Only a test's own call to PayPurchasesForTest makes purchases pay; restore returns the
// non-consumables the store holds.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppStore
{
	static bool pays;
	static readonly List<string> owned = new List<string>();

	public static void PayPurchasesForTest(bool pay) {
		pays = pay;
	}

	public static void Purchase(string priceId, bool consumable, Action<bool> callback) {
		Debug.Log("AppStore: purchase " + priceId + (pays ? " paid" : " unpaid"));
		if (pays && !consumable && !owned.Contains(priceId)) {
			owned.Add(priceId);
		}
		callback(pays);
	}

	public static string[] Restore() {
		return owned.ToArray();
	}

	public static void OpenPage(string appId, bool review) {
		Application.OpenURL("market://details?id=" + (appId ?? Application.identifier) + (review ? "&review" : ""));
	}
}
