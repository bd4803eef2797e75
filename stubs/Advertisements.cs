// Stand-in for the ad service (UnityEngine.Advertisements): no ads can be had here. It is always
// ready, prints the placement that it shows and ends each ad with the result the host chose.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Stand-in only: how the next ads end.
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Print("ad shown: " + placementId);
            options.resultCallback?.Invoke(result);
        }
    }
}
