/*
 * Wraps the Unibiller purchasing API in a lazily created singleton that the game uses to look up
 * purchasable items and start purchases. The constructor subscribes to the biller's ready,
 * restore, failure and completion events and then starts initialisation. The item list is cached
 * and purchases are allowed only after onBillerReady reports a state other than
 * SUCCESS_WITH_ERRORS or CRITICAL_ERROR. Buy stores the caller's completion delegate in one shared
 * field, and onPurchaseComplete later passes the purchased item and receipt to it. Failures become
 * alert dialogs through DialogManager, except user cancellations, which raise OnPurchasedCancelled
 * instead.
 */
using System;
using MelriRia;
using UnityEngine;

public class BillingManager
{
    /// <summary>
    /// Callback passed to Buy; it receives the item the biller reports as bought and that
    /// purchase's receipt string.
    /// </summary>
    public delegate void OnPurchaseComplete(PurchasableItem purchasedItem, string receipt);

    /// <summary>
    /// Created on the first call to sharedManager. Every construction subscribes another set of
    /// handlers to the static Unibiller events, so the singleton accessor is the intended way in.
    /// </summary>
    private static        BillingManager instance;
    private              bool           waitingForBillerReady = false;
    private              PurchasableItem[]   purchasableItems;
    /// <summary>
    /// Set to true only by onBillerReady on a non-error state; while it is false, Buy shows the
    /// connection alert instead of purchasing.
    /// </summary>
    private              bool           billerReady;

    /// <summary>
    /// Holds the delegate from the most recent Buy. A later Buy overwrites it, so only one pending
    /// purchase callback is kept at a time.
    /// </summary>
    private              BillingManager.OnPurchaseComplete currentOnPurchaseCompleteAction;

    /// <summary>
    /// getErrorMessage maps biller error codes onto these three user-facing messages, and the
    /// failure paths show them directly.
    /// </summary>
    static readonly      string         BILLER_ERROR_MESSAGE                  = "Sorry, unable to make a purchase at this time.";
    static readonly      string         BILLER_INTERNAL_ERROR_MESSAGE         = "Sorry, an error has occured while trying to make your purchase. No charges were made. Please try again";
    static readonly      string         BILLER_NOT_CONNECTED_ERROR_MESSAGE    = "Unable to make purchases at this time, please verify your internet connection and try again";

    /// <summary>
    /// Gets the singleton instance of the manager
    /// </summary>
    /// <returns>Singleton instance of the manager</returns>
    public static BillingManager sharedManager()
    {
        if(instance == null)
        {
            instance = new BillingManager();
        }
        return instance;
    }

    public BillingManager()
    {
        // Subscribing before Initialise means the handlers are in place for whatever events
        // initialisation raises.
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed += onPurchaseFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchaseComplete;

        // Start up the Biller and look at the items it has
        this.waitingForBillerReady = true;
        // The outcome of initialisation arrives through the onBillerReady handler attached above.
        Unibiller.Initialise(null);
    }

    public void Wake()
    {
    }

