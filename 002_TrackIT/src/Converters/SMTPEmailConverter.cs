/*
 * XAML one-way converter that strips a leading brace-delimited tag from a string value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TrackIT.Converters
{
    public class SMTPEmailConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue)
            {
                if (!String.IsNullOrEmpty(stringValue))
                {
                    if (stringValue.Contains("}"))
                     {
                        // Keeps the text between the first and any second '}', e.g. "{tag}name"
                        // gives "name" and "abc}" gives an empty string.
                        return stringValue.Split('}')[1];
                    }
                }
            }
            // Strings without '}' and empty strings pass through unchanged; non-string values give
            // null.
            return value as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
