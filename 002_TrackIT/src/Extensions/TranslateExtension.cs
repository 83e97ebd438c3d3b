/*
 * XAML markup extension that treats Text as a key into the shared resource set and returns the
 * localized string, or the key itself when no entry exists.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Xamarin.Forms.Xaml;
using TrackIT.Helpers;
using Xamarin.Forms;

namespace TrackIT.Extensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "TrackIT.Resources.GenResources";

        /// <summary>
        /// Built on first lookup and shared by every instance of the extension.
        /// </summary>
        static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(() =>
             new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public TranslateExtension()
        {
            // On other platforms ci stays null, so ResourceManager uses the current UI culture.
            if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Android")
                ci = new CultureInfo(AuthManager.Instance.GetLanguage());
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Null Text yields an empty string rather than null.
            if (Text == null)
                return "";
            string translated = ResMgr.Value.GetString(Text, ci);
            if (translated == null)
                translated = Text;
            return translated;
        }
    }
}
