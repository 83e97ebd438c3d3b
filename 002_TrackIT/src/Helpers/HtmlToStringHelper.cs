/*
 * Lazy singleton that turns HTML content into plain text.
 */
using System;
using System.Web;

namespace TrackIT.Helpers
{
    public class HtmlToStringHelper
    {
        private static HtmlToStringHelper instance;

        HtmlToStringHelper()
        {
        }

        public static HtmlToStringHelper Instance
        {
            get
            {
                return instance ?? (instance = new HtmlToStringHelper());
            }
        }

        public string HtmlToString(string htmlContent)
        {

            // Entities are decoded before tags are removed, so an encoded "&lt;b&gt;" also becomes
            // a tag and is stripped; the lazy pattern removes each "<...>" span, including spans
            // across lines.
            return System.Text.RegularExpressions.Regex.Replace(HttpUtility.HtmlDecode(htmlContent), @"<(.|\n)*?>", string.Empty);
        }

    }
}
