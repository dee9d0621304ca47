namespace GoogleMobileAds.Api {

    /// <summary>
    /// The result of a default in-app purchase. This consists of the item's
    /// product ID and exposes the functionality to consume the purchase.
    /// </summary>
    public interface IInAppPurchaseResult {
        /// <summary>
        /// Until FinishPurchase is called, the same product cannot be bought again.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Called to indicate that the purchase has been handled successfully. It must be
        /// called for every IAP to allow additional purchases of the same product.
        /// </summary>
        void FinishPurchase();
    }
}
