using TrackIT.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    public partial class TicketDetailPage : ContentPage
    {
        public TicketDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the attachments section; bindings resolve against whatever BindingContext the
        /// returned layout inherits.
        /// </summary>
        private object LoadAttachmentsTemplate()
        {
            var layout = new StackLayout
            {
                Padding = new Thickness(15, 0, 10, 0)
            };

            var emptyLabel = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "NoRecords" }).ProvideValue(null),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                TextColor = Color.Black,
                Margin = new Thickness(20, 0, 20, 0)
            };
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentEmptyLabelVisible");
            layout.Children.Add(emptyLabel);

            var attachmentsList = new ListView();
            attachmentsList.SetBinding(ListView.ItemsSourceProperty, "Attachments");
            // Both views bind to the same flag, the list through an inverting converter, so
            // exactly one of the message and the list is shown at a time.
            attachmentsList.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsAttachmentEmptyLabelVisible", converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));
            // Attachment rows can differ in height.
            attachmentsList.HasUnevenRows = true;
            attachmentsList.SeparatorVisibility = SeparatorVisibility.Default;
            attachmentsList.SeparatorColor = (Color)FindResource("silver");
            attachmentsList.ItemTemplate = new DataTemplate(LoadAttachmentItemTemplate);
            layout.Children.Add(attachmentsList);

            return layout;
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Falls back to the application-wide dictionary when the page has no such key; that
            // indexer throws KeyNotFoundException if the key is missing there too.
            return Application.Current.Resources[key];
        }
    }
}
