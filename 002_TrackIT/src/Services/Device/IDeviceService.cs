using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;

namespace TrackIT.Services.Device
{
    /// <summary>
    /// The id returned by RegisterDevice must be stored locally, because DeviceStatus and
    /// UnRegisterDevice depend on it.
    /// </summary>
    public interface IDeviceService
    {
        /// <summary>
        /// Registers a new device with the HelpDesk Anywhere service.
        /// </summary>
        /// <returns>Device Registration info including the HelpDesk Anywhere id.  The id should be registered locally to check on device status or to unregister device.</returns>
        DeviceInfo RegisterDevice();

        /// <summary>
        /// Unregisters a device.
        /// </summary>
        /// <returns>True if the device was unregistered.  False if was not registered or the call failed.</returns>
        bool UnRegisterDevice();

        /// <summary>
        /// Gets a device's info that was registered as HelpDesk Anywhere device.
        /// </summary>
        /// <returns></returns>
        DeviceInfo DeviceStatus();
    }
}
