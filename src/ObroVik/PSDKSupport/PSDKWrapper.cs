/*
 * Singleton hub over the PSDK manager. On waking it creates a GameTimer, hooks the ready, resume,
 * location and music-pause events, and calls Manager.Setup. The first ready creates and
 * initializes the support services and then raises Ready. Resume events only record their state
 * until one reports a restart; after that, HandleResume routes new-session, restart and resume
 * states to their own events. A restart raises RestartRequested, then clears every event's
 * subscribers, marks the wrapper not ready, hides the banner and disposes the services, so
 * listeners must subscribe again.
 */
using System;
using TabTale.Plugins.PSDK;
using ObroVik.Core;
using ObroVik.Core.Extensions;
using ObroVik.Core.Utilities;
using ObroVik.WordSandwich.Data;

#pragma warning disable RECS0165, 0067
namespace ObroVik.PSDKSupport
{
    /// <summary>
    /// This class should mirror the PSDKMgr interface
    /// </summary>
    public class PSDKWrapper : Singleton<PSDKWrapper>
    {
        #region Events
        public event System.EventHandler Ready;
        public event System.EventHandler RestartRequested;
        public event System.EventHandler NewSessionRequested;
        public event System.EventHandler ResumeRequested;
        public event System.EventHandler<SwitchEventArgs> UpdateMusicStateRequested;
        #endregion

        #region Properties

        /// <summary>
        /// True from the first handled ready until a restart. It prevents services from being
        /// created twice and decides whether HandleDestroying disposes them.
        /// </summary>
        public bool IsReady { get; private set; }
        public bool NotReady { get { return !IsReady; } }

        #region TimerService
        public GameTimer Timer { get; private set; }
        #endregion

        #region AnalyticsService
        public PSDKAnalyticsLog Analytics { get; private set; }
        #endregion

        #region AdvertDisplayService
        public PSDKAdvertDisplay AdvertDisplay { get; private set; }
        #endregion

        #region BannerSpaceService
        public PSDKBannerSpace BannerSpace { get; private set; }
        #endregion

        #region RVDisplayService
        public PSDKRewardVideoDisplay RVDisplay { get; private set; }
        #endregion

        #region RateAppService
        public PSDKRateApp RateApp { get; private set; }
        #endregion

        #region ShareService
        public PSDKShare Share { get; private set; }
        #endregion

        #region ShopService
        public PSDKShop Shop { get; private set; }
        #endregion

        #region PSDK Wrapper
        public PSDKMgr Manager
        {
            get { return PSDKMgr.Instance; }
        }

        public PsdkEventSystem EventSystem
        {
            get { return PsdkSingleton<PsdkEventSystem>.Instance; }
        }

        public IPsdkCrashTool CrashMonitor
        {
            get { return Manager.GetCrashMonitoringToolService(); }
        }

        /// <summary>
        /// Set by both resume handlers from the latest resume event, including states that trigger
        /// nothing.
        /// </summary>
        public AppLifeCycleResumeState lastResumeState { get; private set; }
        #endregion

        #region Misc
        #endregion

        #endregion

        #region Asset Verification
        /// <summary>
        /// Logs instead of throwing when not ready, so callers must act on the returned bool.
        /// </summary>
        public bool CheckReady()
        {
            if (IsReady)
                return true;

            UnityEngine.Debug.Log("WARNING::ATTEMPTING TO USE PSDK FREATURES WHILE PSDK NOT READY");
            return false;
        }
        #endregion

        #region Insstance Management
        /// <summary>
        /// Logs and returns the shared Instance from Singleton.
        /// </summary>
        public static PSDKWrapper CreateInstance()
        {
            UnityEngine.Debug.Log("Creating::PSDK Wrapper Instance");
            return Instance;
        }
        #endregion

        #region Services
        #endregion

        #region PSDK Event Handler Code

        /// <summary>
        /// Handles the psdk waking up.
        /// 
        /// We do this by linking to the appropriate waking up events.
        /// </summary>
        protected override void HandleWakingUp()
        {
            UnityEngine.Debug.Log("PSDK::Waking Up");
            IsReady = false;
            Timer = new GameTimer();
            Timer.Initialize();

            // Resume events start on HandleFirstResume; HandleResume is attached only after a
            // restart-state resume.
            EventSystem.onPsdkReady += HandleReady;
            EventSystem.onResumeEvent += HandleFirstResume;
            EventSystem.onLocationLoadedEvent += HandleLocationLoaded;
            EventSystem.onLocationFailedEvent += HandleLocationFailed;
            EventSystem.pauseGameMusicEvent += HandlePauseMusicEvent;

            // Called last, so every handler is already attached for any events that setup raises.
            Manager.Setup(null, null);
        }

        /// <summary>
        /// handles when the wrapper is destroyed
        /// </summary>
        protected override void HandleDestroying()
        {
            UnityEngine.Debug.Log("PSDK::Removing Listeners");
            UnityEngine.Debug.Log("\tEvent System::" + (EventSystem != null ? "Exists" : "Missing"));

            // With no event system there is nothing to detach, and the services are left
            // undisposed.
            if (EventSystem == null)
                return;

            EventSystem.pauseGameMusicEvent -= HandlePauseMusicEvent;
            EventSystem.onPsdkReady -= HandleReady;
            EventSystem.onResumeEvent -= HandleFirstResume;
            // Both resume handlers are removed because either one may be attached, depending on
            // whether a restart resume has arrived.
            EventSystem.onResumeEvent -= HandleResume;
            EventSystem.onLocationLoadedEvent -= HandleLocationLoaded;
            EventSystem.onLocationFailedEvent -= HandleLocationFailed;

            // Services exist only while ready; a restart has already disposed them.
            if (IsReady)
                this.DisposeServices();
        }

