// Stand-in for Prime31's GoogleIABManager, written from this game's calls: the static events
// the game's store listener subscribes to. The answers of the GoogleIAB stand-in are raised
// here on a later frame: the first answer puts a hidden object holding this component in the
// scene (kept across scene loads), whose Update raises each answer once a frame has passed
// since the call that asked for it.
// Global namespace: the game's callers have no `using Prime31`.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	struct Pending
	{
		public int frame;
		public Action raise;
	}

	static readonly Queue<Pending> s_pending = new Queue<Pending>();
	static GoogleIABManager s_pump;

	internal static void Later(Action raise)
	{
		if (s_pump == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			s_pump = go.AddComponent<GoogleIABManager>();
		}
		s_pending.Enqueue(new Pending { frame = Time.frameCount, raise = raise });
	}

	internal static void DropPending() { s_pending.Clear(); }

	void Update()
	{
		while (s_pending.Count > 0 && s_pending.Peek().frame < Time.frameCount)
			s_pending.Dequeue().raise();
	}

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseBillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaisePurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
	internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}
