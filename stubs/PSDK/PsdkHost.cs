// Stand-in only (no such class in the PSDK): what the host (example/, tests/) drives and reads of the SDK stand-in.
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
    public static class PsdkHost
    {
        internal static readonly HashSet<string> owned = new HashSet<string>();
        static readonly List<(string name, IDictionary<string, string> fields)> events = new List<(string, IDictionary<string, string>)>();

        public static IReadOnlyList<(string name, IDictionary<string, string> fields)> Events { get { return events; } }
        public static string ShowingAd { get; internal set; }
        public static bool BannerVisible { get; internal set; }
        public static int AppIsReadyCalls { get; internal set; }

        /// <summary>The SDK's own resume callback; after a restart the SDK reports ready again, as after a cold start.</summary>
        public static void RaiseResume(AppLifeCycleResumeState state)
        {
            PsdkEventSystem.Later(0, e => e.Resume(state));
            if (state == AppLifeCycleResumeState.ALCRS_RESTART_APP)
                PsdkEventSystem.Later(0.5f, e => e.Ready());
        }

        public static void RaiseMusicPause(bool pause)
        {
            PsdkEventSystem.Later(0, e => e.MusicPause(pause));
        }

        /// <summary>Tests only: the one way an item becomes owned.</summary>
        public static void MarkOwned(string itemId)
        {
            owned.Add(itemId);
        }

        internal static void Record(string name, IDictionary<string, string> fields)
        {
            events.Add((name, new Dictionary<string, string>(fields)));
        }

        public static void Reset()
        {
            owned.Clear();
            events.Clear();
            ShowingAd = null;
            BannerVisible = false;
            AppIsReadyCalls = 0;
            PSDKMgr.Forget();
            PsdkEventSystem.Forget();
        }
    }
}
