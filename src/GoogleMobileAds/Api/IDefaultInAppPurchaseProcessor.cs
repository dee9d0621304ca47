namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Validates and handles default in-app purchases.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Each completed purchase must still be finished before the same product can be bought
        /// again.
        /// </summary>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Validates if a particular product ID indicates a valid purchase.
        /// </summary>
        bool IsValidPurchase(string sku);
        string AndroidPublicKey { get; }
    }
}
