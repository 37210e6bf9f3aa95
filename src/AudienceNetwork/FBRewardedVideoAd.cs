/*
 * Public delegates report rewarded video events with no data or an error string; internal ones
 * also carry an integer unique id.
 */
using UnityEngine;

using AudienceNetwork.Utility;

namespace AudienceNetwork
{
    public delegate void FBRewardedVideoAdBridgeCallback();
    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);

    internal delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);
    internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);
}
