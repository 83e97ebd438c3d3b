/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled, with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportsPage : ContentPage
    {
        public SupportsPage()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
