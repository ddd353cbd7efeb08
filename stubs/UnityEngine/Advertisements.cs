// Stand-in for the Unity Ads service (UnityEngine.Advertisements): there are no ads here, so a
// rewarded video is always ready, "plays" at once and reports its result through resultCallback.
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
        /// <summary>
        /// What a video reports: it plays to its end unless a test sets another result.
        /// </summary>
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ad: " + placementId + " " + result);
            options.resultCallback(result);
        }
    }
}
