/*
 * Polls for the Escape key each frame while no advert is showing, then routes the back press. A
 * dismissible message panel is dismissed; an open window stack closes its top window; otherwise
 * the menu state decides. Polling restarts through a fresh coroutine unless the press became a
 * quit. Start reads the sibling TTHudManager before polling, so that component must be on the same
 * object.
 */
using System.Collections;
using UnityEngine;
using ObroVik.Data;
using ObroVik.PSDKSupport;
using ObroVik.Core;
using ObroVik.WordSandwich.Data;
using LanmeZa;
using WordSandwich.Utilities;

namespace ObroVik {
	public class HandleBackRequest : MonoBehaviour {
		#region Properties

		public PSDKWrapper PSDK {
			get { return Singleton<PSDKWrapper>.Instance; }
		}

		public TTHudManager GameHUD { get; private set; }

		public PuzzleManager PuzzleManager {
			get { return GameHUD.puzzleManager; }
		}

		#endregion Properties

		#region Messages

		public void Start() {
			GameHUD = GetComponent<TTHudManager> ();
			StartCoroutine (PerformCheck ());
		}

		/// <summary>
		/// Yields before each read, so input is sampled once per frame. Escape is ignored while the
		/// advert display reports anything other than None.
		/// </summary>
		private IEnumerator PerformCheck() {
			bool handle_request = false;
			while(!handle_request) {
				yield return 0;
				handle_request = Input.GetKeyDown (KeyCode.Escape) && PSDK.AdvertDisplay.Showing == AdvertType.None;
			}
		
			Debug.Log ("Requested::Back");

			bool quit_requested = false;
			if (MessagePanel.IsOpen) {
				if (MessagePanel.CanUserDismiss) {
					MessagePanel.DismissExternal ();
				} else {
					// A message panel the user cannot dismiss turns the back press into a quit
					// attempt.
					quit_requested = TryQuit ();
				}
			} else if (WindowStack.Count > 0) {
				WindowStack.PopAndCloseLast ();
			} else {
				quit_requested = HandleStateBackRequest ();
			}

			// A quit ends polling for good, because no new coroutine is started.
			if (quit_requested) {
				yield break;
			}

			yield return 0;
			StartCoroutine (PerformCheck ());
		}

		#endregion Messages

		#region Class Implementation

		/// <summary>
		/// Returns true only when polling should stop. Android really quits, and the Windows and
		/// macOS editors only report a quit. iPhone and every other platform return false.
		/// </summary>
		private bool TryQuit() {
			switch(Application.platform) {
			case RuntimePlatform.Android:
				Application.Quit ();
				return true;
			case RuntimePlatform.IPhonePlayer:
				return false;
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
				return true;
			}

			return false;
		}

		/// <summary>
		/// In the main menu a back press tries to quit. During a run it returns to the main menu
		/// and keeps polling. Any other state does nothing.
		/// </summary>
		private bool HandleStateBackRequest() {
			switch (TTHudManager.state) {
			case MenuState.Main:
				return TryQuit ();
			case MenuState.InRun:
				GameHUD.SwitchToMainMenu ();
				break;
			}

			return false;
		}

		#endregion Class Implementation
	}
}
