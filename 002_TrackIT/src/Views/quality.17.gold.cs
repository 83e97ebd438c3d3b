using System.Collections.Generic;
using TrackIT.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TrackIT.Views
{
	public partial class TicketDetailPage : ContentPage
	{
		private sealed partial class ar
		{
			internal sealed class at
			{
				internal object[] parentValues;
				internal TicketDetailPage root;

				public at()
				{
				}

				internal object LoadDataTemplate()
				{
					var extendedViewCell = new ExtendedViewCell();
					var stackNotes = new StackLayout();
					var noteHeader = new Label();
					var noteValue = new Label();

					var nameScope = new NameScope();
					// The name scope is attached to the cell, so "stackNotes" resolves only within
					// this row and each row gets its own.
					NameScope.SetNameScope(extendedViewCell, nameScope);
					((INameScope)nameScope).RegisterName("stackNotes", stackNotes);
					// StyleId is set only when no other value was assigned.
					if (stackNotes.StyleId == null) { stackNotes.StyleId = "stackNotes"; }

					extendedViewCell.SelectedBackgroundColor = (Color)FindResource("snow");

					stackNotes.Orientation = StackOrientation.Vertical;
					stackNotes.Margin = new Thickness(5);

					noteHeader.SetBinding(Label.TextProperty, new Binding("NoteHeader"));
					noteHeader.Style = (Style)FindResource("TextStyle22");
					noteHeader.HorizontalOptions = LayoutOptions.StartAndExpand;
					stackNotes.Children.Add(noteHeader);

					var stripTagsConverter = (IValueConverter)FindResource("stripTagsConverter");
					// Tags are stripped in the binding, so the note's source value keeps its
					// markup.
					noteValue.SetBinding(Label.TextProperty, new Binding("Note.Value", converter: stripTagsConverter));
					noteValue.Style = (Style)FindResource("TextStyle22");
					noteValue.HorizontalOptions = LayoutOptions.StartAndExpand;
					// Long note text is cut at the end to keep rows compact.
					noteValue.LineBreakMode = LineBreakMode.TailTruncation;
					stackNotes.Children.Add(noteValue);

					extendedViewCell.View = stackNotes;
					return extendedViewCell;
				}

				private object FindResource(string key)
				{
					object value;
					// Page resources are checked before application resources, so a key defined on
					// the page overrides an application-wide one of the same name.
					if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
					{
						return value;
					}
					if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
					{
						return value;
					}
					// A missing key fails when the row is built, not when the page loads.
					throw new KeyNotFoundException("StaticResource not found for key " + key);
				}
			}
		}

		private sealed partial class au
		{
			internal object[] parentValues;
			internal TicketDetailPage root;
			public au()
			{
			}
		}
	}
}
