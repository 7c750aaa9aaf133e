// Stand-in for Prime31's Android plug-ins: the GoogleIAB store answers unpaid and grants nothing (a test
// may mark a product as bought with SetPurchase); EtceteraAndroidManager's alert-button event.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
#pragma warning disable CS0067 // no native alert shows here
	public static event Action<string> alertButtonClickedEvent;
#pragma warning restore CS0067
}

namespace Prime31
{
	public static class GoogleIAB
	{
		static readonly HashSet<string> owned = new HashSet<string>();

		/// <summary>Test hook: marks sku as bought and not yet consumed.</summary>
		public static void SetPurchase(string sku) { owned.Add(sku); }

		/// <summary>No payment can be made here, so the request fails and nothing is bought.</summary>
		public static void purchaseProduct(string sku)
		{
			Debug.Log(owned.Contains(sku) ? "GoogleIAB: " + sku + " is already owned" : "GoogleIAB: purchase of " + sku + " failed: unpaid");
		}

		/// <summary>Uses up a bought product, so it can be bought again.</summary>
		public static void consumeProduct(string sku)
		{
			Debug.Log(owned.Remove(sku) ? "GoogleIAB: consumed " + sku : "GoogleIAB: " + sku + " is not owned");
		}
	}
}
