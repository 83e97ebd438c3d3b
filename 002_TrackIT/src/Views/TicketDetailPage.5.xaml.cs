using Prism.Behaviors;
using TrackIT.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketDetailPage : ContentPage
    {
        public TicketDetailPage()
        {
            InitializeComponent ();
        }

        private object LoadNotesTemplate()
        {
            var grid = new Grid
            {
                MinimumHeightRequest = 22d,
                Padding = new Thickness(15d, 0d, 0d, 0d)
            };
            // Three auto rows: row 0 empty-notes label, row 1 note list, row 2 paging bar.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var noRecordsLabel = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "NoRecords" }).ProvideValue(null),
                Style = (Style)FindResource("TextStyle22"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18d,
                TextColor = Color.Black,
                Margin = new Thickness(20d, 0d, 20d, 0d)
            };
            Grid.SetRow(noRecordsLabel, 0);
            noRecordsLabel.SetBinding(IsVisibleProperty, "IsNoteEmptyLabelVisible");
            grid.Children.Add(noRecordsLabel);

            var lstNotes = new ListView
            {
                StyleId = "lstNotes",
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                SeparatorColor = (Color)FindResource("silver"),
                ItemTemplate = new DataTemplate(CreateNoteCell)
            };
            Grid.SetRow(lstNotes, 1);
            lstNotes.SetBinding(ListView.ItemsSourceProperty, "Notes");
            // The list uses the inverse of the flag that shows the empty-notes label, so exactly
            // one of the two is visible.
            lstNotes.SetBinding(IsVisibleProperty, new Binding("IsNoteEmptyLabelVisible",
                converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));

            // EventArgsParameterPath "Item" passes the tapped note itself to
            // NavigateToNoteCommand, not the event args.
            var noteTappedBehavior = new EventToCommandBehavior
            {
                EventName = "ItemTapped",
                EventArgsParameterPath = "Item"
            };
            noteTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateToNoteCommand");
            lstNotes.Behaviors.Add(noteTappedBehavior);
            grid.Children.Add(lstNotes);

            // RightToLeft puts the first child on the right, so "next" shows on the right, the
            // counter in the middle and "previous" on the left, even though they are added in that
            // order.
            var pagingLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                FlowDirection = FlowDirection.RightToLeft,
                Margin = new Thickness(0d, 10d, 5d, 15d)
            };
            // Paging uses the same inverse binding, so arrows and counter are hidden whenever
            // there are no notes.
            pagingLayout.SetBinding(IsVisibleProperty, new Binding("IsNoteEmptyLabelVisible",
                converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));
            Grid.SetRow(pagingLayout, 2);

            var nextImage = new Image
            {
                HeightRequest = 20d,
                WidthRequest = 20d,
                Source = ImageSource.FromFile("Expanded.png")
            };
            var nextTap = new TapGestureRecognizer();
            nextTap.SetBinding(TapGestureRecognizer.CommandProperty, "LoadNextTicketNotePageCommand");
            nextImage.GestureRecognizers.Add(nextTap);
            pagingLayout.Children.Add(nextImage);

            var pageCountLabel = new Label();
            pageCountLabel.SetBinding(Label.TextProperty, "TicketNotesPageCount");
            pagingLayout.Children.Add(pageCountLabel);

            var previousImage = new Image
            {
                HeightRequest = 20d,
                WidthRequest = 20d,
                Source = ImageSource.FromFile("leftArrow.png")
            };
            var previousTap = new TapGestureRecognizer();
            previousTap.SetBinding(TapGestureRecognizer.CommandProperty, "LoadPreviousNotePageCommand");
            previousImage.GestureRecognizers.Add(previousTap);
            pagingLayout.Children.Add(previousImage);

            grid.Children.Add(pagingLayout);

            // Registers the list under "lstNotes" in a scope on the grid, so name lookups from
            // inside this template find it.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("lstNotes", lstNotes);

            return grid;
        }

        /// <summary>
        /// Page resources take precedence over application resources for the same key. A key
        /// missing from both makes the application dictionary indexer throw.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
