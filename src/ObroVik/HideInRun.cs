/*
 * Mirrors HideInMenu. The target starts visible, is hidden on entering a run and shown again on
 * leaving it. Every other run callback leaves it as it is.
 */
using UnityEngine;

namespace ObroVik {
	public class HideInRun : TTBehaviour {
		#region Variables

		/// <summary>
		/// Start dereferences this, so it must be assigned before the object starts.
		/// </summary>
		public GameObject target;

		#endregion Variables

		#region Messages
		
		private void Start() {
			target.SetActive (true);
		}

		#endregion Messages

		#region TTBehaviour Implementation

		public override void OnRunEnter() {
			target.SetActive (false);
		}

		public override void OnRunExit() {
			target.SetActive (true);
		}

		public override void OnRunStart() {
		}

		public override void OnRunPause() {
		}

		public override void OnRunResume() {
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
