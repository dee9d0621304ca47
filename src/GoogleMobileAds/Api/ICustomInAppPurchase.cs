namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Consists of information about a custom in-app purchase.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Identifies the purchase whose outcome is reported through RecordResolution.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Records the resolution of an in-app purchase as per the availability of the product
        /// and correctness of the product name.
        /// </summary>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
