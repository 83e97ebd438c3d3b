/*
 * XAML value converters for menu entries turn a bool active flag into a text color and into an
 * image file name. Both fall back to the inactive result when the value is not a bool, and neither
 * converts back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TrackIT.Converters
{
    public class ConvertMenuStyle : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null or non-bool value throws on the cast and lands in the empty catch, so the
                // fallback color below is returned.
                return (bool)value ? Color.FromHex("#ffffff") : Color.FromHex("#deffffff");
            }
            catch (Exception)
            { }
            return Color.FromHex("#deffffff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ChangeImageStyle : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            bool isActive = false;
            var label = parameter as Label;
            // The file stem is the label text lowercased with spaces removed, e.g. "My Tickets"
            // gives "mytickets". The parameter must be a Label with text, because this line runs
            // before the try.
            var name = label.Text.ToLower().Replace(" ", string.Empty);

            try
            {
                isActive = (bool)value;
                // Any support entry uses the support icon
                if (label.Text.Contains("Support"))
                {
                    return isActive ? "support_active.png" : "support_inactive.png";
                }
                // Example: stem "mytickets" with true gives "mytickets_active.png", with false
                // "mytickets_inactive.png".
                return isActive ? name + "_active.png" : name + "_inactive.png";
            }
            catch (Exception)
            { }
            return name + "_inactive.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
