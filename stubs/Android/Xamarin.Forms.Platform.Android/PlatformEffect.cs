// Stand-in for PlatformEffect of Xamarin.Forms.Platform.Android (the Android platform assembly,
// which no registry serves for this machine): the base of the head's effects, on Android's views.
// No renderer runs here, so no effect is attached to a native view; Forms.Init still registers the
// exported effects and a RoutingEffect resolves to them.
namespace Xamarin.Forms.Platform.Android
{
    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }
}
