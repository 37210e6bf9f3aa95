/*
 * Delegates for native ad events: public ones pass nothing, an error string or a validation bool;
 * internal ones also carry an integer unique id.
 */
using UnityEngine;

using AudienceNetwork.Utility;

namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeCallback();
    public delegate void FBNativeAdBridgeErrorCallback(string error);
    public delegate void FBNativeAdHandlerValidationCallback(bool success);

    internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
    internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
}
