/*
 * Launcher activity that shows the splash theme, waits one second on a thread-pool thread, then
 * opens MainActivity and finishes itself; NoHistory keeps it off the back stack.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using System.Threading;

namespace TrackIT.Droid
{
    [Activity(Label = "Track-It!", Icon = "@mipmap/logo", Theme = "@style/splashTheme", MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The wait runs off the main thread so the splash window keeps drawing while it lasts.
            ThreadPool.QueueUserWorkItem(o => LoadActivity());
        }

        private void LoadActivity()
        {
            Thread.Sleep(1000);

            RunOnUiThread(() =>
            {
                StartActivity(typeof(MainActivity));
                Finish();
            });
        }
    }
}
