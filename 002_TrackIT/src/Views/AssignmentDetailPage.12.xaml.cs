using TrackIT.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TrackIT.Views {
	[XamlFilePath("Views\\AssignmentDetailPage.xaml")]
	public partial class AssignmentDetailPage : ContentPage {
		/// <summary>
		/// Each cell shows the attachment name and its link; tapping either runs the page-level
		/// command.
		/// </summary>
		private DataTemplate CreateAttachmentTemplate() {
			return new DataTemplate(() => {
				var cell = new ExtendedViewCell {
					SelectedBackgroundColor = (Color)FindResource("snow")
				};

				var layout = new StackLayout {
					Orientation = StackOrientation.Vertical,
					Margin = new Thickness(5)
				};

				var attachmentLabel = new Label {
					HorizontalOptions = LayoutOptions.Start,
					Margin = new Thickness(5, 5, 0, 5),
					Style = (Style)FindResource("TextStyle22"),
					VerticalOptions = LayoutOptions.StartAndExpand,
					TextColor = Color.Blue
				};
				attachmentLabel.SetBinding(Label.TextProperty, "FullAttachment");
				var downloadTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
				// Source is the page itself, because the cell's own BindingContext is the row
				// item; the command lives on the page's view model.
				downloadTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DownLoadCommand", source: this));
				// "." passes the whole row item to the download command, not just its text.
				downloadTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				attachmentLabel.GestureRecognizers.Add(downloadTap);
				layout.Children.Add(attachmentLabel);

				var linkLabel = new Label {
					HorizontalOptions = LayoutOptions.Start,
					Margin = new Thickness(5, 5, 0, 5),
					Style = (Style)FindResource("TextStyle22"),
					VerticalOptions = LayoutOptions.StartAndExpand,
					TextColor = Color.Blue
				};
				linkLabel.SetBinding(Label.TextProperty, "URLLink.Value");
				var openLinkTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
				openLinkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: this));
				// The link command gets only the link string, unlike the download tap which gets
				// the whole item.
				openLinkTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "URLLink.Value");
				linkLabel.GestureRecognizers.Add(openLinkTap);
				layout.Children.Add(linkLabel);

				cell.View = layout;
				return cell;
			});
		}

		/// <summary>
		/// Looks in the page's resources first, then the application's; returns null when neither
		/// has the key, so the casts above yield null.
		/// </summary>
		private object FindResource(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
