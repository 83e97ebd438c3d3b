using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(TrackIT.Droid.DependencyService.AndroidDownloader))]
namespace TrackIT.Droid.DependencyService
{
    public class AndroidDownloader : TrackIT.DependencyServices.IDownloader
    {
        /// <summary>
        /// Saves the file in the app's own external folder, which needs no storage permission, and
        /// hands it to the viewer the device picks for it. A file of the same name is replaced.
        /// </summary>
        public void SaveandOpenFile(byte[] data, string fileName)
        {
            string path = Path.Combine(Android.App.Application.Context.GetExternalFilesDir(null).ToString(), fileName);
            File.WriteAllBytes(path, data);
            Launcher.OpenAsync(new Uri(path));
        }
    }
}
