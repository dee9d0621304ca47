using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Provides an interface for communicating with the underlying
    /// custom native template ad. It encapsulates calls to request assets.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        /// <summary>
        /// Assets are looked up by key; GetAvailableAssetNames lists the keys this native ad
        /// offers.
        /// </summary>
        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        /// <summary>
        /// Records a click on the given asset.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression and triggers tracking.
        /// </summary>
        void RecordImpression();
    }
}
