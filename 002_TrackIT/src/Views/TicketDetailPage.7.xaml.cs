using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.Extensions;

namespace TrackIT.Views
{
    public partial class TicketDetailPage : ContentPage
    {
        /// <summary>
        /// The result of LoadDataTemplate takes its bindings from the inherited BindingContext, so
        /// it expects the ticket detail view model.
        /// </summary>
        private sealed class SolutionTemplate
        {
            internal TicketDetailPage root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(15, 0, 10, 0)
                };

                var noRecordsLabel = new Label();
                // ProvideValue gets a null service provider, so TranslateExtension must not need
                // one; a non-string result leaves the label text null.
                noRecordsLabel.Text = ((IMarkupExtension)new TranslateExtension { Text = "NoRecords" }).ProvideValue(null) as string;
                noRecordsLabel.Style = FindResource("TextStyle22") as Style;
                noRecordsLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                noRecordsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                noRecordsLabel.FontSize = 18;
                noRecordsLabel.TextColor = Color.Black;
                noRecordsLabel.Margin = new Thickness(20, 0, 20, 0);
                // This label and the solution label bind the same flag, one inverted, so exactly
                // one of them shows at a time.
                noRecordsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSolutionEmptyLabelVisible"));
                layout.Children.Add(noRecordsLabel);

                var solutionLabel = new Label();
                solutionLabel.HorizontalOptions = LayoutOptions.Start;
                solutionLabel.Style = FindResource("TextStyle22") as Style;
                solutionLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                // If the converter key is not found, the binding runs without a converter and both
                // labels show or hide together.
                solutionLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsSolutionEmptyLabelVisible", converter: FindResource("InverseBooleanConverterKey") as IValueConverter));

                var solutionSpan = new Span();
                solutionSpan.SetBinding(Span.TextProperty, new Binding("TicketField.TicketSolution"));
                solutionSpan.TextColor = Color.Blue;
                var formattedText = new FormattedString();
                formattedText.Spans.Add(solutionSpan);
                solutionLabel.FormattedText = formattedText;

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("NavigateToSolutionCommand"));
                // ".Value" means SolutionID is nullable; when it has no value the parameter
                // binding yields nothing, which is why the label is hidden for an empty solution.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("TicketField.SolutionID.Value"));
                tapGestureRecognizer.NumberOfTapsRequired = 1;
                solutionLabel.GestureRecognizers.Add(tapGestureRecognizer);
                layout.Children.Add(solutionLabel);

                return layout;
            }

            /// <summary>
            /// Page resources win over application resources with the same key; a key found in
            /// neither returns null, which the "as" casts above pass through.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
