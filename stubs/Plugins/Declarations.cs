// Stands in for the plugins the game only names: Spine runtime (AtlasPage, SkeletonAnimation),
// OneSignal (LOG_LEVEL, the MiniJSON namespace), GoogleMobileAds.Api and AudienceNetwork.Utility.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AtlasPage { }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState AnimationState = new Spine.AnimationState();
    }
}

namespace Spine
{
    /// <summary>Records the animations set on each track.</summary>
    public class AnimationState
    {
        public readonly Dictionary<int, (string name, bool loop)> tracks = new Dictionary<int, (string, bool)>();
        public void SetAnimation(int trackIndex, string animationName, bool loop) { tracks[trackIndex] = (animationName, loop); }
    }
}

public class OneSignal : MonoBehaviour
{
    public enum LOG_LEVEL { }
}

namespace OneSignalPush.MiniJSON
{
    // Imported under an alias that is never used.
    static class Json { }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class AdSize { }
    public enum AdPosition { }
    public class AdFailedToLoadEventArgs : EventArgs { }
    public class CustomNativeEventArgs : EventArgs { }
}

namespace AudienceNetwork.Utility
{
    // Imported by the ad views; nothing in it is used.
    static class AdUtility { }
}
