using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// The search form and one result list per module; SearchPageViewModel shows the list of
        /// the module searched.
        /// </summary>
        public SearchPage()
        {
            InitializeComponent();
        }
    }
}
