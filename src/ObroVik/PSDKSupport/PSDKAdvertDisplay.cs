/*
 * Shows full-screen adverts at named locations through the SDK location service. Each outcome is
 * reported as a promise of bool plus events. Each public Show method raises its own requested
 * event, and then ShowLocation sets Showing, creates a fresh promise and runs three checks: SDK
 * readiness, location readiness and the show result. A failed check goes through the same close
 * path that real SDK close and failure callbacks use. That path raises close events, resets
 * Showing to None and settles the stored promise. Only one request is tracked at a time.
 */
using System;
using UnityEngine;
using TabTale.Plugins.PSDK;
using ObroVik.Core;
using ObroVik.Core.Extensions;
using ObroVik.Core.Utilities;
using RSG;

namespace ObroVik.PSDKSupport {
	public class PSDKAdvertDisplay : PSDKSupportService {
		#region Variables
		
		/// <summary>
		/// Promise for the latest show request. Every ShowLocation call replaces it, and
		/// RaiseAdvertClosed settles it.
		/// </summary>
		private Promise<bool> _request;
		private IPsdkLocationManagerService _service;

		#endregion Variables

		#region Events

		public event EventHandler<AdvertArgs> AdvertRequested, AdvertClosed;

		public event EventHandler 
		PostLevelRequested, PostLevelClosed,
		InterstitialRequested, InterstitialClosed,
		MoreAppsRequested, MoreAppsClosed,
		ChartBoostRequested, ChartBoostClosed,
		BackToMainMenuRequested, BackToMainMenuClosed;

		#endregion Events

		#region Properties

		/// <summary>
		/// Type of the advert currently requested, or None. The back-button handler reads it to
		/// ignore Escape while an advert is up.
		/// </summary>
		public AdvertType Showing { get; private set; }

		#endregion Properties

		#region PSDKSupportService Implementation

		/// <summary>
		/// Subscribes to the SDK close and show-failure events, and Dispose removes the same two
		/// handlers.
		/// </summary>
		protected override void Initialize() {
			_service = PSDK.Manager.GetLocationManagerService ();
			Showing = AdvertType.None;

			PSDK.EventSystem.onClosedEvent += HandleAdvertClosed;
			PSDK.EventSystem.onShownFailedEvent += HandleShowFailed;
		}

		public override void Dispose() {
			PSDK.EventSystem.onClosedEvent -= HandleAdvertClosed;
			PSDK.EventSystem.onShownFailedEvent -= HandleShowFailed;
		}

		#endregion PSDKSupportService Implementation

		#region Class Implementation

		public IPromise<bool> ShowBackToMainMenu() {
			this.Raise (BackToMainMenuRequested, null);
			return ShowLocation (AdvertType.BackToMainMenu);
		}

		public IPromise<bool> ShowMoreApps() {
			this.Raise (MoreAppsRequested, null);
			return ShowLocation (AdvertType.MoreApps);
		}

		public IPromise<bool> ShowPostLevel() {
			this.Raise (PostLevelRequested, null);
			return ShowLocation (AdvertType.PostLevel);
		}

		public IPromise<bool> ShowInterstitial() {
			this.Raise (InterstitialRequested, null);
			return ShowLocation (AdvertType.Interstitial);
		}

		public IPromise<bool> ShowChartBoost() {
			this.Raise (ChartBoostRequested, null);
			return ShowLocation (AdvertType.ChartBoost);
		}
		
		private IPromise<bool> ShowLocation(AdvertType type) {
			PsdkUtils.NativeLog ("PSDK::Display::Show Requested::" + type + " [" + type.GetLocationString () + "]");
			// Showing is set before the checks so that a failing check can report this type
			// through HandleNotReady.
			Showing = type;
			_request = new Promise<bool> ();

			if (!PSDK.IsReady) {
				return HandleNotReady ("PSDK");
			}

			string location = type.GetLocationString ();
			if (!CheckLocationReady (location)) {
				return HandleNotReady ("Location");
			}
	
			PsdkUtils.NativeLog ("PSDK::Display::Attempt Showing::" + type);

			PSDK.CrashMonitor.AddLocationCrumb (location);
			_service.ReportLocation (location);
			// A result of zero fails the request at once. Any other value leaves the promise
			// pending until the SDK raises a close or failure event.
			long result = _service.Show (location);
			if (result == 0) {
				return HandleNotReady ("Location Service");
			}

			this.Raise (AdvertRequested, new AdvertArgs (type));
			return _request;
		}

		/// <summary>
		/// Reports the location before asking whether it is ready. On a successful path
		/// ShowLocation calls ReportLocation twice for the same location.
		/// </summary>
		private bool CheckLocationReady(string location) {
			_service.ReportLocation (location);
			return _service.IsLocationReady (location);
		}

		/// <summary>
		/// Fails the pending request with false and raises close events for the type stored in
		/// Showing.
		/// </summary>
		private Promise<bool> HandleNotReady(string object_name) {
			Debug.LogFormat ("PSDK::Display::Showing Failed::{0} Not Ready", object_name);
			return RaiseAdvertClosed (Showing, false);
		}

		private void HandleAdvertClosed(string location, long result) {
			Debug.LogFormat ("PSDK::Display::Closed::{0} [{1}]", location, result);
			// The location string is mapped back to a type, so an unrecognised location throws
			// inside the SDK callback.
			RaiseAdvertClosed (location.GetAdvertType (), true);
		}

		private void HandleShowFailed(string location, long result) {
			Debug.LogFormat ("PSDK::Display::Failed::{0} [{1}]", location, result);
			RaiseAdvertClosed (location.GetAdvertType (), false);
		}

		/// <summary>
		/// Raises the generic close event and then the type-specific one. None or an unknown type
		/// throws after the generic event has already fired. For example, a failed PostLevel
		/// request raises AdvertClosed and PostLevelClosed, skips ad-show analytics, resets Showing
		/// and settles the promise with false.
		/// </summary>
		private Promise<bool> RaiseAdvertClosed(AdvertType type, bool succeeded) {
			this.Raise (AdvertClosed, new AdvertArgs (type));

			switch(type) {
			case AdvertType.ChartBoost:
				this.Raise (ChartBoostClosed, null);
				break;
			case AdvertType.Interstitial:
				this.Raise (InterstitialClosed, null);
				break;
			case AdvertType.MoreApps:
				this.Raise (MoreAppsClosed, null);
				break;
			case AdvertType.PostLevel:
				this.Raise (PostLevelClosed, null);
				break;
			case AdvertType.BackToMainMenu:
				this.Raise (BackToMainMenuClosed, null);
				break;
			default:
				throw new NotImplementedException ("unknown advert type closed event requested");
			}

			// Only successful Interstitial, PostLevel and BackToMainMenu closes are logged as ad
			// shows. MoreApps and ChartBoost closes never are.
			if (succeeded && (type == AdvertType.Interstitial || type == AdvertType.PostLevel || type == AdvertType.BackToMainMenu)) {
				PSDK.Analytics.LogAdShow ();
			}

			Showing = AdvertType.None;
			return AttemptResolve.Perform (_request, succeeded);
		}

		#endregion Class Implementation
	}
}
