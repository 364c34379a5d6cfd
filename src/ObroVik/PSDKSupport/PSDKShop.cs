/*
 * Wraps the PSDK billing service for the store. Initialize gets the billing service from the
 * wrapper's manager, hooks the purchase, restore and billing-init events, and then starts billing.
 * Purchase and Restore pass the request to the service and raise a "requested" event. Results
 * arrive later through the event handlers, which raise succeeded, cancelled or failed events
 * before the matching completed event. A successful no-ads purchase writes a PlayerPrefs flag,
 * hides the banner and raises NoAdsPurchased. AdsDisabled checks that flag first and then asks the
 * service about each store item.
 */
using TabTale;
using TabTale.Plugins.PSDK;
using ObroVik.Core.Extensions;
using ObroVik.ScriptableData;

namespace ObroVik.PSDKSupport
{
    public class PSDKShop : PSDKSupportService
    {
        #region Events

        public event System.EventHandler NoAdsPurchased;
        public event System.EventHandler<PurchaseArgs> PurchaseRequested;
        public event System.EventHandler<PurchaseArgs> PurchaseCompleted;
        public event System.EventHandler<PurchaseArgs> PurchaseSucceeded;
        public event System.EventHandler<PurchaseArgs> PurchaseCancelled;
        public event System.EventHandler<PurchaseArgs> PurchaseFailed;
        public event System.EventHandler RestoreRequested;
        public event System.EventHandler RestoreCompleted;
        public event System.EventHandler RestoreSucceeded;
        public event System.EventHandler RestoreFailed;

        public event System.EventHandler BillingInitSuccess;
        public event System.EventHandler BillingInitFailed;
        #endregion

        #region Properties
        /// <summary>
        /// True when the stored "nads" flag is 1, or when any store item that the service marks as
        /// no-ads is purchased. The private setter only writes the flag and saves PlayerPrefs right
        /// away.
        /// </summary>
        public bool AdsDisabled
        {
            get
            {
                if (UnityEngine.PlayerPrefs.GetInt("nads", 0) == 1)
                    return true;

                foreach (var item in StoreData.Instance.ItemList)
                {
                    if (Service.IsNoAdsItem(item.GetURL()) && Service.IsPurchased(item.GetURL()))
                        return true;
                }
                return false;
            }
            private set
            {
                UnityEngine.PlayerPrefs.SetInt("nads", value ? 1 : 0);
                UnityEngine.PlayerPrefs.Save();
            }
        }
        public IPsdkBilling Service { get; private set; }
        /// <summary>
        /// False when the manager returned no billing service. Several getters below use it to
        /// return an empty result instead of calling the service.
        /// </summary>
        public bool Active { get { return !(Service == null); } }
        public bool PurchaseInProgress
        {
            get { return Active && Service.IsPurchaseInProgress(); }
        }
        public bool RestoreInProgress
        {
            get { return Active && Service.IsRestoreInProgress(); }
        }
        #endregion

        #region Public Interface
        public bool CheckPurchased(StoreItem item)
        {
            return Service.IsPurchased(item.GetURL());
        }
        public string GetCurrencySymbol(StoreItem item)
        {
            return Active ? Service.GetISOCurrencySymbol(item.GetURL()) : string.Empty;
        }

        /// <summary>
        /// Without billing this returns Price.Invalid, whose empty Coin makes Valid false.
        /// Otherwise it pairs the localized price text with the numeric local price, both looked up
        /// by the item's URL id.
        /// </summary>
        public Price GetLocalPrice(StoreItem item)
        {
            if (!Active)
                return Price.Invalid;
            
            var id = item.GetURL();
            var priceText = Service.GetLocalizedPriceString(id);
            var value = Service.GetPriceInLocalCurrency(id);
            return new Price(priceText, value);
        }
        /// <summary>
        /// The request goes to the service before PurchaseRequested is raised. The outcome comes
        /// later through HandleTransactionFinished, not from this call.
        /// </summary>
        public void Purchase(StoreItem item)
        {
            UnityEngine.Debug.LogFormat("PSDK::Shop::Purchasing::{0}", item.Name);
            Service.PurchaseItem(item.GetURL());
            this.Raise(PurchaseRequested, new PurchaseArgs(item));
        }

