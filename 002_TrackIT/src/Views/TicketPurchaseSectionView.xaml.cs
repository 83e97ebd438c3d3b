using Xamarin.Forms;

namespace TrackIT.Views
{
    /// <summary>
    /// The purchase section of TicketDetailPage; it binds the page's TicketDetailPageViewModel,
    /// which it inherits.
    /// </summary>
    public partial class TicketPurchaseSectionView : ContentView
    {
        public TicketPurchaseSectionView()
        {
            InitializeComponent();
        }
    }
}
