// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: once
// initialized an ad is always ready, and a shown video is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[ad] video shown");
            options.resultCallback(ShowResult.Finished);
        }

        internal static void Reset()
        {
            initialized = false;
        }
    }
}
