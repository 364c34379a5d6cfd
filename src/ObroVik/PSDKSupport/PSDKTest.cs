/*
 * Scene behaviour for exercising the PSDK wrapper. Awake subscribes to Ready and calls
 * CreateInstance, and Start tells the manager the app is ready. The public methods show more-apps,
 * rate-us and interstitial displays. On the first Ready it subscribes to new-session and restart
 * events, shows a ChartBoost ad, and starts a coroutine that reloads scene 0 once a restart is
 * signalled.
 */
using System;
using System.Collections;
using TabTale.Plugins.PSDK;
using ObroVik.Core;
using ObroVik.Core.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable RECS0165, RECS0100
namespace ObroVik.PSDKSupport
{
    public class PSDKTest : MonoBehaviour
    {
        #region Instance Management
        public PSDKWrapper PSDK { get { return Singleton<PSDKWrapper>.Instance; } }
        #endregion

        #region Properties
        public bool RestartRequested { get; private set; }
        #endregion

        #region Life cycle
        public void Awake()
        {
            UnityEngine.Debug.Log("PSDK Test::Waking Up");
            RestartRequested = false;
            PSDK.Ready += ReadyApplication;
            PSDKWrapper.CreateInstance();
        }

        public void Start()
        {
            UnityEngine.Debug.Log("PSDK Test::Starting");
            // Start runs after this object's Awake, so Ready is already subscribed when AppIsReady
            // is called.
            PSDK.Manager.AppIsReady();
        }
        #endregion

        #region Ad Integration
        public void RequestMoreApps()
        {
            UnityEngine.Debug.Log("PSDK Test::Requesting MoreApps Display");
            PSDK.AdvertDisplay.ShowMoreApps();
        }

        public void RequestRating()
        {
            UnityEngine.Debug.Log("PSDK Test::Requesting RateUs");
            PSDK.RateApp.Show();
        }

        /// <summary>
        /// Only shows an interstitial; this method loads no scene.
        /// </summary>
        public void RequestSceneSwitch()
        {
            UnityEngine.Debug.Log("PSDK Test::Switching Scenes");
            PSDK.AdvertDisplay.ShowInterstitial();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Runs on the first Ready raise only, so the handlers and the restart coroutine are set
        /// up once.
        /// </summary>
        private void ReadyApplication(object sender, EventArgs args)
        {
            UnityEngine.Debug.Log("PSDK Test::Readying Application");
            PSDK.Ready -= ReadyApplication;
            PSDK.NewSessionRequested += HandleNewSession;
            // The wrapper clears both subscriptions right after it raises RestartRequested, so
            // they last only until the first restart.
            PSDK.RestartRequested += HandleRestart;

            PSDK.AdvertDisplay.ShowChartBoost();
            StartCoroutine(WaitForRestart());
            
        }

        /// <summary>
        /// Only sets the flag; the reload itself happens in WaitForRestart on a later frame.
        /// </summary>
        private void HandleRestart(object sender, EventArgs args)
        {
            UnityEngine.Debug.Log("PSDK Test::Handling Restart");
            RestartRequested = true;
        }
        
        /// <summary>
        /// Checks the flag once per frame until it is set, yields one more frame, then loads the
        /// scene at build index 0.
        /// </summary>
        private IEnumerator WaitForRestart()
        {
            while (!RestartRequested)
                yield return null;

            yield return null;

            SceneManager.LoadScene(0);
        }
        /// <summary>
        /// Shows ChartBoost again each time the wrapper reports a new session.
        /// </summary>
        private void HandleNewSession(object sender, EventArgs args)
        {
            UnityEngine.Debug.Log("PSDK Test::Handling New Session");
            PSDK.AdvertDisplay.ShowChartBoost();
        }
        #endregion

        #region Developmental Code

        #endregion
    }
}
#pragma warning restore RECS0165, RECS0100
