namespace GoogleMobileAds.Api
{
    /*
     * Use these properties to pass into the AdView or BannerView constructor or use the
     * BannerView.SetPosition() method.
     */
    public enum AdPosition
    {
        /// <summary>
        /// Declaration order fixes the values: Top is 0 and Center is 6.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
