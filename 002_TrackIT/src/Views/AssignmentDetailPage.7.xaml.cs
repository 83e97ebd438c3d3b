using System;
using System.Collections.Generic;
using Prism.Behaviors;
using TrackIT.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    public partial class AssignmentDetailPage : ContentPage
    {
        private sealed partial class q
        {
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout();
                // A fresh name scope keeps names inside this template apart from the page's and
                // from other template instances.
                NameScope.SetNameScope(layout, new NameScope());

                var emptyLabel = new Label
                {
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "NoRecords" }).ProvideValue(null),
                    Style = (Style)FindResource("TextStyle22"),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 18d,
                    TextColor = Color.Black,
                    Margin = new Thickness(20d, 0d, 20d, 0d)
                };
                emptyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsSuccessorEmptyLabelVisible");
                layout.Children.Add(emptyLabel);

                var listView = new ListView();
                listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Successors");
                listView.HasUnevenRows = true;
                // The list is bound to the inverse of the same flag as the label, so exactly one
                // of the two is visible at a time.
                listView.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsSuccessorEmptyLabelVisible", converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));
                listView.SeparatorVisibility = SeparatorVisibility.Default;
                listView.SeparatorColor = (Color)FindResource("silver");

                var itemTemplate = new DataTemplate();
                // Slots 0–2 hold the item template, list and layout, and the outer parent chain
                // follows from index 3, so the innermost scope comes first and resources resolve
                // from nearest to outermost.
                var templateParents = new object[parentValues.Length + 3];
                Array.Copy(parentValues, 0, templateParents, 3, parentValues.Length);
                templateParents[0] = itemTemplate;
                templateParents[1] = listView;
                templateParents[2] = layout;
                var itemLoader = new t
                {
                    parentValues = templateParents,
                    root = root
                };
                ((IDataTemplate)itemTemplate).LoadTemplate = itemLoader.LoadDataTemplate;
                listView.ItemTemplate = itemTemplate;

                var itemTappedBehavior = new EventToCommandBehavior { EventName = "ItemTapped" };
                itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateToSuccessorPredecessorCommand");
                // The tapped item's SeqSuccessor.Value, not the whole item, is passed to the
                // navigation command.
                itemTappedBehavior.EventArgsParameterPath = "Item.SeqSuccessor.Value";
                listView.Behaviors.Add(itemTappedBehavior);

                layout.Children.Add(listView);
                return layout;
            }

            /// <summary>
            /// Looks the key up in each parent's resources in array order, then in the
            /// application's; the first match wins and no match throws KeyNotFoundException.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    // Parents that are not visual elements, or have no resources, are skipped.
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            internal sealed partial class t
            {
                internal object[] parentValues;
                internal AssignmentDetailPage root;
                public t() { }
            }
        }
    }
}
