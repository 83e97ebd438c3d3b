/*
 * Carries a device's MAC address, its name and an integer registration status.
 */
namespace TrackIT.Models
{
    public class DeviceInfo
    {
        public string DeviceMACAddress { get; set; }
        public string DeviceName { get; set; }
        public int RegistrationStatus { get; set; }
    }
}
