using System;
using System.Globalization;
using Xamarin.Forms;

[assembly: Dependency(typeof(TrackIT.Droid.DependencyService.AndroidSystemSettingsHelper))]
namespace TrackIT.Droid.DependencyService
{
    public class AndroidSystemSettingsHelper : TrackIT.DependencyServices.ISystemSettingsHelper
    {
        /// <summary>
        /// The callers convert to local time first; this writes the short date and time in the
        /// device's language settings.
        /// </summary>
        public string GetLocalDateTimeToString(DateTime DateTime)
        {
            return DateTime.ToString("g", CultureInfo.CurrentCulture);
        }
    }
}
