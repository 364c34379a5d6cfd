/*
 * Shares a screenshot through the SDK share service using the caption's subject, body, URL and
 * headline. Initialize fetches the service once, and Screenshot writes a native log entry on every
 * call before checking for the service.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;
using ObroVik.PSDKSupport;

namespace ObroVik.PSDKSupport {
	public class PSDKShare : PSDKSupportService {
		#region Variables

		private IPsdkShare _service;

		#endregion Variables

		#region Class Implementation

		public void Screenshot(ShareCaption caption) {
			PsdkUtils.NativeLog ("Sharing Screenshot");
			if (_service == null) {
				return;
			}
			_service.ShareWithImage (caption.Subject, caption.Body, caption.URL, caption.Headline);
		}

		#endregion Class Implementation

		#region PSDKSupportService Implementation

		/// <summary>
		/// A missing service is logged here, and Screenshot then shares nothing.
		/// </summary>
		protected override void Initialize() {
			_service = PSDK.Manager.GetShare ();
			if (_service == null) {
				PsdkUtils.NativeLog ("!!!Warning::PSDK::Share::Initialized Failed");
			}
		}

		#endregion PSDKSupportService Implementation
	}
}
