// Stand-in for Android.OS.Bundle, Android.Runtime.ResourceIdManager and Android.Net.Uri of
// Xamarin.Android (Mono.Android). No Android package is built here, so the resource designer's
// ids are final and UpdateIdValues has nothing to update.
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
    }
}
