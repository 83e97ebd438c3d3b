/*
 * Xamarin.Forms page with compiled XAML; its constructor builds the layout, then sets
 * HideBackButton, the property ICanHideBackButton requires.
 */
using TrackIT.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketsPage : ContentPage, ICanHideBackButton
    {
        public TicketsPage()
        {
            InitializeComponent();
            // Every new instance starts with the flag true.
            HideBackButton = true;
        }

        public bool HideBackButton { get; set; }
    }
}
