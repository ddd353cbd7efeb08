using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Interface for a Google Mobile Ads Banner lifecycle.
    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Sets the ad unit, size and position that the later calls act on.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        void LoadAd(AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }
}
