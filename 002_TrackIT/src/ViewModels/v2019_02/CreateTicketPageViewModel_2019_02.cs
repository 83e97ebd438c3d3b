/*
 * Adds record locking and default priorities to the ticket create/edit view model. A priority
 * hierarchy is fetched from the help-desk service, and any non-zero result applied, when a
 * requestor or category is chosen. It is also fetched when a template touches the requestor,
 * location, department or callback number without setting the priority. A template's requestor is
 * looked up to fill in phone, email and any missing department or location. In edit mode the
 * ticket is locked on appearing and unlocked on disappearing, except right after an "OnPopup"
 * message.
 */
using Newtonsoft.Json;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.HelpDesk.v2019_02;
using TrackIT.Services.Record;
using TrackIT.Utils;
using TrackIT.Validation;
using TrackIT.Views;
using TrackIT.Views.PopUp.v2019_02;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TrackIT.ViewModels.v2019_02
{
    public class CreateTicketPageViewModel_2019_02 : CreateTicketPageViewModel
    {
        private IHelpDeskService_2019_02 _helpDeskService_2019_02;
        IRecordService _recordService;
        /// <summary>
        /// Set when a category, note or assignment view model sends "OnPopup". The assignment view
        /// model sends it when constructed, so creating one makes the next OnAppearing here skip
        /// relocking and rebinding.
        /// </summary>
        private bool isOnPopup = false;
        public CreateTicketPageViewModel_2019_02(INavigationService navigationService, IHelpDeskService_2019_02 helpDeskService, IRecordService recordService)
            : base(navigationService, helpDeskService)
        {
            _helpDeskService_2019_02 = helpDeskService;
            _recordService = recordService;

            SubscribeToPopupAction<CategoryMainPageViewModel>();
            SubscribeToPopupAction<AddNotePageViewModel>();
            SubscribeToPopupAction<CreateAssignmentViewModel_2019_02>();
        }

        private void SubscribeToPopupAction<T>() where T : class
        {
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

        protected override async Task SelectCategory(Category category)
        {
            await base.SelectCategory(category);

            PrioritizeSLAPriority();
        }

        protected override async Task ApplyTemplateData()
        {
            await base.ApplyTemplateData();
            // Only these five template fields affect the lookups below.
            var interestedRecords = new int[] { (int)FieldSequeceEnum.Ticket_Location, (int)FieldSequeceEnum.Ticket_Department, (int)FieldSequeceEnum.Ticket_Priority, (int)FieldSequeceEnum.Ticket_Requestor, (int)FieldSequeceEnum.Ticket_CallbackNumber };
            bool isRequestorFilled = false;
            bool isDepartmentFilled = false;
            bool isLocationFilled = false;
            bool canApplyPriorityHierarchy = false;
            bool isPriorityApplied = false;
            // A template without data or rows gives null, so every flag stays false and nothing
            // below runs.
            var filteredRecords = SelectedTemplate.TemplateData?.RowData?.FindAll(row => interestedRecords.Contains(row.sequence));
            filteredRecords?.ForEach(record =>
            {
                // Location, department, requestor and callback number each allow a priority
                // recalculation; a priority in the template marks it as already set.
                switch (record.sequence)
                {
                    case (int)FieldSequeceEnum.Ticket_Location:
                        isLocationFilled = true;
                        canApplyPriorityHierarchy = true;
                        break;
                    case (int)FieldSequeceEnum.Ticket_Department:
                        isDepartmentFilled = true;
                        canApplyPriorityHierarchy = true;
                        break;
                    case (int)FieldSequeceEnum.Ticket_Priority:
                        isPriorityApplied = true;
                        break;
                    case (int)FieldSequeceEnum.Ticket_CallbackNumber:
                        canApplyPriorityHierarchy = true;
                        break;
                    case (int)FieldSequeceEnum.Ticket_Requestor:
                        isRequestorFilled = true;
                        canApplyPriorityHierarchy = true;
                        break;
                }
            });


            if (isRequestorFilled)
            {
                // Fetches the requestor record so its phone and email can be copied onto the
                // selected requestor.
                Requestor requestor = _helpDeskService_2019_02.GetRecord<Requestor>((int)ModuleSequeceEnum.Requestor, SelectedRequestor.Sequence);
                SelectedRequestor.Phone = requestor.Phone;
                SelectedRequestor.EMailAddress = requestor.EMailAddress;

                // Template values win: department and location come from the requestor only when
                // the template left them out and the requestor has a non-zero sequence.
                if (!isDepartmentFilled && requestor.Seq_Department != 0)
                {
                    SelectedDepartment = new Department { Sequence = requestor.Seq_Department, DepartmentName = requestor.Department };
                }

                if (!isLocationFilled && requestor.Seq_Location != 0)
                {
                    SelectedLocation = new Location { Sequence = requestor.Seq_Location, LocationName = requestor.Location };
                }
            }

            // For example, a template that sets requestor and priority fills in the requestor
            // details but keeps its own priority, while one that sets only location recalculates
            // the priority.
            if (canApplyPriorityHierarchy && !isPriorityApplied)
            {
                PrioritizeSLAPriority();
            }
        }

        /// <summary>
        /// Works like the assignment version but reads the Selected properties, using the category
        /// Id and the others' Sequence, with 0 for anything unchosen. A non-zero Seq_Priority
        /// replaces SelectedPriority with a new Priority built from the result.
        /// </summary>
        private void PrioritizeSLAPriority()
        {
            try
            {
                int categoryId = 0;
                int requestorId = 0;
                int locationId = 0;
                int departmentId = 0;

                if (SelectedCategory != null)
                {
                    categoryId = SelectedCategory.Id;
                }

                if (SelectedRequestor != null)
                {
                    requestorId = SelectedRequestor.Sequence;
                }

                if (SelectedLocation != null)
                {
                    locationId = SelectedLocation.Sequence;
                }

                if (SelectedDepartment != null)
                {
                    departmentId = SelectedDepartment.Sequence;
                }

                Priorityhierarchy priorityhierarchy = _helpDeskService_2019_02.GetPriorityhierarchy(categoryId, requestorId, locationId, departmentId);

                if (priorityhierarchy.Seq_Priority != 0)
                {
                    SelectedPriority = new Priority { PriorityId = priorityhierarchy.Priority, Sequence = priorityhierarchy.Seq_Priority };
                }
            }
            catch (CustomException ex)
            {
                // Only CustomException is logged here; any other exception from the lookup
                // propagates.
                logger.Error(ex, "Error while calculating priority hierarchy", "PrioritizeSLAPriority", nameof(CreateTicketPageViewModel_2019_02));
            }
        }

        public override void OnNavigatingTo(NavigationParameters parameters)
        {

            base.OnNavigatingTo(parameters);

            if (parameters.Count > 0)
            {
                // Both keys must be present, and the ticket id must be numeric text, since
                // int.Parse throws otherwise.
                if (parameters.ContainsKey("ticketId") && parameters.ContainsKey("isLockRecord"))
                {
                    var Ticketid = int.Parse(parameters["ticketId"].ToString());
                    LockRecord(Ticketid);
                }
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Appearing with a ticket id of 0 or less takes no lock.
            if (TicketRequest.TicketID > 0)
            {
                // The popup flag is consumed once, so coming back from a popup does not lock and
                // reload again.
                if (isOnPopup)
                {
                    isOnPopup = false;
                    return;
                }
                // This is null when the main page is not a MasterDetailPage with a NavigationPage
                // detail, and in that case nothing is locked.
                var navBarPages = ((Application.Current.MainPage as MasterDetailPage)?.Detail as NavigationPage);
                var viewType = navBarPages?.Navigation.NavigationStack.LastOrDefault();
                if (viewType is CreateTicketPage)
                {
                    if (IsEditMode)
                    {
                        // Not awaited, so BindDataTOView loads the ticket while the lock check is
                        // still pending.
                        LockRecord(TicketRequest.TicketID);

                        BindDataTOView(TicketRequest.TicketID);
                    }
                }
            }
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            var navBarPages = ((Application.Current.MainPage as MasterDetailPage)?.Detail as NavigationPage);
            var viewType = navBarPages?.Navigation.NavigationStack.LastOrDefault();

            if (viewType is CreateTicketPage)
            {
                // Only an editable view in edit mode releases the lock; a read-only view leaves it
                // alone.
                if (IsEditMode && !IsReadOnlyView)
                {
                    UnlockRecord(TicketRequest.TicketID);
                }
            }
        }

        /// <summary>
        /// Unlike the assignment version, this runs on the caller's context after a 200 ms pause
        /// and shows IsBusy meanwhile. Failures only reach the console.
        /// </summary>
        private async void UnlockRecord(int ticketId)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(200);
                _recordService.RecordUnLock((int)RecordSequeceEnum.ST00000B, ticketId);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same lock rules as assignments: held elsewhere asks whether to continue editing, missing
        /// makes the view read-only, otherwise editing is enabled. An error is shown to the user.
        /// </summary>
        private async void LockRecord(int ticketid)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(200);
                int RecordStatus = 0;
                // Returns the text for the alerts and reports the lock state through RecordStatus.
                var lockstatus = _recordService.RecordLock((int)RecordSequeceEnum.ST00000B, ticketid, out RecordStatus);
                if (RecordStatus == (int)RecordLock.IsLock)
                {
                    // UI updates are queued to the main thread, and IsBusy is cleared below
                    // without waiting for the user's answer.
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
                // Errors are shown to the user but not logged, unlike the assignment version.
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex.Message, LocalizedResources.Instance.GetString("OK"));
            }
            finally
            {
                IsBusy = false;
            }
        }


        protected override void BindDataToView(Ticket ticketInfo)
        {
            base.BindDataToView(ticketInfo);
            // Reapplies the read-only state after the base has bound the ticket, so saving stays
            // off.
            if (IsReadOnlyView == true)
            {
                IsSaveEnabled = false;
            }
        }
        protected async override void ClickAssignToTech()
        {
            // Nothing opens without a selected group. The technician picker is filtered by the
            // group's sequence and hands the choice to HandleAssignedToTechSelection.
            if (_selectedGroup != null)
            {
                var ticketPickerPopupPage = new PickerPopupPage_2019_02(_helpDeskService_2019_02, "Technicians", ModuleSequeceEnum.Ticket, FieldSequeceEnum.Group,
                OrderBySequenceEnum.GroupCode, _selectedGroup.Sequence, fieldDisplayName: TicketsField.AssignedToTechnician.DisplayName)
                {
                    AddItem = HandleAssignedToTechSelection
                };
                await PopupNavigation.Instance.PushAsync(ticketPickerPopupPage);
            }
        }
    }

}
