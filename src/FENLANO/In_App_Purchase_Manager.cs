using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

namespace FENLANO
{
    /// <summary>
    /// Unity IAP listener for this game. It registers every product, starts purchases, and grants
    /// each reward in ProcessPurchase by matching the product id.
    /// </summary>
    public class In_App_Purchase_Manager : MonoBehaviour , IStoreListener
    {
        /// <summary>
        /// Static, so the controller outlives this component; a later instance sees it set and
        /// skips initialization in Start.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        // Product identifiers for all products capable of being purchased
        public static string
        coins_10k = "pack_01",      // 10,000 WB Coins
        coins_25k = "pack_02",      // 25,000 WB Coins
        coins_60k = "pack_03",      // 60,000 WB Coins
        coins_100k = "pack_04",    // 100,000 WB Coins
        coins_200k = "pack_05",     // 200,000 WB Coins
        coins_500k = "pack_06",     // 500,000 WB Coins
        doubleCash = "2x_rewards",
        unlockFullGame = "unlock_full_game",
        unlockMerc = "unlock_car04",
        unlockJeep = "unlock_car05",
        unlockChiron = "unlock_car06";
        
        public Player_Wallet thePW;
        public Fenlano_Garage_Manager theMGM;
        public Economy_Manager      theEM;
        private Best_Times theBT;

        // Use this for initialization
        void Start()
        {
            // Initialization is asynchronous. Until OnInitialized runs, the controller stays null
            // and purchase calls only log a failure.
            if (m_StoreController == null)
            {
                this.InitializePurchasing();
            }
            Debug.Log("<color=red>Tap Shift+6 to remove full game unlock and double rewards.</color>");
            // ProcessPurchase and UnlockAll_Levels use thePW and theBT, so both singletons must
            // exist by the time a purchase is delivered.
            thePW = Player_Wallet.instance;
            theBT = Best_Times.instance;
        }

        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(coins_10k, ProductType.Consumable);
            // Every product, the one-time unlocks included, is registered as Consumable. The store
            // treats each purchase as repeatable.
            builder.AddProduct(coins_25k, ProductType.Consumable);
            builder.AddProduct(coins_60k, ProductType.Consumable);
            builder.AddProduct(coins_100k, ProductType.Consumable);
            builder.AddProduct(coins_200k, ProductType.Consumable);
            builder.AddProduct(coins_500k, ProductType.Consumable);
            builder.AddProduct(doubleCash, ProductType.Consumable);
            builder.AddProduct(unlockFullGame, ProductType.Consumable);
            builder.AddProduct(unlockMerc, ProductType.Consumable);
            builder.AddProduct(unlockJeep, ProductType.Consumable);
            builder.AddProduct(unlockChiron, ProductType.Consumable);

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// OnInitialized sets both references together, so either one being null means
        /// initialization has not completed.
        /// </summary>
        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Only starts the purchase. The reward is granted later in ProcessPurchase. An unknown or
        /// unavailable id, or a call before initialization, only logs and does nothing.
        /// </summary>
        public void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.

                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        /// <summary>
        /// Restored transactions arrive through ProcessPurchase, so they run the same grant code as
        /// new purchases. Only the iPhone and macOS players do anything here.
        /// </summary>
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        // Unity IAP's initialization error callback. This will be triggered if initialization fails.
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Only logged. The controller stays null, and Start retries only on a new component
            // instance while the controller is still null.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        // Unity IAP's notification that processing the sale is complete and you may reward the player. Match the product that was purchased and return PurchaseProcessingResult.Complete. 
        // Returning PurchaseProcessingResult.Pending will call this method again. Otherwise Purchaser will not process this product again.
        #region Purchase Processing
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // A coin pack has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, coins_10k, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased 10,000 coins!");
                // The coin amounts are fixed here per product id and must stay in step with the
                // identifiers declared above. Matching is ordinal, so case matters.
                thePW.AddToWallet(10000);
            }
            // A coin pack has been purchased by this user.
            else if (String.Equals(args.purchasedProduct.definition.id, coins_25k, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased 25,000 coins!");
                thePW.AddToWallet(25000);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coins_60k, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased 60,000 coins!");
                thePW.AddToWallet(60000);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coins_100k, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased 100,000 coins!");
                thePW.AddToWallet(100000);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coins_200k, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased 200,000 coins!");
                thePW.AddToWallet(200000);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coins_500k, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased 500,000 coins!");
                thePW.AddToWallet(500000);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, unlockMerc, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased Mercedes!");
                // All three car products make the same call with no car argument. The garage
                // manager alone decides which car this purchase unlocks.
                theMGM.BuyCarDirectly_CallBack();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, unlockJeep, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased Jeep!");
                 theMGM.BuyCarDirectly_CallBack();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, unlockChiron, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased Chiron!");
                theMGM.BuyCarDirectly_CallBack();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, doubleCash, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased double cash IAP!");
                // The flag is persisted under this PlayerPrefs key; the button is disabled so it
                // cannot be bought again in this session.
                PlayerPrefs.SetInt("ppf_DoubleRewards", 1);
                theMGM.earnDoubleBTN.interactable = false;
            }
            else if (String.Equals(args.purchasedProduct.definition.id, unlockFullGame, StringComparison.Ordinal))
            {
                Debug.Log("You have just purchased unlock full game!");
                // Levels are unlocked before cars. Both write PlayerPrefs flags and refresh the
                // dependent managers.
                UnlockAll_Levels();
                UnlockAll_Cars();
                theMGM.unlockFullBTN.interactable = false;
            }
            // Or ... an unknown product has been purchased by this user.
            else
            {
                // Unknown ids still fall through to Complete, so the store marks them delivered
                // and will not send them again.
                Debug.Log("Unknown Product Purchased!");
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch.
            return PurchaseProcessingResult.Complete;
        }
        #endregion

        /// <summary>
        /// Sets the persisted flag and the in-memory flag, then refreshes best times so the level
        /// data reflects the unlock.
        /// </summary>
        void UnlockAll_Levels()
        {
            PlayerPrefs.SetInt("ppf_allLevels", 1);
            thePW.allLevelsUnlocked = true;
            theBT.GetTimes();
        }
        /// <summary>
        /// allCarsUnlocked is set before CheckUnlockedCars so that check sees it. The current-car
        /// check runs last, against the updated state.
        /// </summary>
        void UnlockAll_Cars()
        {
            PlayerPrefs.SetInt("ppf_allCars", 1);
            theEM.allCarsUnlocked = true;
            theEM.CheckUnlockedCars();
            theMGM.CheckIfCurrentCarIsLocked();
        }

        // Unity IAP's failure callback. Called when a Purchase doesn't succeed due to network errors, 
        // user cancellation etc. There is no need to call ConfirmPendingPurchase here as UnityIAP handles
        // the cleanup of the transaction which failed.
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        // Unity IAP's initialization success callback. This will be triggered when Unity IAP has 
        // finished initailization. Additional products available for purchase, restored purchases, and the IAP's 
        // controller and extension providers are returned to you in this callback.
        // Persist controller and provider references to allow purchasing and restoring.
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Called once initialization succeeds. Storing both references here is what makes
            // IsInitialized true.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }
        /// <summary>
        /// Requires completed initialization and a registered productID. Neither the controller nor
        /// the product is null-checked before use.
        /// </summary>
        public string GetLocalizedPrice(string productID)
        {
                // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                Product product = m_StoreController.products.WithID(productID);

            return product.metadata.localizedPrice.ToString();
        }
    }
}
