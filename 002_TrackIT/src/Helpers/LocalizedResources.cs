/*
 * Lock-guarded singleton that looks up strings in the shared resource set using the culture built
 * from the user's stored language. The culture is captured at construction, so SetLanguage must be
 * called after that stored language changes for later lookups to follow it.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Xamarin.Forms;

namespace TrackIT.Helpers
{
    public class LocalizedResources
    {
        /// <summary>
        /// Stays null off iOS and Android, in which case ResourceManager uses the current UI
        /// culture.
        /// </summary>
        CultureInfo CurrentCultureInfo;
        const string ResourceId = "TrackIT.Resources.GenResources";
        private static LocalizedResources _instance;

        public static LocalizedResources Instance
        {
            get
            {
                // lockObj is set by the static initializers before any static member runs, so the
                // lock object is never null here.
                lock (lockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new LocalizedResources();
                    }
                    return _instance;
                }

            }
        }

        static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(() =>
           new ResourceManager(ResourceId, typeof(LocalizedResources).GetTypeInfo().Assembly));
        static object lockObj = new object();

        public string GetString(string locString)
        {
            // Returns null for a missing key; unlike TranslateExtension, it does not fall back to
            // the key text.
            return ResMgr.Value.GetString(locString, CurrentCultureInfo);
        }

        private LocalizedResources()
        {
            if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Android")
                CurrentCultureInfo = new CultureInfo(AuthManager.Instance.GetLanguage());
        }

        /// <summary>
        /// Set the language as user's preferred language.
        /// </summary>
        public void SetLanguage()
        {
            if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Android")
                CurrentCultureInfo = new CultureInfo(AuthManager.Instance.GetLanguage());
        }
    }
}