    public void Buy(PurchasableItem item, BillingManager.OnPurchaseComplete onPurchaseComplete)
    {
        // Checks run in order. Any recorded biller error wins, and only the first is shown.
        // Otherwise a biller that is not ready gets the connection message. Only then is the
        // purchase started.
        if (Unibiller.Errors.Length > 0)
        {
            Dialog errorDialog = DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, getErrorMessage(Unibiller.Errors[0]), "ok", GameConfig.data.FIRST_STAGE);
        }
        else if (!this.billerReady)
        {
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, BILLER_NOT_CONNECTED_ERROR_MESSAGE, "ok", GameConfig.data.FIRST_STAGE);
        }
        else
        {
            // The callback is stored before initiatePurchase, so it is already set if the
            // completion event fires from inside that call.
            currentOnPurchaseCompleteAction = onPurchaseComplete;
            Unibiller.initiatePurchase(item);
        }
    }

    /// <summary>
    /// Setup and verification codes give the generic message. BILLING_SERVICE_ERROR and any
    /// unlisted code give the internal-error message. A service that has not started gives the
    /// connection message.
    /// </summary>
    private string getErrorMessage(UnibillError error)
    {
        string result = string.Empty;
        switch (error)
        {
            case UnibillError.BILLING_SERVICE_IN_BACKGROUND:
            case UnibillError.BILLING_SERVICE_INVALID_PUBLIC_KEY_ERROR:
            case UnibillError.BILLING_SERVICE_INVALID_VERSION:
            case UnibillError.BILLING_SERVICE_NOT_SUPPORTED:
                result = BILLER_ERROR_MESSAGE;
                break;
            case UnibillError.BILLING_SERVICE_ERROR:
                result = BILLER_INTERNAL_ERROR_MESSAGE;
                break;
            case UnibillError.BILLING_SERVICE_USER_ERROR:
            case UnibillError.BILLING_SERVICE_VERIFICATION_FAILED:
            case UnibillError.BILLING_SERVICE_VERIFICATION_NO_RESPONSE:
            case UnibillError.BILLING_SERVICE_VERIFICATION_TIMEOUT:
                result = BILLER_ERROR_MESSAGE;
                break;
            case UnibillError.INTERNAL_ERROR_BILLING_SERVICE_NOT_STARTED:
                result = BILLER_NOT_CONNECTED_ERROR_MESSAGE;
                break;
            default:
                result = BILLER_INTERNAL_ERROR_MESSAGE;
                break;
        }
        return result;
    }

    public PurchasableItem[] getItems()
    {
        return purchasableItems;
    }

    public bool isBillerReady()
    {
        return this.billerReady;
    }

    /// <summary>
    /// Queries Unibiller directly by id instead of searching the cached purchasableItems array.
    /// </summary>
    public bool hasItem(string itemTag)
    {
        if (Unibiller.GetPurchasableItemById(itemTag) != null)
        {
            return true;
        }
        return false;
    }

    public PurchasableItem getItemByTag(string itemTag)
    {
        return Unibiller.GetPurchasableItemById(itemTag);
    }

    /// <summary>
    /// Raised from onPurchaseFailed only when no biller errors are recorded and the failure reason
    /// is UserCancelled.
    /// </summary>
    public event Action OnPurchasedCancelled;

    /// <summary>
    /// When the biller is ready
    /// </summary>
    /// <param name="state">The state of the biller</param>
    private void onBillerReady(UnibillState state)
    {
        this.waitingForBillerReady = false;

        Debug.Log("onBillerReady: " + state);
        // Error states only log the recorded errors and leave billerReady false, so Buy keeps
        // showing an alert. Any other state caches the items and enables purchases.
        if (state == UnibillState.SUCCESS_WITH_ERRORS ||
            state == UnibillState.CRITICAL_ERROR)
        {

            foreach (UnibillError error in Unibiller.Errors)
            {
                Debug.Log("Unibiller error: " + error.ToString());
            }
            Debug.Log("Failed to initialise Biller. State was: ");
        }
        else
        {
            purchasableItems = Unibiller.AllPurchasableItems;
            // An empty item list is only logged; billerReady is still set to true.
            if (purchasableItems.Length == 0)
            {
                Debug.LogError("Oh dear. No purchasable items have been defined. Cannot reliably initialise Unibill.");
            }

            this.billerReady = true;
        }
    }

	/// <summary>
    /// Used to buy a pack by packID
    /// </summary>
    /// <param name="packID">The packID to buy</param>
    /// <param name="onBuyComplete">The onBuyComplete to call when the pack has been bought</param>
    public void Buy(string packID, Action<PurchasableItem, string> onBuyComplete)
    {
        // Resolves the id to an item first. An unknown id is logged and returns without any
        // callback or dialog. Otherwise the Action is adapted into an OnPurchaseComplete delegate
        // for the other Buy overload.
        PurchasableItem item = this.getItemByTag(packID);
        if (item == null)
        {
            MelriRia.LogManager.sharedManager.LogError("Couldn't find purchasable item with ID: " + packID);
            return;
        }

        BillingManager.OnPurchaseComplete onPurchaseCompleted = (purchasedItem, reciept)=>
        {
            onBuyComplete( purchasedItem,  reciept);
        };

        this.Buy(item, onPurchaseCompleted);
    }

    private void onTransactionsRestored(bool success)
    {
        Debug.Log("onTransactionsRestored success? ");
    }

    /// <summary>
    /// When a purcahse is complete
    /// </summary>
    /// <param name="evt">The PurchaseEvent eent</param>
    private void onPurchaseComplete(Unibill.PurchaseEvent evt)
    {
        Debug.Log("onPurchaseCompleteEvent:" + evt.PurchasedItem.Id);
        Debug.Log("Receipt:" + evt.Receipt);
        Debug.Log(string.Format("You have now purchased {0} {1} times", evt.PurchasedItem.name, Unibiller.GetPurchaseCount(evt.PurchasedItem)));

        // Forwards to whichever delegate the latest Buy stored; the field is not cleared
        // afterwards.
        this.currentOnPurchaseCompleteAction(evt.PurchasedItem, evt.Receipt);
    }


    private void onPurchaseFailed(Unibill.PurchaseFailedEvent evt)
    {
        Debug.Log("onPurchaseFailed: " + evt.PurchasedItem.Id);
        // Recorded biller errors take precedence over the event's own reason, matching the first
        // check in Buy.
        if (Unibiller.Errors.Length > 0)
        {
            Dialog errorDialog = DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, getErrorMessage(Unibiller.Errors[0]), "ok", GameConfig.data.FIRST_STAGE);
        }
        else
        {
            // A user cancellation shows no dialog; any other reason shows the internal-error
            // message.
            if (evt.Reason == Unibill.PurchaseFailureReason.UserCancelled)
            {
                Debug.Log("Purchased Cancelled " + evt.PurchasedItem.Id);
                if (OnPurchasedCancelled != null)
                {
                    OnPurchasedCancelled();
                }
            }
            else
            {
                DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, BILLER_INTERNAL_ERROR_MESSAGE, "ok", GameConfig.data.FIRST_STAGE);
            }
        }
    }
}
