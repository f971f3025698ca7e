// Stand-in for the ad service (UnityEngine.Advertisements), written for this project: it initialises
// at once, is ready once initialised, and a shown ad ends Finished through the caller's callback.
// No ad is fetched or shown.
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
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("Ads initialised for game " + gameId + (testMode ? " (test mode)" : ""));
            isInitialized = true;
        }

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Showing ad: " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
