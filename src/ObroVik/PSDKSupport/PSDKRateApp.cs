/*
 * Opens the SDK rate-the-app prompt. If the rate service was not obtained at initialization, Show
 * logs a warning and returns false.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;
using ObroVik.Core;
using ObroVik.Core.Utilities;

namespace ObroVik.PSDKSupport {
	public class PSDKRateApp : PSDKSupportService {
		#region Variables

		private IPsdkRateUs _service;

		#endregion Variables

		#region PSDKSupportService Implementation

		protected override void Initialize() {
			_service = PSDK.Manager.GetRateUs ();
		}

		#endregion PSDKSupportService Implementation

		#region Class Implementation

		public bool Show() {
			if (_service == null) {
				return HandleNotInitialized ();
			}

			_service.Show ();
			// True means only that the prompt was requested.
			return true;
		}

		private bool HandleNotInitialized() {
			Debug.LogWarning ("PSDK::Rate Application::Service Missing");
			return false;
		}

		#endregion Class Implementation
	}
}
