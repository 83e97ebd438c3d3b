// Stand-in for Android.App of Xamarin.Android (Mono.Android): activities, the activity attribute,
// the application context and AlertDialog. There is no Android system here: StartActivity creates
// the activity and calls its OnCreate on the calling thread, and RunOnUiThread runs the action
// there too. As on a phone, the app's local application data is in its own data folder.
using System;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void RunOnUiThread(Action action)
        {
            action();
        }

        public virtual void Finish()
        {
        }

        /// <summary>
        /// Creates the activity of the given type and gives it OnCreate, as the system does when
        /// an intent starts it, with Environment.SpecialFolder.LocalApplicationData (XDG_DATA_HOME)
        /// in the app's data folder.
        /// </summary>
        internal static Activity Launch(Type type)
        {
            Directory.CreateDirectory(StandIn.DeviceState.DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", StandIn.DeviceState.DataFolder);
            var activity = (Activity)Activator.CreateInstance(type);
            Console.WriteLine($"activity: {type.Name}");
            activity.OnCreate(null);
            return activity;
        }
    }

    /// <summary>
    /// The application object; Context is the application context the app's code may keep.
    /// </summary>
    public class Application : Context
    {
        private static readonly Application current = new Application();

        public static Context Context => current;
    }

    public class AlertDialog : Java.Lang.Object
    {
        private readonly string title;

        private AlertDialog(string title)
        {
            this.title = title;
        }

        /// <summary>Nothing dismisses the dialog here, so the event never fires and keeps no handler.</summary>
        public event EventHandler DismissEvent
        {
            add { }
            remove { }
        }

        public void Show()
        {
            Console.WriteLine($"dialog: {title}");
        }

        public class Builder
        {
            private string title;

            public Builder(Context context)
            {
            }

            public Builder SetView(View view) => this;

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => this;

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => this;

            public AlertDialog Create() => new AlertDialog(title);
        }
    }
}
