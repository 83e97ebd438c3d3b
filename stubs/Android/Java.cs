// Stand-in for Java.Lang.Object and Java.IO.File of Xamarin.Android (Mono.Android): plain .NET
// shapes for the members TrackIT.Droid calls; there is no Java VM behind them.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of every platform object. Dispose(bool) is the hook renderers override.
    /// </summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.IO
{
    /// <summary>
    /// A path on the device's file system; ToString gives the path, as on Android.
    /// </summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = path;
        }

        public string AbsolutePath { get; }

        public override string ToString() => AbsolutePath;
    }
}
