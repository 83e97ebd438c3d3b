using TrackIT.Renderers;
using Xamarin.Forms;

namespace TrackIT.Views
{
	public partial class TicketDetailPage : ContentPage
	{
		DataTemplate CreateAssignmentTemplate()
		{
			// Runs once per realized row, so each cell gets its own spans and bindings.
			return new DataTemplate(() =>
			{
				var cell = new ExtendedViewCell
				{
					SelectedBackgroundColor = (Color)FindResource("snow")
				};

				var assignmentSpan = new Span { TextColor = Color.Blue };
				assignmentSpan.SetBinding(Span.TextProperty, "TicketAssignment");

				var statusSpan = new Span
				{
					FontAttributes = FontAttributes.Italic,
					TextColor = Color.Blue
				};
				// Renders as " (value)" after the assignee; the leading space separates the two
				// spans.
				statusSpan.SetBinding(Span.TextProperty, "Status.Value", stringFormat: " ({0})");

				var label = new Label
				{
					HorizontalOptions = LayoutOptions.Start,
					Style = (Style)FindResource("TextStyle22"),
					VerticalOptions = LayoutOptions.StartAndExpand,
					FormattedText = new FormattedString
					{
						Spans = { assignmentSpan, statusSpan }
					}
				};

				var layout = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Margin = new Thickness(5),
					Children = { label }
				};

				cell.View = layout;
				return cell;
			});
		}

		object FindResource(string key)
		{
			// Page resources win over app resources; on a page miss the application dictionary
			// indexer throws KeyNotFoundException rather than returning null.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current.Resources[key];
		}
	}
}
