// Stand-in for the Unity Ads package (UnityEngine.Advertisements): there is no ad service here. Each rewarded video
// is reported watched to the end, unless a test (or a typed command) has made the next one report skipped or failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initialized;
        private static ShowResult nextResult = ShowResult.Finished;

        public static void Initialize(string gameId) { initialized = true; }

        /// <summary>Reports at once how the video went: Failed before Initialize, as the service does.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = initialized ? nextResult : ShowResult.Failed;
            nextResult = ShowResult.Finished;
            showOptions.resultCallback?.Invoke(result);
        }

        /// <summary>Test side: the next video shown reports this result instead of Finished.</summary>
        public static void ReportNext(ShowResult result) { nextResult = result; }
    }
}
