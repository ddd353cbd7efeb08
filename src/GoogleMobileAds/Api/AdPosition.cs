namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The position on the screen where a banner ad will be placed.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Values number from 0 in this order; reordering changes them.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }
}
