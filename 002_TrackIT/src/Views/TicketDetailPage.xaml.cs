using Xamarin.Forms;
using TrackIT.Renderers;
using TrackIT.ViewModels;

namespace TrackIT.Views
{
    public partial class TicketDetailPage : ContentPage
    {
        public TicketDetailPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Handlers are attached here and detached in OnDisappearing, so each appearance
            // subscribes only once and a hidden page keeps no subscriptions.
            ExpandableView.IsExpandChanged += IsExpandChangedHandler;
            ChangeExpandableView.IsExpandChanged += IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged += IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged += IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged += IsExpandChangedHandler;
            AssignmentExpandableView.IsExpandChanged += IsExpandChangedHandler;
            PurchaseExpandableView.IsExpandChanged += IsExpandChangedHandler;
            GetRotationRatio(GIArrow);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            ChangeExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            AssignmentExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            PurchaseExpandableView.IsExpandChanged -= IsExpandChangedHandler;
        }

        private async void GetRotationRatio(Image image, ExpandChangedEventArgs e = null)
        {
            // A null e comes only from OnAppearing, which sets the general-info arrow to 90
            // degrees at once, with no animation, before any expand event has arrived.
            if (e == null)
            {
                image.Rotation = 90;
                return;
            }
            // The arrow points at 90 degrees while its section is open and 0 while it is closed,
            // and the turn animates over 250 ms.
            int ratio = 90;
            if (!e.IsExpanded)
                ratio = 0;
            await image.RotateTo(ratio, 250, Easing.BounceIn);
        }

        private void IsExpandChangedHandler(object sender, ExpandChangedEventArgs e)
        {
            // Every section reports through this one handler, so the sender's ClassId picks which
            // arrow turns. Each ClassId must match its string here exactly; a sender with any
            // other ClassId, or one that is not an ExpandableView, turns no arrow.
            if ((sender as ExpandableView)?.ClassId == "ExpandableView")
                GetRotationRatio(GIArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "ChangeExpandableView")
                GetRotationRatio(ChangeArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "NoteExpandableView")
                GetRotationRatio(NoteArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "SolutionExpandableView")
                GetRotationRatio(SolutionArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "AssignmentExpandableView")
                GetRotationRatio(AssignmentArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "AttachmentExpandableView")
                GetRotationRatio(AttachmentArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "PurchaseExpandableView")
                GetRotationRatio(PurchaseArrow, e);
        }

        private void GenaralInfo_SizeChanged(object sender, System.EventArgs e)
        {
            if (sender is StackLayout stackLayout)
            {
                if (stackLayout.BindingContext is TicketDetailPageViewModel ticketDetailPageViewModel)
                    ticketDetailPageViewModel.GeneralInfoHeight = (int)stackLayout.Height;
            }
        }
    }
}
