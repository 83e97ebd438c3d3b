using TrackIT.ViewModels;
using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class AssignmentDetailPage : ContentPage
    {
        /// <summary>
        /// The binding context is set by Prism's AutowireViewModel in XAML.
        /// </summary>
        public AssignmentDetailPage()
        {
            InitializeComponent();
        }
    }
}
