using UnityEngine;

using AudienceNetwork.Utility;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50,  // this size is deprecated in FB SDK 5.0, please use BANNER_HEIGHT_90
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }

    /// <summary>
    /// Public callbacks take no id; the internal pair adds a leading uniqueId int.
    /// </summary>
    public delegate void FBAdViewBridgeCallback();
    public delegate void FBAdViewBridgeErrorCallback(string error);

    internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);
    internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
}
