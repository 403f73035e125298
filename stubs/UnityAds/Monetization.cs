// Stand-in for Unity Ads (UnityEngine.Monetization), an ad service that is not rebuilt here: an ad
// is ready once initialized while the device is online. Showing one pauses the app; on the next
// frame the ad has played to its end (or as a test's own call sets Ads.Result) and the app resumes.
using UnityStandIn;

namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Finished,
        Failed
    }

    public delegate void ShowAdFinishCallback(ShowResult result);

    public struct ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent
    {
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdCallbacks callbacks)
        {
            Engine.Events.Add("ad playing");
            Engine.SendAll("OnApplicationPause", true);
            Engine.nextFrame.Add(() =>
            {
                Engine.Events.Add("ad finished");
                if (callbacks.finishCallback != null)
                {
                    callbacks.finishCallback(Ads.Result);
                }
                Engine.SendAll("OnApplicationPause", false);
            });
        }
    }

    public static class Monetization
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized && Engine.Online;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return IsReady(placementId) ? new ShowAdPlacementContent() : null;
        }
    }
}

namespace UnityStandIn
{
    public static class Ads
    {
        /// <summary>
        /// How the next ads end; only a test's own call sets another result than Finished.
        /// </summary>
        public static UnityEngine.Monetization.ShowResult Result = UnityEngine.Monetization.ShowResult.Finished;
    }
}
