/*
 * Connects the game's in-app purchases to the native Bridge. Init lowercases each configured ID,
 * registers it under the bundle-identifier prefix, passes the public key, subscribes to Bridge
 * events and finally loads the store. Once billing connects, product details are requested. When
 * they arrive, every prefixed ID is sorted into purchased and available lists and handed to
 * OnProductRetrieved. Successful transactions raise OnProductBought and send a real-money purchase
 * event to the AnalyticsManager, and successful consumptions raise OnProductConsumed. Failures
 * with listed error codes show a native message. The static callbacks are invoked only if they are
 * assigned when the Bridge event arrives, since nothing is queued.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using AlleTro;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    public class InAppsManager : Manager<InAppsManager>
    {

        #region Static Callbacks

        /// <summary>
        /// Raised with the product ID of a successful purchase, before the analytics event is sent;
        /// when null, the purchase still reaches analytics.
        /// </summary>
        public static Action<string> OnProductBought = null;

        /// <summary>
        /// Raised with the identifier reported by a successful consumption; failures never reach
        /// it.
        /// </summary>
        public static Action<string> OnProductConsumed = null;

        /// <summary>
        /// Receives the purchased list first and the available list second, both holding prefixed
        /// IDs in the order of _IDs.
        /// </summary>
        public static Action<List<string>, List<string>> OnProductRetrieved = null;

        #endregion

        /// <summary>
        /// Suffixes only. Init lowercases them in place, and the full store ID is Prefix followed
        /// by the entry.
        /// </summary>
        [SerializeField] 
        private List<string> _IDs = new List<string> { "gems0", "gems1", "gems2", "gems3", "gems4", "starterpack" };

        /// <summary>
        /// Read once by Init and sent to Bridge.setBase64, so assigning Base64 after Init does not
        /// reach the Bridge.
        /// </summary>
        [SerializeField] 
        private string _base64Code = "YOUR_BASE64_PUBLIC_KEY";

        /// <summary>
        /// Cache for Prefix; stays empty until Prefix is first read.
        /// </summary>
        private string _prefix = string.Empty;

        public string Base64{ get { return _base64Code; } set { _base64Code = value; } }

        #region Getters & Setters

        /// <summary>
        /// Built once from the bundle identifier plus a dot. For example, an identifier a.b gives
        /// entry gems0 the store ID a.b.gems0.
        /// </summary>
        public string Prefix { get { if (string.IsNullOrEmpty(_prefix)) { _prefix = Application.bundleIdentifier + "."; } return _prefix; } }

        #endregion

        #region Unity

        public override void Init()
        {
            base.Init();

            Debug.Log("Inicialização InAppsManager...");

            // The lowercased value is written back into _IDs, so the later Prefix + _IDs[i] checks
            // in onRetriveProductsFinised use the same names that were registered here.
            for (int i = 0; i < _IDs.Count; i++){
                _IDs[i] = _IDs[i].ToLower();
                Bridge.addProduct(Prefix + _IDs[i]);
            }

            Bridge.setBase64(_base64Code);

            Bridge.addEventListener("ON_PRODUCT_PURCHASED");
            Bridge.addEventListener("ON_PRODUCT_CONSUMED");
            // Consumption results go to onProductConsumed, which forwards successes to the static
            // OnProductConsumed.
            Bridge.OnProductConsumed += onProductConsumed;

            Bridge.addEventListener("ON_BILLING_SETUP_FINISHED");
            // onBillingConnected removes itself on its first call, so only one connection result
            // is handled.
            Bridge.OnBillingConnected += onBillingConnected;
            Bridge.EnableImmersiveMode();

            Bridge.OnTransactionComplete += onTransactionComplete;
            Bridge.SubscribeInAppPurchases();
            Bridge.loadStore();
        }
            
        #endregion

        #region Public Methods

        /// <summary>
        /// The ID is passed on unchanged, so callers must give the full prefixed ID that Init
        /// registered.
        /// </summary>
        public void BuyProduct(string productId)
        {
            Bridge.buyProduct(productId);
        }

        /// <summary>
        /// Shows the price only when the product is known and the Bridge reports both a connection
        /// and a loaded store; any other case yields "-" for display.
        /// </summary>
        public string GetPrice(string productId)
        {
			if(Bridge.GetProductById( productId ) != null && Bridge.IsConnected && Bridge.IsStoreLoaded)
				return Bridge.GetProductById( productId ).GetPrice().ToString();

            return "-";
        }

        public string GetProductCurrencySymbol(string productId)
        {
            if(Bridge.getProductLocalizedPrice(productId) != null)
            {
                // Captures the first run of characters that are not digits, commas, periods or
                // spaces. For example, "R$ 4,99" yields "R$" and "4.99 €" yields "€". A price made
                // only of digits and separators returns an empty string.
                Regex rx = new Regex("([^\\d,. ]+)");

                var match = rx.Match(Bridge.getProductLocalizedPrice(productId));
                if(match.Success)
                    return match.Groups[1].Value;
            }

            return string.Empty;

        }

        /// <summary>
        /// i must be a valid index into _IDs; otherwise the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetProductID(int i)
        {
            return _prefix + _IDs[i];
        }
            
        #endregion

        #region Private Methods

        private void onTransactionComplete(string state, string productId, string error, bool isSuccess)
        {
            // A success is always treated as a new purchase, so isRestore is false.
            if (isSuccess)
                UnlockProducts(productId, false);
            else
            {
                // Setup-finished and user-cancelled codes show nothing, and any code not named in
                // these branches is also dropped without a message.
                if (error == "ON_BILLING_SETUP_FINISHED" ||
                    error == "BILLINGHELPERR_USER_CANCELLED")
                {
                    //ignore these errors
                }
                else if (error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE")
                {
                    Bridge.showMessage("Purchase Failed",
                        "An error occurred while handling your purchase. Please try again later.");
                }
                else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
                {
                    // Only the already-owned code gets its own wording; the other listed codes
                    // share the generic retry message.
                    Bridge.showMessage("Purchase Failed",
                        "You have already purchased this item.");
                }
                else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" ||
                         error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" ||
                         error == "BILLING_RESPONSE_RESULT_ERROR" ||
                         error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED")
                {
                    Bridge.showMessage("Purchase Failed",
                        "An error occurred while handling your purchase. Please try again later.");
                }
            }
        }


        /// <summary>
        /// Public because it is attached to Bridge.OnProductConsumed in Init. Its error branches
        /// mirror the purchase handler, but each message branch here uses the same generic text.
        /// </summary>
        public void onProductConsumed(bool isSuccess, string productIdentifier, string error)
        {
            if (isSuccess)
            {
                if (OnProductConsumed != null)
                    OnProductConsumed(productIdentifier);
            }
            else
            {
                if (error == "ON_BILLING_SETUP_FINISHED" ||
                    error == "BILLINGHELPERR_USER_CANCELLED")
                {
                    //ignore these errors
                }
                else if (error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE")
                {
                    Bridge.showMessage(
                        "Purchase Failed",
                        "An error occurred while handling your purchase. Please try again later.");
                }
                else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
                {
                    Bridge.showMessage(
                        "Purchase Failed",
                        "An error occurred while handling your purchase. Please try again later.");
                }
                else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" ||
                         error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" ||
                         error == "BILLING_RESPONSE_RESULT_ERROR" ||
                         error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED")
                {
                    Bridge.showMessage(
                        "Purchase Failed",
                        "An error occurred while handling your purchase. Please try again later.");
                }
            }
        }

        private void onRestoreComplete(bool resultIsSucceeded)
        {
        }


        /// <summary>
        /// The product is looked up before the checks, and its price and currency code feed the
        /// analytics event. With isRestore true, neither the callback nor the analytics event runs.
        /// </summary>
        private void UnlockProducts(string productIdentifier, bool isRestore)
        {
            ProductTemplate product = Bridge.GetProductById(productIdentifier);

            if (!isRestore)
            {
                if (OnProductBought != null)
                    OnProductBought(productIdentifier);
            }

            if (!isRestore)
            {
                // Sends a quantity of 1 with source "Store", after OnProductBought has run.
                Singleton<AnalyticsManager>.Instance.SendEventRealMoneyPurchase(
                    productIdentifier, 
                    1,
                    "Store",
                    product.GetPrice(),
                    product.GetCurrencyCode());
            }
        }
            

        private void onBillingConnected(bool isSuccess)
        {
            Bridge.OnBillingConnected -= onBillingConnected;

            // Only a successful connection requests product details, and the retrieval handler is
            // attached before RetrieveProducDetails is called.
            if (isSuccess)
            {
                Bridge.addEventListener("ON_RETRIEVE_PRODUC_FINISHED");
                Bridge.OnRetrieveProductFinished += onRetriveProductsFinised;
                Bridge.RetrieveProducDetails();
            }
        }

        private void onRetriveProductsFinised(bool isSuccess)
        {
            // Unsubscribing first limits the handler to one retrieval result.
            Bridge.OnRetrieveProductFinished -= onRetriveProductsFinised;

            if (isSuccess)
            {

                var purchasedProducts = new List<string>();
                var availableProducts = new List<string>();


                // Each configured ID is checked with its prefix. For example, with entries gems0
                // and starterpack and only starterpack owned, purchased holds Prefix+"starterpack"
                // and available holds Prefix+"gems0".
                for (int i = 0; i < _IDs.Count; i++)
                {
                    if (Bridge.IsProductPurchased(Prefix + _IDs[i]))
                    {
                        purchasedProducts.Add(Prefix + _IDs[i]);
                    }
                    else
                    {
                        availableProducts.Add(Prefix + _IDs[i]);
                    }
                }

                if (OnProductRetrieved != null)
                    OnProductRetrieved (purchasedProducts, availableProducts);
            }
        }
            
        #endregion

    }


}
