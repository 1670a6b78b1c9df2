using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface for providing mediation capabilities for CustomNativeTemplate.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the CustomNativeTemplate id.
        /// </summary>
        /// <returns>The CustomNativeTemplate id.</returns>
        string GetTemplateId();

        /// <summary>
        /// Gets the asset corresponding to the specified key as a byte array.
        /// </summary>
        /// <returns>The asset corresponding to the key, null if no asset with the key exists.</returns>
        /// <param name="key">The key corresponding to the desired asset.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the list of available asset names.
        /// </summary>
        /// <returns>The available asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the asset corresponding to the specified key as a string.
        /// </summary>
        /// <returns>The asset corresponding to the key, null if no string asset with the key exists.</returns>
        /// <param name="key">The key corresponding to the desired asset.</param>
        string GetText(string key);

        /// <summary>
        /// Performs a click on the specfied CustomNativeTemplate asset.
        /// </summary>
        /// <param name="assetName">The key corresponding to the desired asset.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression on the CustomNativeTemplate ad.
        /// </summary>
        void RecordImpression();
    }
}
