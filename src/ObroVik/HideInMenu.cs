/*
 * Keeps the target visible only inside a run. It starts hidden, is shown on entering a run and
 * hidden on leaving it. Every other run callback leaves it unchanged.
 */
using UnityEngine;

namespace ObroVik {
	public class HideInMenu : TTBehaviour {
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
			target.SetActive (true);
		}

		public override void OnRunExit() {
			target.SetActive (false);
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
