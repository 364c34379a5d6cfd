using UnityEngine;

namespace ObroVik.WordSandwich.Components
{
    /// <summary>
    /// Follows the device's internet reachability once per frame.
    /// </summary>
    public class NetworkCheck : MonoBehaviour
    {
        public NetworkStatus Status { get; private set; }

        /// <summary>
        /// Returns this so a call can be chained onto creation; the status is valid at once.
        /// </summary>
        public NetworkCheck Initialize()
        {
            Status = ReadStatus();
            Debug.Log("Network Check::Status::" + Status);
            return this;
        }

        void Update()
        {
            var status = ReadStatus();
            if (status != Status)
            {
                Debug.Log("Network Check::Status::" + status);
            }
            Status = status;
        }

        static NetworkStatus ReadStatus()
        {
            return Application.internetReachability == NetworkReachability.NotReachable ? NetworkStatus.NotConnected : NetworkStatus.Connected;
        }
    }
}
