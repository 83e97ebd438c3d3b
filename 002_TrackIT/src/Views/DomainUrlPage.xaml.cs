/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomainUrlPage : ContentPage
    {
        public DomainUrlPage()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
