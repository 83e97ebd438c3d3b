using System;
using System.Diagnostics;
using Prism.Navigation;
using TrackIT.Controls;
using TrackIT.Converters;
using TrackIT.Extensions;
using TrackIT.Renderers;
using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class TicketDetailPage : ContentPage
    {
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

        public TicketDetailPage()
        {
            try
            {
                InitializeComponent();

            }
            catch (Exception ex)
            {
                // Any exception while building the page is only written to debug output, so the
                // page may come up without content.
                Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds the page in code. Content is assigned last, after every section and the action
        /// bar exist.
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
            var generalInfoLoader = new GeneralInfoTemplateLoader();
            var generalInfoTemplate = new DataTemplate(generalInfoLoader.LoadDataTemplate);
            generalInfoLoader.parentValues = new object[] { generalInfoTemplate, ExpandableView, sections, scrollView, rootGrid, this };
            generalInfoLoader.root = this;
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
            var changeLoader = new ChangeTemplateLoader();
            var changeTemplate = new DataTemplate(changeLoader.LoadDataTemplate);
            changeLoader.parentValues = new object[] { changeTemplate, ChangeExpandableView, sections, scrollView, rootGrid, this };
            changeLoader.root = this;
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
            var purchaseLoader = new PurchaseTemplateLoader();
            var purchaseTemplate = new DataTemplate(purchaseLoader.LoadDataTemplate);
            purchaseLoader.parentValues = new object[] { purchaseTemplate, PurchaseExpandableView, sections, scrollView, rootGrid, this };
            purchaseLoader.root = this;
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
            var attachmentLoader = new AttachmentTemplateLoader();
            var attachmentTemplate = new DataTemplate(attachmentLoader.LoadDataTemplate);
            attachmentLoader.parentValues = new object[] { attachmentTemplate, AttachmentExpandableView, sections, scrollView, rootGrid, this };
            attachmentLoader.root = this;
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
        /// Builds a tappable header row for one section. The arrow comes back through the out
        /// parameter so the page keeps a reference to each section's arrow image.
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
            // The arrow is added after the title and uses EndAndExpand, which pushes it to the
            // right edge of the row.
            arrow = new Image
            {
                Source = "Expanded.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            header.Children.Add(arrow);
            return header;
        }

        private static string Translate(string key)
        {
            // No service provider is passed, so the extension has to resolve the key from Text
            // alone.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
