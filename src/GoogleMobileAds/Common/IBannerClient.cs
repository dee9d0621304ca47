/*
 * Contract for a platform banner. The view is created at a preset AdPosition or at x/y coordinates
 * and loaded with an AdRequest. It can then be shown, hidden or destroyed, and load results and
 * user interactions arrive through its five events.
 */
using System;

namespace GoogleMobileAds.Common
{
    internal interface IBannerClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateBannerView(
            string adUnitId,
            GoogleMobileAds.Api.AdSize adSize,
            GoogleMobileAds.Api.AdPosition position);

        void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, int x, int y);

        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }
}
