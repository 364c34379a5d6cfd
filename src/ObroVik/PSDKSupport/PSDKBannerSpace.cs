/*
 * Shows and hides the banner advert around other ads. The banner is hidden while a full-screen
 * advert or reward video is requested and shown again when it closes. Before each show, the
 * registered cancel callbacks are asked in order, and the first that returns true hides the banner
 * instead. Cancel hides the banner and registers a callback that always returns true, so every
 * later Show keeps it hidden.
 */
using System.Collections.Generic;
using TabTale.Plugins.PSDK;
using ObroVik.Core.Utilities;
using UnityEngine;

namespace ObroVik.PSDKSupport {
	public class PSDKBannerSpace : PSDKSupportService {
		#region Variables

		private IPsdkBanners _service;
		private List<RequestBannerCancel> _cancel_requests;

		#endregion Variables

		#region PSDKService Implementation

		protected override void Initialize() {
			_cancel_requests = new List<RequestBannerCancel> ();
			_service = PSDK.Manager.GetBannersService ();

			PSDK.AdvertDisplay.AdvertRequested += (sender, args) => Hide ();
			PSDK.AdvertDisplay.AdvertClosed += (sender, args) => Show ();
			
			PSDK.RVDisplay.Showing += (sender, args) => Hide ();
			PSDK.RVDisplay.Closed += (sender, args) => Show ();
		}
		
		#endregion PSDKService Implementation

		#region Class Definitions

		public delegate bool RequestBannerCancel();

		#endregion Class Definitions

		#region Class Implementation

		/// <summary>
		/// Duplicates are allowed, and RemoveCancel removes only the first matching occurrence.
		/// </summary>
		public void AddCancel(RequestBannerCancel cancel) {
			_cancel_requests.Add (cancel);
		}

		public void RemoveCancel(RequestBannerCancel cancel) {
			_cancel_requests.Remove (cancel);
		}

		public void Cancel() {
			Hide ();
			AddCancel (CancelBanners);
		}

		public bool Show() {
			Debug.Log ("PSDK::Banner::Show Requested");
			if (CancelRequested ()) {
				Hide ();
				return false;
			}

			bool result = _service.Show ();
			Debug.LogFormat ("\tShow Successful::{0}", result);
			return result;
		}

		/// <summary>
		/// Returns whether the service was initialized, not whether hiding succeeded.
		/// </summary>
		public bool Hide() {
			Debug.Log ("PSDK::Banner::Hide");
			if (Initialized) {
				_service.Hide ();
			}

			return Initialized;
		}

		private bool CancelRequested() {
			foreach (RequestBannerCancel cancel in _cancel_requests) {
				if (!cancel ()) {
					continue;
				}
				Debug.Log ("PSDK::Banner::Cancel Requested");
				return true;
			}

			return false;
		}

		private bool CancelBanners() {
			return true;
		}

		#endregion Class Implementation
	}
}
