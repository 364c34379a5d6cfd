/*
 * Overrides ten run-lifecycle hooks from TTBehaviour: enter, start, pause, resume, end, lose,
 * continue, exit and both level-switch steps. All ten have empty bodies, so none of them acts.
 */
using UnityEngine;
namespace ObroVik {
    public class TTStatisticsManager : TTBehaviour {
        public override void OnRunEnter() {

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

        public override void OnRunExit() {

        }

        public override void OnRunStartSwitchLevel() {

        }

        public override void OnRunEndSwitchLevel() {

        }
    }
}
