/*
 * Lazy singleton that formats the hardware address of a wireless network interface as
 * colon-separated hex bytes.
 */
using System.Net.NetworkInformation;
using System.Text;

namespace TrackIT.Helpers
{
    public class DeviceManager
    {
        private static DeviceManager instance;

        DeviceManager()
        {
        }

        public static DeviceManager Instance
        {  
            get
            {  
                // Created on first access, with no locking.
                return instance ?? (instance = new DeviceManager());
            }
        }


        public string GetMacAddress()
        {
            IPGlobalProperties.GetIPGlobalProperties();
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            StringBuilder sb = new StringBuilder();

            // The builder is cleared for each wireless adapter, so when several exist only the
            // last one's address is returned.
            foreach (NetworkInterface adapter in nics)
            {
                // Only read the address of wireless interfaces.
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    var physicalAddress = adapter.GetPhysicalAddress().GetAddressBytes();
                    sb.Clear();
                    for (var i = 0; i < physicalAddress.Length; i++)
                    {
                        // Each byte becomes two uppercase hex digits plus a colon, e.g. bytes 0A
                        // and 1B give "0A:1B:" before the final trim.
                        sb.Append(physicalAddress[i].ToString("X2") + ":");
                    }
                    if (sb.Length > 0)
                        sb.ToString().Remove(sb.Length - 1);
                }
            }
            // No wireless adapter, or one with an empty address, yields an empty string.
            if (sb.Length == 0)
                return string.Empty;
            // Drops the trailing colon, e.g. "0A:1B:" becomes "0A:1B".
            return sb.ToString().Remove(sb.Length - 1);
        }

    }
}
