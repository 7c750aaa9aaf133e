// Stand-in for Prime31's Android plug-ins: the GoogleIAB store answers unpaid and grants nothing, so no
// product is ever owned; EtceteraAndroidManager's alert-button event.
using System;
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
		/// <summary>No payment can be made here, so the request fails and nothing is bought.</summary>
		public static void purchaseProduct(string sku)
		{
			Debug.Log("GoogleIAB: purchase of " + sku + " failed: unpaid");
		}

		/// <summary>Nothing is owned here, so there is nothing to use up.</summary>
		public static void consumeProduct(string sku)
		{
			Debug.Log("GoogleIAB: " + sku + " is not owned");
		}
	}
}
