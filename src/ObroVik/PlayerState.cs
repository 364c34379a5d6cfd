/*
 * Hooks a player-state component into the run lifecycle callbacks of TTBehaviour.
 */
using ObroVik.Core;

namespace ObroVik
{
	/// <summary>
	/// Every override here is empty, so no run event changes anything yet.
	/// </summary>
	public class PlayerState : TTBehaviour
	{
		public override void OnRunEnter()
		{

		}

		public override void OnRunStart()
		{

		}

		public override void OnRunPause()
		{

		}

		public override void OnRunResume()
		{

		}
		public override void OnRunEnd()
		{

		}

		public override void OnRunLose()
		{

		}

		public override void OnRunContinue()
		{

		}

		public override void OnRunExit()
		{

		}

		public override void OnRunStartSwitchLevel()
		{

		}

		public override void OnRunEndSwitchLevel()
		{

		}
	}
}
