using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Interface for Google Mobile Ads Interstitial ads.
    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        /// <summary>
        /// Loading is separate from showing, so callers can check this before ShowInterstitial.
        /// </summary>
        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
