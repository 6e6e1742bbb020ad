// Stand-in for the AdBuddiz ads SDK: rewarded videos that become ready when fetched and complete when shown.
using System;
using UnityEngine;

public static class AdBuddizBinding
{
    public enum ABLogLevel { Info }

    public static void SetLogLevel(ABLogLevel level) { }
    public static void SetAndroidPublisherKey(string publisherKey) { }

    public static class RewardedVideo
    {
        static bool ready;

        public static void Fetch()
        {
            // Here a fetch always succeeds at once and didFail is never raised, unlike the real
            // SDK, which loads the video over the network and can fail.
            ready = true;
            EngineHost.Defer(AdBuddizRewardedVideoManager.RaiseDidFetch);
        }

        public static bool IsReadyToShow() { return ready; }

        public static void Show()
        {
            if (!ready) { EngineHost.Defer(AdBuddizRewardedVideoManager.RaiseDidNotComplete); return; }
            ready = false;
            Debug.Log("AdBuddiz: rewarded video shown");
            EngineHost.Defer(AdBuddizRewardedVideoManager.RaiseDidComplete);
        }
    }
}

public static class AdBuddizRewardedVideoManager
{
    public static event Action didFetch;
    public static event Action<string> didFail;
    public static event Action didComplete;
    public static event Action didNotComplete;

    internal static void RaiseDidFetch() { didFetch?.Invoke(); }
    internal static void RaiseDidComplete() { didComplete?.Invoke(); }
    internal static void RaiseDidNotComplete() { didNotComplete?.Invoke(); }
}
