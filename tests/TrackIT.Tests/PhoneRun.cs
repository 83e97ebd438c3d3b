using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Android.App;
using Plugin.Permissions.Abstractions;
using StandIn;
using Xamarin.Forms;
using Xunit;

// Application.Current, DependencyService, the popups and the page on screen are the process's
// own, as on a phone, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrackIT.Tests
{
    /// <summary>
    /// The app on the Android stand-in, as a test class shares it (IClassFixture&lt;PhoneRun&gt;):
    /// a data folder of its own, the start the launcher makes, and the wait for a page.
    /// </summary>
    public class PhoneRun : IDisposable
    {
        public PhoneRun()
        {
            // The server stand-in answers from this process's thread pool, which the app's blocking
            // requests (of the earlier classes' pages too) would otherwise starve for seconds.
            ThreadPool.SetMinThreads(64, 64);
            DeviceState.DataFolder = Path.Combine(Path.GetTempPath(), "trackit-tests", Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Lets the app's late work end (a sign-out navigates a second later, failed requests
        /// sign out) before the next class's data folder is set.
        /// </summary>
        public virtual void Dispose()
        {
            Thread.Sleep(2000);
        }

        /// <summary>
        /// Starts the activity marked MainLauncher, as the launcher does, and waits for the first
        /// page of the app it starts.
        /// </summary>
        public Page Start()
        {
            var launcher = typeof(TrackIT.Droid.SplashActivity).Assembly.GetTypes()
                .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var before = AndroidState.VisiblePage;
            Android.App.Application.Context.StartActivity(launcher);
            return WaitFor(page => page != null && page != before, "a new app's page");
        }

        /// <summary>Waits until the page on screen is a T.</summary>
        public T WaitFor<T>() where T : Page
        {
            return (T)WaitFor(page => page is T, typeof(T).Name);
        }

        public Page WaitFor(Func<Page, bool> shown, string what)
        {
            Page page = null;
            WaitUntil(() => shown(page = AndroidState.VisiblePage), what);
            return page;
        }

        /// <summary>
        /// The device's back button; waits for the page below, one that <paramref name="shown"/>
        /// accepts when given.
        /// </summary>
        public Page Back(Func<Page, bool> shown = null)
        {
            var before = AndroidState.VisiblePage;
            Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed();
            return WaitFor(page => page != before && (shown == null || shown(page)), "the page below");
        }

        /// <summary>What the user answered for the permission, set in its lock as the app reads it.</summary>
        public static void SetPermission(Permission permission, PermissionStatus status)
        {
            lock (DeviceState.Permissions)
            {
                DeviceState.Permissions[permission] = status;
            }
        }

        /// <summary>The addresses the app's launcher opened so far, read in its lock.</summary>
        public static List<Uri> OpenedUris()
        {
            lock (DeviceState.OpenedUris)
            {
                return DeviceState.OpenedUris.ToList();
            }
        }

        /// <summary>A loopback port that nothing listens on.</summary>
        public static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Waits, up to 20 seconds, for what the app does on its own threads.</summary>
        public static void WaitUntil(Func<bool> done, string what)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(20))
                {
                    var alert = AndroidState.Alerts.LastOrDefault();
                    throw new TimeoutException($"Waited for {what}; the screen shows {AndroidState.VisiblePage?.GetType().Name ?? "no page"}; the last alert said {alert?.Message ?? alert?.Title ?? "nothing"}.");
                }
                Thread.Sleep(50);
            }
        }
    }
}
