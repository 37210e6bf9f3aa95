/*
 * Public delegates report interstitial ad events with no data or an error string; internal ones
 * also carry an integer unique id.
 */
using UnityEngine;

using AudienceNetwork.Utility;

namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
    internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
}
