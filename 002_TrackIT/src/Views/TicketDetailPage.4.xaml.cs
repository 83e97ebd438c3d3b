using TrackIT.Utilities;
using TrackIT.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketDetailPage : ContentPage
    {
        private DataTemplate CreateGeneralInfoTemplate()
        {
            // The template calls this factory for every view it produces, so each one gets its own
            // layout and handlers.
            return new DataTemplate(CreateGeneralInfoView);
        }

        private object CreateGeneralInfoView()
        {
            var genaralInfo = new StackLayout
            {
                StyleId = "genaralInfo",
                Padding = new Thickness(15, 0, 10, 0)
            };
            genaralInfo.SizeChanged += GenaralInfo_SizeChanged;

            genaralInfo.Children.Add(CreateFieldRow("TicketField.TicketSummary", "TicketField.TicketSummary.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.CategoryFullPath", "TicketField.CategoryFullPath.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Priority", "TicketField.Priority.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Status", "TicketField.Status.Value"));
            // This value path differs from the other rows, which bind to a ".Value" member of the
            // field.
            genaralInfo.Children.Add(CreateFieldRow("TicketField.DueDateTime", "TicketField.DueDateT"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.AssignedToTechnician", "TicketField.AssignedToTechnician.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Group", "TicketField.Group.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Requestor", "TicketField.Requestor.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.SLA", "TicketField.SLA.Value"));

            var scrollView = new ScrollView { Content = genaralInfo };

            // The name scope lets the "genaralInfo" layout be found by name inside each view the
            // template creates.
            var nameScope = new NameScope();
            NameScope.SetNameScope(scrollView, nameScope);
            nameScope.RegisterName("genaralInfo", genaralInfo);

            return scrollView;
        }

        private StackLayout CreateFieldRow(string fieldPath, string valuePath)
        {
            var row = new StackLayout { Orientation = StackOrientation.Vertical };
            // The whole row is hidden when the field object itself is null, so a missing ticket
            // field shows neither its name nor its value.
            row.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(fieldPath, converter: (IValueConverter)FindResource("IsNullInverseConverterKey")));

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, fieldPath + ".DisplayName");
            nameLabel.Style = (Style)FindResource("TextStyle23");
            row.Children.Add(nameLabel);

            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            valueLabel.Style = (Style)FindResource("TextStyle22");
            valueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            row.Children.Add(valueLabel);

            return row;
        }

        private object FindResource(string key)
        {
            // A key is looked up in the page's resources first and only otherwise in the
            // application's, so a page entry overrides an application one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // The indexer throws when the key is missing from both dictionaries.
            return Application.Current.Resources[key];
        }
    }
}
