using System;
using System.Globalization;
using TrackIT.Helpers;
using Xamarin.Forms;

namespace TrackIT.Converters
{
    /// <summary>
    /// Shows HTML text (a solution's body) as plain text.
    /// </summary>
    public class StringStripHTMLTags : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string html ? HtmlToStringHelper.Instance.HtmlToString(html) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// With the parameter "u" the text is upper case, both ways, so the text shown is the text the
    /// view model holds.
    /// </summary>
    public class StringCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToCase(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToCase(value, parameter);
        }

        static object ToCase(object value, object parameter)
        {
            return value is string text && "u".Equals(parameter) ? text.ToUpper() : value;
        }
    }
}
