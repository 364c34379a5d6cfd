/*
 * Plays a rewarded video through the SDK and reports the outcome as a promise of bool plus events.
 * RequestVideo raises Showing and replaces the stored promise. If the ad is not ready, it resolves
 * false at once; otherwise it waits for the SDK closed-with-result event, which settles the
 * promise through Resolve. Resolve raises Viewed or Failed, then Closed.
 */
using System;
using TabTale.Plugins.PSDK;
using UnityEngine;
using ObroVik.Core.Extensions;
using ObroVik.Core.Utilities;
using RSG;

namespace ObroVik.PSDKSupport {
	public class PSDKRewardVideoDisplay : PSDKSupportService {
		#region Variables
		
		private IPsdkRewardedAds _service;
		private Promise<bool> _request;

		#endregion Variables

		#region Events

		public event EventHandler Showing;
		public event EventHandler Viewed, Failed, Closed;

		#endregion Events

		#region Properties

		public bool IsReady {
			get { return PSDK.IsReady && _service.IsAdReady (); }
		}

		#endregion Properties

		#region Class Implementation

		public IPromise<bool> RequestVideo() {
			// Showing fires even when the video is not ready, so listeners such as the banner
			// receive Closed straight after it.
			this.Raise (Showing, null);

			_request = new Promise<bool> ();
			if (!IsReady) {
				return Resolve (false);
			}

			_service.ShowAd ();
			return _request;
		}

		#endregion Class Implementation

		#region PSDKSupportService Implementation

		protected override void Initialize() {
			_service = PSDK.Manager.GetRewardedAdsService ();
			PSDK.EventSystem.onRewardedAdDidClosedWithResultEvent += HandleClosed;
		}

		public override void Dispose() {
			PSDK.EventSystem.onRewardedAdDidClosedWithResultEvent -= HandleClosed;
		}

		#endregion PSDKSupportService Implementation

		#region Utility

		private void HandleClosed(bool succeeded) {
			Resolve (succeeded);
		}

		private IPromise<bool> Resolve(bool succeeded) {
			Debug.LogFormat ("PSDK::Rewarded Video::Result::{0}", succeeded ? "Showed" : "Failed");

			this.Raise (succeeded ? Viewed : Failed, null);
			this.Raise (Closed, null);

			return AttemptResolve.Perform (_request, succeeded);
		}

		#endregion Utility
	}
}