        /// <summary>
        /// handles when the PSDK is ready.
        /// </summary>
        private void HandleReady()
        {
            // On the first ready, services are created and initialized, and only then is Ready
            // raised, so a listener on Ready can use them.
            UnityEngine.Debug.Log("PSDK::Ready Event::Ready State::" + IsReady);

            // A repeated ready with no restart in between only raises Ready again and keeps the
            // existing services.
            if (IsReady)
            {
                this.Raise(Ready, null);
                return;
            }

            IsReady = true;
            CreateSupportServices();
            this.InitializeSupportServices();
            this.Raise(Ready, null);
        }

        private void HandleFirstResume(AppLifeCycleResumeState state)
        {
            lastResumeState = state;
            UnityEngine.Debug.Log("PSDK::First Resume::" + state);
            // Any state other than restart is recorded and otherwise ignored. The first restart
            // resume does not call HandleRestart; it only swaps this handler for HandleResume,
            // which handles later restarts.
            if (state != AppLifeCycleResumeState.ALCRS_RESTART_APP)
                return;
            
            EventSystem.onResumeEvent -= HandleFirstResume;
            EventSystem.onResumeEvent += HandleResume;
        }

        private void HandleResume(AppLifeCycleResumeState state)
        {
            lastResumeState = state;
            UnityEngine.Debug.Log("PSDK::Resume::" + state);
            switch (state)
            {
                case AppLifeCycleResumeState.ALCRS_NEW_SESSION:
                    HandleNewSession();
                    break;
                case AppLifeCycleResumeState.ALCRS_RESTART_APP:
                    HandleRestart();
                    break;
                case AppLifeCycleResumeState.ALCRS_RESUME:
                    HandleResumeRequested();
                    break;
                // Other states are only written to the native log.
                default:
                    PsdkUtils.NativeLog("PSDK::Resume::Unhandled State::" + state);
                    break;
            }
        }

        /// <summary>
        /// Ticks the GameTimer created in HandleWakingUp once per frame.
        /// </summary>
        void Update()
        {
            Timer.Update();
        }

        private void HandlePauseMusicEvent(bool pause_requested)
        {
            // A pause request (true) maps to music Off, and false maps to On.
            var state = (pause_requested ? SwitchState.Off : SwitchState.On);
            this.Raise(UpdateMusicStateRequested, new SwitchEventArgs(state));
        }

        private void HandleNewSession()
        {
            UnityEngine.Debug.Log("PSDK::Handling New Session Event");
            // The manager is told the app is ready before listeners hear NewSessionRequested;
            // HandleResumeRequested uses the same order.
            Manager.AppIsReady();
            this.Raise(NewSessionRequested, null);
        }
        private void HandleResumeRequested()
        {
            UnityEngine.Debug.Log("PSDK::Handling Application Resume Event");
            Manager.AppIsReady();
            this.Raise(ResumeRequested, null);
        }

        private void HandleRestart()
        {
            UnityEngine.Debug.Log("PSDK::Handling Application Restart Event");
            // Listeners hear RestartRequested before the events are cleared. Setting each event to
            // null detaches every subscriber, including PSDKTest's handlers.
            this.Raise(RestartRequested, null);

            IsReady = false;
            Ready = null;
            RestartRequested = null;
            NewSessionRequested = null;
            ResumeRequested = null;
            UpdateMusicStateRequested = null;

            // The service properties keep their disposed objects until the next ready replaces
            // them. Because IsReady is now false, HandleDestroying will not dispose them a second
            // time.
            BannerSpace.Hide();
            this.DisposeServices();
        }

        private void HandleLocationLoaded(string location, long result)
        {
            UnityEngine.Debug.Log("PSDK::Location Loaded::" + location + "[" + result + "]");
        }

        private void HandleLocationFailed(string location, string error)
        {
            UnityEngine.Debug.Log("PSDK::Location Failed::" + error + "[" + location + "]");
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Only constructs the services. HandleReady then passes this wrapper to each one through
        /// InitializeSupportServices, in the order set by GenerateServiceList.
        /// </summary>
        private void CreateSupportServices()
        {
            Analytics = PSDKSupportService.New<PSDKAnalyticsLog>();
            AdvertDisplay = PSDKSupportService.New<PSDKAdvertDisplay>();
            BannerSpace = PSDKSupportService.New<PSDKBannerSpace>();
            RVDisplay = PSDKSupportService.New<PSDKRewardVideoDisplay>();
            RateApp = PSDKSupportService.New<PSDKRateApp>();
            Share = PSDKSupportService.New<PSDKShare>();
            Shop = PSDKSupportService.New<PSDKShop>();

            Timer.Update();
        }
        #endregion
    }
}
#pragma warning restore RECS0165, 0067
