using Xamarin.Forms;

namespace TrackIT.Views
{
    /// <summary>
    /// The change-management section of TicketDetailPage; it binds the page's TicketDetailPageViewModel,
    /// which it inherits.
    /// </summary>
    public partial class TicketChangeSectionView : ContentView
    {
        public TicketChangeSectionView()
        {
            InitializeComponent();
        }
    }
}
