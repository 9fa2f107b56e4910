/*
 * Wraps Unity IAP so that callers can poll shared fields instead of handling store callbacks.
 * InitailizeValue registers the catalogue and asks Unity to initialize. Unity answers later
 * through OnInitialized, which hands over the store controller, or through OnInitializeFailed.
 * Only after OnInitialized can BuyConsumable reach a product. Each purchase result arrives through
 * ProcessPurchase or OnPurchaseFailed, and both write purchaseStatus, which a caller reads after
 * starting a purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    /// <summary>
    /// The store (Unity IAP): InitailizeValue builds the catalogue from the item packs that have a
    /// store product id; BuyConsumable starts a purchase. purchaseStatus is empty while a purchase
    /// runs and becomes "success" (with receiptId, which the server checks) or "fail".
    /// </summary>
    public class Monetize_Manager : MonoBehaviour, IStoreListener
    {
        public List<ProductDetail> productList = new List<ProductDetail>();
        public string purchaseStatus = string.Empty;
        public string receiptId = string.Empty;

        private IStoreController storeController;

        public void InitailizeValue(List<ItemPack> itemPackList)
        {
            productList.Clear();
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (ItemPack itemPack in itemPackList)
            {
                // Packs without a product id are skipped, and a later pack naming an id already
                // listed adds nothing, so each store id is registered once; for example, three
                // packs with ids X, empty and X give one product, X.
                if (string.IsNullOrEmpty(itemPack._productId) || productList.Exists(x => x.kProductID == itemPack._productId))
                {
                    continue;
                }
                // The pack's product id fills the first three constructor arguments, and every
                // product is registered as consumable.
                ProductDetail product = new ProductDetail(itemPack._productId, itemPack._productId, itemPack._productId, "consumable");
                productList.Add(product);
                builder.AddProduct(product.kProductID, product.kProductType);
            }
            // Initialization finishes asynchronously, so storeController stays null until
            // OnInitialized runs, and a BuyConsumable made before then takes the fail branch.
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            return storeController != null;
        }

        public void BuyConsumable(string productId)
        {
            // Both fields are cleared first so that a result left over from an earlier purchase is
            // not read as this one's.
            purchaseStatus = string.Empty;
            receiptId = string.Empty;
            // A store that is not ready yet, an id outside the catalogue and a product not
            // available to purchase all end in the else branch.
            Product product = IsInitialized() ? storeController.products.WithID(productId) : null;
            if (product != null && product.availableToPurchase)
            {
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyConsumable: product " + productId + " is not available");
                purchaseStatus = "fail";
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Only logged: storeController stays null, so every later BuyConsumable fails at once.
            Debug.Log("Store initialize failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            receiptId = args.purchasedProduct.receipt;
            purchaseStatus = "success";
            // Complete tells Unity IAP that the purchase is finished and needs no later
            // confirmation; the receipt is kept in receiptId for the server check.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase failed: " + failureReason);
            purchaseStatus = "fail";
        }
    }
}
