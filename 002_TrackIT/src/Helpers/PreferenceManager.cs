/*
 * Static wrapper over device preferences in which every value is stored as its ToString() text,
 * e.g. true is saved as "True", so readers must parse it back.
 */
using System.Collections.Generic;
using Xamarin.Essentials;

namespace TrackIT.Helpers
{
    public static class PreferenceManager
    {
        public static void SetPrefernce<T>(string key, T value)
        {
            // A null value throws here.
            Preferences.Set(key, value.ToString());
        }

        public static void RemovePrefernce(string key)
        {
            Preferences.Remove(key);
        }

        public static void ClearAllPrefernce()
        {
            Preferences.Clear();
        }
    }
}
