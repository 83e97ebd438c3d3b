/*
 * Drives a ticket form that either creates a new ticket or edits an existing one through
 * IHelpDeskService. The constructor loads the field metadata and the status list and subscribes to
 * the category and template messages. OnNavigatedTo then picks the mode: a "ticketId" parameter
 * loads that ticket and switches to edit mode, while an empty parameter set loads the default
 * custom lookups. Picker popups and pages return the user's choices into the Selected* properties,
 * either through AddItem callbacks or through MessagingCenter. CreateUpateTicket validates the
 * form, copies those choices into TicketRequest and resolves lookup ids and the template. It then
 * either saves at once or waits for a resolution note first, and SaveTicket sends the request and
 * then navigates back or rebinds the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using TrackIT.DependencyServices;
using TrackIT.Extensions;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Resources;
using TrackIT.Services.HelpDesk;
using TrackIT.Utils;
using TrackIT.Views;
using TrackIT.Views.PopUp;
using Xamarin.Forms;

namespace TrackIT.ViewModels
{
    /// <summary>
    /// The view binds to two separate kinds of state: the Selected*, Due* and Custom* properties,
    /// and the text fields that live directly on TicketRequest. Ids, dates and names are copied
    /// from the first kind into TicketRequest only while CreateUpateTicket runs. Changing a
    /// selection therefore has no effect on the request until the next save.
    /// </summary>
    public class CreateTicketPageViewModel : ViewModelBase
    {
        //SERVICES
        protected static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
        public Category strSubjectEscal;
        public Requestor strClientEscal;
        public Location strLocationEscal;
        public Department strDepartmentEscal;
        /// <summary>
        /// Assigned in the constructor. SaveTicket checks it for null before navigating away, while
        /// the note, assignment and category navigations go through the base NavigationService
        /// property instead.
        /// </summary>
        public INavigationService _navigationService { get; set; }
        private DelegateCommand buttonClickCommand;
        /// <summary>
        /// Created on first read and cached, so the view always binds to the same command instance.
        /// It has no CanExecute predicate; repeated taps are filtered inside CreateUpateTicket by
        /// its IsBusy check.
        /// </summary>
        public DelegateCommand CreateClickCommand => buttonClickCommand ?? (buttonClickCommand = new DelegateCommand(CreateUpateTicket));
        private DelegateCommand backClickCommand;
        private bool _IsSaveEnabled;

        /// <summary>
        /// Starts as true in the constructor. BindDataToView sets it to false when the loaded
        /// ticket's status has State "C", and this class sets it back to true only in the
        /// constructor.
        /// </summary>
        public bool IsSaveEnabled
        {
            get => _IsSaveEnabled;
            set => SetProperty(ref _IsSaveEnabled, value);
        }

        public DelegateCommand BackClickCommand =>
            backClickCommand ?? (backClickCommand = new DelegateCommand(GoBack));
        /// <summary>
        /// Every fetch and the save go through this service. Its methods return their results
        /// directly rather than as tasks, so the loaders wrap them in Task.Run, while
        /// CreateUpateTicket and SaveTicket call them inline on the calling thread.
        /// </summary>
        public IHelpDeskService _helpDeskService;

        private TicketRequest _tickets;
        /// <summary>
        /// The payload handed to CreateTicket. Summary, additional information, e-mail and custom
        /// text/number fields are bound straight onto it and are also filled by ApplyTemplateData
        /// and BindDataToView. Category, status, priority, people, places, dates, lookups and
        /// template are written into it only by CreateUpateTicket.
        /// </summary>
        public TicketRequest TicketRequest
        {
            get { return _tickets; }
            set { SetProperty(ref _tickets, value); }
        }

        private List<Category> categories;
        public List<Category> Categories
        {
            get { return categories; }
            set { SetProperty(ref categories, value); }
        }

        public Category _selectedCategory;
        /// <summary>
        /// Required before saving: CreateUpateTicket refuses to continue while it is null and sends
        /// only its Id. It is filled by SelectCategory, by template row 72 or by BindDataToView.
        /// </summary>
        public Category SelectedCategory
        {
            get { return _selectedCategory; }
            set { SetProperty(ref _selectedCategory, value); }
        }

        public Template _selectedTemplate;

        /// <summary>
        /// The selected template drives ApplyTemplateData when it arrives through the
        /// "SelectTemplate" message. CreateUpateTicket compares it with oldTemplate to decide what
        /// to send as TicketRequest.Template.
        /// </summary>
        public Template SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                SetProperty(ref _selectedTemplate, value);
                // The displayed name changes only when the new template has a non-empty name. For
                // example, after picking a template named "A" and then assigning null,
                // SelectedTemplateName still reads "A" while SelectedTemplate is null.
                // SelectedTemplate here already returns value, because SetProperty has just stored
                // it.
                if (value != null && SelectedTemplate.Name != null && !string.IsNullOrEmpty(SelectedTemplate.Name.Value))
                {
                        SelectedTemplateName = value.Name.Value;
                }
            }
        }

        /// <summary>
        /// The template the ticket had when BindDataToView loaded it. It stays null for new
        /// tickets, or when no template with the stored name exists, and that puts
        /// CreateUpateTicket into its new-ticket template branch.
        /// </summary>
        private Template oldTemplate;

        private List<Status> statuses;
        /// <summary>
        /// Filled on a worker thread by LoadDefaultData and null until that finishes.
        /// BindDataToView and template rows for status look up a Status by its Sequence in this
        /// list, so a status can only be resolved after the list has loaded.
        /// </summary>
        public List<Status> StatusList
        {
            get { return statuses; }
            set { SetProperty(ref statuses, value); }
        }

        public Status _selectedStatus;
        /// <summary>
        /// Must be set before the save reaches the point where its Sequence is copied into
        /// TicketRequest. A State of "C" also triggers the parent-close confirmation and, in edit
        /// mode, the resolution-note path.
        /// </summary>
        public Status SelectedStatus
        {
            get { return _selectedStatus; }
            set { SetProperty(ref _selectedStatus, value); }
        }

        public Priority _selectedPriority;
        /// <summary>
        /// Only its Sequence is sent; when nothing is selected the request carries priority 0.
        /// </summary>
        public Priority SelectedPriority
        {
            get { return _selectedPriority; }
            set { SetProperty(ref _selectedPriority, value); }
        }

        public Requestor _selectedRequestor;
        public Requestor SelectedRequestor
        {
            get { return _selectedRequestor; }
            set
            {
                SetProperty(ref _selectedRequestor, value);
                // Prism's SetProperty raises PropertyChanged only when the stored value changes.
                // This extra call notifies the view even when the same instance is assigned again.
                // The Location and Department setters below follow the same pattern.
                RaisePropertyChanged("SelectedRequestor");
            }
        }

        Location _selectedLocation;
        public Location SelectedLocation
        {
            get { return _selectedLocation; }
            set 
            {
                SetProperty(ref _selectedLocation, value);
                RaisePropertyChanged("SelectedLocation");
            }
        }

        Department _selectedDepartment;
        public Department SelectedDepartment
        {
            get { return _selectedDepartment; }
            set
            {
                SetProperty(ref _selectedDepartment, value);
                RaisePropertyChanged("SelectedDepartment");
            }
        }

        private List<AssignedTechnician> assignedTechnician;
        public List<AssignedTechnician> AssignedTechnician
        {
            get { return assignedTechnician; }
            set { SetProperty(ref assignedTechnician, value); }
        }

        public AssignedTechnician _selectedAssignedTechnician;

        /// <summary>
        /// Only its Sequence is sent as AssignedToTechnician, and 0 is sent when it is null.
        /// Assigning a group replaces it with a placeholder, so any code that sets both must set
        /// the group first.
        /// </summary>
        public AssignedTechnician SelectedAssignedTechnician
        {
            get { return _selectedAssignedTechnician; }
            set { SetProperty(ref _selectedAssignedTechnician, value); }
        }

        public Fields _selectedGroup;
        public Fields SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                SetProperty(ref _selectedGroup, value);
                // The reset depends only on the new group being non-null, not on whether
                // SetProperty saw a change. Picking the same group again therefore still clears
                // the technician. The placeholder carries only a display name, and its Sequence
                // stays at its default, which is what the save sends until a real technician is
                // picked. ApplyTemplateData and BindDataToView both order their assignments around
                // this reset.
                if (_selectedGroup != null)
                {
                    SelectedAssignedTechnician = new AssignedTechnician
                    {
                        FullName = LocalizedResources.Instance.GetString("PlaceholderSelect")
                    };
                }
            }
        }

        public string ButtonText { get; set; } = LocalizedResources.Instance.GetString("Create");
        /// <summary>
        /// The General section starts expanded and the action section collapsed. Each section's
        /// setter collapses the other one when it is opened.
        /// </summary>
        private bool isGeneralExpandable = true;

        private DelegateCommand<bool?> _addNoteClickCommand;

        /// <summary>
        /// The command passes its bound parameter through as isResolutionNote, so a binding without
        /// a parameter forwards null rather than the method's default of false. The default applies
        /// only to direct calls that omit the argument.
        /// </summary>
        public DelegateCommand<bool?> AddNoteNavigationCommand =>
            _addNoteClickCommand ?? (_addNoteClickCommand = new DelegateCommand<bool?>(ExecuteAddNoteNavigationCommand));

        private DelegateCommand _addAssignmentNavigationCommand;

        public DelegateCommand AddAssignmentNavigationCommand =>
            _addAssignmentNavigationCommand ?? (_addAssignmentNavigationCommand = new DelegateCommand(ExecuteAddAssignmentNavigationCommand));

        /// <summary>
        /// Built once when the instance is created, by joining the localized "Add" and "Assignment"
        /// strings with one space.
        /// </summary>
        public string AddAssignmentTitle { get; set; } = LocalizedResources.Instance.GetString("Add")+ " " + LocalizedResources.Instance.GetString("Assignment");
        /// <summary>
        /// Forwarded to AddNotePage as "IsFirstNote". OnNavigatedTo resets it to true on every
        /// arrival with a ticketId unless the parameters say otherwise.
        /// </summary>
        private bool IsFirstNote { get; set; }
        #region Events
        DelegateCommand clickOnRequestor;
        /// <summary>
        /// Each picker command below is created lazily on first read and cached in its field. Each
        /// one opens a popup or page whose result is written back into the matching Selected*
        /// property.
        /// </summary>
        public DelegateCommand ClickOnRequestor => clickOnRequestor ?? (clickOnRequestor = new DelegateCommand(ClickRequestor));

        #region CustomLookups
        DelegateCommand clickOnLookup1;
        /// <summary>
        /// The eight lookup commands differ only in their slot number: slot n opens the picker for
        /// FieldSequeceEnum.CustomLookupn and its handler writes to SelectedLookupn.
        /// </summary>
        public DelegateCommand ClickOnLookup1 => clickOnLookup1 ?? (clickOnLookup1 = new DelegateCommand(ClickLookup1));

        private DelegateCommand clickOnLookup2;
        public DelegateCommand ClickOnLookup2 => clickOnLookup2 ?? (clickOnLookup2 = new DelegateCommand(ClickLookup2));

        private DelegateCommand clickOnLookup3;
        public DelegateCommand ClickOnLookup3 => clickOnLookup3 ?? (clickOnLookup3 = new DelegateCommand(ClickLookup3));

        private DelegateCommand clickOnLookup4;
        public DelegateCommand ClickOnLookup4 => clickOnLookup4 ?? (clickOnLookup4 = new DelegateCommand(ClickLookup4));

        private DelegateCommand clickOnLookup5;
        public DelegateCommand ClickOnLookup5 => clickOnLookup5 ?? (clickOnLookup5 = new DelegateCommand(ClickLookup5));

        private DelegateCommand clickOnLookup6;
        public DelegateCommand ClickOnLookup6 => clickOnLookup6 ?? (clickOnLookup6 = new DelegateCommand(ClickLookup6));

        private DelegateCommand clickOnLookup7;
        public DelegateCommand ClickOnLookup7 => clickOnLookup7 ?? (clickOnLookup7 = new DelegateCommand(ClickLookup7));

        private DelegateCommand clickOnLookup8;
        public DelegateCommand ClickOnLookup8 => clickOnLookup8 ?? (clickOnLookup8 = new DelegateCommand(ClickLookup8));
        #endregion

        DelegateCommand clickOnTemplate;
        /// <summary>
        /// The template picker does not use an AddItem callback. Its result comes back through the
        /// "SelectTemplate" message that the constructor subscribes to.
        /// </summary>
        public DelegateCommand ClickOnTemplate => clickOnTemplate ?? (clickOnTemplate = new DelegateCommand(ClickTemplate));

        DelegateCommand clickOnPriority;
        public DelegateCommand ClickOnPriority => clickOnPriority ?? (clickOnPriority = new DelegateCommand(ClickOnPriorities));

        DelegateCommand clickOnStatus;
        public DelegateCommand ClickOnStatus => clickOnStatus ?? (clickOnStatus = new DelegateCommand(ClickStatus));


        DelegateCommand clickOnGroup;
        public DelegateCommand ClickOnGroup => clickOnGroup ?? (clickOnGroup = new DelegateCommand(ClickGroup));

        DelegateCommand clickOnCategory;
        /// <summary>
        /// The category is chosen on a separate page rather than a popup, and the result returns
        /// through the "SelectCategory" message.
        /// </summary>
        public DelegateCommand ClickOnCategory => clickOnCategory ?? (clickOnCategory = new DelegateCommand(ClickCategory));

        DelegateCommand clickOnAssignToTech;
        public DelegateCommand ClickOnAssignToTech => clickOnAssignToTech ?? (clickOnAssignToTech = new DelegateCommand(ClickAssignToTech));
        #endregion

        /// <summary>
        /// Stays 0 for a new ticket. In edit mode it is parsed from the navigation parameters and
        /// passed on to the note and assignment pages.
        /// </summary>
        private int ticketId;
        /// <summary>
        /// Once true, SaveTicket no longer shows the change-request alert. It is set by the
        /// "isChangeLinked" navigation parameter or by the first save whose result carries a
        /// ChangeID greater than 0.
        /// </summary>
        private bool isChangeLinked;

        private bool _addNoteIsVisible;
        /// <summary>
        /// Set only on edit-mode navigation, from whether the user may create ticket notes. For a
        /// new ticket it keeps its default of false.
        /// </summary>
        public bool AddNoteIsVisible
        {
            get { return _addNoteIsVisible; }
            set { SetProperty(ref _addNoteIsVisible, value); }
        }

        private bool _addAssignmentIsVisible;
        /// <summary>
        /// Set from whether the user may create assignments and then forced to false by
        /// BindDataToView for a closed ticket. The permission value is written first and the load
        /// runs afterwards, so the closed-status override wins whenever it applies.
        /// </summary>
        public bool AddAssignmentIsVisible
        {
            get { return _addAssignmentIsVisible; }
            set { SetProperty(ref _addAssignmentIsVisible, value); }
        }

        private bool isEditMode;
        /// <summary>
        /// OnNavigatedTo sets this property to true after it starts the ticket load. Its new-ticket
        /// branch writes the backing field directly, without a change notification. SaveTicket and
        /// CreateTicket read the field, not the property.
        /// </summary>
        public bool IsEditMode
        {
            get { return isEditMode; }
            set { SetProperty(ref isEditMode, value); }

        }
        /// <summary>
        /// The ticket's due date and time as loaded, in local time. It stays at DateTime.MinValue
        /// for a new ticket, which CreateUpateTicket reads as "there was no earlier due date".
        /// </summary>
        private DateTime oldDate;
        private string _buttonTitle;
        private string priorityHierarchy = AuthManager.Instance.GetPriorityHierarchy();

        /// <summary>
        /// "Create" for a new ticket and "Save" for an existing one; OnNavigatedTo sets it in both
        /// branches.
        /// </summary>
        public string ButtonTitle
        {
            get { return _buttonTitle; }
            set { SetProperty(ref _buttonTitle, value); }
        }
        private string _SelectedTemplateName;
        /// <summary>
        /// Display text for the template; only the SelectedTemplate setter assigns it.
        /// </summary>
        public string SelectedTemplateName
        {
            get { return _SelectedTemplateName; }
            set { SetProperty(ref _SelectedTemplateName, value); }
        }

        #region Lookups
        public CustomLookup _selectedLookup1;

        /// <summary>
        /// Each slot holds an Id and a Name, and the save sends only the Id. Slots filled from a
        /// template carry only a Name, so their Id is 0 and CreateUpateTicket resolves it by name
        /// before sending.
        /// </summary>
        public CustomLookup SelectedLookup1
        {
            get { return _selectedLookup1; }
            set { SetProperty(ref _selectedLookup1, value); }
        }

        public CustomLookup _selectedLookup2;

        public CustomLookup SelectedLookup2
        {
            get { return _selectedLookup2; }
            set { SetProperty(ref _selectedLookup2, value); }
        }

        public CustomLookup _selectedLookup3;

        public CustomLookup SelectedLookup3
        {
            get { return _selectedLookup3; }
            set { SetProperty(ref _selectedLookup3, value); }
        }

        public CustomLookup _selectedLookup4;

        public CustomLookup SelectedLookup4
        {
            get { return _selectedLookup4; }
            set { SetProperty(ref _selectedLookup4, value); }
        }
        public CustomLookup _selectedLookup5;

        public CustomLookup SelectedLookup5
        {
            get { return _selectedLookup5; }
            set { SetProperty(ref _selectedLookup5, value); }
        }

        public CustomLookup _selectedLookup6;

        public CustomLookup SelectedLookup6
        {
            get { return _selectedLookup6; }
            set { SetProperty(ref _selectedLookup6, value); }
        }

        public CustomLookup _selectedLookup7;

        public CustomLookup SelectedLookup7
        {
            get { return _selectedLookup7; }
            set { SetProperty(ref _selectedLookup7, value); }
        }

        public CustomLookup _selectedLookup8;

        public CustomLookup SelectedLookup8
        {
            get { return _selectedLookup8; }
            set { SetProperty(ref _selectedLookup8, value); }
        }

        private TimeSpan? customTime1;
        /// <summary>
        /// Each custom date is split into a date part and a time part for the two pickers. The save
        /// adds the time to the date, and ApplyTemplateData and BindDataToView split a stored value
        /// back into .Date and .TimeOfDay.
        /// </summary>
        public TimeSpan? CustomTime1
        {
            get { return customTime1; }
            set { SetProperty(ref customTime1, value); }
        }
        private DateTime? customDate1;
        public DateTime? CustomDate1
        {
            get { return customDate1; }
            set { SetProperty(ref customDate1, value); }
        }
        private TimeSpan? customTime2;
        public TimeSpan? CustomTime2
        {
            get { return customTime2; }
            set { SetProperty(ref customTime2, value); }
        }
        private DateTime? customDate2;
        public DateTime? CustomDate2
        {
            get { return customDate2; }
            set { SetProperty(ref customDate2, value); }
        }
        private TimeSpan? customTime3;
        public TimeSpan? CustomTime3
        {
            get { return customTime3; }
            set { SetProperty(ref customTime3, value); }
        }
        private DateTime? customDate3;
        public DateTime? CustomDate3
        {
            get { return customDate3; }
            set { SetProperty(ref customDate3, value); }
        }
        private TimeSpan? customTime4;
        public TimeSpan? CustomTime4
        {
            get { return customTime4; }
            set { SetProperty(ref customTime4, value); }
        }
        private DateTime? customDate4;
        public DateTime? CustomDate4
        {
            get { return customDate4; }
            set { SetProperty(ref customDate4, value); }
        }
        #endregion

        private bool _isValidSummary;

        /// <summary>
        /// Set to false when the save finds the summary or category missing, so the view can mark
        /// the field.
        /// </summary>
        public bool IsValidSummary
        {
            get { return _isValidSummary; }
            set { SetProperty(ref _isValidSummary, value); }
        }

        Ticket ticketsField;
        /// <summary>
        /// Field metadata fetched once in the constructor. The picker and category commands read
        /// each field's DisplayName from it as their title, so those commands need this to be
        /// loaded.
        /// </summary>
        public Ticket TicketsField
        {
            get { return ticketsField; }
            set { SetProperty(ref ticketsField, value); }
        }

        private bool _isReadOnlyView;
        public bool IsReadOnlyView
        {
            get { return _isReadOnlyView; }
            set { SetProperty(ref _isReadOnlyView, value); }
        }

        private string _pageName;
        /// <summary>
        /// Set to "Note", "Assgnment" or "Category" just before the matching navigation, and reset
        /// to empty in OnNavigatedFrom.
        /// </summary>
        public string PageName
        {
            get { return _pageName; }
            set { SetProperty(ref _pageName, value); }
        }

        public CreateTicketPageViewModel(INavigationService navigationService,IHelpDeskService helpDeskService)
            : base(navigationService)
        {
            // IsEnable and IsSaveEnabled both start true, and IsReadOnlyView starts false, before
            // anything is loaded.
            IsEnable = true;
            _navigationService = navigationService;
            _helpDeskService = helpDeskService;
            IsSaveEnabled = true;
            IsReadOnlyView = false;
            // If GetFields throws, the exception is only written to the console, and
            // LoadDefaultData and both subscriptions are skipped for this instance.
            try
            {
                // On a freshly constructed instance the property is still null, so this creates
                // the empty request that every later step writes into.
                TicketRequest = TicketRequest ?? new TicketRequest();
                TicketsField = _helpDeskService.GetFields(ModuleSequeceEnum.Ticket);
                // LoadDefaultData is async void and returns at its first await, so the
                // subscriptions below are registered while the statuses are still loading.
                LoadDefaultData();
                // A category picked on CategoryMainPage arrives here and is applied on the main
                // thread. The Task returned by SelectCategory is not awaited; SelectCategory
                // handles its own errors.
                MessagingCenter.Subscribe<CategoryMainPageViewModel, Category>(this, "SelectCategory", (page, category) =>
                {
                    Device.BeginInvokeOnMainThread(() => { SelectCategory(category); });
                });
                MessagingCenter.Subscribe<TemplatePickerPage, Template>(this, "SelectTemplate",
                    (page, template) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SelectedTemplate = template;
                            // The template is always stored, but its data is applied only when its
                            // Sequence is above 0. A null Sequence makes the lifted comparison
                            // false, so such a template only updates the displayed name.
                            if (SelectedTemplate?.Sequence?.Value > 0)
                            {
                                ApplyTemplateData();
                            }
                        });

                    });

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Fetches the ticket statuses on a worker thread and selects the default one on the main
        /// thread. IsBusy is switched on and off from the worker, and a failure is passed to
        /// UtilLog without any message to the user. ConfigureAwait(false) leaves nothing to run
        /// after the await in the success path.
        /// </summary>
        private async void LoadDefaultData()
        {
            try
            {
                await Task.Run(() =>
                {
                    IsBusy = true;
                    StatusList = _helpDeskService.GetFieldSequences<Status>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.Status, OrderBySequenceEnum.StatusName).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The default is the first status with State "O" and DefaultStatus 1. For
                        // example, in the list [{C,1},{O,0},{O,1}] the third entry is chosen. If
                        // no status matches, the result is null.
                        SelectedStatus = StatusList.FirstOrDefault(i => i.State == "O" && i.DefaultStatus == 1);
                    });
                    IsBusy = false;
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                UtilLog.Instance.Write(ex);
            }
        }

        /// <summary>
        /// Runs only for a new ticket. It fetches all eight lookup lists one after another on a
        /// worker thread and, after each fetch, posts that slot's IsDefault entry to the main
        /// thread, or null if there is none. Each posted closure captures its own list, so a later
        /// fetch cannot change an earlier slot. If a fetch fails, the earlier slots stay set, the
        /// later ones are left untouched and the exception is logged.
        /// </summary>
        private async void LoadLookUps()
        {
            try
            {
                await Task.Run(() =>
                {
                    List<CustomLookup> Lookup1Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup1, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup1 = Lookup1Collections.FirstOrDefault(i => i.IsDefault);
                    });
                    List<CustomLookup> Lookup2Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup2, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup2 = Lookup2Collections.FirstOrDefault(i => i.IsDefault);
                    });
                    List<CustomLookup> Lookup3Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup3, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup3 = Lookup3Collections.FirstOrDefault(i => i.IsDefault);
                    });
                    List<CustomLookup> Lookup4Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup4, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup4 = Lookup4Collections.FirstOrDefault(i => i.IsDefault);
                    });
                    List<CustomLookup> Lookup5Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup5, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup5 = Lookup5Collections.FirstOrDefault(i => i.IsDefault);
                    });
                    List<CustomLookup> Lookup6Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup6, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup6 = Lookup6Collections.FirstOrDefault(i => i.IsDefault);
                    });
                    List<CustomLookup> Lookup7Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup7, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup7 = Lookup7Collections.FirstOrDefault(i => i.IsDefault);
                    });
                    List<CustomLookup> Lookup8Collections = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup8, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectedLookup8 = Lookup8Collections.FirstOrDefault(i => i.IsDefault);
                    });
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                UtilLog.Instance.Write(ex);
            }
        }

        public bool IsGeneralExpandable
        {
            get => isGeneralExpandable;
            set
            {
                SetProperty(ref isGeneralExpandable, value);
                // The two section flags act as an accordion. Opening General forces the action
                // section closed, while closing General leaves the action section as it was.
                // Writing the other backing field directly, instead of its property, keeps the two
                // setters from calling each other, so both names are raised explicitly here.
                isActionExpandable = isGeneralExpandable ? !isGeneralExpandable : isActionExpandable;
                RaisePropertyChanged("IsGeneralExpandable");
                RaisePropertyChanged("IsActionExpandable");
            }
        }
        private bool isActionExpandable;
        public bool IsActionExpandable
        {
            get => isActionExpandable;
            set
            {
                SetProperty(ref isActionExpandable, value);
                // The mirror of the General setter. Opening Actions closes General, and closing
                // Actions leaves General unchanged.
                isGeneralExpandable = isActionExpandable ? !isActionExpandable : isGeneralExpandable;
                RaisePropertyChanged("IsActionExpandable");
                RaisePropertyChanged("IsGeneralExpandable");
            }
        }

        #region Due Date
        private TimeSpan? dueTime;
        /// <summary>
        /// The save uses DueTime only when DueDate is set; a time with no date is ignored and the
        /// request gets DateTime.MinValue.
        /// </summary>
        public TimeSpan? DueTime
        {
            get { return dueTime; }

            set
            {
                SetProperty(ref dueTime, value);
            }
        }
        private DateTime? dueDate;
        public DateTime? DueDate
        {
            get { return dueDate; }

            set
            {
                SetProperty(ref dueDate, value);
            }
        }
        #endregion
        /// <summary>
        /// This method will update the selected category
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        protected virtual async Task SelectCategory(Category category)
        {
            // The busy flag is raised and the method waits 200 ms before making the change. Only
            // Id and Description are copied into a new Category, so the view model never holds the
            // picker's instance. A null category fails inside the try, which shows an alert with
            // the message and logs it, and the finally always clears IsBusy.
            IsBusy = true;
            await Task.Delay(200);
            try
            {
                SelectedCategory = new Category()
                {
                    Id = category.Id,
                    Description = category.Description
                };
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert(GenResources.Alert, ex?.Message, GenResources.OK);
                logger.Error(ex, "Error while selecting category.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// This method will handle view ticket command
        /// </summary>
        protected async void CreateUpateTicket()
        {
            // The save runs through a fixed chain of checks: network, busy state, required fields,
            // e-mail, parent-close confirmation and due date. Each failure returns early, and only
            // after all of them pass is IsBusy raised and the request filled. The method is async
            // void, so the command returns at the first await and any error surfaces only through
            // the catch below.
            try
            {
                // Without internet access the save returns silently, with no message.
                if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    return;
                }
                // Also blocks a save while LoadDefaultData or BindDataTOView has the busy flag
                // raised.
                if (IsBusy) return;
                #region Mandatory field check
                // Only emptiness is checked. A summary made of a single space passes, while a null
                // or "" summary, or a missing category, stops the save.
                if (string.IsNullOrEmpty(TicketRequest.TicketSummary) || (SelectedCategory == null))
                {
                    IsValidSummary = false;
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), LocalizedResources.Instance.GetString("OK"));
                    return;
                }
                #endregion

                #region E-Mail Validation
                var emailValidator = new Validation.IsValidEmailRule();
                // CC and BCC are each checked by the same rule. If either one fails, the save
                // stops with one shared message.
                if (!emailValidator.Check(TicketRequest.EmailCC) || !emailValidator.Check(TicketRequest.EmailBCC))
                {
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("InvalidEmailAddress"), LocalizedResources.Instance.GetString("OK"));
                    return;
                }
                #endregion
                // Calling Equals on the literal keeps a null TicketRelation from throwing. The
                // confirmation appears only when a ticket marked "Parent" is being moved to a
                // status with State "C", and Cancel ends the save without changes.
                if ("Parent".Equals(TicketRequest?.TicketRelation) && SelectedStatus.State == "C")
                {
                    var isConfirmed = await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("ConfirmParentTicketClose"), LocalizedResources.Instance.GetString("OK"), LocalizedResources.Instance.GetString("Cancel"));
                    if (!isConfirmed)
                    {
                        return;
                    }
                }
                #region Due Date time

                // The stored value is the picked date plus the picked time. For example, a date at
                // midnight plus a DueTime of 14:30 gives that day at 14:30.
                if (DueDate != null)
                {
                    TicketRequest.DueDateTime = (DateTime)DueDate;
                    if (DueTime != null)
                    {
                        TicketRequest.DueDateTime = TicketRequest.DueDateTime.Add((TimeSpan)DueTime);
                    }
                }
                else
                {
                    // DateTime.MinValue stands for "no due date" in both the request and the
                    // checks below.
                    TicketRequest.DueDateTime = DateTime.MinValue;
                }
                if (!TicketRequest.DueDateTime.Equals(DateTime.MinValue))
                {
                    // The expression reduces to "no earlier due date, or a different one". A
                    // loaded ticket whose due date was left unchanged recombines to exactly
                    // oldDate, so CompareTo returns 0 and the date is not checked again even if it
                    // has since passed.
                    if (oldDate.Equals(DateTime.MinValue) || !oldDate.Equals(DateTime.MinValue) && oldDate.CompareTo(TicketRequest.DueDateTime) != 0)
                    {
                        // Checked against TicketRequest.OpenDate, which BindDataToView sets from
                        // the loaded ticket.
                        if (!Validation.DateTimeValidator.IsValidDueDate(TicketRequest.DueDateTime, TicketRequest.OpenDate))
                        {
                            await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("DueDateValidation"), LocalizedResources.Instance.GetString("OK"));
                            return;
                        }
                    }
                }
                #endregion

                IsBusy = true;
                RaisePropertyChanged("IsBusy");
                // Yields for 300 ms after raising IsBusy, so the busy state can render before the
                // synchronous service calls further down run on this thread.
                await Task.Delay(300);
                // From here on each selection becomes an id in the request. A missing requestor,
                // priority, group or technician is sent as 0, and a missing location or department
                // is sent as sequence 0 with a null name.
                TicketRequest.Category = SelectedCategory.Id; //For Ticket Request we need only _Id
                TicketRequest.RequestorID = SelectedRequestor == null ? 0 : SelectedRequestor.Sequence; //For Ticket Request we need only RequestorId
                if (SelectedLocation != null)
                {
                    TicketRequest.Seq_Location = SelectedLocation.Sequence;
                    TicketRequest.Location = SelectedLocation.LocationName;
                }
                else
                {
                    TicketRequest.Seq_Location = 0; //For Ticket Request we need only LocationId;
                    TicketRequest.Location = null;
                }
                if (SelectedDepartment != null)
                {
                    TicketRequest.Seq_Department = SelectedDepartment.Sequence;
                    TicketRequest.Department = SelectedDepartment.DepartmentName;
                }
                else
                {
                    TicketRequest.Seq_Department = 0;
                    TicketRequest.Department = null;
                }
                // Read without a null check, so a status must be selected by this point.
                TicketRequest.Status = SelectedStatus.Sequence; //For Ticket Request we need only _Id
                TicketRequest.Priority = SelectedPriority != null ? SelectedPriority.Sequence : 0; //For Ticket Request we need only _Id
                TicketRequest.Group = SelectedGroup != null ? SelectedGroup.Sequence : 0;
                TicketRequest.AssignedToTechnician = (SelectedAssignedTechnician != null) ? SelectedAssignedTechnician.Sequence : 0; //For Ticket Request we need only _Id
                
                #region CustomDateTime
                // The four custom dates follow the same rule as the due date: the date plus its
                // optional time, or DateTime.MinValue when the date is empty.
                if (CustomDate1 != null)
                {
                    TicketRequest.CustomDate1 = (DateTime)CustomDate1;
                    if (CustomTime1 != null)
                    {
                        TicketRequest.CustomDate1 = TicketRequest.CustomDate1.Add((TimeSpan)CustomTime1);
                    }
                }
                else
                {
                    TicketRequest.CustomDate1 = DateTime.MinValue;
                }
                if (CustomDate2 != null)
                {
                    TicketRequest.CustomDate2 = (DateTime)CustomDate2;
                    if (CustomTime2 != null)
                    {
                        TicketRequest.CustomDate2 = TicketRequest.CustomDate2.Add((TimeSpan)CustomTime2);
                    }
                }
                else
                {
                    TicketRequest.CustomDate2 = DateTime.MinValue;
                }
                if (CustomDate3 != null)
                {
                    TicketRequest.CustomDate3 = (DateTime)CustomDate3;
                    if (CustomTime3 != null)
                    {
                        TicketRequest.CustomDate3 = TicketRequest.CustomDate3.Add((TimeSpan)CustomTime3);
                    }
                }
                else
                {
                    TicketRequest.CustomDate3 = DateTime.MinValue;
                }
                if (CustomDate4 != null)
                {
                    TicketRequest.CustomDate4 = (DateTime)CustomDate4;
                    if (CustomTime4 != null)
                    {
                        TicketRequest.CustomDate4 = TicketRequest.CustomDate4.Add((TimeSpan)CustomTime4);
                    }
                }
                else
                {
                    TicketRequest.CustomDate4 = DateTime.MinValue;
                }
                #endregion

                #region Lookup
                // A slot with no selection or an empty name leaves its request field unchanged. If
                // the Id is 0, the slot's list is fetched again synchronously and the first entry
                // whose Name matches exactly (case-sensitive) supplies the Id. For example, Name
                // "Disk" and a list entry {Id 5, Name "Disk"} give Id 5, and no match keeps 0. The
                // resolved Id is written back onto the selection, so a later save skips the fetch.
                // Slots 2 to 8 below repeat this.
                if (SelectedLookup1 != null && !string.IsNullOrEmpty(SelectedLookup1.Name))
                {
                    if (SelectedLookup1.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup1, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup1.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup1.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp1 = SelectedLookup1.Id;
                }
                if (SelectedLookup2 != null && !string.IsNullOrEmpty(SelectedLookup2.Name))
                {
                    if (SelectedLookup2.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup2, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup2.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup2.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp2 = SelectedLookup2.Id;
                }
                if (SelectedLookup3 != null && !string.IsNullOrEmpty(SelectedLookup3.Name))
                {
                    if (SelectedLookup3.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup3, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup3.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup3.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp3 = SelectedLookup3.Id;
                }
                if (SelectedLookup4 != null && !string.IsNullOrEmpty(SelectedLookup4.Name))
                {
                    if (SelectedLookup4.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup4, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup4.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup4.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp4 = SelectedLookup4.Id;
                }
                if (SelectedLookup5 != null && !string.IsNullOrEmpty(SelectedLookup5.Name))
                {
                    if (SelectedLookup5.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup5, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup5.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup5.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp5 = SelectedLookup5.Id;
                }
                if (SelectedLookup6 != null && !string.IsNullOrEmpty(SelectedLookup6.Name))
                {
                    if (SelectedLookup6.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup6, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup6.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup6.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp6 = SelectedLookup6.Id;
                }
                if (SelectedLookup7 != null && !string.IsNullOrEmpty(SelectedLookup7.Name))
                {
                    if (SelectedLookup7.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup7, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup7.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup7.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp7 = SelectedLookup7.Id;
                }
                if (SelectedLookup8 != null && !string.IsNullOrEmpty(SelectedLookup8.Name))
                {
                    if (SelectedLookup8.Id == 0)
                    {
                        var lookUps = _helpDeskService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup8, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true);
                        if (lookUps?.count > 0)
                        {
                            SelectedLookup8.Id = lookUps.Results.FirstOrDefault(lookup => lookup.Name.Equals(SelectedLookup8.Name))?.Id ?? 0;
                        }
                    }

                    TicketRequest.CustomLookUp8 = SelectedLookup8.Id;
                }
                #endregion

                // For a new ticket the template name is sent only when a template with a Sequence
                // above 0 is picked. In edit mode three different values are sent: null when the
                // template was cleared, the new name when the Sequence differs from oldTemplate,
                // and an empty string when it is unchanged. For example, a ticket loaded with
                // Sequence 3 sends "" if the template is still 3, the new name if it is now 5, and
                // null if it was cleared.
                if (oldTemplate == null)
                {
                    if (SelectedTemplate != null && SelectedTemplate.Sequence?.Value > 0)
                    {
                        TicketRequest.Template = SelectedTemplate.Name.Value;
                    }
                }
                else
                {
                    if (SelectedTemplate == null || SelectedTemplate.Sequence == null ||
                        SelectedTemplate.Sequence.Value == 0)
                    {
                        TicketRequest.Template = null;
                    }
                    else if (oldTemplate.Sequence.Value != SelectedTemplate.Sequence.Value)
                    {
                        TicketRequest.Template = SelectedTemplate.Name.Value;
                    }
                    else
                    {
                        TicketRequest.Template = string.Empty;
                    }
                }

                // Used only when resolutions are required on close, the ticket is being edited and
                // the chosen status has State "C". The save is then deferred: the note page opens
                // with IsResolutionNote set to true, and the ticket is saved only when that page
                // sends a note back. The outer finally clears IsBusy straight away, because this
                // branch does not wait for the save.
                if (AuthManager.Instance.GetIsResolutionRequiredOnClosed() && IsEditMode && SelectedStatus.State.Equals("C"))
                {
                    IsBusy = false;
                    ExecuteAddNoteNavigationCommand(true);
                    // The subscription lives only until one note has been handled, because the
                    // finally below unsubscribes it. A second close attempt (after leaving the note
                    // page without sending) replaces the first one's subscription.
                    MessagingCenter.Unsubscribe<AddNotePageViewModel, Note>(this, "AddTicketResolutionNote");
                    MessagingCenter.Subscribe<AddNotePageViewModel, Note>(this, "AddTicketResolutionNote",
                        (page, resolutionNote) =>
                        {
                            // The returned task is not awaited, and the outer try has already
                            // finished by the time a note arrives. This inner try is therefore the
                            // only handler for failures of the deferred SaveTicket.
                            Device.InvokeOnMainThreadAsync(async () =>
                            {
                                try
                                {
                                    await SaveTicket(resolutionNote);
                                }
                                catch (Exception ex)
                                {
                                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex?.Message, LocalizedResources.Instance.GetString("OK"));
                                    logger.Error(ex, "Error while Creating/Updating ticket.");
                                }
                                finally
                                {
                                    IsBusy = false;
                                    MessagingCenter.Unsubscribe<AddNotePageViewModel, Note>(this, "AddTicketResolutionNote");
                                }
                            });
                        });
                }
                else
                {
                    // The direct path. Exceptions from SaveTicket reach the catch below, which
                    // shows the message and logs it.
                    await SaveTicket();
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex?.Message, LocalizedResources.Instance.GetString("OK"));
                logger.Error(ex, "Error while Creating/Updating ticket.");
            }
            finally
            {
                // Clears IsBusy on every exit from the method, including the early validation
                // returns.
                IsBusy = false;
            }
        }
        /// <summary>
        /// This method will go back to the view tickets
        /// </summary>
        private void GoBack()
        {
        }

        private async Task SaveTicket(Note resolutionNote = null)
        {
            // The call is synchronous and receives the resolution note (or null) and the stored
            // edit flag. A result that is null, or whose TicketID is not above 0, fails the lifted
            // comparison, and the method then ends without any message or navigation.
            Ticket ticketResult = _helpDeskService.CreateTicket(TicketRequest, resolutionNote, isEditMode);
            if (ticketResult?.TicketID.Value > 0)
            {
                // The change-request alert is shown at most once per view model. The first
                // successful save whose result has a ChangeID above 0 sets isChangeLinked, which
                // suppresses the alert on later saves.
                if (!isChangeLinked && ticketResult?.ChangeID != null && ticketResult?.ChangeID.Value > 0)
                {
                    isChangeLinked = true;
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("ChangeRequestInitiated"), LocalizedResources.Instance.GetString("ChangeManagementPolicyMessage"), LocalizedResources.Instance.GetString("OK"));
                }
                IsBusy = false;
                // Announces the change to ticket lists before the toast. The toast text is "#"
                // followed by the ticket id, a space and either the localized update-success text
                // (with "Ticket" substituted) in edit mode or the save message for a new ticket.
                MessagingCenter.Send(this, "UpdateTicketList");
                string message = isEditMode ? string.Format(LocalizedResources.Instance.GetString("UpdateSuccess"), LocalizedResources.Instance.GetString("Ticket")) : LocalizedResources.Instance.GetString("TicketSaveMessage");
                DependencyService.Get<TrackIT.DependencyServices.IMessage>().ShortAlert(string.Format("#{0} {1}", ticketResult?.TicketID.Value, message));
                if ((_navigationService != null))
                {
                    // On iOS, navigation waits 2000 ms after the toast is requested; other
                    // platforms continue at once.
                    if (Device.RuntimePlatform == "iOS")
                        await Task.Delay(2000);
                    var navigationParams = new NavigationParameters { { "IsNewTicket", true } };
                    // A new ticket closes this page and passes IsNewTicket=true back. An edit
                    // stays on the page, broadcasts the returned ticket and rebinds it on a worker
                    // thread. Rebinding resets oldTemplate and oldDate, so the next save compares
                    // against what was just saved.
                    if (!isEditMode)
                    {
                        await _navigationService.GoBackAsync(navigationParams);
                    }
                    else
                    {
                        MessagingCenter.Send(this, "UpdateTicket", ticketResult);
                        await Task.Run(() => { BindDataToView(ticketResult); }).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// This method will navigate to the add note page.
        /// </summary>
        /// <returns></returns>
        private async void ExecuteAddNoteNavigationCommand(bool? isResolutionNote = false)
        {
            // The page name is set before navigating. AddNotePage receives the ticket id (0 for a
            // ticket that is not saved yet), the first-note flag and whether the note is the
            // resolution required for closing.
            PageName = "Note";
            NavigationParameters navigationParams = new NavigationParameters { { "ticketId", ticketId }, { "IsFirstNote", IsFirstNote }, { "IsResolutionNote", isResolutionNote } };
            await NavigationService.NavigateAsync("AddNotePage", navigationParams);

        }
        /// <summary>
        /// This method will navigate to the create assignment page
        /// </summary>
        private async void ExecuteAddAssignmentNavigationCommand()
        {
            PageName = "Assgnment";

            // Pre-fills the assignment page from the current form state, and each key/value pair
            // is added only when its source is present. The requestor's phone, e-mail, location
            // and department go only inside the requestor block, so they are never sent without a
            // requestor.
            NavigationParameters navigationParams = new NavigationParameters { { "ticketId", ticketId } };
            if (TicketRequest.TicketSummary != null)
                navigationParams.Add("summary", TicketRequest.TicketSummary);
            if (SelectedCategory != null)
            {
                navigationParams.Add("category", SelectedCategory.Description);
                navigationParams.Add("seq_category", SelectedCategory.Id);
            }
            if (SelectedPriority != null)
            {
                navigationParams.Add("priority", SelectedPriority.Sequence);
                navigationParams.Add("priorityvalue", SelectedPriority.PriorityId);
            }
            if (SelectedAssignedTechnician != null)
            {
                navigationParams.Add("technician", SelectedAssignedTechnician.Sequence);
                navigationParams.Add("technicianvalue", SelectedAssignedTechnician.FullName);
            }
            if (SelectedGroup != null)
            {
                navigationParams.Add("group", SelectedGroup.Sequence);
                navigationParams.Add("groupvalue", SelectedGroup.Code);
            }
            if (SelectedRequestor != null)
            {
                navigationParams.Add("requestor", SelectedRequestor.Sequence);
                navigationParams.Add("requestorvalue", SelectedRequestor.FullName);
                if (SelectedRequestor.Phone != null)
                    navigationParams.Add("requestorphone", SelectedRequestor.Phone);
                if (SelectedRequestor.EMailAddress != null)
                    navigationParams.Add("requestoremail", SelectedRequestor.EMailAddress);
                if (SelectedLocation?.LocationName != null)
                    navigationParams.Add("requestorlocation", SelectedLocation.LocationName);
                if (SelectedDepartment?.DepartmentName != null)
                    navigationParams.Add("requestordepartment", SelectedDepartment.DepartmentName);
            }
            await NavigationService.NavigateAsync("CreateAssignmentPage", navigationParams);
        }

        #region OnNavigatedfrom,OnNavigatedTo
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Parameters containing a ticketId switch the page to edit mode, and an empty set
            // prepares a new ticket. A non-empty set without ticketId leaves the title, button and
            // mode as they were.
            if (parameters.Count > 0)
            {
                if (parameters.ContainsKey("ticketId"))
                {
                    // Both permission lookups block on .Result until their task completes. These
                    // flags are set only in edit mode.
                    AddNoteIsVisible = PermissionDBHelper.Instance.GetPermission(PermissionId.TicketNotesView).Result.CanCreate;
                    AddAssignmentIsVisible = PermissionDBHelper.Instance.GetPermission(PermissionId.AssignmentsView).Result.CanCreate;
                    // Every arrival with a ticketId reloads the ticket from the service, including
                    // the return from AddNotePage. Unsaved changes in the form are replaced by the
                    // stored values.
                    ticketId = int.Parse((parameters["ticketId"]).ToString());
                    // AddNotePage comes back with "ticketId" but without "isChangeLinked", which
                    // then keeps the value the detail page gave.
                    if (parameters.ContainsKey("isChangeLinked"))
                        isChangeLinked = bool.Parse(parameters["isChangeLinked"].ToString());
                    IsFirstNote = true;
                    if (parameters.ContainsKey("IsFirstNote"))
                        IsFirstNote = bool.Parse(parameters["IsFirstNote"].ToString());
                    Title = string.Format("{0} {1}", LocalizedResources.Instance.GetString("UpdateTicket"), ticketId);
                    ButtonTitle = LocalizedResources.Instance.GetString("Save");
                    // BindDataTOView is async void and returns at its first await. IsEditMode
                    // therefore becomes true while the ticket is still loading.
                    BindDataTOView(ticketId);
                    IsEditMode = true;
                }
            }
            else
            {
                Title = LocalizedResources.Instance.GetString("NewTicket");
                ButtonTitle = LocalizedResources.Instance.GetString("Create");
                // The field is written directly, so no change notification is raised for
                // IsEditMode here. LoadLookUps then fills the default custom lookups.
                isEditMode = false;
                LoadLookUps();
            }
        }
        #endregion
        #region PickerClicks

        private async void ClickOnPriorities()
        {
            // The popup gets the service plus the field and ordering it should list, and calls
            // AddItem with the chosen row as a CustomLookup. The title comes from the field
            // metadata loaded in the constructor. The other popup commands below follow the same
            // pattern.
            var priorityPopup = new PickerPopupPage(_helpDeskService, "Priority", ModuleSequeceEnum.Ticket, FieldSequeceEnum.Priorities, OrderBySequenceEnum.PriorityName, fieldDisplayName: ticketsField.Priority.DisplayName) { AddItem = HandlePrioritySelection };
            await PopupNavigation.Instance.PushAsync(priorityPopup);
        }

        private async void ClickStatus()
        {
            // The handler keeps the row's State as well as its Sequence, because the save branches
            // on State "C".
            var pickerPopup = new PickerPopupPage(_helpDeskService, "Status", ModuleSequeceEnum.Ticket, FieldSequeceEnum.Status, OrderBySequenceEnum.StatusName, fieldDisplayName: ticketsField.Status.DisplayName) { AddItem = HandleStatusSelection };
            await PopupNavigation.Instance.PushAsync(pickerPopup);
        }

        private async void ClickGroup()
        {
            // Choosing a group through this popup also resets the technician, through the
            // SelectedGroup setter.
            var GroupPopup = new PickerPopupPage(_helpDeskService, "Groups", ModuleSequeceEnum.Ticket, FieldSequeceEnum.Group, OrderBySequenceEnum.GroupCode, fieldDisplayName: ticketsField.Group.DisplayName) { AddItem = HandleGroupSelection };
            await PopupNavigation.Instance.PushAsync(GroupPopup);

        }

        private async void ClickCategory()
        {
            PageName = "Category";
            // CategoryMainPage is opened with category id 0 and the field's display name as its
            // title. The choice comes back as a "SelectCategory" message, not as a return value.
            int pageCategoryId = 0;
            NavigationParameters parameters = new NavigationParameters { { "pageCategoryId", pageCategoryId }, { "pagetitle", ticketsField.Category.DisplayName } };
            await NavigationService.NavigateAsync("CategoryMainPage", parameters);
        }

        protected virtual async void ClickAssignToTech()
        {
            // Without a group nothing opens. The technician popup receives the group's Sequence as
            // an extra argument alongside the group field and ordering.
            if (_selectedGroup != null)
            {
                var TechniciansPopup = new PickerPopupPage(_helpDeskService, "Technicians", ModuleSequeceEnum.Ticket, FieldSequeceEnum.Group, OrderBySequenceEnum.GroupCode, _selectedGroup.Sequence, fieldDisplayName: ticketsField.AssignedToTechnician.DisplayName) { AddItem = HandleAssignedToTechSelection };
                await PopupNavigation.Instance.PushAsync(TechniciansPopup);
            }

        }

        private async void ClickRequestor()
        {
            var RequestorsPopup = new PickerPopupPage(_helpDeskService, "Requestor", ModuleSequeceEnum.Ticket, FieldSequeceEnum.Requestors, OrderBySequenceEnum.RequestorFullName, fieldDisplayName: ticketsField.Requestor.DisplayName) { AddItem = HandleRequestorSelection };
            await PopupNavigation.Instance.PushAsync(RequestorsPopup);

        }

        private async void ClickLookup1()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp1", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup1, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp1.DisplayName) { AddItem = HandleCustomLookup1Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }
        private async void ClickLookup2()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp2", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup2, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp2.DisplayName) { AddItem = HandleCustomLookup2Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }
        private async void ClickLookup3()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp3", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup3, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp3.DisplayName) { AddItem = HandleCustomLookup3Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }

        private async void ClickLookup4()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp4", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup4, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp4.DisplayName) { AddItem = HandleCustomLookup4Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }

        private async void ClickLookup5()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp5", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup5, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp5.DisplayName) { AddItem = HandleCustomLookup5Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }
        private async void ClickLookup6()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp6", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup6, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp6.DisplayName) { AddItem = HandleCustomLookup6Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }

        private async void ClickLookup7()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp7", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup7, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp7.DisplayName) { AddItem = HandleCustomLookup7Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }

        private async void ClickLookup8()
        {
            var pageNavigation = new PickerPopupPage(_helpDeskService, "CustomLookUp8", ModuleSequeceEnum.Ticket, FieldSequeceEnum.CustomLookup8, OrderBySequenceEnum.OrderByDefaultSequence, isLookup: true, fieldDisplayName: TicketsField.CustomLookUp8.DisplayName) { AddItem = HandleCustomLookup8Selection };
            await PopupNavigation.Instance.PushAsync(pageNavigation);
        }
        private async void ClickTemplate()
        {
            // The result returns through the "SelectTemplate" message handled in the constructor,
            // which also applies the template's data.
            TemplatePickerPage templatePopupPage = new TemplatePickerPage(_helpDeskService, true);
            await PopupNavigation.Instance.PushAsync(templatePopupPage);
        }

        /// <summary>
        /// This method will update the selected priority
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandlePrioritySelection(CustomLookup customLookup)
        {
            // Only Sequence and PriorityId are copied into a new Priority; the save uses the
            // Sequence.
            SelectedPriority = new Priority()
            {
                Sequence = customLookup.Sequence,
                PriorityId = customLookup.PriorityId
            };
        }
        /// <summary>
        /// This method will update the selected status
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleStatusSelection(CustomLookup customLookup)
        {
            // Sequence, StatusID and State are copied. State must be kept because
            // CreateUpateTicket checks it for "C".
            SelectedStatus = new Status()
            {
                Sequence = customLookup.Sequence,
                StatusID = customLookup.StatusID,
                State = customLookup.State,
            };
        }
        /// <summary>
        /// This method will update the selected group
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleGroupSelection(CustomLookup customLookup)
        {
            // Assigning the group here triggers the setter's technician reset, so a group change
            // always needs a new technician pick.
            SelectedGroup = new Fields()
            {
                Sequence = customLookup.Sequence,
                Code = customLookup.Code
            };
        }
        public virtual void OnDisappearing()
        {
        }
        public virtual void OnAppearing()
        {
        }
        /// <summary>
        /// This method will update the selected requestor
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleRequestorSelection(CustomLookup customLookup)
        {
            // Picking a requestor also replaces the location and department with the ones on the
            // requestor's row, overwriting any earlier choice. A row without a location still
            // produces a non-null Location, so the save sends that row's Seq_Location with a null
            // name instead of the 0/null pair.
            SelectedRequestor = new Requestor()
            {
                Sequence = customLookup.Sequence,
                FullName = customLookup.FullName,
                Phone = customLookup.Phone,
                EMailAddress = customLookup.EMailAddress,
                Seq_Priority = customLookup.Seq_Priority,
                Priority = customLookup.Priority
            };
            SelectedLocation = new Location
            {
                Sequence = customLookup.Seq_Location,
                LocationName = customLookup.Location,
            };
            SelectedDepartment = new Department
            {
                Sequence = customLookup.Seq_Department,
                DepartmentName = customLookup.Department,
            };
        }
        /// <summary>
        /// This method will update the selected assigned to technician
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleAssignedToTechSelection(CustomLookup customLookup)
        {
            // The technician row's FullTechName becomes the display FullName; the save sends only
            // the Sequence.
            SelectedAssignedTechnician = new AssignedTechnician()
            {
                Sequence = customLookup.Sequence,
                FullName = customLookup.FullTechName
            };
        }
        #region CustomLookup
        /// <summary>
        /// This method will update the selected CustomLookup1
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup1Selection(CustomLookup customLookup)
        {
            // The picked row supplies both Id and Name, so a non-zero Id lets the save skip the
            // name lookup. The handlers for slots 2 to 8 repeat this.
            SelectedLookup1 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        /// <summary>
        /// This method will update the selected CustomLookup2
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup2Selection(CustomLookup customLookup)
        {
            SelectedLookup2 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        /// <summary>
        /// This method will update the selected CustomLookup3
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup3Selection(CustomLookup customLookup)
        {
            SelectedLookup3 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        /// <summary>
        /// This method will update the selected CustomLookup4
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup4Selection(CustomLookup customLookup)
        {
            SelectedLookup4 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        /// <summary>
        /// This method will update the selected CustomLookup5
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup5Selection(CustomLookup customLookup)
        {
            SelectedLookup5 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        /// <summary>
        /// This method will update the selected CustomLookup6
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup6Selection(CustomLookup customLookup)
        {
            SelectedLookup6 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        /// <summary>
        /// This method will update the selected CustomLookup7
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup7Selection(CustomLookup customLookup)
        {
            SelectedLookup7 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        /// <summary>
        /// This method will update the selected CustomLookup8
        /// </summary>
        /// <param name="customLookup"></param>
        /// <returns></returns>
        protected virtual async void HandleCustomLookup8Selection(CustomLookup customLookup)
        {
            SelectedLookup8 = new CustomLookup()
            {
                Id = customLookup.Id,
                Name = customLookup.Name
            };
        }
        #endregion

        protected virtual async Task ApplyTemplateData()
        {
            // Raises the busy flag and waits 200 ms before walking the template's rows. Each row's
            // sequence number selects the field it fills, rows with unknown numbers are ignored,
            // and a later row overwrites an earlier one with the same target. If a row throws, for
            // example on a failed parse, the remaining rows are skipped, the rows already applied
            // stay in place and the message is shown in an alert.
            IsBusy = true;
            await Task.Delay(200);
            logger.LogStart();
            try
            {
                // Custom date rows carry milliseconds counted from this instant. Its Kind is
                // Unspecified, which ToLocalTime treats as UTC, so a value of 3600000 becomes one
                // hour after the epoch in UTC and is then shifted to local time.
                DateTime StartOfEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                SelectedTemplate?.TemplateData?.RowData?.ForEach(rowData =>
                {
                    switch (rowData.sequence)
                    {
                        case 22: // Summary
                            TicketRequest.TicketSummary = rowData.value;
                            break;
                        case 7:
                            TicketRequest.AdditionalInformation = rowData.value;
                            break;
                        case 100: // Due Date/Time
                            // The due date row is parsed as date text, not as milliseconds. It is
                            // converted to local time, formatted through ISystemSettingsHelper,
                            // parsed back with Convert.ToDateTime and then split into the date and
                            // time pickers.
                            DateTime dueDateTime = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(DateTime.Parse(rowData.value).ToLocalTime()));
                            DueDate = dueDateTime.Date;
                            DueTime = dueDateTime.TimeOfDay;
                            break;
                        case 81: // Custom Date 1
                            // Each custom date is epoch milliseconds converted to local time,
                            // round-tripped through the settings helper's string and split into
                            // its date and time pickers. Double.Parse throws on text that is not a
                            // number, which stops the rest of the rows.
                            DateTime profileCustomDate1 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(StartOfEpoch.AddMilliseconds(Double.Parse(rowData.value)).ToLocalTime()));
                            CustomDate1 = profileCustomDate1.Date;
                            CustomTime1 = profileCustomDate1.TimeOfDay;
                            break;
                        case 82: // Custom Date 2
                            DateTime profileCustomDate2 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(StartOfEpoch.AddMilliseconds(Double.Parse(rowData.value)).ToLocalTime()));
                            CustomDate2 = profileCustomDate2.Date;
                            CustomTime2 = profileCustomDate2.TimeOfDay;
                            break;
                        case 146: // Custom Date 3
                            DateTime profileCustomDate3 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(StartOfEpoch.AddMilliseconds(Double.Parse(rowData.value)).ToLocalTime()));
                            CustomDate3 = profileCustomDate3.Date;
                            CustomTime3 = profileCustomDate3.TimeOfDay;
                            break;
                        case 147: // Custom Date 4
                            DateTime profileCustomDate4 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(StartOfEpoch.AddMilliseconds(Double.Parse(rowData.value)).ToLocalTime()));
                            CustomDate4 = profileCustomDate4.Date;
                            CustomTime4 = profileCustomDate4.TimeOfDay;
                            break;
                        case 185: // Email Cc
                            TicketRequest.EmailCC = rowData.value;
                            break;
                        case 186: // Email Bcc
                            TicketRequest.EmailBCC = rowData.value;
                            break;
                        case 83:
                            // int.Parse and double.Parse use the current culture, and text they
                            // cannot read throws. That ends template application at this row.
                            TicketRequest.CustomInteger1 = int.Parse(rowData.value);
                            break;
                        case 84:
                            TicketRequest.CustomNumeric1 = double.Parse(rowData.value);
                            break;
                        case 85:
                            TicketRequest.CustomText1 = rowData.value;
                            break;
                        case 86:
                            TicketRequest.CustomText2 = rowData.value;
                            break;
                        case 87:
                            TicketRequest.CustomText3 = rowData.value;
                            break;
                        case 88:
                            TicketRequest.CustomText4 = rowData.value;
                            break;
                        case 89:
                            TicketRequest.CustomText5 = rowData.value;
                            break;
                        case 90:
                            TicketRequest.CustomText6 = rowData.value;
                            break;
                        case (int)FieldSequeceEnum.Ticket_Priority: // Priority
                            // A row without fkvalue gives sequence 0, so rows for priority,
                            // group, requestor, location, department, category and technician must
                            // carry a foreign key value.
                            SelectedPriority = new Priority() { Sequence = rowData.fkvalue, PriorityId = rowData.value };
                            break;
                        case 34:
                            // Setting SelectedGroup replaces the technician with a placeholder, so
                            // the current technician is captured first and restored afterwards. A
                            // later technician row would still overwrite it.
                            var assigntech = SelectedAssignedTechnician;
                            SelectedGroup = new Fields()
                            {
                                Sequence = rowData.fkvalue,
                                Code = rowData.value
                            };
                            SelectedAssignedTechnician = assigntech;
                            break;
                        case (int)FieldSequeceEnum.Ticket_Requestor: // Requestor
                            SelectedRequestor = new Requestor() { Sequence = rowData.fkvalue, FullName = rowData.value };
                            break;
                        case (int)FieldSequeceEnum.Ticket_Location: //Location
                            SelectedLocation = new Location()
                            {
                                Sequence = rowData.fkvalue,
                                LocationName = rowData.value
                            };
                            break;
                        case (int)FieldSequeceEnum.Ticket_Department: //Department
                            SelectedDepartment = new Department()
                            {
                                Sequence = rowData.fkvalue,
                                DepartmentName = rowData.value
                            };
                            break;
                        case 116: // CustomLookUp1
                            // Template lookup rows carry only a Name, so the Id stays 0 until
                            // CreateUpateTicket resolves it by name from the slot's list.
                            SelectedLookup1 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 117: // CustomLookUp2
                            SelectedLookup2 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 118: // CustomLookUp3
                            SelectedLookup3 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 119: // CustomLookUp4
                            SelectedLookup4 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 120: // CustomLookUp5
                            SelectedLookup5 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 121: // CustomLookUp6
                            SelectedLookup6 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 122: // CustomLookUp7
                            SelectedLookup7 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 123: // CustomLookUp8
                            SelectedLookup8 = new CustomLookup() { Name = rowData.value };
                            break;
                        case 96: // Status
                            // The status row is matched against StatusList by fkvalue. If no
                            // status has that Sequence, SelectedStatus becomes null.
                            SelectedStatus = StatusList.FirstOrDefault(status => status.Sequence == rowData.fkvalue);
                            break;
                        case 72: // Category
                            SelectedCategory = new Category() { Id= rowData.fkvalue, Description = rowData.value };
                            break;
                        case 67: //Technician
                            SelectedAssignedTechnician = new AssignedTechnician()
                            {
                                Sequence = rowData.fkvalue,
                                FullName = rowData.value
                            };
                            break;

                        default:
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex?.Message, LocalizedResources.Instance.GetString("OK"));
                logger.Error(ex, "Error while applying template");
            }
            finally
            {
                IsBusy = false;
                logger.LogEnd();
            }
        }

        protected virtual void BindDataToView(Ticket ticketInfo)
        {
            // Copies a loaded Ticket into the request and the Selected* properties, and both
            // callers run it on a worker thread. TicketID and OpenDateTime are read
            // unconditionally. Each optional field is copied only when present, so a field missing
            // from the ticket keeps its previous value in the form.
            TicketRequest.TicketID = ticketInfo.TicketID.Value;
            if (ticketInfo.TicketSummary != null)
            {
                TicketRequest.TicketSummary = ticketInfo.TicketSummary.Value;
            }
            if (ticketInfo.AdditionalInformation != null)
            {
                TicketRequest.AdditionalInformation = ticketInfo.AdditionalInformation.Value;
            }
            if (ticketInfo.CustomNumeric1 != null)
            {
                // The decimal places come from AuthManager as a string parsed to int, and halves
                // round away from zero. For example, with precision "2", a stored 2.125 becomes
                // 2.13 (banker's rounding would give 2.12).
                TicketRequest.CustomNumeric1 = Math.Round(ticketInfo.CustomNumeric1.Value, int.Parse(AuthManager.Instance.GetDecimalPrecision()), MidpointRounding.AwayFromZero);
            }
            if (ticketInfo.CustomInteger1 != null)
            {
                TicketRequest.CustomInteger1 = ticketInfo.CustomInteger1.Value;
            }
            if (ticketInfo.CustomText1 != null)
            {
                TicketRequest.CustomText1 = ticketInfo.CustomText1.Value;
            }
            if (ticketInfo.CustomText2 != null)
            {
                TicketRequest.CustomText2 = ticketInfo.CustomText2.Value;
            }
            if (ticketInfo.CustomText3 != null)
            {
                TicketRequest.CustomText3 = ticketInfo.CustomText3.Value;
            }
            if (ticketInfo.CustomText4 != null)
            {
                TicketRequest.CustomText4 = ticketInfo.CustomText4.Value;
            }
            if (ticketInfo.CustomText5 != null)
            {
                TicketRequest.CustomText5 = ticketInfo.CustomText5.Value;
            }
            if (ticketInfo.CustomText6 != null)
            {
                TicketRequest.CustomText6 = ticketInfo.CustomText6.Value;
            }
            if (ticketInfo.EmailCc != null)
            {
                TicketRequest.EmailCC = ticketInfo.EmailCc.Value;
            }
            if (ticketInfo.EmailBcc != null)
            {
                TicketRequest.EmailBCC = ticketInfo.EmailBcc.Value;
            }
            if (ticketInfo.TicketRelation != null)
            {
                TicketRequest.TicketRelation = ticketInfo.TicketRelation.Value;
            }
            // OpenDate is converted to local time and round-tripped through the settings helper's
            // string. It is the value the due-date check in CreateUpateTicket compares against.
            TicketRequest.OpenDate = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(ticketInfo.OpenDateTime.Value.ToLocalTime()));
            if (ticketInfo.Template != null)
            {
                // The template is matched by exact name across all ticket templates. With no
                // match, both SelectedTemplate and oldTemplate end up null, and the save then
                // handles the template as it would for a new ticket.
                var templates = _helpDeskService.GetTicketTemplates().TicketTemplates;
                if (templates != null)
                {
                    SelectedTemplate = templates.FirstOrDefault(template => template.Name.Value.Equals(ticketInfo.Template.Value));
                    oldTemplate = SelectedTemplate;
                }
            }
            TicketRequest.TicketSource = ticketInfo.TicketSource?.Value;
            // Each name field here is paired with a Seq_* value that is read with .Value whenever
            // the name is present, so the two must come together.
            if (ticketInfo.Category != null)
            {
                SelectedCategory = new Category() { Id = ticketInfo.Seq_Category.Value, Description = ticketInfo.Category.Value };
            }
            if (ticketInfo.Priority != null)
            {
                SelectedPriority = new Priority() { PriorityId = ticketInfo.Priority.Value, Sequence = ticketInfo.Seq_Priority.Value };
            }
            if (ticketInfo.Status != null)
            {
                // The status list loads on its own; until it has, no status is selected here.
                SelectedStatus = StatusList?.FirstOrDefault(stat => stat.Sequence == ticketInfo.Seq_Status.Value);
                if (SelectedStatus != null && !string.IsNullOrEmpty(SelectedStatus.State) && SelectedStatus.State.Equals("C"))
                {
                    IsSaveEnabled = false;
                    AddAssignmentIsVisible = false;
                }
            }
            if (ticketInfo.DueDateTime != null)
            {
                DateTime dueDateTime = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(ticketInfo.DueDateTime.Value.ToLocalTime()));
                // Holding the same local value that DueDate plus DueTime recombine into means an
                // untouched due date compares equal at save time, which skips the due-date check.
                oldDate = dueDateTime;
                DueDate = dueDateTime.Date;
                DueTime = dueDateTime.TimeOfDay;
            }
            // The group is assigned before the technician so that the group setter's placeholder
            // reset does not wipe out the technician loaded just below.
            if (ticketInfo.Group != null)
            {
                SelectedGroup = new Fields() { Sequence = ticketInfo.Seq_Group.Value, Code = ticketInfo.Group.Value };
            }
            if (ticketInfo.AssignedToTechnician != null)
            {
                SelectedAssignedTechnician = new AssignedTechnician()
                {
                    Sequence = ticketInfo.Seq_AssignedTo.Value,
                    FullName = ticketInfo.AssignedToTechnician.Value
                };
            }
            if (ticketInfo.Requestor != null)
            {
                // Only identity and contact fields are set here. The location and department come
                // from the ticket's own fields below, not from the requestor.
                SelectedRequestor = new Requestor()
                {
                    Sequence = ticketInfo.Seq_Requestor.Value,
                    FullName = ticketInfo.Requestor?.Value,
                    EMailAddress = ticketInfo.RequestorEmailAddress?.Value,
                    Phone = ticketInfo.RequestorPhone?.Value
                };
            }
            if (ticketInfo.Location != null)
            {
                SelectedLocation = new Location()
                {
                    Sequence = ticketInfo.Seq_Location.Value,
                    LocationName = ticketInfo.Location?.Value
                };
            }
            if (ticketInfo.Department != null)
            {
                SelectedDepartment = new Department()
                {
                    Sequence = ticketInfo.Seq_Department.Value,
                    DepartmentName = ticketInfo.Department?.Value
                };
            }
            if (ticketInfo.CustomDate1 != null)
            {
                DateTime profileCustomDate1 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(ticketInfo.CustomDate1.Value.ToLocalTime()));
                CustomDate1 = profileCustomDate1.Date;
                CustomTime1 = profileCustomDate1.TimeOfDay;
            }
            if (ticketInfo.CustomDate2 != null)
            {
                DateTime profileCustomDate2 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(ticketInfo.CustomDate2.Value.ToLocalTime()));
                CustomDate2 = profileCustomDate2.Date;
                CustomTime2 = profileCustomDate2.TimeOfDay;
            }
            if (ticketInfo.CustomDate3 != null)
            {
                DateTime profileCustomDate3 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(ticketInfo.CustomDate3.Value.ToLocalTime()));
                CustomDate3 = profileCustomDate3.Date;
                CustomTime3 = profileCustomDate3.TimeOfDay;
            }
            if (ticketInfo.CustomDate4 != null)
            {
                DateTime profileCustomDate4 = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(ticketInfo.CustomDate4.Value.ToLocalTime()));
                CustomDate4 = profileCustomDate4.Date;
                CustomTime4 = profileCustomDate4.TimeOfDay;
            }
            // Lookups loaded from the ticket carry both Id and Name. The save uses a non-zero Id
            // as it is and resolves an Id of 0 by name.
            if (ticketInfo.CustomLookUp1 != null)
            {
                SelectedLookup1 = new CustomLookup() { Id = ticketInfo.CustomLookUpId1, Name = ticketInfo.CustomLookUp1.Value };
            }
            if (ticketInfo.CustomLookUp2 != null)
            {
                SelectedLookup2 = new CustomLookup() { Id= ticketInfo.CustomLookUpId2, Name = ticketInfo.CustomLookUp2.Value };
            }
            if (ticketInfo.CustomLookUp3 != null)
            {
                SelectedLookup3 = new CustomLookup() { Id = ticketInfo.CustomLookUpId3, Name = ticketInfo.CustomLookUp3.Value };
            }
            if (ticketInfo.CustomLookUp4 != null)
            {
                SelectedLookup4 = new CustomLookup() { Id = ticketInfo.CustomLookUpId4, Name = ticketInfo.CustomLookUp4.Value };
            }
            if (ticketInfo.CustomLookUp5 != null)
            {
                SelectedLookup5 = new CustomLookup() { Id= ticketInfo.CustomLookUpId5, Name = ticketInfo.CustomLookUp5.Value };
            }
            if (ticketInfo.CustomLookUp6 != null)
            {
                SelectedLookup6 = new CustomLookup() { Id = ticketInfo.CustomLookUpId6,Name = ticketInfo.CustomLookUp6.Value };
            }
            if (ticketInfo.CustomLookUp7 != null)
            {
                SelectedLookup7 = new CustomLookup() { Id = ticketInfo.CustomLookUpId7, Name = ticketInfo.CustomLookUp7.Value };
            }
            if (ticketInfo.CustomLookUp8 != null)
            {
                SelectedLookup8 = new CustomLookup() { Id= ticketInfo.CustomLookUpId8, Name = ticketInfo.CustomLookUp8.Value };
            }
        }

        /// <summary>
        /// Loads the ticket on a worker thread and binds it. An exception clears the busy flag and
        /// is shown to the user.
        /// </summary>
        protected async void BindDataTOView(int ticketid)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(200);
                // The fetch and the binding both run on a pool thread, and the 200 ms delay before
                // them follows raising the busy flag. ConfigureAwait(false) lets the code after
                // the await run off the UI thread as well.
                await Task.Run(() =>
                {
                    Ticket ticketInfo = _helpDeskService.GetTicketAsync(ticketid);
                    BindDataToView(ticketInfo);
                }).ConfigureAwait(false);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Errors are passed to UtilLog.Instance.Write, and IsBusy is cleared here and
                // again in finally.
                IsBusy = false;
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Clears the page name that was set before leaving for the note, assignment or
            // category page.
            base.OnNavigatedFrom(parameters);
            PageName = string.Empty;
        }
        #endregion
    }
}
