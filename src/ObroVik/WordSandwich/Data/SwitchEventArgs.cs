/*
 * Event data that carries a single SwitchState value, fixed at construction.
 */
namespace ObroVik.WordSandwich.Data
{
	public class SwitchEventArgs : System.EventArgs
	{
		public readonly SwitchState State;
		public SwitchEventArgs(SwitchState state)
		{
			State = state;
		}
	}
}
