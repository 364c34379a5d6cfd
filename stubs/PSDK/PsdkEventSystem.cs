// Stand-in for the ad, billing and analytics SDK event system: native callbacks, queued and delivered from Update on a later frame.
#pragma warning disable 0067 // location loaded/failed and shown-failed are never raised here
using System;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        internal static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }

    public class PsdkEventSystem : PsdkSingleton<PsdkEventSystem>
    {
        public event Action onPsdkReady;
        public event Action<AppLifeCycleResumeState> onResumeEvent;
        public event Action<string, long> onLocationLoadedEvent;
        public event Action<string, string> onLocationFailedEvent;
        public event Action<bool> pauseGameMusicEvent;
        public event Action<string, long> onClosedEvent;
        public event Action<string, long> onShownFailedEvent;
        public event Action<bool> onRewardedAdDidClosedWithResultEvent;
        public event Action<PurchaseIAPResult> onBillingPurchased;
        public event Action<bool> onBillingPurchaseRestored;
        public event Action<BillerErrors> onBillingInit;

        static readonly List<(float due, Action<PsdkEventSystem> raise)> pending = new List<(float, Action<PsdkEventSystem>)>();

        /// <summary>Queues a callback for delivery after the delay (unscaled seconds), on a later frame.</summary>
        internal static void Later(float delay, Action<PsdkEventSystem> raise)
        {
            pending.Add((Time.unscaledTime + delay, raise));
            _ = Instance;
        }

        internal static void Forget()
        {
            pending.Clear();
            if (instance != null)
                Destroy(instance.gameObject);
            instance = null;
        }

        internal void Ready() { onPsdkReady?.Invoke(); }
        internal void Resume(AppLifeCycleResumeState state) { onResumeEvent?.Invoke(state); }
        internal void MusicPause(bool pause) { pauseGameMusicEvent?.Invoke(pause); }
        internal void Closed(string location, long id) { onClosedEvent?.Invoke(location, id); }
        internal void RewardedClosed(bool watched) { onRewardedAdDidClosedWithResultEvent?.Invoke(watched); }
        internal void Purchased(PurchaseIAPResult result) { onBillingPurchased?.Invoke(result); }
        internal void Restored(bool success) { onBillingPurchaseRestored?.Invoke(success); }
        internal void BillingInit(BillerErrors error) { onBillingInit?.Invoke(error); }

        // Time.unscaledTime moves at the end of a frame, so nothing queued in a frame is due in that frame.
        void Update()
        {
            var due = pending.FindAll(p => p.due < Time.unscaledTime);
            pending.RemoveAll(p => p.due < Time.unscaledTime);
            foreach (var p in due)
                p.raise(this);
        }
    }
}
