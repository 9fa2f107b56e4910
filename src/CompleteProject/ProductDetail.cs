using UnityEngine.Purchasing;

namespace CompleteProject
{
    /// <summary>
    /// A data container for product details to be used in definining IAP store configuration in the Inspector.
    /// </summary>
    [System.Serializable]
    public class ProductDetail
    {
        /// <summary>
        /// The store-related identifier for the product.
        /// </summary>
        public string kProductID;

        /// <summary>
        /// The store-related identifier for the Android version of the product.
        /// </summary>
        public string kProductAndroidName;

        /// <summary>
        /// The store-related identifier for the iOS version of the product.
        /// </summary>
        public string kProductIOSName;

        /// <summary>
        /// The product type for the product.
        /// </summary>
        /// <remarks>
        /// There are three product type in Unity IAP:
        /// (1) Consumable: Can be purchased multiple times and is non restorable. After the purchase, 
        ///     the product instance will be destroyed to allow a new instance to be created when the product is purchased again.
        /// (2) Non-Consumable: Can only be purchased once and is restorable. No method is provided to restore a consumable product.
        /// (3) Subscription: Can only be purchased once and is restorable. 
        ///     Like non-consumables, no method is provided to restore a subscription.
        /// </remarks>
        public ProductType kProductType;

        /// <summary>
        /// Creates a ProductDetail using the given store-related identifiers and a product type.
        /// </summary>
        /// <param name="_kProductID">The store-related identifier for the product.</param>
        /// <param name="_kProductAndroidName">The store-related identifier for the Android version of the product.</param>
        /// <param name="_kProductIOSName">The store-related identifier for the iOS version of the product.</param>
        /// <param name="_kProductType">The product type (consumable, subscription, or non-consumable).</param>
        public ProductDetail(string _kProductID, string _kProductAndroidName, string _kProductIOSName, string _kProductType)
        {
            this.kProductID = _kProductID;
            this.kProductAndroidName = _kProductAndroidName;
            this.kProductIOSName = _kProductIOSName;
            this.kProductType = CheckProductType(_kProductType);
        }

        /// <summary>
        /// Compares case-insensitively with the enum names, e.g. "nonconsumable" gives
        /// NonConsumable. Any other text, including "Consumable" or a misspelling, falls back to
        /// Consumable. A null value throws on ToLower.
        /// </summary>
        private ProductType CheckProductType(string value)
        {
            ProductType productType = ProductType.Consumable;
            if (value.ToLower() == ProductType.NonConsumable.ToString().ToLower())
            {
                productType = ProductType.NonConsumable;
            }
            else if (value.ToLower() == ProductType.Subscription.ToString().ToLower())
            {
                productType = ProductType.Subscription;
            }
            return productType;
        }
    }
}
