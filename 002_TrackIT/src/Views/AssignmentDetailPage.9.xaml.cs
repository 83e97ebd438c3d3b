using Rg.Plugins.Popup.Services;
using TrackIT.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentDetailPage : ContentPage
    {
        /// <summary>
        /// Has no binding context of its own; Prism autowires the view model from the XAML.
        /// </summary>
        public AssignmentDetailPage()
        {
            // Must run first so the XAML bindings and behaviors exist.
            InitializeComponent();
        }
    }
}
