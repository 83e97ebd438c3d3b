using Android.App;
using Android.Content.PM;
using Android.OS;
using Prism;
using Prism.Ioc;

namespace TrackIT.Droid
{
    /// <summary>
    /// The app's one screen after the splash: Xamarin.Forms draws every page inside it.
    /// </summary>
    [Activity(Label = "Track-It!", Icon = "@mipmap/logo", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Init registers the head's renderers, effects and DependencyService classes, which
            // App uses from its first line on.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App(new AndroidInitializer()));
        }
    }

    /// <summary>
    /// The head hands its platform services to the shared code through DependencyService, so it
    /// registers nothing with the container.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
