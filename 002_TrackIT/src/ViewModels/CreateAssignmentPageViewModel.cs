/*
 * Backs a form that either creates an assignment under a ticket or edits a saved one, keeping the
 * field values in the shared AssignmentField model. The constructor loads that model from the
 * assignment service and starts the default-status load. OnNavigatedTo then picks create mode when
 * it receives "ticketId", prefilling from the parameters and loading default lookups, or edit mode
 * when it receives "assignmentId", copying the stored assignment into the same model. Picker
 * commands open popups or the category page, and their handlers write the chosen row back into
 * AssignmentField and the Selected* properties. Saving validates the form, folds the date, time,
 * group and technician pickers into the model, may first go through a resolution note page, then
 * calls CreateAssignment and either goes back or rebinds the saved result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using TrackIT.DependencyServices;
using TrackIT.Extensions;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Resources;
using TrackIT.Services.AssignmentOperation;
using TrackIT.Utils;
using TrackIT.Validation;
using TrackIT.Views.PopUp;
using Xamarin.Forms;

namespace TrackIT.ViewModels
{
    /// <summary>
    /// Several members are protected virtual (ClickAssignToTech, HandleCategorySelection,
    /// HandleRequestorSelection) or public virtual (the two view lifecycle hooks), which are the
    /// points a derived view model can replace. The remaining selection handlers are protected but
    /// not virtual, and AssignmentId and BindDataTOView are protected for reuse.
    /// </summary>
    public class CreateAssignmentPageViewModel : ViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Backing field for CreateClickCommand, filled on first read so the view gets the same
        /// command instance each time.
        /// </summary>
        DelegateCommand buttonClickCommand;
        string _buttonTitle;

        public Category strSubjectEscal;
        public Requestor strClientEscal;
        public Location strLocationEscal;
        public Department strDepartmentEscal;

        /// <summary>
        /// Due date and time as loaded and converted to local time in edit mode; it stays
        /// DateTime.MinValue for a new assignment or one with no due date. CreateUpateAssignment
        /// compares it with the due date about to be saved, so an unchanged due date from a stored
        /// record skips the check against the open date. The rebind after an edit refreshes it when
        /// the saved assignment still has a due date.
        /// </summary>
        private DateTime oldDate;

        #endregion

        #region Public Properties

        /// <summary>
        /// Copy of the navigation service given to the constructor. SaveAssignment uses this one
        /// and, when it is null, skips the post-save messages and navigation. The note and category
        /// pages are opened through the base class's NavigationService instead.
        /// </summary>
        public INavigationService _navigationService { get; set; }

        /// <summary>
        /// Provides the field model, the option lists behind the pickers, a stored assignment for
        /// edit mode and the create/update call; it is also handed to each picker popup.
        /// </summary>
        public IAssignmentService _assignmentService { get; set; }

        #region Click Commands

        /// <summary>
        /// Bound to the Create/Save button. The command has no can-execute check;
        /// CreateUpateAssignment does its own validation and reports problems in alerts.
        /// </summary>
        public DelegateCommand CreateClickCommand
        {
            get
            {
                return buttonClickCommand ?? (buttonClickCommand = new DelegateCommand(CreateUpateAssignment));
            }
        }
        #endregion

        /// <summary>
        /// Set once from the localized "Create" text and not changed in this class; the caption
        /// that OnNavigatedTo switches between Create and Save is ButtonTitle.
        /// </summary>
        public string ButtonText { get; set; } = LocalizedResources.Instance.GetString("Create");

        private TicketRequest _assignments;
        public TicketRequest AssignmentRequest
        {
            get { return _assignments; }
            set
            {
                SetProperty(ref _assignments, value);
            }
        }

        #region Category
        private List<Category> categories;
        public List<Category> Categories
        {
            get { return categories; }
            set
            {
                SetProperty(ref categories, value);
            }
        }

        /// <summary>
        /// Filled by LoadDefultData from the category id and text already in AssignmentField.
        /// Choosing a category later through the category page updates only AssignmentField, not
        /// this property.
        /// </summary>
        public Category _selectedCategory;

        public Category SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                SetProperty(ref _selectedCategory, value);
            }
        }
        #endregion Category

        #region Status
        /// <summary>
        /// Status options fetched by LoadDefaultsFeilds while the view model is being built.
        /// </summary>
        private List<Status> statuses;
        public List<Status> StatusList
        {
            get { return statuses; }
            set
            {
                SetProperty(ref statuses, value);
            }
        }

        public Status _selectedStatus;
        /// <summary>
        /// Set to the default open status during construction. HandleStatusSelection writes only
        /// the model fields, so a status picked in the popup is not reflected here.
        /// </summary>
        public Status SelectedStatus
        {
            get { return _selectedStatus; }
            set
            {
                SetProperty(ref _selectedStatus, value);
            }
        }
        #endregion Status

        #region IsSaveEnbaled
        public bool _IsSaveEnabled;

        /// <summary>
        /// Starts true from the constructor. BindDataToView sets it to false when the loaded
        /// assignment's status type is "C", and back to true for any other status unless
        /// IsReadOnlyView is set.
        /// </summary>
        public bool IsSaveEnabled
        {
            get { return _IsSaveEnabled; }
            set
            {
                SetProperty(ref _IsSaveEnabled, value);
            }
        }

        /// <summary>
        /// Zero in create mode. OnNavigatedTo sets it from the "assignmentId" parameter, and
        /// ExecuteAddNoteNavigationCommand passes it to the note page.
        /// </summary>
        protected int AssignmentId { get; set; }
        #endregion IsSaveEnbaled

        #region Priority
        private List<Priority> priorities;
        public List<Priority> Priorities
        {
            get { return priorities; }
            set
            {
                SetProperty(ref priorities, value);
            }
        }

        public Priority _selectedPriority;
        /// <summary>
        /// Filled by LoadDefultData when AssignmentField already has a priority sequence above 0. A
        /// priority picked in the popup goes only to the model.
        /// </summary>
        public Priority SelectedPriority
        {
            get { return _selectedPriority; }
            set
            {
                SetProperty(ref _selectedPriority, value);
            }
        }
        #endregion Priority

        #region Requestor
        private List<Requestor> requestors;
        public List<Requestor> Requestors
        {
            get { return requestors; }
            set
            {
                SetProperty(ref requestors, value);
            }
        }

        public Requestor _selectedRequestor;
        /// <summary>
        /// Filled by LoadDefultData from Seq_Requestor. The requestor popup's handler writes the
        /// model fields directly instead.
        /// </summary>
        public Requestor SelectedRequestor
        {
            get { return _selectedRequestor; }
            set
            {
                SetProperty(ref _selectedRequestor, value);
                RaisePropertyChanged(nameof(SelectedRequestor));
            }
        }
        #endregion Requestor

        #region Technicians
        private List<Fields> assignedTechnician;
        public List<Fields> AssignedTechnician
        {
            get { return assignedTechnician; }
            set
            {
                SetProperty(ref assignedTechnician, value);
            }
        }

        public AssignedTechnician _selectedAssignedTechnician;
        /// <summary>
        /// The technician that CreateUpateAssignment actually saves, whatever AssignmentField held
        /// before. It is set by the group setter (placeholder), BindDataToView,
        /// HandleAssignToTechSelection, OnNavigatedTo and LoadDefultData. A placeholder object has
        /// only FullName set and so keeps the default sequence 0.
        /// </summary>
        public AssignedTechnician SelectedAssignedTechnician
        {
            get { return _selectedAssignedTechnician; }
            set
            {
                SetProperty(ref _selectedAssignedTechnician, value);
            }
        }
        #endregion Technicians

        #region Groups
        private List<Fields> groups;
        public List<Fields> Groups
        {
            get { return groups; }
            set
            {
                SetProperty(ref groups, value);
            }
        }

        public Fields _selectedGroup;
        /// <summary>
        /// Setting any non-null group, the placeholder included, also resets the technician to the
        /// placeholder. The reset runs after SetProperty whether or not the value changed. Callers
        /// that set both must set the group first: BindDataToView, OnNavigatedTo and LoadDefultData
        /// do, and reversing that order would wipe the technician just loaded. Setting null leaves
        /// the technician unchanged.
        /// </summary>
        public Fields SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                SetProperty(ref _selectedGroup, value);
                if (_selectedGroup != null)
                {
                    // The placeholder carries only the localized "PlaceholderSelect" text, so its
                    // Sequence is the default 0.
                    SelectedAssignedTechnician = new AssignedTechnician { FullName = LocalizedResources.Instance.GetString("PlaceholderSelect") };
                }
            }
        }
        #endregion Groups

        #region Click Command
        private DelegateCommand clickOnRequestor;
        /// <summary>
        /// Each picker command in this region follows one pattern: it is created on first read,
        /// cached in its backing field, and bound to a Click method that opens a popup or, for
        /// categories, a page.
        /// </summary>
        public DelegateCommand ClickOnRequestor
        {
            get
            {
                return clickOnRequestor ?? (clickOnRequestor = new DelegateCommand(ClickRequestor));
            }
        }
        private DelegateCommand clickOnPriority;
        public DelegateCommand ClickOnPriority
        {
            get
            {
                return clickOnPriority ?? (clickOnPriority = new DelegateCommand(ClickOnPriorities));
            }
        }
        private DelegateCommand clickOnStatus;
        public DelegateCommand ClickOnStatus
        {
            get
            {
                return clickOnStatus ?? (clickOnStatus = new DelegateCommand(ClickStatus));
            }
        }

        private DelegateCommand clickOnGroup;

        public DelegateCommand ClickOnGroup
        {
            get
            {
                return clickOnGroup ?? (clickOnGroup = new DelegateCommand(ClickGroup));
            }
        }

        private DelegateCommand clickOnCategory;

        public DelegateCommand ClickOnCategory
        {
            get
            {
                return clickOnCategory ?? (clickOnCategory = new DelegateCommand(ClickCategory));
            }
        }

        private DelegateCommand clickOnAssignToTech;

        public DelegateCommand ClickOnAssignToTech
        {
            get
            {
                return clickOnAssignToTech ?? (clickOnAssignToTech = new DelegateCommand(ClickAssignToTech));
            }
        }

        private DelegateCommand clickOnLookup1;
        /// <summary>
        /// The eight lookup commands map one to one onto ClickLookup1 through ClickLookup8. Those
        /// methods open the same popup for different custom lookup fields.
        /// </summary>
        public DelegateCommand ClickOnLookup1
        {
            get
            {
                return clickOnLookup1 ?? (clickOnLookup1 = new DelegateCommand(ClickLookup1));
            }
        }

        private DelegateCommand clickOnLookup2;
        public DelegateCommand ClickOnLookup2
        {
            get
            {
                return clickOnLookup2 ?? (clickOnLookup2 = new DelegateCommand(ClickLookup2));
            }
        }

        private DelegateCommand clickOnLookup3;
        public DelegateCommand ClickOnLookup3
        {
            get
            {
                return clickOnLookup3 ?? (clickOnLookup3 = new DelegateCommand(ClickLookup3));
            }
        }

        private DelegateCommand clickOnLookup4;
        public DelegateCommand ClickOnLookup4
        {
            get
            {
                return clickOnLookup4 ?? (clickOnLookup4 = new DelegateCommand(ClickLookup4));
            }
        }

        private DelegateCommand clickOnLookup5;
        public DelegateCommand ClickOnLookup5
        {
            get
            {
                return clickOnLookup5 ?? (clickOnLookup5 = new DelegateCommand(ClickLookup5));
            }
        }

        private DelegateCommand clickOnLookup6;
        public DelegateCommand ClickOnLookup6
        {
            get
            {
                return clickOnLookup6 ?? (clickOnLookup6 = new DelegateCommand(ClickLookup6));
            }
        }

        private DelegateCommand clickOnLookup7;
        public DelegateCommand ClickOnLookup7
        {
            get
            {
                return clickOnLookup7 ?? (clickOnLookup7 = new DelegateCommand(ClickLookup7));
            }
        }

        private DelegateCommand clickOnLookup8;
        public DelegateCommand ClickOnLookup8
        {
            get
            {
                return clickOnLookup8 ?? (clickOnLookup8 = new DelegateCommand(ClickLookup8));
            }
        }
        #endregion

        private DelegateCommand<bool?> _addNoteClickCommand;
        /// <summary>
        /// Takes a nullable flag from the view. A null parameter reaches
        /// ExecuteAddNoteNavigationCommand as null and is sent as false, so only an explicit true
        /// opens the note page as a resolution note.
        /// </summary>
        public DelegateCommand<bool?> AddNoteNavigationCommand
        {
            get { return _addNoteClickCommand ?? (_addNoteClickCommand = new DelegateCommand<bool?>(ExecuteAddNoteNavigationCommand)); }
        }

        #region Button Title
        /// <summary>
        /// Caption for the submit button. OnNavigatedTo sets it to the localized "Create" when a
        /// ticket or assignment id arrives. It changes to "Save" once an assignment id other than 0
        /// has been accepted.
        /// </summary>
        public string ButtonTitle
        {
            get { return _buttonTitle; }
            set
            {
                SetProperty(ref _buttonTitle, value);
            }
        }
        #endregion

        /// <summary>
        /// SelectedLookup1 to SelectedLookup8 are separate from the stored lookup values.
        /// LoadLookUps and the lookup handlers write AssignmentField.LookUpN and CustomLookUpN, not
        /// these properties.
        /// </summary>
        public CustomLookup _selectedLookup1; public CustomLookup SelectedLookup1
        {
            get { return _selectedLookup1; }
            set
            {
                SetProperty(ref _selectedLookup1, value);
            }
        }

        public CustomLookup _selectedLookup2; public CustomLookup SelectedLookup2
        {
            get { return _selectedLookup2; }
            set
            {
                SetProperty(ref _selectedLookup2, value);
            }
        }

        public CustomLookup _selectedLookup3; public CustomLookup SelectedLookup3
        {
            get { return _selectedLookup3; }
            set
            {
                SetProperty(ref _selectedLookup3, value);
            }
        }

        public CustomLookup _selectedLookup4; public CustomLookup SelectedLookup4
        {
            get { return _selectedLookup4; }
            set
            {
                SetProperty(ref _selectedLookup4, value);
            }
        }

        public CustomLookup _selectedLookup5; public CustomLookup SelectedLookup5
        {
            get { return _selectedLookup5; }
            set
            {
                SetProperty(ref _selectedLookup5, value);
            }
        }

        public CustomLookup _selectedLookup6; public CustomLookup SelectedLookup6
        {
            get { return _selectedLookup6; }
            set
            {
                SetProperty(ref _selectedLookup6, value);
            }
        }

        public CustomLookup _selectedLookup7; public CustomLookup SelectedLookup7
        {
            get { return _selectedLookup7; }
            set
            {
                SetProperty(ref _selectedLookup7, value);
            }
        }

        public CustomLookup _selectedLookup8; public CustomLookup SelectedLookup8
        {
            get { return _selectedLookup8; }
            set
            {
                SetProperty(ref _selectedLookup8, value);
            }
        }

        #region CustomTimePicker
        /// <summary>
        /// Each custom date field is edited as a date picker value plus a time picker value.
        /// BindDataToView splits a stored local date-time into the pair. CreateUpateAssignment
        /// joins them again: the date plus the time, midnight of the date when the time is null, or
        /// DateTime.MinValue when the date is null.
        /// </summary>
        private TimeSpan? customTime1;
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
        /// Set to false when the summary or category is empty at save time; this class does not set
        /// it back to true.
        /// </summary>
        public bool IsValidSummary
        {
            get { return _isValidSummary; }
            set { SetProperty(ref _isValidSummary, value); }
        }

        private Assignments assignmentField;
        /// <summary>
        /// The field model shared by the whole page: each field object holds a value and a display
        /// name, used as popup and page titles. It is created by GetFields in the constructor and
        /// then changed in place by the handlers, BindDataToView and the save path. If GetFields
        /// throws, the exception is written to the console and this stays null.
        /// </summary>
        public Assignments AssignmentField
        {
            get { return assignmentField; }
            set { SetProperty(ref assignmentField, value); }
        }

        /// <summary>
        /// Forwarded to the note page. OnNavigatedTo resets it to true on each arrival with a
        /// ticket or assignment id, and uses the "IsFirstNote" parameter instead when one is sent.
        /// </summary>
        private bool IsFirstNote { get; set; }
        #endregion
        #region Method
        /// <summary>
        /// Opens AddNotePage for this assignment, telling it that the note belongs to an
        /// assignment, whether it is the first note and whether it is a resolution note. Both the
        /// add-note command and the close path in CreateUpateAssignment, which passes true, use it.
        /// Because it is async void, callers continue before navigation finishes, and a navigation
        /// exception is only written to the console.
        /// </summary>
        private async void ExecuteAddNoteNavigationCommand(bool? isResolutionNote = false)
        {
            // Marks the page being opened from here; OnNavigatedFrom empties it again.
            PageName = "AddNote";
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add("assignmentId", AssignmentId);
            parameter.Add("IsAssignment", true);
            parameter.Add("IsFirstNote", IsFirstNote);
            parameter.Add("IsResolutionNote", isResolutionNote ?? false);
            try
            {
                await NavigationService.NavigateAsync(nameof(Views.AddNotePage), parameter);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Note Exception: " + ex.Message);
            }
        }

        #region Permission
        /// <summary>
        /// Set in edit mode from the CanCreate flag of the Assignment_Notes permission; it is not
        /// set in create mode, where AssignmentId is 0.
        /// </summary>
        private bool _addNoteIsVisible;
        public bool AddNoteIsVisible
        {
            get { return _addNoteIsVisible; }
            set { SetProperty(ref _addNoteIsVisible, value); }
        }
        #endregion

        #region Due Time and Date Time
        private TimeSpan? dueTime;
        /// <summary>
        /// Due date picker pair, filled by BindDataToView from the stored due date and joined in
        /// CreateUpateAssignment. A null DueDate saves DateTime.MinValue as the due date.
        /// </summary>
        public TimeSpan? DueTime
        {
            get { return dueTime; }
            set { SetProperty(ref dueTime, value); }
        }

        private DateTime? dueDate;
        public DateTime? DueDate
        {
            get { return dueDate; }
            set { SetProperty(ref dueDate, value); }
        }
        #endregion

        #region For Edit mode
        private bool isEditMode;
        /// <summary>
        /// Set to true once a nonzero assignment id arrives. It chooses the update success text and
        /// rebinding instead of going back after a save. It also decides whether a closing status
        /// first asks for a resolution note, and it is passed to CreateAssignment.
        /// </summary>
        public bool IsEditMode
        {
            get { return isEditMode; }
            set { SetProperty(ref isEditMode, value); }
        }
        #endregion

        #region IsReadOnlyView
        private bool _isReadOnlyView;
        /// <summary>
        /// Starts false. When true, BindDataToView leaves IsSaveEnabled as it was instead of
        /// turning it on for a status that is not closed.
        /// </summary>
        public bool IsReadOnlyView
        {
            get { return _isReadOnlyView; }
            set { SetProperty(ref _isReadOnlyView, value); }
        }
        #endregion

        #region PageName
        private string _pageName;
        /// <summary>
        /// Set to "AddNote" or "Category" just before navigating to those pages, and emptied in
        /// OnNavigatedFrom.
        /// </summary>
        public string PageName
        {
            get { return _pageName; }
            set { SetProperty(ref _pageName, value); }
        }
        #endregion

        /// <summary>
        /// Bind UI values to view
        /// </summary>
        protected async void BindDataTOView(int assignmentid)
        {
            // Runs the load and the bind on a thread-pool thread, so the property changes made by
            // BindDataToView are raised off the UI thread. The method is async void: OnNavigatedTo
            // carries on before the data arrives. An exception here is swallowed, leaving the form
            // with the values it already had.
            try
            {
                IsBusy = true;
                await Task.Delay(200);
                // GetAssignmentAsync returns the Assignments object directly, so it blocks inside
                // Task.Run rather than being awaited.
                await Task.Run(() =>
                {
                    Assignments assignmentsValues = _assignmentService.GetAssignmentAsync(assignmentid);
                    BindDataToView(assignmentsValues);
                }).ConfigureAwait(false);
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// This method is used to bind Values to view
        /// </summary>
        /// <param name="assignmentsValues">Receiving assignment data from DB</param>
        private void BindDataToView(Assignments assignmentsValues)
        {
            // Copies the loaded values into the existing AssignmentField object instead of
            // replacing it, so handlers and bindings keep using one instance. Only properties that
            // are non-null on both sides and not equal are copied. A property that is null in the
            // loaded record leaves the model's current value in place.
            CopyIfDifferent(AssignmentField, assignmentsValues);
            // The reference in AssignmentField has not changed, so the change is announced by hand
            // to make bindings read the nested values again.
            RaisePropertyChanged(nameof(AssignmentField));
            #region Group
            // The field object may be there with no value, which is an assignment without a group.
            if (AssignmentField.Group?.Value != null)
            {
                // Seq_Group is stored as text, so it is parsed back to a number here. For example,
                // Seq_Group "12" with Group "NET" gives a Fields with Sequence 12 and Code "NET".
                // A non-numeric Seq_Group makes int.Parse throw, which ends the bind. This setter
                // also resets the technician, and the next block fills it.
                SelectedGroup = new Fields()
                {
                    Sequence = int.Parse(AssignmentField.Seq_Group.Value),
                    Code = AssignmentField.Group.Value
                };
            }
            else
            {
                // No group gives the placeholder group with Sequence 0. ClickAssignToTech still
                // opens its popup for it and passes 0 as the group sequence.
                SelectedGroup = new Fields()
                {
                    Code = LocalizedResources.Instance.GetString("PlaceholderSelect")
                };
            }
            #endregion

            #region AssignedToFullName
            if (AssignmentField.AssignedToFullName?.Value != null)
            {
                // Seq_AssignedTo.Value is cast to int, so it has to hold a value whenever
                // AssignedToFullName does.
                SelectedAssignedTechnician = new AssignedTechnician
                {
                    Sequence = (int)AssignmentField.Seq_AssignedTo.Value,
                    FullName = AssignmentField.AssignedToFullName.Value
                };
            }
            else
            {
                SelectedAssignedTechnician = new AssignedTechnician
                {
                    FullName = LocalizedResources.Instance.GetString("PlaceholderSelect")
                };
            }
            #endregion

            #region Due Date and Time
            // Converts the open time to device local time, formats it through the platform
            // settings helper and parses the text back. The value therefore keeps only what that
            // text carries, and Convert.ToDateTime reads it with the current culture. ToLocalTime
            // treats a value of unspecified kind as UTC and leaves a local one unchanged.
            AssignmentField.OpenDateTime.Value = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(AssignmentField.OpenDateTime.Value.ToLocalTime()));
            // A missing due date field, or one equal to DateTime.MinValue (how the save path
            // stores no due date), leaves DueDate, DueTime and oldDate untouched.
            if (AssignmentField.DueDateTime != null)
            {
                if (!AssignmentField.DueDateTime.Value.Equals(DateTime.MinValue))
                {
                    var localDateTime = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(AssignmentField.DueDateTime.Value.ToLocalTime()));
                    // Kept so the save path can tell whether the user changed the due date.
                    oldDate = localDateTime;
                    DueDate = localDateTime.Date;
                    // Splits the local value into the date picker's midnight date and the time
                    // picker's time of day.
                    DueTime = new TimeSpan(localDateTime.TimeOfDay.Ticks);
                }
            }
            #endregion
            #region Custom date time
            // The four custom dates follow the due date pattern but have no counterpart to
            // oldDate.
            if (AssignmentField.CustomDate1 != null)
            {
                if (!AssignmentField.CustomDate1.Value.Equals(DateTime.MinValue))
                {
                    var localDateTime = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(AssignmentField.CustomDate1.Value.ToLocalTime()));
                    CustomDate1 = localDateTime.Date;
                    CustomTime1 = new TimeSpan(localDateTime.TimeOfDay.Ticks);
                }
            }
            if (AssignmentField.CustomDate2 != null)
            {
                if (!AssignmentField.CustomDate2.Value.Equals(DateTime.MinValue))
                {
                    var localDateTime = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(AssignmentField.CustomDate2.Value.ToLocalTime()));
                    CustomDate2 = localDateTime.Date;
                    CustomTime2 = new TimeSpan(localDateTime.TimeOfDay.Ticks);
                }
            }
            if (AssignmentField.CustomDate3 != null)
            {
                if (!AssignmentField.CustomDate3.Value.Equals(DateTime.MinValue))
                {
                    var localDateTime = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(AssignmentField.CustomDate3.Value.ToLocalTime()));
                    CustomDate3 = localDateTime.Date;
                    CustomTime3 = new TimeSpan(localDateTime.TimeOfDay.Ticks);
                }
            }
            if (AssignmentField.CustomDate4 != null)
            {
                if (!AssignmentField.CustomDate4.Value.Equals(DateTime.MinValue))
                {
                    var localDateTime = Convert.ToDateTime(DependencyService.Get<ISystemSettingsHelper>().GetLocalDateTimeToString(AssignmentField.CustomDate4.Value.ToLocalTime()));
                    CustomDate4 = localDateTime.Date;
                    CustomTime4 = new TimeSpan(localDateTime.TimeOfDay.Ticks);
                }
            }

            // Only CustomNumeric1 is rounded, to the number of decimals that AuthManager returns
            // as text. MidpointRounding.AwayFromZero moves halves away from zero: with precision
            // "0", 2.5 becomes 3 and -2.5 becomes -3, where the default banker's rounding would
            // give 2 and -2.
            if (AssignmentField.CustomNumeric1 != null)
            {
                if (AssignmentField.CustomNumeric1.Value != null)
                {
                    AssignmentField.CustomNumeric1.Value = Math.Round((double)AssignmentField.CustomNumeric1.Value, int.Parse(AuthManager.Instance.GetDecimalPrecision()), MidpointRounding.AwayFromZero);
                }
            }

            #endregion
            #region Disable Save Button

            if ((AssignmentField.StatusType?.Value?.Equals("C")).Value)
            {
                IsSaveEnabled = false;
            }
            else
            {
                if (IsReadOnlyView == false)
                {
                    IsSaveEnabled = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// Load Default fields during load
        /// </summary>
        private async void LoadDefaultsFeilds()
        {
            // Started from the constructor without being awaited. The status list is fetched on a
            // thread-pool thread and the default is chosen on the main thread.
            // BeginInvokeOnMainThread only queues that block, so IsBusy can turn false before
            // SelectedStatus and the model's status fields are set. Exceptions are logged through
            // UtilLog.
            try
            {
                await Task.Run(() =>
                {
                    IsBusy = true;
                    StatusList = _assignmentService.GetFieldSequences<TrackIT.Models.Status>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Status, OrderBySequenceEnum.StatusName, null).Results;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (StatusList == null || StatusList.Count == 0)
                            return;
                        // The default status is the first open ("O") status flagged as default. If
                        // none is flagged, SelectedStatus is null and the status is left to the user.
                        SelectedStatus = StatusList.FirstOrDefault(i => i.State == "O" && i.DefaultStatus == 1);
                        if (SelectedStatus == null)
                            return;
                        // Writes the default status into the model, so a new assignment is saved
                        // with it even if the user never opens the status popup.
                        AssignmentField.Seq_Status.Value = SelectedStatus.Sequence;
                        AssignmentField.Status.Value = SelectedStatus.StatusID;
                        AssignmentField.StatusType.Value = SelectedStatus.State;
                    });
                    IsBusy = false;
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                IsBusy = false;
                UtilLog.Instance.Write(e);
            }
        }

        /// <summary>
        /// Load look ups
        /// </summary>
        private async void LoadLookUps()
        {
            // Called from OnNavigatedTo in create mode, after the ticket parameters are applied.
            // For each of the eight custom lookup fields it fetches the options and passes the
            // first one flagged IsDefault to that field's handler. When no option is flagged, the
            // handler stores Id 0 and a null name, clearing the field. If a fetch fails, the
            // exception is logged and the lookups after it keep the values GetFields gave them.
            try
            {
                await Task.Run(() =>
                {
                    var customLookup1 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup1, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup1Selection(customLookup1);
                    var customLookup2 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup2, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup2Selection(customLookup2);
                    var customLookup3 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup3, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup3Selection(customLookup3);
                    var customLookup4 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup4, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup4Selection(customLookup4);
                    var customLookup5 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup5, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup5Selection(customLookup5);
                    var customLookup6 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup6, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup6Selection(customLookup6);
                    var customLookup7 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup7, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup7Selection(customLookup7);
                    var customLookup8 = _assignmentService.GetFieldSequences<CustomLookup>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup8, OrderBySequenceEnum.OrderByDefaultSequence, null, 0, 0, true).Results.FirstOrDefault(i => i.IsDefault);
                    HandleCustomLookup8Selection(customLookup8);

                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                IsBusy = false;
                UtilLog.Instance.Write(e);
            }
        }
        #region PopUp Menu Click
        private async void ClickOnPriorities()
        {
            // Each popup gets the service, a field key, the module and field to list, a sort
            // order, an optional sequence (null here; the technician popup passes the group's), a
            // flag that is true only for the custom lookups, and the field's display name as
            // title. The chosen row comes back as a CustomLookup through AddAssignmentHandler.
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "Priority", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Priorities, OrderBySequenceEnum.PriorityName, null, false, AssignmentField.Priority.DisplayName)
            {
                AddAssignmentHandler = HandlePrioritySelection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickStatus()
        {
            // The status handler also sets StatusType, which decides at save time whether a
            // resolution note is required.
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "Status", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Status, OrderBySequenceEnum.StatusName, null, false, AssignmentField.Status.DisplayName)
            {
                AddAssignmentHandler = HandleStatusSelection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickGroup()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "Groups", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Group, OrderBySequenceEnum.GroupCode, null, false, AssignmentField.Group.DisplayName)
            {
                AddAssignmentHandler = this.HandleGroupsSelection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickCategory()
        {

            // The selected category does not come back through this method.
            // CategoryMainPageViewModel publishes "SelectCategory", and the constructor's
            // subscription passes it to HandleCategorySelection. This method reads the same model
            // through the assignmentField backing field.
            int pageCategoryId = 0;
            PageName = "Category";
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add("pageCategoryId", pageCategoryId);
            parameter.Add("pagetitle", assignmentField.Category.DisplayName);
            await NavigationService.NavigateAsync(nameof(Views.CategoryView.CategoryMainPage), parameter);
        }
        protected virtual async void ClickAssignToTech()
        {
            // Technicians are picked within the current group, whose sequence is passed to the
            // popup. With no group object at all, the command does nothing.
            if (_selectedGroup != null)
            {
                var popUp = new AssignmentPickerPopupPage(this._assignmentService, "Technicians", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Group, OrderBySequenceEnum.GroupCode, _selectedGroup.Sequence, false, AssignmentField.AssignedToTechnician.DisplayName)
                {
                    AddAssignmentHandler = HandleAssignToTechSelection
                };
                await PopupNavigation.Instance.PushAsync(popUp);
            }
        }

        private async void ClickRequestor()
        {
            // The requestor handler also overwrites location and department with the requestor's
            // own values.
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "Requestor", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Requestors, OrderBySequenceEnum.RequestorFullName, null, false, AssignmentField.Requestor.DisplayName)
            {
                AddAssignmentHandler = this.HandleRequestorSelection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup1()
        {
            // ClickLookup1 to ClickLookup8 differ only in the field key, the field enum, the title
            // and the handler, and all use the default-sequence order.
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp1", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup1, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp1.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup1Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup2()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp2", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup2, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp2.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup2Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup3()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp3", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup3, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp3.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup3Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup4()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp4", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup4, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp4.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup4Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup5()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp5", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup5, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp5.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup5Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup6()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp6", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup6, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp6.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup6Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup7()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp7", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup7, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp7.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup7Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }

        private async void ClickLookup8()
        {
            var popUp = new AssignmentPickerPopupPage(this._assignmentService, "CustomLookUp8", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.CustomLookup8, OrderBySequenceEnum.OrderByDefaultSequence, null, true, AssignmentField.CustomLookUp8.DisplayName)
            {
                AddAssignmentHandler = this.HandleCustomLookup8Selection
            };
            await PopupNavigation.Instance.PushAsync(popUp);
        }
        #endregion
        #region Override Events
        protected virtual void HandleCategorySelection(Category category)
        {
            // Runs on the main thread from the "SelectCategory" subscription. Seq_Category gets
            // the category's Id, and Category gets its description, the text CreateUpateAssignment
            // requires to be non-empty. A null category would throw here.
            AssignmentField.Seq_Category.Value = category.Id;
            AssignmentField.Category.Value = category.Description;
        }
        protected void HandlePrioritySelection(CustomLookup customLookup)
        {
            // Stores the priority's id text and its sequence; SelectedPriority is left as it was.
            AssignmentField.Priority.Value = customLookup.PriorityId;
            AssignmentField.Seq_Priority.Value = customLookup.Sequence;
        }

        protected virtual void HandleRequestorSelection(CustomLookup customLookup)
        {
            // Replaces the requestor's sequence, name, phone and email. It also replaces location
            // and department with the requestor's own, discarding any earlier choice for those
            // fields.
            AssignmentField.Seq_Requestor.Value = customLookup.Sequence;
            AssignmentField.Requestor.Value = customLookup.FullName;
            AssignmentField.RequestorPhone.Value = customLookup.Phone;
            AssignmentField.RequestorEmailAddress.Value = customLookup.EMailAddress;
            AssignmentField.Seq_Location.Value = customLookup.Seq_Location;
            AssignmentField.Seq_Department.Value = customLookup.Seq_Department;
            AssignmentField.Location.Value = customLookup.Location;
            AssignmentField.Department.Value = customLookup.Department;
        }

        protected void HandleStatusSelection(CustomLookup customLookup)
        {
            // StatusType receives the status state. In edit mode, a state of "C" is what triggers
            // the resolution note step when the setting requires it.
            AssignmentField.Seq_Status.Value = customLookup.Sequence;
            AssignmentField.Status.Value = customLookup.StatusID;
            AssignmentField.StatusType.Value = customLookup.State;
        }

        protected void HandleGroupsSelection(CustomLookup customLookup)
        {
            // Seq_Group holds text, so the sequence is converted; for example, 7 becomes "7".
            // Setting SelectedGroup also resets the technician to the placeholder. Because the
            // save takes the technician from SelectedAssignedTechnician, changing the group clears
            // the assignee unless a new technician is then picked.
            AssignmentField.Seq_Group.Value = Convert.ToString(customLookup.Sequence);
            AssignmentField.Group.Value = customLookup.Code;
            SelectedGroup = new Fields
            {
                Sequence = customLookup.Sequence,
                Code = customLookup.Code
            };
        }

        protected void HandleAssignToTechSelection(CustomLookup customLookup)
        {
            // The model fields are written here, but at save time both are overwritten from
            // SelectedAssignedTechnician, so the property set below is the one that determines
            // what is saved.
            AssignmentField.Seq_AssignedTo.Value = customLookup.Sequence;
            AssignmentField.AssignedToFullName.Value = customLookup.FullTechName;
            SelectedAssignedTechnician = new AssignedTechnician
            {
                Sequence = customLookup.Sequence,
                FullName = customLookup.FullTechName
            };
        }

        protected void HandleCustomLookup1Selection(CustomLookup customLookup)
        {
            // A null selection stands for no value: Id 0 and a null Name clear the lookup.
            // LoadLookUps relies on this when a field has no default option, and the other seven
            // lookup handlers apply the same rule.
            if (customLookup == null)
                customLookup = new CustomLookup { Id=0, Name= null};
            AssignmentField.LookUp1 = customLookup.Id;            
            AssignmentField.CustomLookUp1.Value = customLookup.Name;
        }

        protected void HandleCustomLookup2Selection(CustomLookup customLookup)
        {
            if (customLookup == null)
                customLookup = new CustomLookup { Id = 0, Name = null };
            AssignmentField.LookUp2 = customLookup.Id;
            AssignmentField.CustomLookUp2.Value = customLookup.Name;
        }

        protected void HandleCustomLookup3Selection(CustomLookup customLookup)
        {
            if (customLookup == null)
                customLookup = new CustomLookup { Id = 0, Name = null };
            AssignmentField.LookUp3 = customLookup.Id;
            AssignmentField.CustomLookUp3.Value = customLookup.Name;
        }

        protected void HandleCustomLookup4Selection(CustomLookup customLookup)
        {
            if (customLookup == null)
                customLookup = new CustomLookup { Id = 0, Name = null };
            AssignmentField.LookUp4 = customLookup.Id;
            AssignmentField.CustomLookUp4.Value = customLookup.Name;
        }

        protected void HandleCustomLookup5Selection(CustomLookup customLookup)
        {
            if (customLookup == null)
                customLookup = new CustomLookup { Id = 0, Name = null };
            AssignmentField.LookUp5 = customLookup.Id;
            AssignmentField.CustomLookUp5.Value = customLookup.Name;
        }

        protected void HandleCustomLookup6Selection(CustomLookup customLookup)
        {
            if (customLookup == null)
                customLookup = new CustomLookup { Id = 0, Name = null };
            AssignmentField.LookUp6 = customLookup.Id;
            AssignmentField.CustomLookUp6.Value = customLookup.Name;
        }

        protected void HandleCustomLookup7Selection(CustomLookup customLookup)
        {
            if (customLookup == null)
                customLookup = new CustomLookup { Id = 0, Name = null };
            AssignmentField.LookUp7 = customLookup.Id;
            AssignmentField.CustomLookUp7.Value = customLookup.Name;
        }

        protected void HandleCustomLookup8Selection(CustomLookup customLookup)
        {
            if (customLookup == null)
                customLookup = new CustomLookup { Id = 0, Name = null };
            AssignmentField.LookUp8 = customLookup.Id;
            AssignmentField.CustomLookUp8.Value = customLookup.Name;
        }
        #endregion
        private async void CreateUpateAssignment()
        {
            try
            {
                // Summary and category are required; IsNullOrEmpty accepts text made only of
                // spaces. This check and the email check return before the model is changed.
                if (String.IsNullOrEmpty(AssignmentField.AssignmentSummary.Value) || String.IsNullOrEmpty(AssignmentField.Category.Value))
                {
                    IsValidSummary = false;
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), LocalizedResources.Instance.GetString("OK"));
                    return;
                }
                // CC and BCC are checked separately with IsValidEmailRule, and either one failing
                // stops the save with a single alert.
                IsValidEmailRule emailRule = new IsValidEmailRule();
                if (!emailRule.Check(AssignmentField.EmailCc.Value) || !emailRule.Check(AssignmentField.EmailBcc.Value))
                {
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("InvalidEmailAddress"), LocalizedResources.Instance.GetString("OK"));
                    return;
                }

                // Joins the due date pickers into the model before the value is validated, so a
                // rejected due date still stays in AssignmentField. With a date and no time, the
                // due value is midnight of that date. No date stores DateTime.MinValue, meaning no
                // due date.
                if (DueDate != null)
                {
                    AssignmentField.DueDateTime.Value = DueDate.Value;
                    if (DueTime != null)
                        AssignmentField.DueDateTime.Value = AssignmentField.DueDateTime.Value.Add(DueTime.Value);
                }
                else
                {
                    AssignmentField.DueDateTime.Value = DateTime.MinValue;
                }
                if (!AssignmentField.DueDateTime.Value.Equals(DateTime.MinValue))
                {
                    // Validates a due date that is new or changed. With no loaded due date,
                    // oldDate is DateTime.MinValue and any due date is checked against
                    // OpenDateTime. Otherwise only a value different from oldDate is checked, so a
                    // stored due date saved unchanged is accepted as it is.
                    if (oldDate.Equals(DateTime.MinValue) || (!oldDate.Equals(DateTime.MinValue) && oldDate.CompareTo(AssignmentField.DueDateTime.Value) != 0))
                    {
                        if (!DateTimeValidator.IsValidDueDate(AssignmentField.DueDateTime.Value, AssignmentField.OpenDateTime.Value))
                        {
                            await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("DueDateValidation"), LocalizedResources.Instance.GetString("OK"));
                            return;
                        }
                    }
                }
                IsBusy = true;
                await Task.Delay(300);
                // The group and technician picked on screen replace whatever the model held. No
                // technician is saved as sequence 0 and no group (the placeholder's sequence 0) as a
                // null sequence; the placeholder's text is no technician name.
                AssignmentField.Seq_Group.Value = SelectedGroup != null && SelectedGroup.Sequence != 0 ? SelectedGroup.Sequence.ToString() : null;
                AssignmentField.Seq_AssignedTo.Value = SelectedAssignedTechnician != null ? SelectedAssignedTechnician.Sequence : 0;
                AssignmentField.AssignedToFullName.Value = SelectedAssignedTechnician != null && SelectedAssignedTechnician.Sequence != 0 ? SelectedAssignedTechnician.FullName : null;
                // Custom dates are joined as in the due date block. An empty date becomes
                // DateTime.MinValue, the value BindDataToView skips on the next load.
                if (CustomDate1 != null)
                {
                    AssignmentField.CustomDate1.Value = CustomDate1.Value;
                    if (CustomTime1 != null)
                        AssignmentField.CustomDate1.Value = AssignmentField.CustomDate1.Value.Add(CustomTime1.Value);
                }
                else
                {
                    AssignmentField.CustomDate1.Value = DateTime.MinValue;
                }

                if (CustomDate2 != null)
                {
                    AssignmentField.CustomDate2.Value = CustomDate2.Value;
                    if (CustomTime2 != null)
                        AssignmentField.CustomDate2.Value = AssignmentField.CustomDate2.Value.Add(CustomTime2.Value);
                }
                else
                {
                    AssignmentField.CustomDate2.Value = DateTime.MinValue;
                }

                if (CustomDate3 != null)
                {
                    AssignmentField.CustomDate3.Value = CustomDate3.Value;
                    if (CustomTime3 != null)
                        AssignmentField.CustomDate3.Value = AssignmentField.CustomDate3.Value.Add(CustomTime3.Value);
                }
                else
                {
                    AssignmentField.CustomDate3.Value = DateTime.MinValue;
                }

                if (CustomDate4 != null)
                {
                    AssignmentField.CustomDate4.Value = CustomDate4.Value;
                    if (CustomTime4 != null)
                        AssignmentField.CustomDate4.Value = AssignmentField.CustomDate4.Value.Add(CustomTime4.Value);
                }
                else
                {
                    AssignmentField.CustomDate4.Value = DateTime.MinValue;
                }

                // In edit mode with the resolution setting on, saving any status whose type is "C"
                // requires a note first.
                if (AuthManager.Instance.GetIsResolutionRequiredOnClosed() && IsEditMode && AssignmentField.StatusType.Value.Equals("C"))
                {
                    IsBusy = false;
                    // Opens the note page as a resolution note; being async void, it is not
                    // awaited, so the subscription below is registered while the page opens.
                    ExecuteAddNoteNavigationCommand(true);
                    // The save is deferred until the note page publishes
                    // "AddAssignmentResolutionNote"; the handler saves with that note and then
                    // unsubscribes, so a later close asks for a fresh note again. A close attempt
                    // left without a note is replaced by the next one.
                    MessagingCenter.Unsubscribe<AddNotePageViewModel, Note>(this, "AddAssignmentResolutionNote");
                    MessagingCenter.Subscribe<AddNotePageViewModel, Note>(this, "AddAssignmentResolutionNote", (page, resolutionNote) =>
                    {
                        // Moves the save to the main thread so that the alert and navigation in
                        // SaveAssignment run there; the returned task is not awaited.
                        Device.InvokeOnMainThreadAsync(async () =>
                        {
                            try
                            {
                                await SaveAssignment(resolutionNote);
                            }
                            catch (Exception ex)
                            {
                                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex?.Message, LocalizedResources.Instance.GetString("OK"));
                                logger.Error(ex, "Error while Creating/Updating Assignment.");
                            }
                            finally
                            {
                                IsBusy = false;
                                MessagingCenter.Unsubscribe<AddNotePageViewModel, Note>(this, "AddAssignmentResolutionNote");
                            }
                        });
                    });
                    return;
                }
                // Path without a resolution note: save straight away.
                await SaveAssignment();
            }
            catch (Exception ex)
            {
                // Any exception from validation, the folding steps or the save is shown with its
                // message in an alert and logged.
                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex?.Message, LocalizedResources.Instance.GetString("OK"));
                logger.Error(ex, "Error while Creating/Updating Assignment.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task SaveAssignment(Note resolutionNote = null)
        {
            // The create/update call is synchronous and receives the model, the resolution note
            // (null except on the close path) and the edit flag. Only a returned assignment whose
            // AssignmentID is above 0 counts as success. A null result, or an id of 0 or less,
            // ends the method with no message and no navigation, leaving the form open.
            Assignments assignmentResult = _assignmentService.CreateAssignment(AssignmentField, resolutionNote, this.isEditMode);
            if (assignmentResult?.AssignmentID?.Value > 0)
            {
                IsBusy = false;
                var message = "";
                if (!isEditMode)
                {
                    message = String.Format(LocalizedResources.Instance.GetString("CreateSuccess"), LocalizedResources.Instance.GetString("Assignment"));
                }
                else
                {
                    message = String.Format(LocalizedResources.Instance.GetString("UpdateSuccess"), LocalizedResources.Instance.GetString("Assignment"));
                }
                // The toast puts the id before the text, for example "#42 " followed by the
                // localized create or update message filled with "Assignment".
                DependencyService.Get<IMessage>().ShortAlert(string.Format("#{0} {1}", assignmentResult?.AssignmentID?.Value,message));

                if (_navigationService != null)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        await Task.Delay(2000);
                    }

                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add("IsNewAssignment", true);

                    // Sent in both modes, before the mode-specific step. The "IsNewAssignment"
                    // parameter built above is used only when going back after a create.
                    MessagingCenter.Send<CreateAssignmentPageViewModel>(this, "UpdateAssignmentList");
                    // Create mode leaves the page. Edit mode stays, publishes the saved assignment
                    // as "UpdateAssignment" and binds it into the form.
                    if (!isEditMode)
                    {
                        
                        await _navigationService.GoBackAsync(parameter);
                    }
                    else
                    {
                        MessagingCenter.Send<CreateAssignmentPageViewModel, Assignments>(this, "UpdateAssignment", assignmentResult);
                        await Task.Run(() =>
                        {
                            // Rebinding runs the load logic on the saved result: oldDate takes the
                            // saved due date, and a saved status type of "C" turns IsSaveEnabled
                            // off. Like the initial load, it runs on a thread-pool thread.
                            BindDataToView(assignmentResult);
                        }).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a public instance property by name through reflection. When the type has no such
        /// property, GetProperty returns null and the call throws.
        /// </summary>
        public static object GetPropValue(object src, string propName)
        {
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }

        /// <summary>
        /// Writes a property by name in the same way; a missing or read-only property makes it
        /// throw.
        /// </summary>
        public static void SetPropertyValue(object obj, string propName, object value)
        {
            obj.GetType().GetProperty(propName).SetValue(obj, value, null);
        }

        /// <summary>
        /// Copies property values from source to target by name, taking the list of names from the
        /// target's type, so the source must have each of them or the lookup throws. A value is
        /// copied only when both sides are non-null and Equals reports them different. For a class
        /// that does not override Equals, any two distinct instances count as different. An
        /// exception is written to the console and ends the copy at that property.
        /// </summary>
        public static void CopyIfDifferent(object target, object source)
        {
            try
            {
                foreach (PropertyInfo property in target.GetType().GetProperties())
                {
                    if (property == null)
                        return;
                    if (property.Name.Equals("AssignmentPriority") || property.Name.Equals("AssignmentSolution") || property.Name.Equals("DueDateT") || property.Name.Equals("TicketAssignment"))
                        return;
                    object targetValue = GetPropValue(target, property.Name);
                    object sourceValue = GetPropValue(source, property.Name);
                    if (sourceValue != null && targetValue != null)
                    {
                        if (!targetValue.Equals(sourceValue))
                            SetPropertyValue(target, property.Name, sourceValue);
                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }
        #endregion
        #region Constructor
        public CreateAssignmentPageViewModel(INavigationService navigationService, IAssignmentService assignmentService) : base(navigationService)
        {
            _navigationService = navigationService;
            _assignmentService = assignmentService;
            // Starting state that BindDataToView later adjusts from the loaded status.
            IsSaveEnabled = true;
            IsReadOnlyView = false;
            // Subscribed with this instance as receiver, so a category chosen on CategoryMainPage
            // is applied to this page's model on the main thread.
            MessagingCenter.Subscribe<CategoryMainPageViewModel, Category>(this, "SelectCategory", (page, category) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    HandleCategorySelection(category);
                });
            });

            try
            {
                Task.Delay(100);
                IsBusy = true;
                // Loaded synchronously in the constructor, so the model exists before
                // LoadDefaultsFeilds, the commands and OnNavigatedTo write into it.
                AssignmentField = _assignmentService.GetFields(ModuleSequeceEnum.Assignment);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                IsBusy = false;
            }
            finally
            {
                IsBusy = false;
            }
            // Started last, once the model exists, and not awaited; the default status may be
            // applied after OnNavigatedTo has run.
            LoadDefaultsFeilds();
        }
        #endregion
        /// <summary>
        /// One logger shared by all instances, resolved through DependencyService; the save path
        /// logs its failures here.
        /// </summary>
        protected static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
        #region Lifecycle Events
        /// <summary>
        /// Empty hooks that a derived view model can override; nothing in this class calls them.
        /// </summary>
        public virtual void ViewOnDisappearing()
        {

        }
        public virtual void ViewOnAppearing()
        {

        }
        /// <summary>
        /// Chooses the mode from the parameters. "ticketId" starts a new assignment for that
        /// ticket, prefilled from optional keys; an "assignmentId" other than 0 opens that
        /// assignment for editing. When both keys are sent, "ticketId" wins.
        /// </summary>
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // A return from a page opened here (the category pages send only "categoryId") keeps
            // the page as it was.
            if (!parameters.ContainsKey("ticketId") && !parameters.ContainsKey("assignmentId"))
                return;
            Console.WriteLine(parameters.ContainsKey("ticketId") ? parameters["ticketId"] : null);
            ButtonTitle = LocalizedResources.Instance.GetString("Create");
            if (parameters.Count > 0 && parameters.ContainsKey("ticketId"))
            {
                Title = LocalizedResources.Instance.GetString("Create") + " " + LocalizedResources.Instance.GetString("Assignment");
                // The ticket id must be numeric text; otherwise int.Parse throws out of
                // OnNavigatedTo.
                AssignmentField.TicketID.Value = int.Parse(parameters["ticketId"].ToString());
                if (parameters.ContainsKey("summary"))
                {
                    AssignmentField.AssignmentSummary.Value = parameters["summary"].ToString();
                }
                // Each prefill key comes with a companion key ("seq_category", "priorityvalue",
                // "groupvalue", "technicianvalue", "requestorvalue") that must also be sent,
                // because it is read without a check.
                if (parameters.ContainsKey("category"))
                {
                    AssignmentField.Category.Value = parameters["category"].ToString();
                    AssignmentField.Seq_Category.Value = int.Parse(parameters["seq_category"].ToString());
                }
                if (parameters.ContainsKey("priority"))
                {
                    AssignmentField.Seq_Priority.Value = int.Parse(parameters["priority"].ToString());
                    AssignmentField.Priority.Value = parameters["priorityvalue"].ToString();
                }
                if (parameters.ContainsKey("group"))
                {
                    // The group text goes into the model unchanged and is parsed for
                    // SelectedGroup, which is set before the technician below.
                    AssignmentField.Seq_Group.Value = parameters["group"].ToString();
                    AssignmentField.Group.Value = parameters["groupvalue"].ToString();
                    SelectedGroup = new Fields()
                    {
                        Sequence = int.Parse(parameters["group"].ToString()),
                        Code = parameters["groupvalue"].ToString()
                    };
                }
                if (parameters.ContainsKey("technician"))
                {
                    AssignmentField.Seq_AssignedTo.Value = int.Parse(parameters["technician"].ToString());
                    AssignmentField.AssignedToFullName.Value = parameters["technicianvalue"].ToString();
                    SelectedAssignedTechnician = new AssignedTechnician { Sequence = int.Parse(parameters["technician"].ToString()), FullName = parameters["technicianvalue"].ToString() };
                }
                // Phone, email, location and department are optional. Location and department
                // arrive as text only, without their sequences.
                if (parameters.ContainsKey("requestor"))
                {
                    AssignmentField.Seq_Requestor.Value = int.Parse(parameters["requestor"].ToString());
                    AssignmentField.Requestor.Value = parameters["requestorvalue"].ToString();
                    if (parameters.ContainsKey("requestorphone"))
                    {
                        AssignmentField.RequestorPhone.Value = parameters["requestorphone"].ToString();
                    }
                    if (parameters.ContainsKey("requestoremail"))
                    {
                        AssignmentField.RequestorEmailAddress.Value = parameters["requestoremail"].ToString();
                    }
                    if (parameters.ContainsKey("requestorlocation"))
                    {
                        AssignmentField.Location.Value = parameters["requestorlocation"].ToString();
                    }
                    if (parameters.ContainsKey("requestordepartment"))
                    {
                        AssignmentField.Department.Value = parameters["requestordepartment"].ToString();
                    }
                }
                // Both loads are async void and start without waiting for each other.
                // LoadDefultData turns the prefilled sequences into selected objects, and
                // LoadLookUps applies the default custom lookups.
                LoadDefultData();
                LoadLookUps();
            }
            else
            {
                // A missing or zero id leaves the page in create state, with no ticket id and no
                // data loaded.
                AssignmentId = parameters.ContainsKey("assignmentId") ? int.Parse(parameters["assignmentId"].ToString()) : 0;
                if (AssignmentId != 0)
                {
                    // Blocks on the permission lookup through .Result.
                    AddNoteIsVisible = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.Assignment_Notes).Result.CanCreate;
                    Title = $"{LocalizedResources.Instance.GetString("Edit")} {LocalizedResources.Instance.GetString("Assignment")} {AssignmentId}";
                    // BindDataTOView returns at its first await, so ButtonTitle and IsEditMode are
                    // set before the stored data arrives.
                    BindDataTOView(AssignmentId);
                    ButtonTitle = LocalizedResources.Instance.GetString("Save");
                    IsEditMode = true;
                }
            }
            IsFirstNote = true;
            if (parameters.ContainsKey("IsFirstNote"))
            {
                IsFirstNote = bool.Parse(parameters["IsFirstNote"].ToString());
            }
        }
        private async void LoadDefultData()
        {
            // Turns the sequences prefilled from the ticket into selected objects by fetching each
            // full option list on a thread-pool thread; each block runs only when its value is
            // set. If an id is not found in its list, FirstOrDefault gives null. A null group or
            // technician is then saved as no group or no technician, because the save reads
            // SelectedGroup and SelectedAssignedTechnician.
            try
            {
                IsBusy = true;
                await Task.Run(() =>
                {

                    // Category needs no fetch: its object is built directly from the model's id
                    // and text.
                    if (AssignmentField.Category.Value != null)
                    {
                        SelectedCategory = new Category
                        {
                            Id = AssignmentField.Seq_Category.Value,
                            Description = AssignmentField.Category.Value
                        };

                    }
                    if (AssignmentField.Seq_Priority.Value > 0)
                    {
                        Priorities = _assignmentService.GetFieldSequences<Priority>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Priorities, OrderBySequenceEnum.PriorityName, null).Results;
                        SelectedPriority = Priorities.FirstOrDefault(p => p.Sequence == AssignmentField.Seq_Priority.Value);
                    }


                    if (AssignmentField.Seq_Requestor.Value > 0)
                    {
                        Requestors = _assignmentService.GetFieldSequences<Requestor>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Requestors, OrderBySequenceEnum.RequestorFullName, null).Results;
                        SelectedRequestor = Requestors.FirstOrDefault(r => r.Sequence == AssignmentField.Seq_Requestor.Value);
                    }

                    if (AssignmentField.Seq_Group.Value != null)
                    {
                        Groups = _assignmentService.GetFieldSequences<Fields>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Group, OrderBySequenceEnum.GroupCode, null).Results;
                        // Seq_Group is text and is parsed for each comparison. Finding the group
                        // resets the technician, which the next block then looks up again.
                        SelectedGroup = Groups.FirstOrDefault(g => g.Sequence == int.Parse(AssignmentField.Seq_Group.Value));
                    }

                    // Seq_AssignedTo is nullable, so both a missing value and 0 skip the
                    // technician lookup.
                    if (AssignmentField.Seq_AssignedTo.Value != null && AssignmentField.Seq_AssignedTo.Value > 0)
                    {
                        List<AssignedTechnician> technician = _assignmentService.GetFieldSequences<AssignedTechnician>(ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.AssignedTechnician, OrderBySequenceEnum.LoginOrder, null).Results;
                        SelectedAssignedTechnician = technician.FirstOrDefault(x => x.Sequence == AssignmentField.Seq_AssignedTo.Value);
                    }

                }).ConfigureAwait(false);


            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Clears the name set before the note or category page was opened.
            base.OnNavigatedFrom(parameters);
            PageName = string.Empty;
        }

        #endregion
    }
}
