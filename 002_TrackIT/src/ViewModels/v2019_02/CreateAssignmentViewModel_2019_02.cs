/*
 * Adds record locking and default priorities to the assignment create/edit view model. Choosing a
 * requestor or a category asks the assignment service for a priority hierarchy and copies any
 * non-zero result into the priority fields. When the page appears in edit mode, the record is
 * locked through the record service, and the user may end up read-only. When it disappears, the
 * lock is released. An "OnPopup" message from a subscribed view model makes the next appearance
 * skip relocking and rebinding.
 */
using Newtonsoft.Json.Linq;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.AssignmentOperation.v2019_02;
using TrackIT.Services.Record;
using TrackIT.Utils;
using TrackIT.Validation;
using TrackIT.ViewModels.v2019_02;
using TrackIT.Views;
using TrackIT.Views.PopUp.v2019_02;
using Xamarin.Forms;

namespace TrackIT.ViewModels.v2019_02
{
    public class CreateAssignmentViewModel_2019_02 : CreateAssignmentPageViewModel
    {
        private readonly IRecordService _recordService;
        private readonly IAssignmentService_2019_02 _assignmentService_2019_02;

        /// <summary>
        /// An "OnPopup" message from a subscribed view model sets this, and the next
        /// ViewOnAppearing consumes it, so returning from that popup does not lock and reload
        /// again.
        /// </summary>
        private bool isOnPopup = false;
        public CreateAssignmentViewModel_2019_02(INavigationService navigationService, IAssignmentService_2019_02 assignmentService, IRecordService recordService)
            : base(navigationService, assignmentService)
        {
            _assignmentService_2019_02 = assignmentService;
            _recordService = recordService;

            // Announces this view model to "OnPopup" subscribers. The ticket view model listens
            // for this message and skips its own relock when it next appears.
            MessagingCenter.Send(this, "OnPopup");
            SubscribeToPopupAction<CategoryMainPageViewModel>();
            SubscribeToPopupAction<AddNotePageViewModel>();
        }

        private void SubscribeToPopupAction<T>() where T : class
        {
            // The subscription is keyed to this instance and to sender type T, so only messages
            // sent by a T set the flag.
            MessagingCenter.Subscribe<T>(this, "OnPopup",
                (T sender) =>
                {
                    isOnPopup = true;
                });
        }
        
        protected override void HandleRequestorSelection(CustomLookup customLookup)
        {
            base.HandleRequestorSelection(customLookup);

            PrioritizeSLAPriority();
        }

        protected override void HandleCategorySelection(Category category)
        {
            base.HandleCategorySelection(category);

            PrioritizeSLAPriority();
        }

