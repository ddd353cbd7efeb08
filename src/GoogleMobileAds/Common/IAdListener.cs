namespace GoogleMobileAds.Common
{
    // Interface for an ad listener.
    internal interface IAdListener
    {
        // This method can be called when an ad is loaded, such as when an ad is
        // received during a banner ad refresh cycle.
        void FireAdLoaded();

        // This method is called when an ad request failed.
        void FireAdFailedToLoad(string message);

        // Called when an ad is opened.
        void FireAdOpened();

        // Called when an ad is closing.
        void FireAdClosing();

        // Called when the ad is closed.
        void FireAdClosed();

        // Called when the user would be leaving the app.
        void FireAdLeftApplication();
    }
}
