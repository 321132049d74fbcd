// Stand-in for the platform's billing store (real-money products): it answers unpaid unless a test sets Paid.
using System.Collections.Generic;
using UnityEngine;

public static class BillingStore
{
	public static bool Paid;

	/// <summary>SKUs asked for so far (tests read and clear it).</summary>
	public static readonly List<string> Requests = new List<string>();

	public static bool Purchase(string sku)
	{
		Requests.Add(sku);
		Debug.Log("BillingStore.Purchase " + sku + (Paid ? ": paid" : ": unpaid"));
		return Paid;
	}
}
