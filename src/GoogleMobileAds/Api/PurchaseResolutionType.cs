/*
 * Outcomes that ICustomInAppPurchase.RecordResolution records for a custom purchase.
 */
namespace GoogleMobileAds.Api
{
    public enum PurchaseResolutionType
    {
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }
}
