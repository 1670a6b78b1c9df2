namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The matching gender criteria for the ad request.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, the default of an unset Gender.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
