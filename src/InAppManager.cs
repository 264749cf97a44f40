/*
 * Links the game to Unity IAP so players can buy ad removal and packs of ten lives. Start runs
 * InitializePurchasing once while the static store controller is still null. Unity IAP then
 * reports back asynchronously through OnInitialized or OnInitializeFailed. Buying, restoring and
 * product lookup all depend on the controller and extension provider stored by OnInitialized.
 * Completed purchases reach ProcessPurchase, which updates DataManager and hides ads through the
 * assigned Game.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace SytaVex {

    public class InAppManager :MonoBehaviour ,IStoreListener {
        //Shared
        private static IStoreController m_StoreController = null;
        private static IExtensionProvider m_StoreExtensionProvider = null;
        /// <summary>
        /// Product IDs registered with the store and compared ordinally in ProcessPurchase, so they
        /// must match the store IDs exactly.
        /// </summary>
        public static string KEY_ADS_REMOVE = "com.sytavex.beamjump.adsremove";
        public static string KEY_BUY_LIFES_10 = "com.sytavex.beamjump.lifesbuy10";

        /// <summary>
        /// Assigned in the inspector; ProcessPurchase reaches the banner and ads through it when ad
        /// removal is bought.
        /// </summary>
        public Game game;

        private void Start() {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null) {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Registers the ad-removal product as non-consumable and the ten-lives product as
        /// consumable, then starts Unity IAP with this object as listener. It returns straight
        /// away, and a second call before OnInitialized arrives would start initialization again.
        /// </summary>
        public void InitializePurchasing() {
            if (IsInitialized()) {
                return;
            }
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(KEY_ADS_REMOVE,ProductType.NonConsumable);
            builder.AddProduct(KEY_BUY_LIFES_10,ProductType.Consumable);
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Both references are set together in OnInitialized, so either one being null means
        /// initialization has not succeeded yet.
        /// </summary>
        private bool IsInitialized() {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Returns null rather than throwing while the store is not ready, and also when the ID is
        /// not a registered product.
        /// </summary>
        public Product GetProductById(string productId) {
            if (m_StoreController != null && m_StoreController.products != null) {
                return m_StoreController.products.WithID(productId);
            }
            return null;
        }

        /// <summary>
        /// Purchases run asynchronously. A request is dropped with only a log message when the
        /// store is not initialized or the product is unknown or unavailable. The outcome arrives
        /// later through ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public void BuyProductID(string productId) {
            if (IsInitialized()) {
                Product product = GetProductById(productId);
                if (product != null && product.availableToPurchase) {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                else {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        /// <summary>
        /// Restoring is only tried on iOS and macOS, through the Apple extension. Restored
        /// transactions come back through ProcessPurchase, so the ad-removal flag is set again
        /// there.
        /// </summary>
        public void RestorePurchases() {
            if (!IsInitialized()) {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
                Debug.Log("RestorePurchases started ...");                
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // The callback result only reports whether the restore request itself succeeded,
                // not how many items were restored.
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
        
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            Debug.Log("OnInitialized: PASS");
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error) {            
            Debug.Log( "OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Returns Complete for every product, including unknown IDs, which tells Unity IAP the
        /// purchase is finished so it is not delivered again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {

            if (string.Equals(args.purchasedProduct.definition.id, KEY_ADS_REMOVE, System.StringComparison.Ordinal)) {
                // The ad-removal purchase is persisted through DataManager before the ads
                // currently on screen are hidden.
                DataManager.BuyAdsShow();
                game.adsManager.HideBanner(true);
                game.ads.Hide();
            }
            else if (string.Equals(args.purchasedProduct.definition.id, KEY_BUY_LIFES_10, System.StringComparison.Ordinal)) {
                // Each consumable purchase adds exactly 10 lives, so a repeated delivery would add
                // 10 more.
                DataManager.AddLifes(10);

            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
