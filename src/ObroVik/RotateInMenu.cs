/*
 * Spins a target object about its local Y axis while IsInMenu reports true, and hides the target
 * for the length of a run. Start restores the time scale to 1 and shows the target. Of the run
 * callbacks, only enter and exit do anything.
 */
using UnityEngine;

namespace ObroVik
{
	public class RotateInMenu : TTBehaviour
	{
		public GameObject target;
		float rotateY;
		
		void Start() {
			Time.timeScale = 1;
			rotateY = 0;
			target.SetActive(true);
		}

		public override void OnRunEnter() {
			target.SetActive(false);
		}
		
		public override void OnRunExit() {
			target.SetActive(true);
		}
		
		public void FixedUpdate() {
			if (!IsInMenu())
			{
				return;
			}
			
			// At -45 degrees per second and a 0.02 s fixed step, rotateY drops by 0.9 each tick.
			var curSpeed = -45f;
			var moveVal = curSpeed * Time.fixedDeltaTime;
			rotateY += moveVal;
			var angle = target.transform.localEulerAngles;
      		target.transform.localEulerAngles = new Vector3(angle.x, rotateY, angle.z);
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
	}
}
