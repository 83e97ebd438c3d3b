/*
 * Static holder for version strings; AppVersion is set once, in the static constructor, from the
 * installed app's version.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TrackIT.Helpers
{
    public static class VersionHelper
    {
        public readonly static string AppVersion;
        public static string WebAPIVersion = "20.19.02";
        static VersionHelper()
        {
            AppVersion = "20.19.01";
            // Keeps the text before the last dot, e.g. "2.3.4" becomes "2.3".
            AppVersion = AppInfo.VersionString.Substring(0, AppInfo.VersionString.LastIndexOf('.'));
        }
    }
}
