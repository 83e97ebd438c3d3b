/*
 * Xamarin.Forms page whose constructor just builds the controls declared in its XAML.
 */
using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
