/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguagePage : ContentPage
    {
        public LanguagePage()
        {
            // Builds the XAML-declared content; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
