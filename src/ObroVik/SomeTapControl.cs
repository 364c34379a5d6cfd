/*
 * Concrete ATapControl whose run-lifecycle overrides all have empty bodies. Taps arrive in OnTap
 * through ATapControl.TouchStart. OnTap checks IsPlaying and has no further effect either way.
 */
namespace ObroVik
{
    public class SomeTapControl : ATapControl
    {

        public override void OnRunEnter()
        {

        }

        public override void OnRunStart()
        {

        }

        public override void OnRunEnd()
        {

        }

        public override void OnRunExit()
        {

        }

        public override void OnRunPause()
        {

        }

        public override void OnRunResume()
        {

        }

        public override void OnRunContinue()
        {

        }

        public override void OnRunLose()
        {

        }

        public override void OnRunStartSwitchLevel()
        {

        }

        public override void OnRunEndSwitchLevel()
        {

        }

        protected override void OnTap()
        {
            if (!IsPlaying()) return;
        }
    }
}
