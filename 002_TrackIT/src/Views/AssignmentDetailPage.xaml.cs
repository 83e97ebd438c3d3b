/*
 * Builds an assignment detail page in code: a scrolling column of six collapsible sections
 * (general info, solution, notes, successors, predecessors, attachments), a footer with an
 * add-note action, and a loader overlay bound to IsBusy, all bound by path to the page's binding
 * context. Each section is an ExpandableView whose header row is both its tap target and its
 * primary view, with an arrow image that IsExpandChangedHandler rotates when the section opens or
 * closes. Section bodies come from DataTemplates built by the loader methods and nested loader
 * classes. These look up styles on the page or enclosing elements first, then on the application.
 * Handlers are attached in OnAppearing and removed in OnDisappearing, and every field they touch
 * is assigned only by InitializeComponent in the constructor.
 */
using System;
using System.Collections.Generic;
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
    public partial class AssignmentDetailPage : ContentPage
    {
        private ContentPage @this;
        /// <summary>
        /// Each section keeps three fields: the ExpandableView, its header StackLayout, and the
        /// arrow Image inside that header. All of them are created in InitializeComponent, and
        /// their ClassId values drive the dispatch in IsExpandChangedHandler.
        /// </summary>
        private ExpandableView ExpandableView;
        private StackLayout Header_GI;
        private Image GIArrow;
        private ExpandableView SolutionExpandableView;
        private StackLayout Header_Solution;
        private Image SolutionArrow;
        private ExpandableView NoteExpandableView;
        private StackLayout Header_Note;
        private Image NoteArrow;
        private ExpandableView SuccessorExpandableView;
        private StackLayout Header_Successor;
        private Image SuccessorArrow;
        private ExpandableView PredecessorExpandableView;
        private StackLayout Header_Predecessor;
        private Image PredecessorArrow;
        private ExpandableView AttachmentExpandableView;
        private StackLayout Header_Attachment;
        private Image AttachmentArrow;

        public AssignmentDetailPage()
        {
            InitializeComponent();

            // This must run after InitializeComponent, because that call replaces Resources with a
            // new dictionary. The alias makes the dynamic "CustomTextStyle22" start out blue for
            // the ticket value label.
            this.Resources["CustomTextStyle22"] = this.Resources["BlueTextStyle22"];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The subscriptions are paired with the removals in OnDisappearing. Without those
            // removals, each new appearance would add another copy of the handler, and one toggle
            // would start several arrow animations.
            ExpandableView.IsExpandChanged += IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged += IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged += IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged += IsExpandChangedHandler;
            SuccessorExpandableView.IsExpandChanged += IsExpandChangedHandler;
            PredecessorExpandableView.IsExpandChanged += IsExpandChangedHandler;

            // With no event args, only the general-info arrow is set straight to 90 degrees, with
            // no animation. The other arrows keep the rotation they had.
            GetRotationRatio(GIArrow);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            SolutionExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            NoteExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            AttachmentExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            SuccessorExpandableView.IsExpandChanged -= IsExpandChangedHandler;
            PredecessorExpandableView.IsExpandChanged -= IsExpandChangedHandler;
        }

        /// <summary>
        /// With null args, this sets the rotation at once. Otherwise it animates to 90 when the
        /// section expanded and to 0 when it collapsed. Because it is async void, callers return
        /// before the animation ends and never see its exceptions.
        /// </summary>
        private async void GetRotationRatio(Image image, ExpandChangedEventArgs e = null)
        {
            if (e is null)
            {
                image.Rotation = 90;
                return;
            }

            var rotation = 90;
            if (!e.IsExpanded)
            {
                rotation = 0;
            }
            // RotateTo runs from the current angle to the target over 250 ms. A toggle during a
            // running animation therefore starts from wherever the arrow is at that moment.
            await image.RotateTo(rotation, 250, Easing.BounceIn);
        }

        /// <summary>
        /// This maps the sender to its arrow by the ClassId set in InitializeComponent. For
        /// example, a "NoteExpandableView" sender rotates NoteArrow.
        /// </summary>
        private void IsExpandChangedHandler(object sender, ExpandChangedEventArgs e)
        {
            var expander = sender as ExpandableView;
            // A sender that is not an ExpandableView becomes null here, so no branch matches and
            // nothing rotates. An unknown ClassId is ignored in the same way.
            if (expander?.ClassId == "ExpandableView")
            {
                GetRotationRatio(GIArrow, e);
            }
            else if (expander?.ClassId == "PredecessorExpandableView")
            {
                GetRotationRatio(PredecessorArrow, e);
            }
            else if (expander?.ClassId == "NoteExpandableView")
            {
                GetRotationRatio(NoteArrow, e);
            }
            else if (expander?.ClassId == "SolutionExpandableView")
            {
                GetRotationRatio(SolutionArrow, e);
            }
            else if (expander?.ClassId == "SuccessorExpandableView")
            {
                GetRotationRatio(SuccessorArrow, e);
            }
            else if (expander?.ClassId == "AttachmentExpandableView")
            {
                GetRotationRatio(AttachmentArrow, e);
            }
        }

        /// <summary>
        /// Runs when the general-info content is resized. It stores the measured height on the view
        /// model's GeneralInfoHeight, which the general-info ExpandableView's StaticHeight is bound
        /// to.
        /// </summary>
        private void GeneralInfo_SizeChanged(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            if (stackLayout != null)
            {
                var viewModel = stackLayout.BindingContext as AssignmentDetailPageViewModel;
                if (viewModel != null)
                {
                    // The cast truncates toward zero. A height of 312.7 is stored as 312.
                    viewModel.GeneralInfoHeight = (int)stackLayout.Height;
                }
            }
        }
        /// <summary>
        /// Attached only to the general-info ExpandableView. Once a view model arrives, it decides
        /// the color of the ticket value label.
        /// </summary>
        private void ExpandableView_BindingContextChanged(object sender, EventArgs e)
        {
            var expander = sender as ExpandableView;

            if (expander != null)
            {
                var viewModel = expander.BindingContext as AssignmentDetailPageViewModel;
                if (viewModel != null)
                {
                    if (!viewModel.HasTicketViewPermission)
                    {
                        // Replacing the entry re-applies the dynamic resource, so the ticket value
                        // label turns black. This handler only switches to black and never back to
                        // blue.
                        this.Resources["CustomTextStyle22"] = this.Resources["BlackTextStyle22"];
                    }
                }
            }
        }

        /// <summary>
        /// Builds the whole visual tree in code. It installs the page's resources (three
        /// converters, plus blue and black variants of the application's TextStyle22), binds Title
        /// and an edit toolbar item, creates each section with a header made by CreateHeader and an
        /// arrow made by CreateArrow, and then adds the footer and the loader overlay. The overlay
        /// spans both grid rows. The successor section's loader receives its ancestors from
        /// innermost outward, so that its resource lookup can walk them.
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
            this.SetBinding(TitleProperty, "Title");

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

            var generalInfoTemplate = new DataTemplate(CreateGeneralInfoView);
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

            var solutionTemplate = new DataTemplate(LoadSolutionTemplate);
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

            var notesTemplate = new DataTemplate(() => new AssignmentNotesSectionView(CreateNoteTemplate()));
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

            var predecessorsTemplate = new DataTemplate(typeof(AssignmentPredecessorsSectionView));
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

            var attachmentsTemplate = new DataTemplate(LoadAttachmentsTemplate);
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

        /// <summary>
        /// Builds the general-info body as a padded StackLayout inside a ScrollView. It subscribes
        /// to SizeChanged so that its height reaches the view model.
        /// </summary>
        private View CreateGeneralInfoView()
        {
            var generalInfo = new StackLayout { Padding = new Thickness(15, 0, 10, 0) };
            generalInfo.SizeChanged += GeneralInfo_SizeChanged;

            var ticketRow = new StackLayout { Orientation = StackOrientation.Vertical };
            // The row's visibility is bound to the TicketID field object through the converter
            // stored under IsInverseNullConverterKey.
            ticketRow.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AssignmentField.TicketID", converter: (IValueConverter)GetResource("IsInverseNullConverterKey")));

            var ticketName = new Label { Style = (Style)GetResource("TextStyle23") };
            ticketName.SetBinding(Label.TextProperty, "AssignmentField.TicketID.DisplayName");
            ticketRow.Children.Add(ticketName);

            var ticketValue = new Label();
            // SetDynamicResource is used rather than a fixed Style, so later swaps of
            // "CustomTextStyle22" in the constructor or the BindingContextChanged handler restyle
            // this label.
            ticketValue.SetDynamicResource(VisualElement.StyleProperty, "CustomTextStyle22");
            ticketValue.SetBinding(Label.TextProperty, "AssignmentField.TicketID.Value");
            var ticketTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Tapping the ticket value passes TicketID.Value as the parameter to
            // NavigateToParentTicketCommand.
            ticketTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateToParentTicketCommand");
            ticketTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "AssignmentField.TicketID.Value");
            ticketValue.GestureRecognizers.Add(ticketTap);
            ticketRow.Children.Add(ticketValue);
            generalInfo.Children.Add(ticketRow);

            generalInfo.Children.Add(CreateFieldRow("AssignmentField.AssignmentSummary", "AssignmentField.AssignmentSummary.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.CategoryFullPath", "AssignmentField.CategoryFullPath.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Priority", "AssignmentField.Priority.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Status", "AssignmentField.Status.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.DueDateTime", "AssignmentField.DueDateT"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.AssignedToFullName", "AssignmentField.AssignedToFullName.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Group", "AssignmentField.Group.Value"));
            generalInfo.Children.Add(CreateFieldRow("AssignmentField.Requestor", "AssignmentField.Requestor.Value"));

            return new ScrollView { Content = generalInfo };
        }

        /// <summary>
        /// Builds a name/value row for one assignment field. For "AssignmentField.Priority",
        /// visibility follows that field object through the inverse-null converter, the name label
        /// binds "AssignmentField.Priority.DisplayName", and the value label binds whatever
        /// valuePath is given.
        /// </summary>
        private StackLayout CreateFieldRow(string fieldPath, string valuePath)
        {
            var row = new StackLayout { Orientation = StackOrientation.Vertical };
            row.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(fieldPath, converter: (IValueConverter)GetResource("IsInverseNullConverterKey")));

            var nameLabel = new Label { Style = (Style)GetResource("TextStyle23") };
            nameLabel.SetBinding(Label.TextProperty, fieldPath + ".DisplayName");
            row.Children.Add(nameLabel);

            var valueLabel = new Label
            {
                Style = (Style)GetResource("TextStyle22"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            row.Children.Add(valueLabel);

            return row;
        }

        /// <summary>
        /// Looks in the page's Resources first, then falls back to the application's dictionary.
        /// Unlike GetResource, the fallback uses the indexer rather than TryGetValue.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return global::Xamarin.Forms.Application.Current?.Resources?[key];
        }

        /// <summary>
        /// Builds the solution body. A "NoRecords" label and a tappable solution label share one
        /// flag, IsSolutionEmptyLabelVisible: the first binds it directly, and the second binds it
        /// through InverseBooleanConverterKey.
        /// </summary>
        private object LoadSolutionTemplate()
        {
            var noRecordsLabel = new global::Xamarin.Forms.Label
            {
                // The text is resolved at build time through the translation extension, with no
                // service provider passed in.
                Text = (string)new global::TrackIT.Extensions.TranslateExtension { Text = "NoRecords" }.ProvideValue(null),
                Style = (global::Xamarin.Forms.Style)FindStaticResource("TextStyle22"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = (double)new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("18"),
                TextColor = global::Xamarin.Forms.Color.Black,
                Margin = new global::Xamarin.Forms.Thickness(20, 0, 20, 0),
            };
            noRecordsLabel.SetBinding(global::Xamarin.Forms.Label.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsSolutionEmptyLabelVisible"));
            var solutionLabel = new global::Xamarin.Forms.Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (global::Xamarin.Forms.Style)FindStaticResource("TextStyle22"),
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            // The inverse converter comes from the page's own Resources, added in
            // InitializeComponent.
            solutionLabel.SetBinding(global::Xamarin.Forms.Label.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsSolutionEmptyLabelVisible", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource("InverseBooleanConverterKey")));
            var solutionSpan = new global::Xamarin.Forms.Span();
            solutionSpan.SetBinding(global::Xamarin.Forms.Span.TextProperty, new global::Xamarin.Forms.Binding("AssignmentField.AssignmentSolution"));
            solutionSpan.SetValue(global::Xamarin.Forms.Span.TextColorProperty, global::Xamarin.Forms.Color.Blue);
            var formattedText = new global::Xamarin.Forms.FormattedString();
            formattedText.Spans.Add(solutionSpan);
            solutionLabel.SetValue(global::Xamarin.Forms.Label.FormattedTextProperty, formattedText);
            var solutionTap = new global::Xamarin.Forms.TapGestureRecognizer();
            solutionTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding("NavigateToSolutionCommand"));
            // The tap sends SolutionID.Value to NavigateToSolutionCommand, while the visible text
            // is AssignmentSolution shown in a blue span.
            solutionTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new global::Xamarin.Forms.Binding("AssignmentField.SolutionID.Value"));
            solutionTap.SetValue(global::Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
            solutionLabel.GestureRecognizers.Add(solutionTap);
            var labelsLayout = new global::Xamarin.Forms.StackLayout
            {
                Children =                         {
                    noRecordsLabel
,                    solutionLabel
                }
                ,
            };
            var layout = new global::Xamarin.Forms.StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new global::Xamarin.Forms.Thickness(15, 0, 10, 0),
                Children =                         {
                    labelsLayout
                }
                ,
            };
            // Gives the template's root its own name scope, separate from the page's.
            NameScope.SetNameScope(layout, new global::Xamarin.Forms.Internals.NameScope());
            return layout;
        }

        /// <summary>
        /// Returns the note row template. Each cell's binding context is one note item, so paths
        /// such as "NoteHeader" and "Note.Value" are relative to that item.
        /// </summary>
        private DataTemplate CreateNoteTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new ExtendedViewCell
                {
                    SelectedBackgroundColor = (Color)GetResource("snow")
                };

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(15, 0, 10, 0)
                };

                var headerLabel = new Label
                {
                    Style = (Style)GetResource("TextStyle22"),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                headerLabel.SetBinding(Label.TextProperty, "NoteHeader");
                layout.Children.Add(headerLabel);

                var noteLabel = new Label
                {
                    Style = (Style)GetResource("TextStyle22"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // The note text passes through the converter stored as stripTagsConverter. Tail
                // truncation limits how long the row can grow.
                noteLabel.SetBinding(Label.TextProperty,
                    new Binding("Note.Value", converter: (IValueConverter)GetResource("stripTagsConverter")));
                layout.Children.Add(noteLabel);

                cell.View = layout;
                return cell;
            });
        }

        /// <summary>
        /// Returns the page entry, then the application entry, or null when neither has the key.
        /// Keys like "TextStyle23" and "snow" are only in the application dictionary. Callers that
        /// unbox the result, such as the Color cast for "snow", need the key to exist.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }

        private sealed partial class SuccessorsTemplateLoader
        {
            /// <summary>
            /// Holds the chain of ancestors given in InitializeComponent, innermost first, for
            /// resource lookup. root is the page.
            /// </summary>
            internal object[] parentValues;
            internal AssignmentDetailPage root;

            /// <summary>
            /// Builds the successor body: a "NoRecords" label and a ListView of Successors, shown
            /// in opposite states from IsSuccessorEmptyLabelVisible. Rows come from
            /// SuccessorCellLoader.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout();
                NameScope.SetNameScope(layout, new NameScope());

                var emptyLabel = new Label
                {
                    Text = (string)new TranslateExtension { Text = "NoRecords" }.ProvideValue(null),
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
                listView.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsSuccessorEmptyLabelVisible", converter: (IValueConverter)FindResource("InverseBooleanConverterKey")));
                listView.SeparatorVisibility = SeparatorVisibility.Default;
                listView.SeparatorColor = (Color)FindResource("silver");

                var itemTemplate = new DataTemplate();
                // Prepends the three new ancestors to the chain. With the six entries from
                // InitializeComponent, the result holds nine: itemTemplate, listView, and layout,
                // then the original six, which start at index 3.
                var templateParents = new object[parentValues.Length + 3];
                Array.Copy(parentValues, 0, templateParents, 3, parentValues.Length);
                templateParents[0] = itemTemplate;
                templateParents[1] = listView;
                templateParents[2] = layout;
                var itemLoader = new SuccessorCellLoader
                {
                    parentValues = templateParents,
                    root = root
                };
                ((IDataTemplate)itemTemplate).LoadTemplate = itemLoader.LoadDataTemplate;
                listView.ItemTemplate = itemTemplate;

                // A tapped row raises NavigateToSuccessorPredecessorCommand. The parameter is read
                // from the event args at Item.SeqSuccessor.Value, which is the tapped successor's
                // own value.
                var itemTappedBehavior = new EventToCommandBehavior { EventName = "ItemTapped" };
                itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateToSuccessorPredecessorCommand");
                itemTappedBehavior.EventArgsParameterPath = "Item.SeqSuccessor.Value";
                listView.Behaviors.Add(itemTappedBehavior);

                layout.Children.Add(listView);
                return layout;
            }

            /// <summary>
            /// Checks each ancestor in order and returns the first VisualElement that holds the
            /// key. Entries that are not VisualElements, such as the DataTemplates, are skipped.
            /// After that it tries the application, and it throws KeyNotFoundException when nothing
            /// matches.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            internal sealed partial class SuccessorCellLoader
            {
                internal object[] parentValues;
                internal AssignmentDetailPage root;
                public SuccessorCellLoader() { }

                // Each successor row is the "LoadDataTemplate" cell of AssignmentSuccessorTemplates.
                readonly DataTemplate successorCell = (DataTemplate)new AssignmentSuccessorTemplates()["LoadDataTemplate"];

                /// <summary>
                /// The template above is fetched once for each loader instance. CreateContent
                /// builds a new cell on every call, so no two rows share a view.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    return successorCell.CreateContent();
                }
            }
        }

        /// <summary>
        /// Builds the attachment body in the same empty-or-list pattern as the solution section,
        /// with IsAttachmentEmptyLabelVisible as the flag and Attachments as the items.
        /// </summary>
        private object LoadAttachmentsTemplate()
        {
            var emptyLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "NoRecords" }.ProvideValue(null),
                Style = (Style)FindResource("TextStyle22"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                TextColor = Color.Black,
                Margin = new Thickness(20, 0, 20, 0)
            };
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentEmptyLabelVisible");

            var attachmentsList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = (Color)FindResource("silver"),
                ItemTemplate = CreateAttachmentTemplate()
            };
            attachmentsList.SetBinding(ListView.ItemsSourceProperty, "Attachments");
            attachmentsList.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentEmptyLabelVisible",
                converter: (IValueConverter)FindResource("InverseBooleanConverterKey"));

            var layout = new StackLayout();
            layout.Children.Add(emptyLabel);
            layout.Children.Add(attachmentsList);
            return layout;
        }

        /// <summary>
        /// Each cell binds to one attachment item. Commands are therefore bound with the page as
        /// source, reaching the view model through BindingContext, while "." passes the whole item
        /// as the download parameter.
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
                downloadTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DownLoadCommand", source: this));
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
                // The link tap hands URLLink.Value, the same text the label shows, to
                // OpenURLCommand.
                openLinkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: this));
                openLinkTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "URLLink.Value");
                linkLabel.GestureRecognizers.Add(openLinkTap);
                layout.Children.Add(linkLabel);

                cell.View = layout;
                return cell;
            });
        }

        /// <summary>
        /// Same lookup order as GetResource: page first, then application, then null. Only the null
        /// checks are written out differently.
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
