using TrackIT.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    public partial class AssignmentDetailPage : ContentPage
    {
        private DataTemplate CreateNoteTemplate()
        {
            // The factory runs once per row, so each row gets its own cell and labels.
            return new DataTemplate(() =>
            {
                // Unboxing null to Color throws, so the "snow" resource must exist. The Style and
                // converter casts just yield null instead.
                var cell = new ExtendedViewCell
                {
                    SelectedBackgroundColor = (Color)GetResource("snow")
                };

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(15, 0, 10, 0)
                };

                var headerLabel = new Label
                {
                    Style = (Style)GetResource("TextStyle22"),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                headerLabel.SetBinding(Label.TextProperty, "NoteHeader");
                layout.Children.Add(headerLabel);

                var noteLabel = new Label
                {
                    Style = (Style)GetResource("TextStyle22"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // The converter strips markup before display, and tail truncation cuts long text
                // at the end.
                noteLabel.SetBinding(Label.TextProperty,
                    new Binding("Note.Value", converter: (IValueConverter)GetResource("stripTagsConverter")));
                layout.Children.Add(noteLabel);

                cell.View = layout;
                return cell;
            });
        }

        /// <summary>
        /// Looks up the key in the page's resources first, then the application's, so a page entry
        /// overrides an app-wide one. Returns null when neither has it.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
