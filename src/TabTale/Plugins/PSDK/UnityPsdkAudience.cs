/*
 * Implements the audience service with fixed answers: setup returns true, age is 0, mode is
 * CHILDREN, and the setter and event do nothing.
 */
namespace TabTale.Plugins.PSDK
{
	public class UnityPsdkAudience : IPsdkAudience, IPsdkService
	{
		public bool Setup()
		{
			return true;
		}
		
		public IPsdkAudience GetImplementation()
		{
			return this;
		}

		public void SetBirthYear(int birthYear)
		{
		}
	
		public int GetAge()
		{
			return 0;
		}

		public PSDKAudienceMode GetAudienceMode()
		{
			return PSDKAudienceMode.CHILDREN;
		}

		public void psdkStartedEvent()
		{
		}
	}
}
