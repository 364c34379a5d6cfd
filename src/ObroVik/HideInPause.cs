/*
 * Hides the target at start and toggles it only on pause and resume. Pausing hides it and resuming
 * shows it. Nothing shows it before the first resume.
 */
using UnityEngine;

namespace ObroVik {
	public class HideInPause : TTBehaviour {
		#region Variables

		/// <summary>
		/// Start dereferences this, so it must be assigned before the object starts.
		/// </summary>
		public GameObject target;

		#endregion Variables

		#region Messages
		
		private void Start() {
			target.SetActive (false);
		}

		#endregion Messages

		#region TTBehaviour Implementation

		public override void OnRunEnter() {
		}

		public override void OnRunExit() {
		}

		public override void OnRunStart() {
		}

		public override void OnRunPause() {
			target.SetActive (false);
		}

		public override void OnRunResume() {
			target.SetActive (true);
		}

		public override void OnRunEnd() {
		}

		public override void OnRunLose() {
		}

		public override void OnRunContinue() {
		}

		public override void OnRunStartSwitchLevel() {
		}

		public override void OnRunEndSwitchLevel() {
		}

		#endregion TTBehaviour Implementation
	}
}
