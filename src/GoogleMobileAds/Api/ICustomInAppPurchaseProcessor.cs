namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Consumes custom in-app purchase.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Called when in-app purchase has been initiated.
        /// Provides information about the in-app purchase via
        /// ICustomInAppPurchase.
        /// </summary>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
