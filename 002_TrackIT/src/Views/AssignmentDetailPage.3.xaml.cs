using Prism.Navigation;
using Xamarin.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TrackIT.Views
{
    public partial class AssignmentDetailPage : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Builds the general-details section in code; each field row hides itself when its field
        /// object is null, so only populated fields show.
        /// </summary>
        private View CreateGeneralInfoView()
        {
            var generalInfo = new StackLayout { Padding = new Thickness(15, 0, 10, 0) };
            generalInfo.SizeChanged += GeneralInfo_SizeChanged;

            var ticketRow = new StackLayout { Orientation = StackOrientation.Vertical };
            ticketRow.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AssignmentField.TicketID", converter: (IValueConverter)GetResource("IsInverseNullConverterKey")));

            var ticketName = new Label { Style = (Style)GetResource("TextStyle23") };
            ticketName.SetBinding(Label.TextProperty, "AssignmentField.TicketID.DisplayName");
            ticketRow.Children.Add(ticketName);

            var ticketValue = new Label();
            // Dynamic resource, unlike the other labels' static styles, so this label restyles if
            // the resource is replaced at runtime.
            ticketValue.SetDynamicResource(VisualElement.StyleProperty, "CustomTextStyle22");
            ticketValue.SetBinding(Label.TextProperty, "AssignmentField.TicketID.Value");
            var ticketTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            ticketTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateToParentTicketCommand");
            // The tapped ticket value is passed to the command, so the navigation target follows
            // the bound value rather than being read separately.
            ticketTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "AssignmentField.TicketID.Value");
            ticketValue.GestureRecognizers.Add(ticketTap);
            ticketRow.Children.Add(ticketValue);
            generalInfo.Children.Add(ticketRow);

            generalInfo.Children.Add(CreateFieldRow("AssignmentField.AssignmentSummary", "AssignmentField.AssignmentSummary.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.CategoryFullPath", "AssignmentField.CategoryFullPath.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Priority", "AssignmentField.Priority.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Status", "AssignmentField.Status.Value"));
            // Visibility follows the DueDateTime field while the text binds to a separate DueDateT
            // path; renaming either breaks only that half.
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.DueDateTime", "AssignmentField.DueDateT"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.AssignedToFullName", "AssignmentField.AssignedToFullName.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Group", "AssignmentField.Group.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Requestor", "AssignmentField.Requestor.Value"));

            // Wrapped in a ScrollView so a long list of fields can scroll.
            return new ScrollView { Content = generalInfo };
        }

        /// <summary>
        /// fieldPath must name an object with a DisplayName; valuePath is bound as given, not
        /// derived from fieldPath.
        /// </summary>
        private StackLayout CreateFieldRow(string fieldPath, string valuePath)
        {
            var row = new StackLayout { Orientation = StackOrientation.Vertical };
            row.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(fieldPath, converter: (IValueConverter)GetResource("IsInverseNullConverterKey")));

            var nameLabel = new Label { Style = (Style)GetResource("TextStyle23") };
            nameLabel.SetBinding(Label.TextProperty, fieldPath + ".DisplayName");
            row.Children.Add(nameLabel);

            var valueLabel = new Label
            {
                Style = (Style)GetResource("TextStyle22"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            row.Children.Add(valueLabel);

            return row;
        }

        private object GetResource(string key)
        {
            // Page-level resources win over application resources with the same key; the
            // application lookup throws if the key exists in neither.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
