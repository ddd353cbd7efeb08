namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender of an individual.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so an unset Gender defaults to it.
        /// </summary>
        Unknown,
        Male,
        Female,
    }
}
