// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res of Xamarin.Android
// (Mono.Android): the context and the resource shapes TrackIT.Droid uses. The app's external files
// folder is a folder under the device stand-in's data folder.
using System;
using System.IO;
using Android.App;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public Res.AssetManager Assets { get; } = new Res.AssetManager();

        public Res.Resources Resources { get; } = new Res.Resources();

        public Res.Resources.Theme Theme { get; } = new Res.Resources.Theme();

        /// <summary>
        /// The app's own folder on external storage (StandIn.DeviceState.DataFolder/external-files),
        /// or its subfolder for the given type; created if missing, as Android does.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            string folder = Path.Combine(StandIn.DeviceState.DataFolder, "external-files", type ?? "");
            Directory.CreateDirectory(folder);
            return new Java.IO.File(folder);
        }

        public void StartActivity(Type type)
        {
            Activity.Launch(type);
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
    }

    public class Resources : Java.Lang.Object
    {
        public class Theme : Java.Lang.Object
        {
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray();
        }
    }

    public class TypedArray : Java.Lang.Object
    {
        public void Recycle()
        {
        }
    }
}
