using Prism.Navigation;
using TrackIT.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Services;
using ImageCircle.Forms.Plugin.Abstractions;
using TrackIT.Renderers;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentDetailPage : ContentPage
    {
    }
}
