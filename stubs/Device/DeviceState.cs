// The device stand-in's own controls (no library has this class): the app's data folder, the
// permission statuses the user has given, and the addresses Launcher opened. Tests and the
// Android stand-in use it; the app does not.
using System;
using System.Collections.Generic;
using System.IO;
using Plugin.Permissions.Abstractions;

namespace StandIn
{
    public static class DeviceState
    {
        private static readonly object folderLock = new object();
        private static string dataFolder;

        /// <summary>
        /// The app's data folder: TRACKIT_DATA_DIR, else "appdata" under the current directory.
        /// Setting it (even to the same path) makes Preferences, SecureStorage and the device id
        /// read their files from that folder again.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                lock (folderLock)
                {
                    if (dataFolder == null)
                    {
                        var fromEnvironment = Environment.GetEnvironmentVariable("TRACKIT_DATA_DIR");
                        dataFolder = Path.GetFullPath(string.IsNullOrEmpty(fromEnvironment)
                            ? Path.Combine(Directory.GetCurrentDirectory(), "appdata")
                            : fromEnvironment);
                    }
                    return dataFolder;
                }
            }
            set
            {
                lock (folderLock)
                {
                    dataFolder = Path.GetFullPath(value);
                    Generation++;
                }
            }
        }

        /// <summary>Counts the changes of DataFolder, so the stores know when to read again.</summary>
        internal static int Generation { get; private set; }

        /// <summary>
        /// What the user has answered for each permission; all start granted. A request is
        /// answered with the status set here, and a denied one asks for a rationale.
        /// </summary>
        public static Dictionary<Permission, PermissionStatus> Permissions { get; } = new Dictionary<Permission, PermissionStatus>
        {
            { Permission.Camera, PermissionStatus.Granted },
            { Permission.Storage, PermissionStatus.Granted },
        };

        /// <summary>Every address Launcher.OpenAsync was given, in order.</summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        internal static PermissionStatus StatusOf(Permission permission)
        {
            lock (Permissions)
            {
                return Permissions.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted;
            }
        }
    }
}
