// Stand-in for Google's mobile banner ads (GoogleMobileAds.Api): there is no ad network here, so
// the banner only shows on standard output whether it is shown or hidden.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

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

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { }

        public void Show()
        {
            Console.WriteLine("banner: shown");
        }

        public void Hide()
        {
            Console.WriteLine("banner: hidden");
        }
    }
}
