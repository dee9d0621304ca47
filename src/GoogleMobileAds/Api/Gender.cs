namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender of a user with regard to a request according to which ads will be served to the user.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown comes first, so it is the default value 0.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
