/*
 * Wraps the Unibiller purchase flow behind a lazily created singleton. The constructor subscribes
 * to every Unibiller event and starts initialisation, and onBillerReady later caches the item list
 * and marks the biller ready. Buy refuses to start a purchase while Unibiller reports errors or
 * before readiness, showing an alert instead; otherwise it stores the caller's callback and starts
 * the purchase. Only one callback is kept, so a newer Buy replaces the callback passed to an
 * earlier one.
 */
using MelriRia;
using UnityEngine;

public class BillingManager
{
    /// <summary>
    /// The three alert texts shown to the player; ConvertErrorToMessage maps every error onto one
    /// of them.
    /// </summary>
    private static readonly string OFFLINE_ERROR_BAD_ITEM = "Please check store settings";
    private static readonly string OFFLINE_ERROR_NO_NETWORK = "Please check your \ninternet connection";
    private static readonly string OFFLINE_ERROR_WAITING = "Store is not ready please wait";
	private static BillingManager sharedInstance = null;
	
    /// <summary>
    /// True from the moment Initialise or Refreash is called until onBillerReady fires, so Wake
    /// never asks for a second refresh while one is pending.
    /// </summary>
    private bool _isWaiting = false;
    private PurchasableItem[] _items;
    /// <summary>
    /// Set true only in onBillerReady when the state is not a failure; Buy checks it before
    /// starting any purchase.
    /// </summary>
    private bool _billerIsReady;
    /// <summary>
    /// Callback stored by the most recent Buy and invoked by onItemPurchased.
    /// </summary>
    private OnPurchaseComplete onPurchaseComplete;
	
	public BillingManager()
    {
        // Handlers are attached before Initialise so that onBillerReady can receive the result of
        // the initialisation started below.
        Unibiller.onBillerReady += this.onBillerReady;
        Unibiller.onTransactionsRestored += this.onTransactionsRestored;
        Unibiller.onPurchaseCancelled += this.onItemPurchaseCancelled;
        Unibiller.onPurchaseFailed += this.onItemPurchaseFailed;
        Unibiller.onPurchaseCompleteEvent += this.onItemPurchased;

        this._isWaiting = true;
        Unibiller.Initialise();
    }
	
	/// <summary>
	/// The instance is created on the first call, which also starts Unibiller initialisation
	/// through the constructor.
	/// </summary>
	public static BillingManager sharedManager()
    {
		if(BillingManager.sharedInstance == null)
        {
			BillingManager.sharedInstance = new BillingManager();	
		}
		
		return BillingManager.sharedInstance;
	}
    
    /// <summary>
    /// Asks Unibiller to refresh only when no initialise or refresh is pending and Unibiller
    /// reports that one is needed; onBillerReady clears the flag again.
    /// </summary>
    public void Wake()
    {
        if(this._isWaiting == false)
        {
            if(Unibiller.NeedsRefresh() == true)
            {
                this._isWaiting = true;
                Unibiller.Refreash();
            }
        }
    }

    public void Buy(PurchasableItem item, OnPurchaseComplete onPurchaseComplete)
    {
        // Any recorded Unibiller error blocks the purchase, and only the first error is shown to
        // the player.
        if(0 < Unibiller.Errors.Length)
        {
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, 
                                                       this.ConvertErrorToMessage (Unibiller.Errors[0]), 
                                                       "OK",
                                                       GameConfig.data.FIRST_STAGE);
            return;
        }

        if(this._billerIsReady == false)
        {
            
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, 
                                                       BillingManager.OFFLINE_ERROR_WAITING,
                                                       "OK",
                                                       GameConfig.data.FIRST_STAGE);
            return;
        }
        this.onPurchaseComplete = onPurchaseComplete;
        
        Unibiller.initiatePurchase(item);
    }

    private string ConvertErrorToMessage(UnibillError unibillError)
    {
        string message = string.Empty;
        // Store configuration errors map to the bad-item text, not-ready maps to the waiting text,
        // and internal and all other errors map to the network text; for example,
        // IOS_INVALID_PRODUCT_ID yields the store settings message.
        switch (unibillError)
        {
            case UnibillError.ANDROID_FILE_ERROR:
            case UnibillError.ANDROID_ITEM_UNAVAILABLE:
            case UnibillError.ANDROID_LISTING_ERROR:
            case UnibillError.IOS_INVALID_PRODUCT_ID:
            case UnibillError.IOS_NO_REQUEST_TO_CANCEL:
            case UnibillError.NO_BILLER_SELECTED:
                message = OFFLINE_ERROR_BAD_ITEM;
                break;
            case UnibillError.UNIBILL_INTERNAL_ERROR:
                message = OFFLINE_ERROR_NO_NETWORK;
                break;
            case UnibillError.UNIBILL_NOT_READY:
                message = OFFLINE_ERROR_WAITING;
                break;
            default:
                message = OFFLINE_ERROR_NO_NETWORK;
                break;
        }
        return message;
    }

    public PurchasableItem[] getItems()
    {
        return this._items;
    }
    
    public bool isBillerReady()
    {
        return this._billerIsReady;
    }
    
	/// <summary>
	/// Looks the item up by id in Unibiller rather than in the cached _items array.
	/// </summary>
	public PurchasableItem getItemByTag(string itemTag)
    {
        return Unibiller.GetPurchasableItemById(itemTag);
	}
    
    private void onBillerReady(UnibillState unibillState)
    {
        this._isWaiting = false;
        Debug.Log("onBillerReady:" + unibillState);

        // On a critical or initialisation failure only the errors are logged, and _items and
        // _billerIsReady keep their earlier values; if no earlier call succeeded, Buy keeps
        // showing the waiting alert.
        if((unibillState == UnibillState.CRITICAL_ERROR) || 
           (unibillState == UnibillState.INITIALISE_BILLING_FAIL))
        {
            foreach (UnibillError error in Unibiller.Errors)
            {
                Debug.Log("Biller Error:" + error.ToString());
            }
            Debug.Log("Biller Error");
        }else{
            this._items = Unibiller.AllPurchasableItems;
            // An empty item list is logged but still marks the biller ready.
            if(this._items.Length == 0)
            {
                Debug.LogError("no purchaseable items!");
            }
            this._billerIsReady = true;
        }
    }
    
    private void onTransactionsRestored (bool success)
    {
        Debug.Log("Transactions restored.");
    }
    
    private void onItemPurchased (PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log ("Receipt: " + e.Receipt);
        Debug.Log (string.Format ("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount (e.PurchasedItem)));
        // Passes the item and receipt to the callback stored by the most recent Buy.
        this.onPurchaseComplete(e.PurchasedItem, e.Receipt);
    }

    private void onItemPurchaseCancelled(PurchasableItem item)
    {
        Debug.Log("Purchase cancelled: " + item.Id);
    }
    
    private void onItemPurchaseFailed(PurchasableItem item)
    {
        Debug.Log("Purchase failed: " + item.Id);

        // A failure with no recorded error is only logged; otherwise the first error is shown as
        // an alert.
        if(0 < Unibiller.Errors.Length)
        {
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, 
                                                       this.ConvertErrorToMessage (Unibiller.Errors [0]), 
                                                       "OK",
                                                       GameConfig.data.FIRST_STAGE);
        }
    }

    /// <summary>
    /// Signature of the callback Buy stores and onItemPurchased invokes with the purchased item and
    /// its receipt.
    /// </summary>
    public delegate void OnPurchaseComplete(PurchasableItem purchasedItem, string receipt);
}
