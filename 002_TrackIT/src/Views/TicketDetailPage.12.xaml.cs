using TrackIT.Renderers;
using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class TicketDetailPage : ContentPage
    {
        public TicketDetailPage()
        {
            InitializeComponent();
            // The template builds a fresh cell per item, so recognizers are never shared between
            // rows.
            var Attachment = new DataTemplate(() =>
            {
                ExtendedViewCell viewCell = new ExtendedViewCell();
                viewCell.SelectedBackgroundColor = (Color)Application.Current.Resources["snow"];
                StackLayout viewLayout = new StackLayout();

                viewLayout.Orientation = StackOrientation.Horizontal;
                viewLayout.Margin = new Thickness(5);

                Label attachmentLink = new Label();
                attachmentLink.HorizontalOptions = LayoutOptions.Start;
                attachmentLink.Margin = new Thickness(5, 5, 0, 5);
                // Resources here is the page's dictionary, looked up when each cell is built; a
                // missing key throws.
                attachmentLink.Style = (Style)Resources["TextStyle22"];
                attachmentLink.VerticalOptions = LayoutOptions.StartAndExpand;
                attachmentLink.TextColor = Color.Blue;
                attachmentLink.SetBinding(Label.TextProperty, new Binding("FullAttachment"));
                TapGestureRecognizer attachmentTap = new TapGestureRecognizer();
                // The command binds to the page's BindingContext (source: this) rather than the
                // cell's, because each cell's context is its list item; only the page reaches the
                // view model.
                attachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DownLoadCommand", source: this));
                // "." passes the whole list item as the parameter, so the download command
                // receives the attachment object, not its display text.
                attachmentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                attachmentTap.NumberOfTapsRequired = 1;
                attachmentLink.GestureRecognizers.Add(attachmentTap);

                viewLayout.Children.Add(attachmentLink);


                Label linkLabel = new Label();
                linkLabel.HorizontalOptions = LayoutOptions.Start;
                linkLabel.Margin = new Thickness(5, 5, 0, 5);
                linkLabel.Style = (Style)Resources["TextStyle22"];
                linkLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                linkLabel.TextColor = Color.Blue;
                linkLabel.SetBinding(Label.TextProperty, new Binding("URLLink.Value"));
                TapGestureRecognizer linkTap = new TapGestureRecognizer();
                linkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: this));
                // Unlike the attachment tap, the link passes only the URL string, so the open
                // command gets the web address itself.
                linkTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("URLLink.Value"));
                linkTap.NumberOfTapsRequired = 1;
                linkLabel.GestureRecognizers.Add(linkTap);

                viewLayout.Children.Add(linkLabel);
                viewCell.View = viewLayout;
                return viewCell;
            });
            AttachmentListView.ItemTemplate = Attachment;
        }


    }
}
