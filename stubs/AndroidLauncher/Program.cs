// Stand-in for the Android launcher (the system part that starts an app when its icon is tapped),
// on the Android stand-in: starts the activity of TrackIT.Droid marked [Activity(MainLauncher =
// true)] as the system does, lets the app print what it shows, and hands each line read from
// standard input to the scanner stand-in as a scanned barcode (CODE_128). Runs until stopped
// (Ctrl-C), after the end of its input too, so that the app runs on when nothing is typed.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using ZXing;

namespace AndroidLauncher
{
    public static class Program
    {
        public static void Main()
        {
            var app = Assembly.Load("TrackIT.Droid");
            var launcherActivity = app.GetTypes().Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.Context.StartActivity(launcherActivity);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                StandIn.Camera.Scan(line, BarcodeFormat.CODE_128);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
