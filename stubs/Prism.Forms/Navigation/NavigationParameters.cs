// Stand-in for Prism's NavigationParameters (Prism is not served): the values handed to the pages
// that navigation shows, used as a Dictionary<string, object>. Written from the app's callers only.
using System;
using System.Collections.Generic;

namespace Prism.Navigation
{
    public class NavigationParameters : Dictionary<string, object>
    {
        public NavigationParameters()
        {
        }

        /// <summary>Reads a query string such as "k=v&amp;k2=v2"; each value is a string.</summary>
        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                this[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
        }
    }
}