        /// <summary>
        /// The outcome of the restore comes later through HandlePurchasingRestored, after
        /// RestoreRequested has been raised here.
        /// </summary>
        public void Restore()
        {
            UnityEngine.Debug.Log("PSDK::Shop::Restoring");
            Service.RestorePurchases();
            this.Raise(RestoreRequested, null);
        }
        #endregion

        #region Initialization Code

        /// <summary>
        /// Runs from PSDKSupportService.Initialize after PSDK is set, so PSDK.Manager and
        /// PSDK.EventSystem are reachable. The handlers are attached before InitBilling, so the
        /// init result reaches OnBillingInit.
        /// </summary>
        protected override void Initialize()
        {
            Service = PSDK.Manager.GetBilling();
            if (Service == null)
                UnityEngine.Debug.LogWarning("PSDK::Shop::Initialized Failed");
            
            PSDK.EventSystem.onBillingPurchased += HandleTransactionFinished;
            PSDK.EventSystem.onBillingPurchaseRestored += HandlePurchasingRestored;
            PSDK.EventSystem.onBillingInit += OnBillingInit;
            Service.InitBilling();
        }

        /// <summary>
        /// Any error code other than BE_ERROR_OK counts as a failed init.
        /// </summary>
        private void OnBillingInit(BillerErrors errors)
        {
            if (errors != BillerErrors.BE_ERROR_OK)
                this.Raise(BillingInitFailed, null);
            else
                this.Raise(BillingInitSuccess, null);
        }
        #endregion

        #region IDisposable Implementation  
        public override void Dispose()
        {
            PSDK.EventSystem.onBillingPurchased -= HandleTransactionFinished;
            PSDK.EventSystem.onBillingPurchaseRestored -= HandlePurchasingRestored;
            PSDK.EventSystem.onBillingInit -= OnBillingInit;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// RestoreCompleted is raised first for every result, then exactly one of RestoreSucceeded
        /// or RestoreFailed.
        /// </summary>
        private void HandlePurchasingRestored(bool success)
        {
            this.Raise(RestoreCompleted, null);
            this.Raise(success ? RestoreSucceeded : RestoreFailed, null);
        }

        /// <summary>
        /// Maps the purchased item id back to a StoreItem. The specific result event fires first
        /// and PurchaseCompleted second. An unrecognized result code throws before
        /// PurchaseCompleted is raised.
        /// </summary>
        private void HandleTransactionFinished(PurchaseIAPResult data)
        {
            var item = StoreData.Instance.FindItemById(data.purchasedItem.id);
            var args = new PurchaseArgs(item);
            switch (data.result)
            {
                case PurchaseIAPResultCode.Success:
                    HandleSuccessfulPurchase(data, args);
                    break;
                case PurchaseIAPResultCode.Cancelled:
                    this.Raise(PurchaseCancelled, args);
                    break;
                case PurchaseIAPResultCode.Failed:
                    this.Raise(PurchaseFailed, args);
                    break;
                default:
                    throw new System.NotImplementedException("unknown purchase result returned");
            }
            this.Raise(PurchaseCompleted, args);
        }

        /// <summary>
        /// PurchaseSucceeded fires for every successful item. Only no-ads items go on to set the
        /// persisted flag through AdsDisabled, hide the banner and raise NoAdsPurchased.
        /// </summary>
        private void HandleSuccessfulPurchase(PurchaseIAPResult data, PurchaseArgs args)
        {
            this.Raise(PurchaseSucceeded, args);

            if (!Service.IsNoAdsItem(data.purchasedItem.id))
                return;

            AdsDisabled = true;
            PSDK.BannerSpace.Hide();
            this.Raise(NoAdsPurchased, null);
        }
        #endregion
    }
}
