// Sustituto del SDK de anuncios (GoogleMobileAds.Api): no hay red de anuncios. Cada anuncio escribe
// lo que haría; un intersticial solo se muestra una vez cargado, y una sola vez.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// Empty here, while the SDK requests a banner ad over the network.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            Console.WriteLine("banner shown");
        }

        public void Hide()
        {
            Console.WriteLine("banner hidden");
        }
    }

    public class InterstitialAd
    {
        private bool cargado;

        public InterstitialAd(string adUnitId)
        {
        }

        /// <summary>
        /// Succeeds at once here, while the SDK fetches the ad over the network and can fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            cargado = true;
            Console.WriteLine("interstitial loaded");
        }

        public bool IsLoaded()
        {
            return cargado;
        }

        public void Show()
        {
            if (cargado)
            {
                cargado = false;
                Console.WriteLine("interstitial shown");
            }
        }
    }
}
