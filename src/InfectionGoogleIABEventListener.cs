/*
 * Keeps one long-lived listener that turns the asynchronous GoogleIAB billing callbacks into flags
 * the game can poll. Each public operation (Init, queryInventory, BuyCrystal, AddCrystal) sets the
 * running flag and starts a GoogleIAB call. The matching success or failure event clears that flag
 * and records the outcome, so callers wait for IsRunning to turn false and then read
 * IsBillingSupported, IsBuySuccess or IsAddSuccess. A successful inventory query replaces the
 * stored purchase and SKU lists and sorts the SKUs by price.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfectionGoogleIABEventListener : MonoBehaviour
{
    private static InfectionGoogleIABEventListener _instance = null;
	
	private List<GooglePurchase> _purchases;
	private List<GoogleSkuInfo> _skusInfos;
	
	/// <summary>
	/// True from the start of an operation until any billing callback arrives; shared by every
	/// operation, so only one should be in flight at a time.
	/// </summary>
	private bool _bRunnin = false;
    private bool _bBuySuccess = false;
    private bool _bAddSuccess = false;
	private bool _bBillingSupported = false;
	
	private InfectionGoogleIABEventListener() {}

    public static InfectionGoogleIABEventListener Instance
    {
        get
        {
            return _instance;
        }
    }
	
	private void OnEnable()
	{
		// Any instance created after the first destroys its own GameObject and returns before
		// subscribing, so events reach only the registered instance.
		if(_instance != null)
        {    
            Destroy(this.gameObject);
            return;
        }
        
        // Listen to all impt events
		GoogleIABManager.billingSupportedEvent 						+= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent 					+= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent 				+= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent 					+= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	+= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent 					+= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent 						+= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent 				+= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent 				+= consumePurchaseFailedEvent;
		
		// Survives scene loads, so purchase callbacks still find this object after a level change.
		DontDestroyOnLoad(this.gameObject);
		_instance = this;
    }
    
    
    void OnDisable()
    {
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent 						-= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent 					-= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent 				-= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent 					-= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	-= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent 					-= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent 						-= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent 				-= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent 				-= consumePurchaseFailedEvent;
		
		GoogleIAB.unbindService();
	}
	
	// Callback
	#region EVENTS

	void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");
		_bBillingSupported = true;
		_bRunnin = false;
	}


	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
		_bBillingSupported = false;
		_bRunnin = false;
	}


	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.LogError(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);

		// Both lists are rebuilt rather than appended to, so each query leaves a fresh snapshot;
		// they stay null until the first successful query.
		_purchases = new List<GooglePurchase>();
		for( int i = 0; i < purchases.Count; ++i )
		{
			Debug.Log(" purchases: " + i + " " + purchases[i]);
			_purchases.Add(purchases[i]);
		}
		
		_skusInfos = new List<GoogleSkuInfo>();
		for( int i = 0; i < skus.Count; ++i )
		{
			Debug.Log(" skus: " + i + " " + skus[i]);
			_skusInfos.Add(skus[i]);
		}
		
		// Sorts ascending by the digits of the price string, so SKU indices used by GetSkusInfo
		// follow price order, not STORE_PRODUCT_ID order.
		_skusInfos.Sort(compSkusPrice);
		
		_bRunnin = false;
	}


	void queryInventoryFailedEvent( string error )
	{
		Debug.LogError( "queryInventoryFailedEvent: " + error );	
		// A failed query also counts as billing not supported.
		_bBillingSupported = false;
		_bRunnin = false;
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
		
		// Ends the wait without setting the buy success flag.
		_bRunnin = false;
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
		_bRunnin = false;
		_bBuySuccess = true;
	}

	void purchaseFailedEvent( string error )
	{
		Debug.Log( "purchaseFailedEvent: " + error );	
		_bRunnin = false;
	}
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		_bRunnin = false;
		_bAddSuccess = true;
	}

	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
		_bRunnin = false;
	}
	
	#endregion
	
	/// <summary>
	/// Keeps only digit characters of each price and compares them as integers, e.g. "$1.99"
	/// becomes 199 and "$10.00" becomes 1000, so -1 is returned. A price with no digits makes
	/// int.Parse throw a FormatException.
	/// </summary>
	private int compSkusPrice( GoogleSkuInfo a, GoogleSkuInfo b )
	{
		string aPriceConvertTonumber = string.Empty;
		string bPriceConvertTonumber = string.Empty;
		
		foreach(char c in a.price)
		{
			if( char.IsNumber(c) ) aPriceConvertTonumber += c;
		}
		
		foreach(char c in b.price)
		{
			if( char.IsNumber(c) ) bPriceConvertTonumber += c;
		}
		
		int aPrice = int.Parse(aPriceConvertTonumber);
		int bPrice = int.Parse(bPriceConvertTonumber);
		if( aPrice < bPrice ) return -1;
		else if( aPrice > bPrice ) return 1;
		return 0;
	}
	
	#region FUNCTION
	
	public bool IsRunning()
	{
		return _bRunnin;
	}
	
	public bool IsBuySuccess()
	{
		return _bBuySuccess;
	}
	
	public bool IsAddSuccess()
	{
		return _bAddSuccess;
	}
	
	public bool IsBillingSupported()
	{
		return _bBillingSupported;
	}
	
	public void ForceNotBillingSupported()
	{
		_bBillingSupported = false;
	}
	
	/// <summary>
	/// Success flags are not cleared by the callbacks, so call this before reusing the results of
	/// an earlier operation.
	/// </summary>
	public void ResetSuccessFlag()
	{
		_bAddSuccess = false;
		_bBuySuccess = false;
	}
	
	/// <summary>
	/// iID indexes Const.STORE_PRODUCT_ID. Only the buy flag is reset, and purchaseSucceededEvent
	/// sets it again.
	/// </summary>
	public void BuyCrystal( int iID )
	{
		_bRunnin = true;
		_bBuySuccess = false;
		GoogleIAB.purchaseProduct(Const.STORE_PRODUCT_ID[iID]);
	}
	
	/// <summary>
	/// Consumes the product with the same index; consumePurchaseSucceededEvent sets the add flag.
	/// </summary>
	public void AddCrystal( int iID )
	{
		_bRunnin = true;
		_bAddSuccess = false;
		GoogleIAB.consumeProduct(Const.STORE_PRODUCT_ID[iID]);
	}
	
	public int GetSkusID( string productID )
	{
		int iReturn = -1;
		// The loop stops at the first match, and -1 comes back when no ID equals productID.
		for( int i=0; i<Const.STORE_PRODUCT_ID.Length && iReturn == -1; ++i )
		{
			if( Const.STORE_PRODUCT_ID[i].Equals(productID) ) iReturn = i;
		}
		
		return iReturn;
	}
	
	public GoogleSkuInfo GetSkusInfo( int iID )
	{
		// Needs a successful inventory query first, or _skusInfos is null.
		return _skusInfos[iID];
	}
	
	public int GetSkusInfoCount(  )
	{
		return _skusInfos.Count;
	}
	
	/// <summary>
	/// The billingSupported or billingNotSupported callback clears the running flag set here.
	/// </summary>
	public void Init()
	{
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
		_bRunnin = true;
	}
	
	public void queryInventory()
	{
		GoogleIAB.queryInventory( Const.STORE_PRODUCT_ID );
		_bRunnin = true;
	}
	
	public List<GooglePurchase> GetPurchases()
	{
		return _purchases;
	}
	
	#endregion
}
