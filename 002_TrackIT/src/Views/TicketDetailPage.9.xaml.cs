using System.Collections.Generic;
using Prism.Behaviors;
using Prism.Navigation;
using TrackIT.Extensions;
using TrackIT.Services;
using TrackIT.Utilities;
using TrackIT.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.Consts;
using TrackIT.Utilities.Collections;

namespace TrackIT.Views
{
	public partial class TicketDetailPage : ContentPage
	{
		private void UpdateCountriesState(Picker picker)
		{
			if (picker.ItemsSource != null)
			{
				// The enabled state changes only while a source is set; with no source it is left
				// unchanged. An empty source disables the picker.
				if (picker.Items.Count == 0)
				{
					picker.IsEnabled = false;
				}
				else
				{
					picker.IsEnabled = true;
				}
			}
		}

		private static void AddNewlyFetchedStatesTocountriesTO_stateCollection(IApplicationReferenceService applicationReferenceService)
		{
			foreach (KeyValuePair<int, ReferenceCollection> stateByCountryDictidEntry in (applicationReferenceService).StateByCountryDict)
			{
				List<KeyValuePair<int, string>> listOfStates = new List<KeyValuePair<int, string>>();
				foreach (KeyValuePair<int, string> stateCollectionidEntry in stateByCountryDictidEntry.Value)
				{
					listOfStates.Add(stateCollectionidEntry);
				}
				// A new collection is assigned rather than the old one edited, so the whole state
				// list for the country is replaced.
				ExtendedObservableCollection<KeyValuePair<int, string>> updatedStateCollection = new ExtendedObservableCollection<KeyValuePair<int, string>>(listOfStates);
				foreach (CountryTO_StateCollection item in (applicationReferenceService).CountriesState)
				{
					// Every entry with the matching country key gets the same collection instance.
					if (item.Key == stateByCountryDictidEntry.Key)
					{
						item.CountryStateList = updatedStateCollection;
					}
				}
			}
		}

		private sealed partial class AssignmentTemplate
		{
			internal TicketDetailPage root;

			internal object LoadDataTemplate()
			{
				StackLayout layout = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(15, 0, 10, 0)
				};

				Label emptyLabel = new Label();
				emptyLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "NoRecords" }).ProvideValue(null);
				emptyLabel.Style = (Style)FindResource("TextStyle22");
				emptyLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
				emptyLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
				emptyLabel.FontSize = 18;
				emptyLabel.TextColor = Color.Black;
				emptyLabel.Margin = new Thickness(20, 0, 20, 0);
				emptyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAssignmentEmptyLabelVisible");
				layout.Children.Add(emptyLabel);

				ListView assignmentList = new ListView();
				assignmentList.SetBinding(ListView.ItemsSourceProperty, "AssignmentCollection");
				assignmentList.HasUnevenRows = true;
				// The list and the empty label share one flag, inverted here, so exactly one of
				// them shows at a time.
				assignmentList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAssignmentEmptyLabelVisible", converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));
				// Two-way so a selection made in the list is written back to SelectAssignment, and
				// a change there updates the list.
				assignmentList.SetBinding(ListView.SelectedItemProperty, new Binding("SelectAssignment", BindingMode.TwoWay));
				assignmentList.SeparatorVisibility = SeparatorVisibility.Default;
				assignmentList.SeparatorColor = (Color)FindResource("silver");

				AssignmentItemTemplate itemTemplate = new AssignmentItemTemplate { root = root };
				assignmentList.ItemTemplate = new DataTemplate(itemTemplate.LoadDataTemplate);

				EventToCommandBehavior itemTappedBehavior = new EventToCommandBehavior();
				itemTappedBehavior.EventName = "ItemTapped";
				itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateToAssignmentDetailCommand");
				// The tap sends the tapped item's AssignmentID.Value to the command, not the item
				// itself; an item whose AssignmentID has no value cannot supply this path.
				itemTappedBehavior.EventArgsParameterPath = "Item.AssignmentID.Value";
				assignmentList.Behaviors.Add(itemTappedBehavior);
				layout.Children.Add(assignmentList);

				return layout;
			}

			/// <summary>
			/// Page resources take precedence over application resources; a key missing from both
			/// makes the indexer throw.
			/// </summary>
			private object FindResource(string key)
			{
				object value;
				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
				{
					return value;
				}
				return Application.Current.Resources[key];
			}

			internal sealed partial class AssignmentItemTemplate
			{
				internal TicketDetailPage root;
			}
		}
	}
}
