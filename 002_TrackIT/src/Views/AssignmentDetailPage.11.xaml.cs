using TrackIT.Extensions;
using TrackIT.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentDetailPage : ContentPage
    {
        /// <summary>
        /// Builds the attachments area from code. It binds to the page's BindingContext for
        /// "Attachments" and "IsAttachmentEmptyLabelVisible".
        /// </summary>
        private object LoadAttachmentsTemplate()
        {
            var emptyLabel = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "NoRecords" }).ProvideValue(null),
                Style = (Style)FindResource("TextStyle22"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                TextColor = Color.Black,
                Margin = new Thickness(20, 0, 20, 0)
            };
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentEmptyLabelVisible");

            var attachmentsList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = (Color)FindResource("silver"),
                ItemTemplate = new DataTemplate(LoadAttachmentItemTemplate)
            };
            attachmentsList.SetBinding(ListView.ItemsSourceProperty, "Attachments");
            // Both views bind to one flag, with the list's value inverted, so exactly one of the
            // label and the list is shown.
            attachmentsList.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentEmptyLabelVisible",
                converter: (IValueConverter)FindResource("InverseBooleanConverterKey"));

            var layout = new StackLayout();
            layout.Children.Add(emptyLabel);
            layout.Children.Add(attachmentsList);
            return layout;
        }

        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application's. The
        /// fallback indexer throws if the key is in neither dictionary.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
