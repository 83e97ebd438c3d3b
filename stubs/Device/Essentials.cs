// Stand-in for the Xamarin.Essentials members the app calls (the served netstandard build throws
// on each of them): this machine plays the device. Preferences and SecureStorage keep their values
// in files in the app's data folder (StandIn.DeviceState.DataFolder); the network is up; Launcher
// records and prints what it would open; the screen stays upright. Written from the app's callers.
// DeviceDisplay.ScreenMetrics* are the pre-1.0 names two view models use.
using System;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly KeyValueFile store = new KeyValueFile("preferences.txt");

        public static bool ContainsKey(string key)
        {
            return store.Get(key) != null;
        }

        public static string Get(string key, string defaultValue)
        {
            return store.Get(key) ?? defaultValue;
        }

        public static void Set(string key, string value)
        {
            store.Set(key, value);
        }

        public static void Remove(string key)
        {
            store.Remove(key);
        }

        public static void Clear()
        {
            store.Clear();
        }
    }

    public static class SecureStorage
    {
        private static readonly KeyValueFile store = new KeyValueFile("securestorage.txt");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(store.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return store.Remove(key);
        }
    }

    public enum NetworkAccess
    {
        Internet,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public static class AppInfo
    {
        /// <summary>The installed package's version name; VersionHelper keeps "20.19.01" of it.</summary>
        public static string VersionString => "20.19.01.0";
    }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            lock (DeviceState.OpenedUris)
            {
                DeviceState.OpenedUris.Add(uri);
            }
            Console.WriteLine($"launcher: {uri}");
            return Task.CompletedTask;
        }
    }

    public enum ScreenOrientation
    {
        Portrait,
        Landscape,
    }

    public struct ScreenMetrics
    {
        public ScreenMetrics(ScreenOrientation orientation)
        {
            Orientation = orientation;
        }

        public ScreenOrientation Orientation { get; }
    }

    public class ScreenMetricsChangedEventArgs : EventArgs
    {
        public ScreenMetrics Metrics { get; }
    }

    public static class DeviceDisplay
    {
        public static ScreenMetrics ScreenMetrics => new ScreenMetrics(ScreenOrientation.Portrait);

        /// <summary>The screen never turns, so the event never fires and keeps no handler.</summary>
        public static event EventHandler<ScreenMetricsChangedEventArgs> ScreenMetricsChanged
        {
            add { }
            remove { }
        }
    }
}
