/*
 * Backs a help-desk list page that shows either tickets or assignments from a selected system
 * view, plus a popup for choosing another view. At construction LoadData fetches the "helpdesk"
 * views, checks ticket and then assignment permissions, and fills TicketList or AssignmentList.
 * RefreshGridView, SelectedView_Command and ReLoadTicket rebuild a list from scratch, while the
 * LoadNext methods append further results. All loads share SelectedView: its Count and PageNumber
 * are zeroed before each fresh load, and Count is compared against the loaded list to decide
 * whether more can be fetched. ShowTicketList, ShowAssignmentList, ShowViews and
 * IsLabelEmptyVisible together decide what is visible, and IsShowRecordList turns a null list into
 * the empty-records label.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using Xamarin.Forms;
using TrackIT.Resources;
using TrackIT.Helpers;
using TrackIT.Extensions;

namespace TrackIT.ViewModels
{
    public class TicketsPageViewModel : ViewModelBase
    {
        #region Other variables
        public IHelpDeskService _ticketService;
        public INavigationService _navigationService { get; set; }
        /// <summary>
        /// Module id of the list that was showing when the view popup was last opened;
        /// ShowHideViewPopup uses it to bring that list back on close, and 0 means nothing to
        /// restore.
        /// </summary>
        private int LastModuleIdShown { get; set; }
        #endregion

        #region Properties

        private ObservableCollection<Ticket> _ticketList;

        /// <summary>
        /// Null rather than empty when a fresh load returns no tickets, which IsShowRecordList
        /// relies on to show the empty-records label.
        /// </summary>
        public ObservableCollection<Ticket> TicketList
        {
            get { return _ticketList; }
            set { SetProperty(ref _ticketList, value); }
        }

        ObservableCollection<Assignments> _assignmentList;

        /// <summary>
        /// Both list flags are cleared while the view popup is open and when a new view is picked;
        /// each paging can-execute check also requires its matching flag.
        /// </summary>
        public bool ShowAssignmentList
        {
            get { return _showAssignmentList; }
            set { SetProperty(ref _showAssignmentList, value); }
        }
        bool _showAssignmentList;
        public bool ShowTicketList
        {
            get { return _showTicketList; }
            set { SetProperty(ref _showTicketList, value); }
        }
        bool _showTicketList;


        public ObservableCollection<Assignments> AssignmentList
        {
            get { return _assignmentList; }
            set { SetProperty(ref _assignmentList, value); }
        }

        private Ticket _selectedTicket;

        public Ticket SelectedTicket
        {
            get { return _selectedTicket; }
            set { SetProperty(ref _selectedTicket, value); }
        }

        private Assignments _selectedAssignment;

        public Assignments SelectedAssignment
        {
            get { return _selectedAssignment; }
            set { SetProperty(ref _selectedAssignment, value); }
        }

        private ObservableCollection<SystemView> views;

        public ObservableCollection<SystemView> Views
        {
            get { return views; }
            set { SetProperty(ref views, value); }
        }

        public SystemView selectedView;

        public SystemView SelectedView
        {
            get { return selectedView; }
            set { SetProperty(ref selectedView, value); }
        }

        public SystemViewResult<Ticket> TicketViewResult { get; set; }
        public SystemViewResult<Assignments> AssignmentViewResult { get; set; }

        public MasterDetailPage HomePage { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification, so ShowHideViewPopup raises ShowViews
        /// itself after toggling it; true while the view popup is open.
        /// </summary>
        public bool ShowViews { get; set; }

        DelegateCommand _LoadNextTicketPageCommand;
        public DelegateCommand LoadNextTicketPageCommand
        {
            get
            {
                // Created on first access, so one command instance with CanLoadNextTicketPage as
                // its can-execute check is kept for the lifetime of the view model.
                return _LoadNextTicketPageCommand ?? (_LoadNextTicketPageCommand = new DelegateCommand(LoadNextTicketPage, CanLoadNextTicketPage));
            }
        }

        DelegateCommand _LoadNextAssignmentPageCommand;
        public DelegateCommand LoadNextAssignmentPageCommand
        {
            get
            {
                return _LoadNextAssignmentPageCommand ?? (_LoadNextAssignmentPageCommand = new DelegateCommand(LoadNextAssignmentPage, CanLoadNextAssignmentPage));
            }
        }


        DelegateCommand allViewCommand;
        /// <summary>
        /// Toggles the view popup open or closed.
        /// </summary>
        public DelegateCommand AllViewCommand => allViewCommand ?? (allViewCommand = new DelegateCommand(AllViews_Command));

        DelegateCommand<string> selectedViewCommand;
        /// <summary>
        /// Runs SelectedView_Command to load the list for the current SelectedView and then close
        /// the popup.
        /// </summary>
        public DelegateCommand<string> SelectedViewCommand => selectedViewCommand ?? (selectedViewCommand = new DelegateCommand<string>(SelectedView_Command));

        DelegateCommand addCommand;
        public DelegateCommand AddCommand => addCommand ?? (addCommand = new DelegateCommand(NavigateToCreateTicket));

        DelegateCommand<int?> navigateToTicketDetailCommand;

        /// <summary>
        /// Null or non-positive ids are ignored by NavigateToTicketDetail.
        /// </summary>
        public DelegateCommand<int?> NavigateToTicketDetailCommand =>
            navigateToTicketDetailCommand ?? (navigateToTicketDetailCommand = new DelegateCommand<int?>(NavigateToTicketDetail));

        DelegateCommand<int?> navigateToAssignmentDetailCommand;

        public DelegateCommand<int?> NavigateToAssignmentDetailCommand =>
            navigateToAssignmentDetailCommand ?? (navigateToAssignmentDetailCommand = new DelegateCommand<int?>(NavigateToAssignmentDetail));


        bool _isLabelEmptyVisible;
        public bool IsLabelEmptyVisible
        {
            get { return _isLabelEmptyVisible; }
            set { SetProperty(ref _isLabelEmptyVisible, value); }
        }
        /// <summary>
        /// Set from the create permission of whichever module LoadData chose to show; IsAddVisible,
        /// by contrast, follows only the ticket create permission.
        /// </summary>
        public bool CanCreate { get; set; }
        #endregion

        private bool isAddVisible;
        public bool IsAddVisible
        {
            get { return isAddVisible; }
            set { SetProperty(ref isAddVisible, value); }
        }

        #region Methods for pagination

        /// <summary>
        /// Appends the service's next result for SelectedView; an empty result leaves the list
        /// unchanged, and an exception is shown to the user and IsBusy is still cleared.
        /// </summary>
        public async void LoadNextTicketPage()
        {
            try
            {
                IsBusy = true;
                // The short await returns control to the caller before the synchronous service
                // call runs.
                await Task.Delay(100);

                // Reads the shared SelectedView, so whatever paging state it holds carries over
                // from the last fresh load.
                var ticketResult = _ticketService.GetViewList<Ticket>(SelectedView);
                if (ticketResult.Count > 0)
                {
                    // A null list means the last fresh load was empty, so the first non-empty
                    // result creates the collection instead of appending to it.
                    if (TicketList == null)
                    {
                        TicketList = new ObservableCollection<Ticket>(ticketResult);
                    }
                    else
                        ticketResult.ForEach(x => TicketList.Add(x));
                }
            }
            catch (System.Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Assignment counterpart of LoadNextTicketPage: appends the next results for SelectedView
        /// to AssignmentList, creating it if null, ignores an empty result, logs exceptions and
        /// clears IsBusy in the finally block.
        /// </summary>
        public async void LoadNextAssignmentPage()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);

                var assignmentResult = _ticketService.GetViewList<Assignments>(SelectedView);

                if (assignmentResult.Count > 0)
                {
                    if (AssignmentList == null)
                    {
                        AssignmentList = new ObservableCollection<Assignments>(assignmentResult);
                    }
                    else
                        assignmentResult.ForEach(x => AssignmentList.Add(x));
                }
            }
            catch (System.Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// True only while the ticket list is shown and the view's Count exceeds the tickets
        /// already loaded; for example, Count 50 with 20 loaded allows another page, while 20 with
        /// 20 does not.
        /// </summary>
        public bool CanLoadNextTicketPage()
        {
            return ShowTicketList && SelectedView.Count > TicketList.Count;
        }

        /// <summary>
        /// Same rule for assignments: the list must be shown and Count must be greater than
        /// AssignmentList.Count.
        /// </summary>
        public bool CanLoadNextAssignmentPage()
        {
            return ShowAssignmentList && SelectedView.Count > AssignmentList.Count;
        }
        #endregion

        /// <summary>
        /// Set to "Expanded" when tickets are loaded and to an empty string when neither module may
        /// be viewed; no change notification is raised for it.
        /// </summary>
        public string ExpandIcon { get; set; }
        string _noRecords;
        public string NoRecords
        {
            get { return _noRecords; }
            set { SetProperty(ref _noRecords, value); }
        }

        public TicketsPageViewModel(INavigationService navigationService, IHelpDeskService ticketService)
            : base(navigationService)
        {
            _ticketService = ticketService;
            _navigationService = navigationService;
            //Set the nacigation service to the singleton object, so that it can be used to navigate to ticket/assignments details page from view popup page
            ((App)Application.Current).pNavigationService = navigationService;
            // Both lists start hidden until a load picks one of them.
            ShowTicketList = ShowAssignmentList = false;
            IsLabelEmptyVisible = false;

            // LoadData is async void and is not awaited, so the constructor returns before the
            // views and records arrive.
            LoadData();

            //Refresh the ticket grid once a new ticket is created
            MessagingCenter.Subscribe<CreateTicketPageViewModel>(this, "UpdateTicketList", (ticket) =>
            {
                // Marshals the refresh onto the main thread, where its property changes reach the
                // bound page; the returned Task is not awaited.
                Device.BeginInvokeOnMainThread(() =>
                {
                    RefreshGridView();
                });
                    
            });

            //Refresh the assignment grid once a new assignment is created
            MessagingCenter.Subscribe<CreateAssignmentPageViewModel>(this, "UpdateAssignmentList", (assignment) =>
            {
                // RefreshGridView reloads whichever module the current view belongs to, so this
                // message refreshes the current list and not specifically assignments.
                Device.BeginInvokeOnMainThread(() =>
                {
                    RefreshGridView();
                });
            });
        }

        #region Methods
        /// <summary>
        /// Rebuilds the list for the current view from scratch. A null or unnamed view returns
        /// early, and the finally block still clears IsBusy. Otherwise the module id from the
        /// service picks tickets or assignments, and an empty result leaves that list null so
        /// IsShowRecordList shows the no-records label. A module id that matches neither case
        /// changes nothing.
        /// </summary>
        public async Task RefreshGridView()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(200);

                if (SelectedView == null || string.IsNullOrEmpty(SelectedView.Name)) return;
                int _currentModuleIdShown = _ticketService.GetModuleIdFromSystemView(SelectedView);

                // Zeroed on the shared view before each fresh load; Count is the value the
                // CanLoadNext checks compare against the list size.
                SelectedView.Count = SelectedView.PageNumber = 0;
                switch (_currentModuleIdShown)
                {
                    case (int)Module.Tickets:
                        var results = _ticketService.GetViewList<Ticket>(SelectedView);
                        TicketList = results.Count > 0 ? new ObservableCollection<Ticket>(results) : null;
                        ShowTicketList = IsShowRecordList(TicketList);
                        break;

                    case (int)Module.Assignments:
                        var assignmentResults = _ticketService.GetViewList<Assignments>(SelectedView);
                        AssignmentList = assignmentResults.Count > 0 ? new ObservableCollection<Assignments>(assignmentResults) : null;
                        ShowAssignmentList = IsShowRecordList(AssignmentList);
                        break;
                }
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Leaving the page with the view popup open closes the popup and restores the last shown
        /// list instead of calling the base handler.
        /// </summary>
        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            if (ShowViews)
                ShowHideViewPopup(true);
            else
                base.OnNavigatedFrom(parameters);
        }

        public void Filter_Command()
        { }

        /// <summary>
        /// Hides the empty-records label before toggling the popup; on close the label comes back
        /// only if IsShowRecordList finds the restored list null.
        /// </summary>
        public void AllViews_Command()
        {
            IsLabelEmptyVisible = false;
            ShowHideViewPopup();
        }

        /// <summary>
        /// Toggles ShowViews. Opening records the current view's module and hides both lists.
        /// Closing with loadLastModule true and a recorded module re-shows that module's list
        /// through IsShowRecordList. Passing false closes without restoring, for callers that have
        /// already set the list visibility.
        /// </summary>
        void ShowHideViewPopup(bool loadLastModule=true)
        {
            //If the popup is being opened now, remember which list was shown last
            if (!ShowViews && SelectedView != null) //If the popup is here to be opened, if not being opened, _showViews will be true
                LastModuleIdShown = _ticketService.GetModuleIdFromSystemView(SelectedView); 

            ShowViews = !ShowViews;
            //Hide the ticket and assignment grid while the popup is shown and no other popup.
            if (ShowViews)
                ShowAssignmentList = ShowTicketList = false;
            else if (loadLastModule && LastModuleIdShown > 0)
            {
                switch (LastModuleIdShown)
                {
                    case (int)Module.Tickets:
                        ShowTicketList = IsShowRecordList(TicketList);
                        break;
                    case (int)Module.Assignments:
                        ShowAssignmentList = IsShowRecordList(AssignmentList);
                        break;
                }
            }

            base.RaisePropertyChanged("ShowViews");
        }

        /// <summary>
        /// Navigates to the create-ticket page; a failure is only written to the console, and
        /// IsBusy is cleared either way.
        /// </summary>
        public async void NavigateToCreateTicket()
        {
            try
            {
                await NavigationService.NavigateAsync("CreateTicketPage");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Loads the list for the newly chosen view and then closes the popup. Both lists are
        /// hidden first, so a null or unnamed view leaves nothing shown. Otherwise the title
        /// follows the view, the module id selects which list is rebuilt, and an empty result is
        /// left null. The finally block closes the popup with loadLastModule false, so the previous
        /// module's list is not brought back over the new one, and clears IsBusy even after the
        /// early return.
        /// </summary>
        private async void SelectedView_Command(string name)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);

                ShowTicketList = ShowAssignmentList = false;
                if (SelectedView == null || string.IsNullOrEmpty(SelectedView.Name)) return;
                SelectedView.Count = SelectedView.PageNumber = 0;
                Title = SelectedView.Title;
                int _currentModuleIdShown = _ticketService.GetModuleIdFromSystemView(selectedView);

                if (_currentModuleIdShown == (int)Module.Tickets)
                {
                    var results = _ticketService.GetViewList<Ticket>(SelectedView);
                    TicketList = results.Count > 0 ? new ObservableCollection<Ticket>(results) : null;
                    ShowTicketList = IsShowRecordList(TicketList);
                }
                else if (_currentModuleIdShown == (int)Module.Assignments)
                {
                    var assignmentResults = _ticketService.GetViewList<Assignments>(SelectedView);
                    AssignmentList = assignmentResults.Count > 0 ? new ObservableCollection<Assignments>(assignmentResults) : null;
                    ShowAssignmentList = IsShowRecordList(AssignmentList);
                }
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                ShowHideViewPopup(false);
                IsBusy = false;
            }
        }        

        /// <summary>
        /// Runs the first load inside Task.Run. It fetches the "helpdesk" views and reads both
        /// module permissions, then shows tickets if they may be viewed, otherwise assignments,
        /// otherwise a not-allowed message with the empty label. Permissions are read with .Result
        /// inside the task, which blocks that worker thread rather than the caller.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                //creates a new task and runs the search function that will search for data
                await Task.Run(async () =>
                {
                    IsBusy = true;               

                    await Task.Delay(200);

                    var viewList = _ticketService.GetSystemViews("helpdesk");
                    Views = new ObservableCollection<SystemView>(viewList);

                    var TicketPermission = PermissionDBHelper.Instance.GetPermission((int)Module.Tickets).Result;
                    var AssignmentPermission = PermissionDBHelper.Instance.GetPermission((int)Module.Assignments).Result;

                    if (TicketPermission != null && TicketPermission.CanView)
                    {
                        // Looks up the default ticket view by its fixed name; if it is absent, the
                        // title falls back to the localized "Tickets" string and SelectedView
                        // stays null.
                        SelectedView = viewList.FirstOrDefault(x => x.Name.Equals("WebGrid.22"));
                        if (SelectedView != null)
                        {
                            Title = SelectedView.Title;
                            SelectedView.Count = SelectedView.PageNumber = 0;
                        }
                        else //Hardcoded this ticket (id=22) module. Just to be safe in case the search is reset and scope view is lost
                            Title = LocalizedResources.Instance.GetString("Tickets");

                        CanCreate = TicketPermission.CanCreate;
                        ExpandIcon = "Expanded";
                        var results = _ticketService.GetViewList<Ticket>(SelectedView);
                        TicketList = results.Count > 0 ? new ObservableCollection<Ticket>(results) : null;
                        ShowTicketList = IsShowRecordList(TicketList);

                    }
                    else if (AssignmentPermission != null && AssignmentPermission.CanView)
                    {
                        // Same lookup for the default assignment view, with the localized
                        // "Assignments" title as the fallback.
                        SelectedView = viewList.FirstOrDefault(x => x.Name.Equals("WebGrid.85"));
                        if (SelectedView != null)
                        {
                            Title = SelectedView.Title;
                            SelectedView.Count = SelectedView.PageNumber = 0;
                        }
                        else
                            Title = LocalizedResources.Instance.GetString("Assignments");

                        CanCreate = AssignmentPermission.CanCreate;
                        var assignmentResults = _ticketService.GetViewList<Assignments>(SelectedView);
                        AssignmentList = assignmentResults.Count > 0 ? new ObservableCollection<Assignments>(assignmentResults) : null;
                        ShowAssignmentList = IsShowRecordList(AssignmentList);
                    }
                    else
                    {
                        ExpandIcon = string.Empty;
                        IsLabelEmptyVisible = true;
                        NoRecords = LocalizedResources.Instance.GetString("CanNotViewTicketsAssignments");
                    }

                    // The add button follows only the ticket create permission, whichever module
                    // is shown.
                    IsAddVisible = TicketPermission != null && TicketPermission.CanCreate;

                    IsBusy = false;
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the ticket detail page for a positive id, passed as a query-style parameter; for
        /// example, id 42 becomes "pageTicketId=42". Null or non-positive ids do nothing,
        /// exceptions are caught without further handling, and IsBusy is cleared.
        /// </summary>
        public async void NavigateToTicketDetail(int? objSelectedTicketID)
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                if (objSelectedTicketID.HasValue && objSelectedTicketID.Value > 0)
                {
                    await _navigationService.NavigateAsync("TicketDetailPage", new NavigationParameters("pageTicketId=" + objSelectedTicketID.Value));
                }
            }
            catch (Exception)
            { }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same as NavigateToTicketDetail but for assignments, using pageAssignmentId, and without
        /// touching IsBusy.
        /// </summary>
        public async void NavigateToAssignmentDetail(int? objSelectedAssignmentID)
        {
            try
            {
                if (objSelectedAssignmentID.HasValue && objSelectedAssignmentID.Value > 0)
                {
                    await _navigationService.NavigateAsync("AssignmentDetailPage", new NavigationParameters("pageAssignmentId=" + objSelectedAssignmentID.Value));
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns whether a list should be shown and sets the empty label to match. A null list
        /// sets NoRecords to the localized no-records text, shows the label and returns false. Any
        /// non-null value hides the label and returns true, so the loaders store null for empty
        /// results.
        /// </summary>
        private bool IsShowRecordList<T>(T recordList)
        {
            if (recordList == null)
            {
                NoRecords = LocalizedResources.Instance.GetString("NoRecords");
                IsLabelEmptyVisible = true;
                return false;
            }
            else IsLabelEmptyVisible = false;
            return true;

        }

        #endregion

        /// <summary>
        /// Returning to the page with an IsNewTicket parameter reloads the ticket list; only the
        /// key's presence is checked.
        /// </summary>
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("IsNewTicket"))
            {
                ReLoadTicket();
            }
        }

        /// <summary>
        /// Rebuilds the ticket list only when the current view belongs to the Tickets module; for
        /// any other module nothing changes. Errors are logged, and IsBusy is cleared in the
        /// finally block.
        /// </summary>
        private async void ReLoadTicket()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                
                if(_ticketService.GetModuleIdFromSystemView(SelectedView) == (int)Module.Tickets)
                {
                    SelectedView.Count = SelectedView.PageNumber = 0;
                    var results = _ticketService.GetViewList<Ticket>(SelectedView);
                    TicketList = results.Count > 0 ? new ObservableCollection<Ticket>(results) : null;
                    ShowTicketList = IsShowRecordList(TicketList);
                }                 

            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
