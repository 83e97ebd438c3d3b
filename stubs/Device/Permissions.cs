// Stand-in for Plugin.Permissions (not served): the device's answers come from
// StandIn.DeviceState.Permissions (all granted unless a test sets them). Written from the app's
// callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using StandIn;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown,
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();
    }

    internal class DevicePermissions : IPermissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(DeviceState.StatusOf(permission));
        }

        /// <summary>The platform asks for a rationale once the user has denied the permission.</summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(DeviceState.StatusOf(permission) == PermissionStatus.Denied);
        }

        /// <summary>The user answers the system's request as DeviceState says.</summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var answers = permissions.Distinct().ToDictionary(permission => permission, DeviceState.StatusOf);
            Console.WriteLine("permissions: " + string.Join(", ", answers.Select(pair => $"{pair.Key} {pair.Value}")));
            return Task.FromResult(answers);
        }

        public bool OpenAppSettings()
        {
            Console.WriteLine("settings: the app's settings page");
            return true;
        }
    }
}
