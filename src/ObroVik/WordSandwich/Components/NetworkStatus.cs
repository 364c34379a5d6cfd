/*
 * NetworkCheck maps NotReachable to NotConnected and every other reachability to Connected.
 */
namespace ObroVik.WordSandwich.Components
{
    public enum NetworkStatus
    {
        Connected,
        NotConnected
    }
}
