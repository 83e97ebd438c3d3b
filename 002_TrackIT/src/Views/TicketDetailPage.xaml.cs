/*
 * Builds a ticket detail screen entirely in code. InitializeComponent creates seven collapsible
 * sections, a bottom bar for adding notes and assignments, and a busy overlay, all bound by path
 * to the page's BindingContext. Each section is an ExpandableView whose header comes from
 * CreateSectionHeader, which also hands back an arrow image that is kept in a field. Section
 * bodies are DataTemplates made by page methods or by small loader classes that hold a back
 * reference to the page. OnAppearing wires every section's IsExpandChanged to one handler that
 * finds the section by ClassId and animates its arrow, and OnDisappearing removes those handlers.
 * The general info body reports its laid-out height back to the view model, which feeds that
 * section's bound static height.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Prism.Behaviors;
using TrackIT.Controls;
using TrackIT.Converters;
using TrackIT.Extensions;
using TrackIT.Renderers;
using TrackIT.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketDetailPage : ContentPage
    {
        /// <summary>
        /// Section views, their headers and their header arrows are all assigned in
        /// InitializeComponent and stay null until it runs. The arrow fields receive the images
        /// that CreateSectionHeader creates through its out parameter.
        /// </summary>
        private ExpandableView ExpandableView;
        private StackLayout Header_GI;
        private Image GIArrow;
        private ExpandableView NoteExpandableView;
        private StackLayout Header_Note;
        private Image NoteArrow;
        private ExpandableView ChangeExpandableView;
        private StackLayout Header_Change;
        private Image ChangeArrow;
        private ExpandableView SolutionExpandableView;
        private StackLayout Header_Solution;
        private Image SolutionArrow;
        private ExpandableView PurchaseExpandableView;
        private StackLayout Header_Purchase;
        private Image PurchaseArrow;
        private ExpandableView AssignmentExpandableView;
        private StackLayout Header_Assignment;
        private Image AssignmentArrow;
        private ExpandableView AttachmentExpandableView;
        private StackLayout Header_Attachment;
        private Image AttachmentArrow;

        /// <summary>
        /// An exception while building the tree is only written to debug output, and the page is
        /// still constructed. Fields assigned after the failing step keep their null values.
        /// </summary>
        public TicketDetailPage()
        {
            try
            {
                InitializeComponent();

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // All seven sections share one handler. The matching removals in OnDisappearing stop
            // each appear/disappear cycle from adding another subscription, which would run the
            // arrow animation once more per change.
            ExpandableView.IsExpandChanged += IsExpandChangedHandler;
            ChangeExpandableView.IsExpandChanged += IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged += IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged += IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged += IsExpandChangedHandler;
            AssignmentExpandableView.IsExpandChanged += IsExpandChangedHandler;
            PurchaseExpandableView.IsExpandChanged += IsExpandChangedHandler;
            // Only the general info arrow is set here. With no event args it jumps straight to 90
            // degrees without animating, and the other arrows keep whatever rotation they already
            // have.
            GetRotationRatio(GIArrow);
        }

        /// <summary>
        /// Removes exactly the seven subscriptions added in OnAppearing, so the page holds no
        /// handler on its sections while it is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            ChangeExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            AssignmentExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            PurchaseExpandableView.IsExpandChanged -= IsExpandChangedHandler;
        }

        /// <summary>
        /// With no event args the image is set to 90 degrees at once. With args it animates over
        /// 250 ms with BounceIn easing. The method is async void, so callers such as the handler
        /// return before the animation ends and cannot await it.
        /// </summary>
        private async void GetRotationRatio(Image image, ExpandChangedEventArgs e = null)
        {
            if (e == null)
            {
                image.Rotation = 90;
                return;
            }
            // Expanding targets 90 degrees and collapsing targets 0. RotateTo starts from the
            // current Rotation, so a toggle during a running animation starts from wherever the
            // arrow is.
            int ratio = 90;
            if (!e.IsExpanded)
                ratio = 0;
            await image.RotateTo(ratio, 250, Easing.BounceIn);
        }

        /// <summary>
        /// Finds the arrow for the sender by comparing its ClassId with the strings assigned in
        /// InitializeComponent, so renaming a ClassId there needs the same change here. A sender
        /// that is not an ExpandableView, or has an unknown ClassId, matches no branch and nothing
        /// rotates.
        /// </summary>
        private void IsExpandChangedHandler(object sender, ExpandChangedEventArgs e)
        {
            if ((sender as ExpandableView)?.ClassId == "ExpandableView")
                GetRotationRatio(GIArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "ChangeExpandableView")
                GetRotationRatio(ChangeArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "NoteExpandableView")
                GetRotationRatio(NoteArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "SolutionExpandableView")
                GetRotationRatio(SolutionArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "AssignmentExpandableView")
                GetRotationRatio(AssignmentArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "AttachmentExpandableView")
                GetRotationRatio(AttachmentArrow, e);
            else if ((sender as ExpandableView)?.ClassId == "PurchaseExpandableView")
                GetRotationRatio(PurchaseArrow, e);
        }

        /// <summary>
        /// Truncates the body's measured height to int and stores it in GeneralInfoHeight, which
        /// InitializeComponent binds to the general section's StaticHeight; for example, a height
        /// of 312.7 becomes 312. Nothing happens unless the sender is a StackLayout whose
        /// BindingContext is a TicketDetailPageViewModel.
        /// </summary>
        private void GenaralInfo_SizeChanged(object sender, System.EventArgs e)
        {
            if (sender is StackLayout stackLayout)
            {
                if (stackLayout.BindingContext is TicketDetailPageViewModel ticketDetailPageViewModel)
                    ticketDetailPageViewModel.GeneralInfoHeight = (int)stackLayout.Height;
            }
        }

        /// <summary>
        /// The page resources are created first, because FindResource looks in this dictionary
        /// before the application one. The root grid gives its star row to the scrolling sections
        /// and its auto row to the action bar. Sections appear in the order they are added to the
        /// stack. Loader instances get root before their templates are set, since bodies are built
        /// only when a section inflates them. The notes section takes fixed RHeight and
        /// StaticHeight values, while assignments and attachments bind theirs. The busy overlay is
        /// added last and spans both rows, so it covers everything while IsBusy is true.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "InverseBooleanConverterKey", new InverseBooleanConverter() },
                { "IsNullInverseConverterKey", new IsInverseNullConverter() },
                { "stripTagsConverter", new StringStripHTMLTags() }
            };
            SetBinding(TitleProperty, new Binding("Title", BindingMode.OneWay));

            var editItem = new BindableToolbarItem { Icon = "Edit.png" };
            editItem.SetBinding(MenuItem.CommandProperty, "EditNavigationCommand");
            editItem.Parent = this;
            editItem.SetBinding(BindableToolbarItem.IsVisibleProperty, "IsTBIVisible");
            ToolbarItems.Add(editItem);

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var scrollView = new ScrollView();
            var sections = new StackLayout { Padding = new Thickness(8) };

            // General information
            ExpandableView = new ExpandableView { ClassId = "ExpandableView" };
            ExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsGeneralExpandable");
            Header_GI = CreateSectionHeader("GeneralInfo", out GIArrow);
            var generalInfoTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            generalInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, "GetGeneralInfoCommand");
            Header_GI.GestureRecognizers.Add(generalInfoTap);
            ExpandableView.TouchHandlerView = Header_GI;
            ExpandableView.SetBinding(ExpandableView.StaticHeightProperty, "GeneralInfoHeight");
            ExpandableView.SetValue(ExpandableView.ExpandAnimationLengthProperty, 600u);
            ExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_GI);
            var generalInfoTemplate = CreateGeneralInfoTemplate();
            ExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, generalInfoTemplate);
            sections.Children.Add(ExpandableView);

            // Notes
            NoteExpandableView = new ExpandableView { ClassId = "NoteExpandableView" };
            NoteExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsNotesExpandable");
            NoteExpandableView.SetBinding(ExpandableView.CountProperty, "NoteCount");
            NoteExpandableView.SetValue(ExpandableView.RHeightProperty, 74);
            NoteExpandableView.SetValue(ExpandableView.StaticHeightProperty, 45);
            NoteExpandableView.SetBinding(VisualElement.IsVisibleProperty, "IsTicketNotesViewPermission");
            Header_Note = CreateSectionHeader("Notes", out NoteArrow);
            NoteExpandableView.TouchHandlerView = Header_Note;
            NoteExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Note);
            var notesLoader = new NotesTemplateLoader();
            var notesTemplate = new DataTemplate(notesLoader.LoadDataTemplate);
            notesLoader.parentValues = new object[] { notesTemplate, NoteExpandableView, sections, scrollView, rootGrid, this };
            notesLoader.root = this;
            NoteExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, notesTemplate);
            sections.Children.Add(NoteExpandableView);

            // Change management
            ChangeExpandableView = new ExpandableView { ClassId = "ChangeExpandableView" };
            ChangeExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsChangeExpandable");
            ChangeExpandableView.SetBinding(VisualElement.IsVisibleProperty, "IsChangeRequestViewPermission");
            Header_Change = CreateSectionHeader("ChangeManagement", out ChangeArrow);
            ChangeExpandableView.TouchHandlerView = Header_Change;
            ChangeExpandableView.SetValue(ExpandableView.ExpandAnimationLengthProperty, 600u);
            ChangeExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Change);
            var changeTemplate = new DataTemplate(typeof(TicketChangeSectionView));
            ChangeExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, changeTemplate);
            sections.Children.Add(ChangeExpandableView);

            // Solution
            SolutionExpandableView = new ExpandableView { ClassId = "SolutionExpandableView" };
            SolutionExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsSolutionExpandable");
            SolutionExpandableView.SetBinding(VisualElement.IsVisibleProperty, "IsSolutionViewPermission");
            Header_Solution = CreateSectionHeader("Solution", out SolutionArrow);
            SolutionExpandableView.TouchHandlerView = Header_Solution;
            SolutionExpandableView.SetValue(ExpandableView.ExpandAnimationLengthProperty, 600u);
            SolutionExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Solution);
            var solutionLoader = new SolutionTemplateLoader();
            var solutionTemplate = new DataTemplate(solutionLoader.LoadDataTemplate);
            solutionLoader.parentValues = new object[] { solutionTemplate, SolutionExpandableView, sections, scrollView, rootGrid, this };
            solutionLoader.root = this;
            SolutionExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, solutionTemplate);
            sections.Children.Add(SolutionExpandableView);

            // Purchase management
            PurchaseExpandableView = new ExpandableView { ClassId = "PurchaseExpandableView" };
            PurchaseExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsPurchaseExpandable");
            PurchaseExpandableView.SetBinding(VisualElement.IsVisibleProperty, "IsPurchaseOrderViewPermission");
            Header_Purchase = CreateSectionHeader("PurchaseManagement", out PurchaseArrow);
            PurchaseExpandableView.TouchHandlerView = Header_Purchase;
            PurchaseExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Purchase);
            var purchaseTemplate = new DataTemplate(typeof(TicketPurchaseSectionView));
            PurchaseExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, purchaseTemplate);
            sections.Children.Add(PurchaseExpandableView);

            // Assignments
            AssignmentExpandableView = new ExpandableView { ClassId = "AssignmentExpandableView" };
            AssignmentExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsAssignmentsExpandable");
            AssignmentExpandableView.SetBinding(ExpandableView.RHeightProperty, "AssignmentRowHeight");
            AssignmentExpandableView.SetBinding(ExpandableView.CountProperty, "AssignmentCount");
            AssignmentExpandableView.SetBinding(VisualElement.IsVisibleProperty, "IsAssignmentHasViewPermission");
            Header_Assignment = CreateSectionHeader("Assignments", out AssignmentArrow);
            AssignmentExpandableView.TouchHandlerView = Header_Assignment;
            AssignmentExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Assignment);
            var assignmentLoader = new AssignmentTemplateLoader();
            var assignmentTemplate = new DataTemplate(assignmentLoader.LoadDataTemplate);
            assignmentLoader.parentValues = new object[] { assignmentTemplate, AssignmentExpandableView, sections, scrollView, rootGrid, this };
            assignmentLoader.root = this;
            AssignmentExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, assignmentTemplate);
            sections.Children.Add(AssignmentExpandableView);

            // Attachments
            AttachmentExpandableView = new ExpandableView { ClassId = "AttachmentExpandableView" };
            AttachmentExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsAttachmentsExpandable");
            AttachmentExpandableView.SetBinding(ExpandableView.RHeightProperty, "AttachmentRowHeight");
            AttachmentExpandableView.SetBinding(ExpandableView.CountProperty, "AttachmentCount");
            AttachmentExpandableView.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentViewPermission");
            Header_Attachment = CreateSectionHeader("Attachments", out AttachmentArrow);
            AttachmentExpandableView.TouchHandlerView = Header_Attachment;
            AttachmentExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Attachment);
            var attachmentTemplate = new DataTemplate(LoadAttachmentsTemplate);
            AttachmentExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, attachmentTemplate);
            sections.Children.Add(AttachmentExpandableView);

            scrollView.Content = sections;
            rootGrid.Children.Add(scrollView);

            // Bottom action bar
            var actionBar = new Grid { BackgroundColor = Color.FromRgb(251, 251, 251) };
            Grid.SetRow(actionBar, 1);
            actionBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            actionBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var thinLine = new BoxView
            {
                Style = (Style)Application.Current.Resources["thinLine"],
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            actionBar.Children.Add(thinLine);

            var actions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(20, 10, 10, 20)
            };
            Grid.SetRow(actions, 1);

            var addNote = new Grid { VerticalOptions = LayoutOptions.Center };
            addNote.SetBinding(VisualElement.IsVisibleProperty, "AddNoteIsVisible");
            addNote.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            addNote.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var addNoteTap = new TapGestureRecognizer { CommandParameter = "false", NumberOfTapsRequired = 1 };
            addNoteTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddNoteNavigationCommand");
            addNote.GestureRecognizers.Add(addNoteTap);
            var addNoteImage = new Image { Source = "AddNote" };
            Grid.SetRow(addNoteImage, 0);
            addNote.Children.Add(addNoteImage);
            var addNoteLabel = new Label { Text = Translate("AddNote") };
            Grid.SetRow(addNoteLabel, 1);
            addNote.Children.Add(addNoteLabel);
            actions.Children.Add(addNote);

            var addAssignment = new Grid
            {
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            addAssignment.SetBinding(VisualElement.IsVisibleProperty, "AddAssignmentIsVisible");
            addAssignment.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            addAssignment.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var addAssignmentTap = new TapGestureRecognizer { CommandParameter = "false", NumberOfTapsRequired = 1 };
            addAssignmentTap.SetBinding(TapGestureRecognizer.CommandProperty, "AssignmentNavigationCommand");
            addAssignment.GestureRecognizers.Add(addAssignmentTap);
            var addAssignmentImage = new Image { Source = "AddSolution1" };
            Grid.SetRow(addAssignmentImage, 0);
            addAssignment.Children.Add(addAssignmentImage);
            var addAssignmentLabel = new Label();
            addAssignmentLabel.SetBinding(Label.TextProperty, "AddAssignmentTitle");
            Grid.SetRow(addAssignmentLabel, 1);
            addAssignment.Children.Add(addAssignmentLabel);
            actions.Children.Add(addAssignment);

            actionBar.Children.Add(actions);
            rootGrid.Children.Add(actionBar);

            var loader = new LoaderView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            loader.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Grid.SetRowSpan(loader, 2);
            rootGrid.Children.Add(loader);

            Content = rootGrid;
        }

        /// <summary>
        /// Returns a padded horizontal header with the translated title on the left and an
        /// Expanded.png arrow pushed to the right by EndAndExpand. The silver and TextStyle21
        /// lookups use the application dictionary indexer directly, so a key absent there throws.
        /// </summary>
        private static StackLayout CreateSectionHeader(string titleKey, out Image arrow)
        {
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = (Color)Application.Current.Resources["silver"],
                Padding = new Thickness(15)
            };
            header.Children.Add(new Label
            {
                Text = Translate(titleKey),
                Style = (Style)Application.Current.Resources["TextStyle21"],
                VerticalTextAlignment = TextAlignment.Center
            });
            arrow = new Image
            {
                Source = "Expanded.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            header.Children.Add(arrow);
            return header;
        }

        /// <summary>
        /// Resolves a localization key through TranslateExtension with no service provider and
        /// casts the result to string, which throws if ProvideValue returns another type.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Passing the factory, not a built view, means each inflation of the section gets a fresh
        /// view tree.
        /// </summary>
        private DataTemplate CreateGeneralInfoTemplate()
        {
            return new DataTemplate(CreateGeneralInfoView);
        }

        /// <summary>
        /// Builds nine name/value rows inside a padded stack and wraps it in a ScrollView. The
        /// ScrollView gets its own name scope with the stack registered under its StyleId, so name
        /// lookups inside this body can reach it.
        /// </summary>
        private object CreateGeneralInfoView()
        {
            var genaralInfo = new StackLayout
            {
                StyleId = "genaralInfo",
                Padding = new Thickness(15, 0, 10, 0)
            };
            // Subscribed on every inflation, so each built body reports its own height on every
            // layout pass.
            genaralInfo.SizeChanged += GenaralInfo_SizeChanged;

            // Row order here is the on-screen order. Each row shows the field's DisplayName and
            // the value found at the second path.
            genaralInfo.Children.Add(CreateFieldRow("TicketField.TicketSummary", "TicketField.TicketSummary.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.CategoryFullPath", "TicketField.CategoryFullPath.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Priority", "TicketField.Priority.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Status", "TicketField.Status.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.DueDateTime", "TicketField.DueDateT"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.AssignedToTechnician", "TicketField.AssignedToTechnician.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Group", "TicketField.Group.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.Requestor", "TicketField.Requestor.Value"));
            genaralInfo.Children.Add(CreateFieldRow("TicketField.SLA", "TicketField.SLA.Value"));

            var scrollView = new ScrollView { Content = genaralInfo };

            var nameScope = new NameScope();
            NameScope.SetNameScope(scrollView, nameScope);
            ((INameScope)nameScope).RegisterName("genaralInfo", genaralInfo);

            return scrollView;
        }

        /// <summary>
        /// Row visibility binds to the field object itself through the converter registered as
        /// IsNullInverseConverterKey. For TicketField.Status, the name label reads
        /// TicketField.Status.DisplayName and the value label reads TicketField.Status.Value.
        /// TextStyle23 and TextStyle22 are not in the page dictionary, so FindResource takes them
        /// from the application's.
        /// </summary>
        private StackLayout CreateFieldRow(string fieldPath, string valuePath)
        {
            var row = new StackLayout { Orientation = StackOrientation.Vertical };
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

        /// <summary>
        /// Lays out three auto rows: the empty-state label in row 0, the notes list in row 1 and
        /// the pager in row 2. IsNoteEmptyLabelVisible drives all three. When it is true only the
        /// label shows; when it is false, InverseBooleanConverterKey shows the list and the pager
        /// instead. Reached through NotesTemplateLoader, so a new grid is built each time the
        /// section inflates its body.
        /// </summary>
        private object LoadNotesTemplate()
        {
            var grid = new Grid
            {
                MinimumHeightRequest = 22d,
                Padding = new Thickness(15d, 0d, 0d, 0d)
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var noRecordsLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "NoRecords" }.ProvideValue(null),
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
            lstNotes.SetBinding(IsVisibleProperty, new Binding("IsNoteEmptyLabelVisible",
                converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));

            // ItemTapped runs NavigateToNoteCommand and passes the tapped note, read from the
            // event args' Item property.
            var noteTappedBehavior = new EventToCommandBehavior
            {
                EventName = "ItemTapped",
                EventArgsParameterPath = "Item"
            };
            noteTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateToNoteCommand");
            lstNotes.Behaviors.Add(noteTappedBehavior);
            grid.Children.Add(lstNotes);

            // RightToLeft reverses the child order on screen. The first child, the next arrow
            // (Expanded.png), ends up on the right, the page count sits in the middle, and the
            // previous arrow (leftArrow.png) sits on the left.
            var pagingLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                FlowDirection = FlowDirection.RightToLeft,
                Margin = new Thickness(0d, 10d, 5d, 15d)
            };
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

            // The grid gets its own name scope, with the list registered as lstNotes to match its
            // StyleId.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("lstNotes", lstNotes);

            return grid;
        }

        private object CreateNoteCell()
        {
            // Each note row is the cell that NoteCellLoader builds.
            return new NoteRowTemplates.NoteCellLoader { root = this }.LoadDataTemplate();
        }

        /// <summary>
        /// Looks in the page dictionary first, which holds only the three converters, then falls
        /// back to the application dictionary indexer, which throws when the key is absent there
        /// too. The nested loaders carry their own versions. SolutionTemplateLoader returns null
        /// instead, AssignmentTemplateLoader matches this one, and NoteCellLoader throws
        /// KeyNotFoundException with the key in its message.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the solution body: a label shown when IsSolutionEmptyLabelVisible is true, and
        /// otherwise a blue label with the solution text. root must be set before the body
        /// inflates, because FindResource reads the page dictionary through it.
        /// </summary>
        private sealed class SolutionTemplateLoader
        {
            internal object[] parentValues;
            internal TicketDetailPage root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(15, 0, 10, 0)
                };

                var noRecordsLabel = new Label();
                // The as casts, together with this class's FindResource returning null, leave the
                // style null instead of throwing when a key is absent from both dictionaries.
                noRecordsLabel.Text = new TranslateExtension { Text = "NoRecords" }.ProvideValue(null) as string;
                noRecordsLabel.Style = FindResource("TextStyle22") as Style;
                noRecordsLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                noRecordsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                noRecordsLabel.FontSize = 18;
                noRecordsLabel.TextColor = Color.Black;
                noRecordsLabel.Margin = new Thickness(20, 0, 20, 0);
                noRecordsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSolutionEmptyLabelVisible"));
                layout.Children.Add(noRecordsLabel);

                var solutionLabel = new Label();
                solutionLabel.HorizontalOptions = LayoutOptions.Start;
                solutionLabel.Style = FindResource("TextStyle22") as Style;
                solutionLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                solutionLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsSolutionEmptyLabelVisible", converter: FindResource("InverseBooleanConverterKey") as IValueConverter));

                var solutionSpan = new Span();
                solutionSpan.SetBinding(Span.TextProperty, new Binding("TicketField.TicketSolution"));
                solutionSpan.TextColor = Color.Blue;
                var formattedText = new FormattedString();
                formattedText.Spans.Add(solutionSpan);
                solutionLabel.FormattedText = formattedText;

                // Tapping runs NavigateToSolutionCommand with TicketField.SolutionID.Value as its
                // parameter. Both paths resolve from the body's binding context, the same one that
                // supplies TicketField.TicketSolution.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("NavigateToSolutionCommand"));
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("TicketField.SolutionID.Value"));
                tapGestureRecognizer.NumberOfTapsRequired = 1;
                solutionLabel.GestureRecognizers.Add(tapGestureRecognizer);
                layout.Children.Add(solutionLabel);

                return layout;
            }

            /// <summary>
            /// Returns null when neither dictionary has the key, or when root or
            /// Application.Current is null, so callers must accept a null result.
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

        private sealed partial class AssignmentTemplateLoader
        {
            internal object[] parentValues;
            internal TicketDetailPage root;

            /// <summary>
            /// The empty label and the list swap visibility on IsAssignmentEmptyLabelVisible, as in
            /// the other sections. Rows come from the page's CreateAssignmentTemplate, so root must
            /// be non-null when this runs, and InitializeComponent assigns it before setting the
            /// template.
            /// </summary>
            internal object LoadDataTemplate()
            {
                StackLayout layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(15, 0, 10, 0)
                };

                Label emptyLabel = new Label();
                emptyLabel.Text = (string)new TranslateExtension { Text = "NoRecords" }.ProvideValue(null);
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
                assignmentList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAssignmentEmptyLabelVisible", converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));
                // TwoWay keeps the view model's SelectAssignment and the list's selected row in
                // step in both directions.
                assignmentList.SetBinding(ListView.SelectedItemProperty, new Binding("SelectAssignment", BindingMode.TwoWay));
                assignmentList.SeparatorVisibility = SeparatorVisibility.Default;
                // The cast unboxes the resource, so silver must be stored as a Color; any other
                // type throws InvalidCastException.
                assignmentList.SeparatorColor = (Color)FindResource("silver");

                assignmentList.ItemTemplate = root.CreateAssignmentTemplate();

                EventToCommandBehavior itemTappedBehavior = new EventToCommandBehavior();
                itemTappedBehavior.EventName = "ItemTapped";
                itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateToAssignmentDetailCommand");
                // NavigateToAssignmentDetailCommand receives the tapped item's AssignmentID.Value,
                // not the item itself.
                itemTappedBehavior.EventArgsParameterPath = "Item.AssignmentID.Value";
                assignmentList.Behaviors.Add(itemTappedBehavior);
                layout.Children.Add(assignmentList);

                return layout;
            }

            private object FindResource(string key)
            {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }

        /// <summary>
        /// Each row is an ExtendedViewCell holding one label built from two blue spans: the
        /// assignment text and, in italics, the status wrapped by the format " ({0})". An
        /// assignment "Network check" with Status.Value "Open" reads "Network check (Open)".
        /// </summary>
        DataTemplate CreateAssignmentTemplate()
        {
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

        /// <summary>
        /// The attachments body follows the same pattern: an empty label, unstyled unlike the other
        /// sections, swaps with the list on IsAttachmentEmptyLabelVisible. Each row comes from
        /// LoadAttachmentItemTemplate.
        /// </summary>
        private object LoadAttachmentsTemplate()
        {
            var layout = new StackLayout
            {
                Padding = new Thickness(15, 0, 10, 0)
            };

            var emptyLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "NoRecords" }.ProvideValue(null),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                TextColor = Color.Black,
                Margin = new Thickness(20, 0, 20, 0)
            };
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentEmptyLabelVisible");
            layout.Children.Add(emptyLabel);

            var attachmentsList = new ListView();
            attachmentsList.SetBinding(ListView.ItemsSourceProperty, "Attachments");
            attachmentsList.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsAttachmentEmptyLabelVisible", converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));
            attachmentsList.HasUnevenRows = true;
            attachmentsList.SeparatorVisibility = SeparatorVisibility.Default;
            attachmentsList.SeparatorColor = (Color)FindResource("silver");
            attachmentsList.ItemTemplate = new DataTemplate(LoadAttachmentItemTemplate);
            layout.Children.Add(attachmentsList);

            return layout;
        }

        /// <summary>
        /// The row cell of the attachments list: the file name runs DownLoadCommand with the whole
        /// item, the link runs OpenURLCommand with its address.
        /// </summary>
        private object LoadAttachmentItemTemplate()
        {
            ExtendedViewCell viewCell = new ExtendedViewCell();
            // snow is read from the application dictionary directly, skipping the page dictionary
            // that FindResource checks first.
            viewCell.SelectedBackgroundColor = (Color)Application.Current.Resources["snow"];
            StackLayout viewLayout = new StackLayout();

            viewLayout.Orientation = StackOrientation.Horizontal;
            viewLayout.Margin = new Thickness(5);

            Label attachmentLink = new Label();
            attachmentLink.HorizontalOptions = LayoutOptions.Start;
            attachmentLink.Margin = new Thickness(5, 5, 0, 5);
            // FindResource tries the page's dictionary, then the application's, when each cell is
            // built; a key missing from both throws.
            attachmentLink.Style = (Style)FindResource("TextStyle22");
            attachmentLink.VerticalOptions = LayoutOptions.StartAndExpand;
            attachmentLink.TextColor = Color.Blue;
            attachmentLink.SetBinding(Label.TextProperty, new Binding("FullAttachment"));
            TapGestureRecognizer attachmentTap = new TapGestureRecognizer();
            // The cell's binding context is the attachment item, so source: this looks the command
            // up on the page's BindingContext. The "." parameter binding still resolves against
            // the item.
            attachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DownLoadCommand", source: this));
            attachmentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            attachmentTap.NumberOfTapsRequired = 1;
            attachmentLink.GestureRecognizers.Add(attachmentTap);

            viewLayout.Children.Add(attachmentLink);


            Label linkLabel = new Label();
            linkLabel.HorizontalOptions = LayoutOptions.Start;
            linkLabel.Margin = new Thickness(5, 5, 0, 5);
            linkLabel.Style = (Style)FindResource("TextStyle22");
            linkLabel.VerticalOptions = LayoutOptions.StartAndExpand;
            linkLabel.TextColor = Color.Blue;
            // Text and command parameter both bind URLLink.Value, so the address shown is exactly
            // the value OpenURLCommand receives.
            linkLabel.SetBinding(Label.TextProperty, new Binding("URLLink.Value"));
            TapGestureRecognizer linkTap = new TapGestureRecognizer();
            linkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: this));
            linkTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("URLLink.Value"));
            linkTap.NumberOfTapsRequired = 1;
            linkLabel.GestureRecognizers.Add(linkTap);

            viewLayout.Children.Add(linkLabel);
            viewCell.View = viewLayout;
            return viewCell;
        }

        private sealed partial class NoteRowTemplates
        {
            /// <summary>
            /// Builds one note row per call and reads resources through root, so root must be set
            /// first, as CreateNoteCell does.
            /// </summary>
            internal sealed class NoteCellLoader
            {
                internal object[] parentValues;
                internal TicketDetailPage root;

                public NoteCellLoader()
                {
                }

                internal object LoadDataTemplate()
                {
                    var extendedViewCell = new ExtendedViewCell();
                    var stackNotes = new StackLayout();
                    var noteHeader = new Label();
                    var noteValue = new Label();

                    // The cell gets its own name scope with the stack registered as stackNotes.
                    // The StyleId is given the same value when it is not already set.
                    var nameScope = new NameScope();
                    NameScope.SetNameScope(extendedViewCell, nameScope);
                    ((INameScope)nameScope).RegisterName("stackNotes", stackNotes);
                    if (stackNotes.StyleId == null) { stackNotes.StyleId = "stackNotes"; }

                    extendedViewCell.SelectedBackgroundColor = (Color)FindResource("snow");

                    stackNotes.Orientation = StackOrientation.Vertical;
                    stackNotes.Margin = new Thickness(5);

                    noteHeader.SetBinding(Label.TextProperty, new Binding("NoteHeader"));
                    noteHeader.Style = (Style)FindResource("TextStyle22");
                    noteHeader.HorizontalOptions = LayoutOptions.StartAndExpand;
                    stackNotes.Children.Add(noteHeader);

                    // Note.Value goes through the converter registered as stripTagsConverter in
                    // the page dictionary. TailTruncation cuts a long result at the end with an
                    // ellipsis.
                    var stripTagsConverter = (IValueConverter)FindResource("stripTagsConverter");
                    noteValue.SetBinding(Label.TextProperty, new Binding("Note.Value", converter: stripTagsConverter));
                    noteValue.Style = (Style)FindResource("TextStyle22");
                    noteValue.HorizontalOptions = LayoutOptions.StartAndExpand;
                    noteValue.LineBreakMode = LineBreakMode.TailTruncation;
                    stackNotes.Children.Add(noteValue);

                    extendedViewCell.View = stackNotes;
                    return extendedViewCell;
                }

                /// <summary>
                /// Unlike the page's version, this one checks Application.Current for null and
                /// throws KeyNotFoundException naming the key when neither dictionary has it.
                /// </summary>
                private object FindResource(string key)
                {
                    object value;
                    if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    {
                        return value;
                    }
                    if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    {
                        return value;
                    }
                    throw new KeyNotFoundException("StaticResource not found for key " + key);
                }
            }
        }

        private sealed partial class NotesTemplateLoader
        {
            internal object[] parentValues;
            internal TicketDetailPage root;
            public NotesTemplateLoader()
            {
            }

            /// <summary>
            /// Only forwards to the page. root must be assigned before the notes section inflates
            /// its body, or this call throws NullReferenceException.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.LoadNotesTemplate();
            }
        }
    }
}
