using Prism.Navigation;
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
    public partial class AssignmentDetailPage : ContentPage
    {
        /// <summary>
        /// Builds the page in code; section visibility and expansion come from view-model bindings.
        /// </summary>
        private void InitializeComponent()
        {
            var appResources = Application.Current.Resources;

            #region Resources

            var pageResources = new ResourceDictionary
            {
                { "IsInverseNullConverterKey", new IsInverseNullConverter() },
                { "InverseBooleanConverterKey", new InverseBooleanConverter() },
                { "stripTagsConverter", new StringStripHTMLTags() }
            };

            var blueTextStyle = new Style(typeof(Label)) { BasedOn = (Style)appResources["TextStyle22"] };
            blueTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Blue });
            pageResources.Add("BlueTextStyle22", blueTextStyle);

            var blackTextStyle = new Style(typeof(Label)) { BasedOn = (Style)appResources["TextStyle22"] };
            blackTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            pageResources.Add("BlackTextStyle22", blackTextStyle);

            Resources = pageResources;

            #endregion

            @this = this;
            SetBinding(TitleProperty, "Title");

            #region Toolbar

            var editItem = new BindableToolbarItem { Icon = "Edit.png", Parent = this };
            editItem.SetBinding(MenuItem.CommandProperty, "EditNavigationCommand");
            editItem.SetBinding(BindableToolbarItem.IsVisibleProperty, "IsEditVisible");
            ToolbarItems.Add(editItem);

            #endregion

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var scrollView = new ScrollView();
            var sections = new StackLayout { Padding = new Thickness(8) };

            var headerBackground = (Color)appResources["silver"];
            var headerTextStyle = (Style)appResources["TextStyle21"];

            StackLayout CreateHeader(string textKey, Image arrow)
            {
                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = headerBackground,
                    Padding = new Thickness(15)
                };
                header.Children.Add(new Label
                {
                    Text = (string)new TranslateExtension { Text = textKey }.ProvideValue(null),
                    Style = headerTextStyle,
                    VerticalTextAlignment = TextAlignment.Center
                });
                header.Children.Add(arrow);
                return header;
            }

            Image CreateArrow() => new Image
            {
                Source = "Expanded.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            #region General Info

            ExpandableView = new ExpandableView { ClassId = "ExpandableView" };
            ExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsGeneralExpandable");
            ExpandableView.SetBinding(ExpandableView.StaticHeightProperty, "GeneralInfoHeight");
            ExpandableView.SetValue(ExpandableView.ExpandAnimationLengthProperty, 600u);
            ExpandableView.BindingContextChanged += ExpandableView_BindingContextChanged;

            GIArrow = CreateArrow();
            Header_GI = CreateHeader("GeneralInfo", GIArrow);
            ExpandableView.TouchHandlerView = Header_GI;
            ExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_GI);

            var generalInfoTemplate = new DataTemplate();
            ((IDataTemplate)generalInfoTemplate).LoadTemplate = new GeneralInfoTemplateLoader
            {
                root = this,
                parentValues = new object[] { generalInfoTemplate, ExpandableView, sections, scrollView, rootGrid, this }
            }.LoadDataTemplate;
            ExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, generalInfoTemplate);
            sections.Children.Add(ExpandableView);

            #endregion

            #region Solution

            SolutionExpandableView = new ExpandableView { ClassId = "SolutionExpandableView" };
            SolutionExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsSolutionExpandable");
            SolutionExpandableView.SetBinding(IsVisibleProperty, "IsSolutionViewPermission");
            SolutionExpandableView.SetValue(ExpandableView.ExpandAnimationLengthProperty, 600u);

            SolutionArrow = CreateArrow();
            Header_Solution = CreateHeader("Solution", SolutionArrow);
            SolutionExpandableView.TouchHandlerView = Header_Solution;
            SolutionExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Solution);

            var solutionTemplate = new DataTemplate();
            ((IDataTemplate)solutionTemplate).LoadTemplate = new SolutionTemplateLoader
            {
                root = this,
                parentValues = new object[] { solutionTemplate, SolutionExpandableView, sections, scrollView, rootGrid, this }
            }.LoadDataTemplate;
            SolutionExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, solutionTemplate);
            sections.Children.Add(SolutionExpandableView);

            #endregion

            #region Notes

            NoteExpandableView = new ExpandableView { ClassId = "NoteExpandableView" };
            NoteExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsNotesExpandable");
            NoteExpandableView.SetBinding(ExpandableView.CountProperty, "NoteCount");
            NoteExpandableView.SetValue(ExpandableView.RHeightProperty, 75);
            NoteExpandableView.SetValue(ExpandableView.StaticHeightProperty, 45);
            NoteExpandableView.SetBinding(IsVisibleProperty, "IsAssignmentNotesViewPermission");

            NoteArrow = CreateArrow();
            Header_Note = CreateHeader("Notes", NoteArrow);
            NoteExpandableView.TouchHandlerView = Header_Note;
            NoteExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Note);

            var notesTemplate = new DataTemplate();
            ((IDataTemplate)notesTemplate).LoadTemplate = new NotesTemplateLoader
            {
                root = this,
                parentValues = new object[] { notesTemplate, NoteExpandableView, sections, scrollView, rootGrid, this }
            }.LoadDataTemplate;
            NoteExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, notesTemplate);
            sections.Children.Add(NoteExpandableView);

            #endregion

            #region Successors

            SuccessorExpandableView = new ExpandableView { ClassId = "SuccessorExpandableView" };
            SuccessorExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsSuccessorExpandable");
            SuccessorExpandableView.SetBinding(IsVisibleProperty, "IsAssignmentHasViewPermission");
            SuccessorExpandableView.SetBinding(ExpandableView.CountProperty, "SuccessorCount");
            SuccessorExpandableView.SetValue(ExpandableView.RHeightProperty, 60);

            SuccessorArrow = CreateArrow();
            Header_Successor = CreateHeader("Successors", SuccessorArrow);
            SuccessorExpandableView.TouchHandlerView = Header_Successor;
            SuccessorExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Successor);

            var successorsTemplate = new DataTemplate();
            ((IDataTemplate)successorsTemplate).LoadTemplate = new SuccessorsTemplateLoader
            {
                root = this,
                parentValues = new object[] { successorsTemplate, SuccessorExpandableView, sections, scrollView, rootGrid, this }
            }.LoadDataTemplate;
            SuccessorExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, successorsTemplate);
            sections.Children.Add(SuccessorExpandableView);

            #endregion

            #region Predecessors

            PredecessorExpandableView = new ExpandableView { ClassId = "PredecessorExpandableView" };
            PredecessorExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsPredecessorExpandable");
            PredecessorExpandableView.SetBinding(IsVisibleProperty, "IsAssignmentHasViewPermission");
            PredecessorExpandableView.SetBinding(ExpandableView.CountProperty, "PredecessorCount");
            PredecessorExpandableView.SetValue(ExpandableView.RHeightProperty, 60);

            PredecessorArrow = CreateArrow();
            Header_Predecessor = CreateHeader("Predecessors", PredecessorArrow);
            PredecessorExpandableView.TouchHandlerView = Header_Predecessor;
            PredecessorExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Predecessor);

            var predecessorsTemplate = new DataTemplate();
            ((IDataTemplate)predecessorsTemplate).LoadTemplate = new PredecessorsTemplateLoader
            {
                root = this,
                parentValues = new object[] { predecessorsTemplate, PredecessorExpandableView, sections, scrollView, rootGrid, this }
            }.LoadDataTemplate;
            PredecessorExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, predecessorsTemplate);
            sections.Children.Add(PredecessorExpandableView);

            #endregion

            #region Attachments

            AttachmentExpandableView = new ExpandableView { ClassId = "AttachmentExpandableView" };
            AttachmentExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IsAttachmentsExpandable");
            AttachmentExpandableView.SetBinding(IsVisibleProperty, "IsAttachmentViewPermission");
            AttachmentExpandableView.SetBinding(ExpandableView.RHeightProperty, "AttachmentRowHeight");
            AttachmentExpandableView.SetBinding(ExpandableView.CountProperty, "AttachmentCount");

            AttachmentArrow = CreateArrow();
            Header_Attachment = CreateHeader("Attachments", AttachmentArrow);
            AttachmentExpandableView.TouchHandlerView = Header_Attachment;
            AttachmentExpandableView.SetValue(ExpandableView.PrimaryViewProperty, Header_Attachment);

            var attachmentsTemplate = new DataTemplate();
            ((IDataTemplate)attachmentsTemplate).LoadTemplate = new AttachmentsTemplateLoader
            {
                root = this,
                parentValues = new object[] { attachmentsTemplate, AttachmentExpandableView, sections, scrollView, rootGrid, this }
            }.LoadDataTemplate;
            AttachmentExpandableView.SetValue(ExpandableView.SecondaryViewTemplateProperty, attachmentsTemplate);
            sections.Children.Add(AttachmentExpandableView);

            #endregion

            scrollView.Content = sections;
            rootGrid.Children.Add(scrollView);

            #region Footer

            var footer = new Grid { BackgroundColor = Color.FromRgb(251, 251, 251) };
            Grid.SetRow(footer, 1);
            footer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            footer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            footer.Children.Add(new BoxView
            {
                Style = (Style)appResources["thinLine"],
                VerticalOptions = LayoutOptions.EndAndExpand
            });

            var footerActions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(20, 10, 10, 20)
            };
            Grid.SetRow(footerActions, 1);

            var addNote = new Grid { VerticalOptions = LayoutOptions.Center };
            addNote.SetBinding(IsVisibleProperty, "AddNoteIsVisible");
            addNote.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            addNote.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var addNoteTap = new TapGestureRecognizer { CommandParameter = "false", NumberOfTapsRequired = 1 };
            addNoteTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddNoteNavigationCommand");
            addNote.GestureRecognizers.Add(addNoteTap);

            var addNoteImage = new Image { Source = "AddNote" };
            Grid.SetRow(addNoteImage, 0);
            addNote.Children.Add(addNoteImage);

            var addNoteLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "AddNote" }.ProvideValue(null)
            };
            Grid.SetRow(addNoteLabel, 1);
            addNote.Children.Add(addNoteLabel);

            footerActions.Children.Add(addNote);
            footer.Children.Add(footerActions);
            rootGrid.Children.Add(footer);

            #endregion

            var loader = new LoaderView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            loader.SetBinding(IsVisibleProperty, "IsBusy");
            Grid.SetRowSpan(loader, 2);
            rootGrid.Children.Add(loader);

            Content = rootGrid;
        }
    }
}
