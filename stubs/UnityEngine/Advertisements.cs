// Stand-in for Unity Ads (an ad service, not rebuilt here): every placement is ready, and Show
// reports Finished, as a test ad watched to the end.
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad shown: " + placementId + " (test ad, watched to the end)");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
