using Prism.Autofac.Forms;
using Prism.AppModel;
using Prism.Commands;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using TrackIT.Services;
using TrackIT.Pages;
using Rg.Plugins.Popup.Services;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Permissions.Abstractions;

using TrackIT.Domain;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentDetailPage : ContentPage
    {
        /// <summary>
        /// Page holds no logic; search, status filter, refresh and selection bind to the view model
        /// set as BindingContext.
        /// </summary>
        public AssignmentDetailPage()
        {
            // Must run first: it builds the XAML tree, which is compiled in at build time.
            InitializeComponent();
        }
    }
}