        /// <summary>
        /// Fields without a value are sent as 0. For example, category 12 with nothing else chosen
        /// queries (12, 0, 0, 0). A returned Seq_Priority of 0 leaves the current priority
        /// untouched.
        /// </summary>
        private void PrioritizeSLAPriority()
        {
            try
            {
                int categoryId = 0;
                int requestorId = 0;
                int locationId = 0;
                int departmentId = 0;

                if (AssignmentField.Seq_Category != null)
                {
                    categoryId = AssignmentField.Seq_Category.Value;
                }

                if (AssignmentField.Seq_Requestor != null)
                {
                    requestorId = AssignmentField.Seq_Requestor.Value;
                }

                if (AssignmentField.Seq_Location != null)
                {
                    locationId = AssignmentField.Seq_Location.Value;
                }

                if (AssignmentField.Seq_Department != null)
                {
                    departmentId = AssignmentField.Seq_Department.Value;
                }

                Priorityhierarchy priorityhierarchy = _assignmentService_2019_02.GetPriorityhierarchy(categoryId, requestorId, locationId, departmentId);

                if (priorityhierarchy.Seq_Priority != 0)
                {
                    AssignmentField.Priority.Value = priorityhierarchy.Priority;
                    AssignmentField.Seq_Priority.Value = priorityhierarchy.Seq_Priority;
                }
            }
            catch (CustomException ex)
            {
                // Only CustomException is caught and logged here; any other exception from the
                // lookup reaches the caller.
                logger.Error(ex, "Error while calculating priority hierarchy", "PrioritizeSLAPriority", nameof(CreateAssignmentViewModel_2019_02));
            }
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.Count > 0)
            {
                // Locking needs both keys to be present, but the value of "isLockRecord" is not
                // read, and the id comes from the AssignmentId property rather than from the
                // parameter.
                if (parameters.ContainsKey("assignmentId") && parameters.ContainsKey("isLockRecord"))
                {
                    LockRecord(AssignmentId);
                }
            }
        }
        /// <summary>
        /// Locks the assignment through the record service after a 200 ms pause. If the record is
        /// held elsewhere, the user gets an OK/Cancel prompt with the returned text: OK keeps it
        /// editable, while Cancel makes it read-only with saving disabled. A missing record becomes
        /// read-only with a notice, and any other status enables editing. UI changes are queued to
        /// the main thread, so IsBusy is cleared before the user answers.
        /// </summary>
        private async void LockRecord(int Assignmentid)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(200);
                int RecordStatus = 0;
                // RecordLock returns the text shown to the user and reports the lock state through
                // the out parameter.
                var lockstatus = _recordService.RecordLock((int)RecordSequeceEnum.ST000019, Assignmentid, out RecordStatus);
                if (RecordStatus == (int)RecordLock.IsLock)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), lockstatus, LocalizedResources.Instance.GetString("OK"), LocalizedResources.Instance.GetString("Cancel")))
                        {
                            IsReadOnlyView = false;
                        }
                        else
                        {
                            IsReadOnlyView = true;
                            IsSaveEnabled = false;
                        }
                    });
                }
                else if (RecordStatus == (int)RecordLock.IsNotExist)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsReadOnlyView = true;
                        IsSaveEnabled = false;
                        await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), lockstatus, LocalizedResources.Instance.GetString("OK"));
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsReadOnlyView = false;
                        IsSaveEnabled = true;
                    });
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Because the method is async void, errors cannot reach the caller, so they are
                // shown and logged here.
                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex.Message, LocalizedResources.Instance.GetString("OK"));
                logger.Error(ex, "Error while locking record.", "LockRecord", nameof(CreateAssignmentViewModel_2019_02));
            }
            finally
            {
                IsBusy = false;
            }
        }

        public override void ViewOnDisappearing()
        {
            base.ViewOnDisappearing();
            // This is null when the main page is not a MasterDetailPage whose detail is a
            // NavigationPage, and in that case nothing is unlocked.
            var navBarPages = ((Application.Current.MainPage as MasterDetailPage)?.Detail as NavigationPage);
            var viewType = navBarPages?.Navigation.NavigationStack.LastOrDefault();

            if (viewType is CreateAssignmentPage)
            {
                // Only an editable view in edit mode releases the lock; a read-only view leaves it
                // alone.
                if (IsEditMode && !IsReadOnlyView)
                {
                    UnlockRecord(AssignmentField.AssignmentID.Value);
                }
            }
        }

        public override void ViewOnAppearing()
        {
            base.ViewOnAppearing();
            // Appearing with an id of 0 or less takes no lock.
            if (AssignmentField.AssignmentID.Value > 0)
            {
                if (isOnPopup)
                {
                    isOnPopup = false;
                    return;
                }

                var navBarPages = ((Application.Current.MainPage as MasterDetailPage)?.Detail as NavigationPage);
                var viewType = navBarPages?.Navigation.NavigationStack.LastOrDefault();
                if (viewType is CreateAssignmentPage)
                {
                    if (IsEditMode)
                    {
                        // LockRecord is async void and not awaited, so BindDataTOView starts
                        // before the lock status is known.
                        LockRecord(AssignmentField.AssignmentID.Value);

                        BindDataTOView(AssignmentField.AssignmentID.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the unlock on a thread-pool thread with the same record type constant used for
        /// locking. Failures are only written to the console.
        /// </summary>
        private async void UnlockRecord(int AssignmentId)
        {
            try
            {
                await Task.Run(() =>
                {
                    _recordService.RecordUnLock((int)RecordSequeceEnum.ST000019, AssignmentId);
                }).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        protected async override void ClickAssignToTech()
        {
            // Nothing opens without a selected group. The picker lists the technicians for that
            // group's sequence and hands the choice to HandleAssignToTechSelection.
            if (_selectedGroup != null)
            {
                var assignmentPickerPopupPage = new AssignmentPickerPopupPage_2019_02(_assignmentService_2019_02, "Technicians", ModuleSequeceEnum.Assignment, AssignmentFieldSequeceEnum.Group,
                    OrderBySequenceEnum.GroupCode, _selectedGroup.Sequence, isLookup: false, fieldDisplayName: AssignmentField.AssignedToTechnician.DisplayName)
                {
                    AddAssignmentHandler = HandleAssignToTechSelection
                };

                await PopupNavigation.Instance.PushAsync(assignmentPickerPopupPage);
            }
        }
    }
}
