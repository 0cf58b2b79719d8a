// Stand-in for the Google Play billing plugin: no billing service. It answers unpaid: a purchase is not completed and no price comes back.
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	static readonly GoogleIAB instance = new GoogleIAB();
	readonly HashSet<string> paid = new HashSet<string>();

	public static GoogleIAB Instance()
	{
		return instance;
	}

	// a paid purchase is handed to the game as the store's callback would be
	public void Purchase(string sku)
	{
		if (paid.Remove(sku))
			GameObject.Find("main").SendMessage("bought", sku);
		else
			Debug.Log("Billing: purchase of " + sku + " not completed");
	}

	public float GetItemPrice(string sku)
	{
		return 0;
	}

	// only for a test's own call: the next purchase of that sku is paid
	public void SetPaid(string sku)
	{
		paid.Add(sku);
	}
}
