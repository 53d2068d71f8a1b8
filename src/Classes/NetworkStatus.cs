/*
 * Reports whether any network connection is available, returning the platform's availability check
 * as a boolean.
 */
namespace ZallaLix.App.Classes
{
    public static class NetworkStatus
    {
        public static bool GetStatus ()
        {
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable ()) {
                return true;
            }
            else {
                return false;
            }
        }
    }
}
