namespace GoogleMobileAds.Api
{
    /// <summary>
    /// AdPosition position of banner view on your screen.
    /// </summary>
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        /// <summary>
        /// Members take implicit values 0 to 6 in declaration order.
        /// </summary>
        Center,
    }
}
