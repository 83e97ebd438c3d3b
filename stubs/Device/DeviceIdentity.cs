// Stand-in for Plugin.DeviceInfo (not served): the device id, made once and kept in the app's
// data folder (device.txt), so it stays the same across restarts. Written from the app's callers.
using System;
using Plugin.DeviceInfo.Abstractions;
using StandIn;

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Id { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceIdentity();
    }

    internal class DeviceIdentity : IDeviceInfo
    {
        private static readonly KeyValueFile store = new KeyValueFile("device.txt");

        public string Id => store.GetOrAdd("Id", () => Guid.NewGuid().ToString("N").Substring(0, 16));
    }
}
