using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class TicketDetailPage : ContentPage
    {
    }
}
