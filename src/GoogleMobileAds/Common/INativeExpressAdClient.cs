/*
 * Contract for a platform native express ad view, shaped like the banner client. It is created at
 * a preset AdPosition or at x/y coordinates, filled by LoadAd, then shown, hidden or destroyed.
 * Five events report load success, load failure, opening, closing and leaving the application.
 */
using System;

namespace GoogleMobileAds.Common
{
    internal interface INativeExpressAdClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateNativeExpressAdView(
            string adUnitId,
            GoogleMobileAds.Api.AdSize adSize,
            GoogleMobileAds.Api.AdPosition position);

        void CreateNativeExpressAdView(
            string adUnitId,
            GoogleMobileAds.Api.AdSize adSize,
            int x,
            int y);

        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        void ShowNativeExpressAdView();

        void HideNativeExpressAdView();

        void DestroyNativeExpressAdView();
    }
}
