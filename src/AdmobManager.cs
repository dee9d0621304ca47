/*
 * Keeps one ad manager alive across scene loads. The first instance to wake becomes the static
 * manager, survives later loads and starts loading the bottom banner, and any later copy destroys
 * its own object. The banner methods act on that banner. The interstitial shows nothing until
 * CargarIntersticial has made one and it reports loaded.
 */
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Banner and interstitial ads; one instance is kept across scenes, like FirebaseManager.
/// </summary>
public class AdmobManager : MonoBehaviour
{
    public static AdmobManager manager;
    private BannerView banner;
    private InterstitialAd intersticial;

    private void Awake()
    {
        if (manager == null)
        {
            DontDestroyOnLoad(this.gameObject);
            manager = this;
            // Ids de anuncios de prueba.
            banner = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.Banner, AdPosition.Bottom);
            banner.LoadAd(new AdRequest.Builder().Build());
        }
        else if (manager != this)
        {
            // Menu builds a new AdmobManager every time it loads, so this branch drops each copy
            // after the first.
            Destroy(this.gameObject);
        }
    }

    public void MostrarBanner()
    {
        banner.Show();
    }

    public void EsconderBanner()
    {
        banner.Hide();
    }

    public void CargarIntersticial()
    {
        intersticial = new InterstitialAd("ca-app-pub-3940256099942544/1033173712");
        intersticial.LoadAd(new AdRequest.Builder().Build());
    }

    public void MostrarIntersticial()
    {
        if (intersticial != null && intersticial.IsLoaded())
        {
            intersticial.Show();
        }
    }
}
