// Stand-in for the Unity engine (UnityEngine.Advertisements, Unity Ads): no ad is ever ready unless a test says so.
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
        private static bool _ready;
        private static ShowResult _result = ShowResult.Failed;

        /// <summary>What the ad service answers from now on (EngineHost.Reset puts back: not ready).</summary>
        public static void SetStandIn(bool ready, ShowResult result)
        {
            _ready = ready;
            _result = result;
        }

        public static bool IsReady(string placementId)
        {
            return _ready;
        }

        /// <summary>The ad "ends" on the next frame: resultCallback gets the stand-in's result, or Failed when no ad is ready.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = _ready ? _result : ShowResult.Failed;
            var callback = showOptions == null ? null : showOptions.resultCallback;
            if (callback != null)
            {
                EngineHost.Post(() => callback(result));
            }
        }
    }
}
