/*
 * Backs a ticket detail screen made of collapsible sections, loading each one from the help desk
 * service for the current ticketId. Expanding the notes, assignments or attachments panel through
 * its setter starts a reload of that section. General info is fetched from OnNavigatedTo or on an
 * update message. The ticketId is taken from the "pageTicketId" navigation parameter and is 0
 * until then; every load, message filter and outgoing navigation reads it. Notes are paged five at
 * a time through TicketNotesPageNumber and TotalTicketNotesCount, where a total of -1 means
 * unknown and always enables the next-page command. Two MessagingCenter subscriptions reload the
 * shown notes page or the general info when another page reports a change to this same ticket.
 */
#region Namespaces

using Prism.Commands;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using TrackIT.Services.HelpDesk;
using TrackIT.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TrackIT.Extensions;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using TrackIT.DependencyServices;
using Xamarin.Essentials;
using System.Linq;
using TrackIT.Helpers;

#endregion // Namespaces

namespace TrackIT.ViewModels
{
    /// <summary>
    /// The TicketDetailPageViewModel facilitates interactivity with data and the view for the ticket detail page of the application.
    /// </summary>
    public class TicketDetailPageViewModel : ViewModelBase
    {

        /// <summary>
        /// Page size for ticket notes: each GetTicketNotes call asks for this many records, and the
        /// page-count label divides the total by it, e.g. 12 notes give ceil(12 / 5) = 3 pages.
        /// </summary>
        const int RECORDLIMIT = 5;
        private int _TicketNotesPageNumber = 0;
        /// <summary>
        /// Current notes page: 1-based once loaded and 0 before the first load. The setter raises
        /// CanExecuteChanged on both paging commands, so any page change re-evaluates whether the
        /// next and previous commands are enabled, including the decrement in the note-refresh
        /// handler.
        /// </summary>
        public int TicketNotesPageNumber
        {
            get => _TicketNotesPageNumber;
            set
            {
                SetProperty(ref _TicketNotesPageNumber, value);
                LoadNextTicketNotePageCommand.RaiseCanExecuteChanged();
                LoadPreviousNotePageCommand.RaiseCanExecuteChanged();
            }
        }

        private int _GeneralInfoHeight = 0;
        public int GeneralInfoHeight { get => _GeneralInfoHeight; set => SetProperty(ref _GeneralInfoHeight, value); }
        public int AttachmentRowHeight { get; set; } = Device.RuntimePlatform == Device.iOS ? 60 : 75;
        public int AssignmentRowHeight { get; set; } = Device.RuntimePlatform == Device.iOS ? 55 : 50;
        /// <summary>
        /// The add-note and edit navigations call the NavigationService member instead of this
        /// property; the other navigations use this one.
        /// </summary>
        public INavigationService _navigationService { get; set; }
        public IHelpDeskService _ticketService;
        private Ticket ticketField;
        public Ticket TicketField
        {
            get => ticketField;
            set => SetProperty(ref ticketField, value);
        }
        private ObservableCollection<TicketAttachment> _Attachments;
        public ObservableCollection<TicketAttachment> Attachments
        {
            get => _Attachments;
            set => SetProperty(ref _Attachments, value);
        }

        private ObservableCollection<Assignments> assignments;

        public ObservableCollection<Assignments> AssignmentCollection
        {
            get => assignments;
            set => SetProperty(ref assignments, value);
        }

        private ObservableCollection<TicNote> _notes;

        public ObservableCollection<TicNote> Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        private string _TicketNotesPageCount;
        public string TicketNotesPageCount { get => _TicketNotesPageCount; set => SetProperty(ref _TicketNotesPageCount, value); }

        /// <summary>
        /// Count reported by the service on the last notes fetch, or -1 meaning not yet known. -1
        /// makes CanLoadNextTicketNotePage return true, which is why every path that restarts from
        /// page 0 or reloads a page resets it first. It raises no notification, so the commands
        /// only re-check it when TicketNotesPageNumber changes.
        /// </summary>
        private int TotalTicketNotesCount { get; set; } = -1;

        /// <summary>
        /// Section view flags are set once in the constructor from PermissionDBHelper; if one
        /// lookup throws, the flags after it keep their default false.
        /// </summary>
        public bool IsAssignmentHasViewPermission { get; set; }

        public bool IsSolutionViewPermission { get; set; }

        public bool IsAttachmentViewPermission { get; set; }

        public bool IsTicketNotesViewPermission { get; set; }

        public bool IsPurchaseOrderViewPermission { get; set; }

        public bool IsChangeRequestViewPermission { get; set; }


        private bool _IsAttachmentEmptyLabelVisible;
        public bool IsAttachmentEmptyLabelVisible
        {
            get => _IsAttachmentEmptyLabelVisible;
            set => SetProperty(ref _IsAttachmentEmptyLabelVisible, value);

        }

        private bool isAssignmentEmptyLabelVisible;

        public bool IsAssignmentEmptyLabelVisible
        {
            get { return isAssignmentEmptyLabelVisible; }
            set { SetProperty(ref isAssignmentEmptyLabelVisible, value); }
        }

        /// <summary>
        /// The solution, purchase and change empty-label flags are recomputed only in the matching
        /// expandable setters and raise no change notification of their own.
        /// </summary>
        public bool IsSolutionEmptyLabelVisible { get; set; }

        public bool IsPurchaseEmptyLabelVisible { get; set; }
        public bool IsChangeEmptyLabelVisible { get; set; }
        private bool _isNoteEmptyLabelVisible;
        public bool IsNoteEmptyLabelVisible
        {
            get => _isNoteEmptyLabelVisible;
            set => SetProperty(ref _isNoteEmptyLabelVisible, value);
        }

        /// <summary>
        /// Built once per instance from two localized strings joined by a single space.
        /// </summary>
        public string AddAssignmentTitle { get; set; } = string.Concat(LocalizedResources.Instance.GetString("Add"), " ", LocalizedResources.Instance.GetString("Assignment"));


        private DelegateCommand<int?> navigateToAssignmentDetailCommand;

        /// <summary>
        /// Opens an existing assignment by ID. AssignmentNavigationCommand further down uses the
        /// parameterless NavigateToAssignment overload, which opens the create page instead.
        /// </summary>
        public DelegateCommand<int?> NavigateToAssignmentDetailCommand
        {
            get { return navigateToAssignmentDetailCommand ?? (navigateToAssignmentDetailCommand = new DelegateCommand<int?>(NavigateToAssignment)); }
        }

        private DelegateCommand<int?> navigateToSolutionCommand;
        public DelegateCommand<int?> NavigateToSolutionCommand
        {
            get { return navigateToSolutionCommand ?? (navigateToSolutionCommand = new DelegateCommand<int?>(NavigateToSolution)); }
        }

        private DelegateCommand<object> navigateToNoteCommand;
        /// <summary>
        /// Typed as object so any bound item can be passed; NavigateToNote ignores anything that is
        /// not a TicNote.
        /// </summary>
        public DelegateCommand<object> NavigateToNoteCommand
        {
            get { return navigateToNoteCommand ?? (navigateToNoteCommand = new DelegateCommand<object>(NavigateToNote)); }
        }

        /// <summary>
        /// store Ticket Id
        /// </summary>
        public int ticketId;

        /// <summary>
        /// stores whether change linked to the ticket
        /// </summary>
        public bool isChangeLinked;

        private Assignments _selectedAssignment;

        public Assignments SelectAssignment
        {
            get
            {
                return _selectedAssignment;

            }

            set
            {
                SetProperty(ref _selectedAssignment, value);
            }
        }

        /// <summary>
        /// Navigate to  assignment page
        /// </summary>
        /// <param name="objSelectedAssignmentID">Selected assignment ID</param>
        public async void NavigateToAssignment(int? objSelectedAssignmentID)
        {
            // Null, zero and negative IDs are ignored. The ID travels as a query string, e.g. 7
            // becomes "pageAssignmentId=7". Navigation errors are discarded.
            try
            {
                if (objSelectedAssignmentID.HasValue && objSelectedAssignmentID.Value > 0)
                    await _navigationService.NavigateAsync("AssignmentDetailPage", new NavigationParameters(string.Format("pageAssignmentId={0}", objSelectedAssignmentID.Value)));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Navigate to note page
        /// </summary>
        /// <param name="objSelectedNote">Selected Note</param>
        public async void NavigateToNote(Object objSelectedNote)
        {
            try
            {
                // The whole TicNote is passed under "pageNote" rather than an ID; a null or
                // non-note argument skips navigation.
                TicNote objNote = objSelectedNote as TicNote;
                if (objNote != null)
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("pageNote", objNote);
                    await _navigationService.NavigateAsync("NotesPage", param);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Navigate to solution page
        /// </summary>
        /// <param name="objSelectedSolutionID">Selected solution ID</param>
        private async void NavigateToSolution(int? objSelectedSolutionID)
        {
            try
            {
                // Same rule as for assignments: only positive IDs navigate, passed as
                // "pageSolutionId=<id>".
                if (objSelectedSolutionID.HasValue && objSelectedSolutionID.Value > 0)
                    await _navigationService.NavigateAsync("SolutionsPage", new NavigationParameters(string.Format("pageSolutionId={0}", objSelectedSolutionID.Value)));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gets the edit navigation command.
        /// </summary>
        /// <value>The edit navigation command.</value>
        private DelegateCommand editNavigationCommand;
        public DelegateCommand EditNavigationCommand => editNavigationCommand ?? (editNavigationCommand = new DelegateCommand(EditNavigation));

        private string _noteCount;
        public string NoteCount { get => _noteCount; set => SetProperty(ref _noteCount, value); }

        private string _assignmentCount;
        public string AssignmentCount { get => _assignmentCount; set => SetProperty(ref _assignmentCount, value); }

        private string _attachmentCount;
        public string AttachmentCount { get => _attachmentCount; set => SetProperty(ref _attachmentCount, value); }
        /// <summary>
        /// Gets the general info command.
        /// </summary>
        /// <value>The get general info command.</value>
        private DelegateCommand getGeneralInfoCommand;
        public DelegateCommand GetGeneralInfoCommand => getGeneralInfoCommand ?? (getGeneralInfoCommand = new DelegateCommand(GetGeneralInfo));

        private DelegateCommand _LoadAttachmentCommand;
        public DelegateCommand LoadAttachmentCommand =>
            _LoadAttachmentCommand ?? (_LoadAttachmentCommand = new DelegateCommand(GetAttachment));

        private DelegateCommand _LoadAssignmentCommand;
        public DelegateCommand LoadAssignmentCommand => _LoadAssignmentCommand ?? (_LoadAssignmentCommand = new DelegateCommand(GetAssignments));

        private DelegateCommand<TicketAttachment> downLoadCommand;
        public DelegateCommand<TicketAttachment> DownLoadCommand => downLoadCommand ?? (downLoadCommand = new DelegateCommand<TicketAttachment>(DownLoadAttachment));

        /// <summary>
        /// The platform-specific downloader is resolved once, when the view model is created;
        /// DownLoadAttachment hands it the fetched bytes to save and open.
        /// </summary>
        private IDownloader downloader = DependencyService.Get<IDownloader>();
        private DelegateCommand<string> openURICommand;
        public DelegateCommand<string> OpenURLCommand => openURICommand ?? (openURICommand = new DelegateCommand<string>(OpenURL));

        /// <summary>
        /// DownLoad Attachment file and save to physical device
        /// </summary>
        /// <param name="attachment"></param>
        private async void DownLoadAttachment(TicketAttachment attachment)
        {
            try
            {
                // Storage permission is checked first. Only when it is not granted does the method
                // optionally show the rationale alert, then request the permission and take the
                // status from the request.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);

                if (status != PermissionStatus.Granted)
                {
                    //If permission is given while it is clicked then can be open to concern file

                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Storage))
                    {
                        //Send message to get the storage permission

                        await Application.Current.MainPage.DisplayAlert(
                            LocalizedResources.Instance.GetString("Alert"),
                            LocalizedResources.Instance.GetString("NeedStorage"),
                            LocalizedResources.Instance.GetString("OK")
                            );
                    }

                    // The request returns a dictionary keyed by permission, so the Storage entry
                    // is read back into status for the checks below.
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    status = results[Plugin.Permissions.Abstractions.Permission.Storage];
                }

                // Three outcomes follow. Granted downloads the file, Unknown ends silently, and
                // any other status, such as Denied, shows the storage-denied alert.
                if (status == PermissionStatus.Granted)
                {
                    IsBusy = true;
                    // The short await gives the busy state a chance to render before the download.
                    // The finally block clears IsBusy on every branch and on exceptions.
                    await Task.Delay(300);

                    if (attachment != null)
                    {
                        // The file is fetched by the attachment's Sequence and saved under its
                        // FileName. A null Sequence or FileName throws into the catch, and nothing
                        // is saved.
                        byte[] fileData = await _ticketService.DownloadAsync(attachment.Sequence.Value);
                        downloader.SaveandOpenFile(fileData, attachment.FileName.Value);
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        LocalizedResources.Instance.GetString("StorageDenied"),
                        LocalizedResources.Instance.GetString("TryLater"),
                        LocalizedResources.Instance.GetString("OK")
                        );
                }

            }
            catch (Exception ex)
            {
                // Errors here go only to the console, unlike the other loaders, which write to
                // UtilLog.
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Open URL from the attachments
        /// </summary>
        /// <param name="url">Url string</param>
        private void OpenURL(string url)
        {
            try
            {
                // Null or empty strings are ignored. UriBuilder treats a string without a scheme
                // as http.
                if (!string.IsNullOrEmpty(url))
                {
                    // The task from Launcher.OpenAsync is not awaited, so only errors thrown while
                    // building the Uri reach the catch.
                    Launcher.OpenAsync(new UriBuilder(url).Uri);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Check General Info Expandie
        /// </summary>
        public bool IsGeneralExpandable
        {
            // Acts as a gate: GetGeneralInfo fetches the ticket only while this is true, which is
            // why OnNavigatedTo sets it before calling GetGeneralInfo.
            get { return isGeneralExpandable; }

            set { SetProperty(ref isGeneralExpandable, value); }

        }

        /// <summary>
        /// Check Solution Expandie
        /// </summary>
        public bool IsSolutionExpandable
        {
            get { return isSolutionExpandable; }

            set
            {
                SetProperty(ref isSolutionExpandable, value);
                // This setter reads TicketField; while the ticket is not loaded (or its fetch
                // failed) the empty label shows. The purchase and change setters below behave the
                // same way.
                IsSolutionEmptyLabelVisible = TicketField?.SolutionID == null;
            }

        }

        /// <summary>
        /// Check Purchase Expandie
        /// </summary>
        public bool IsPurchaseExpandable
        {
            get { return isPurchaseExpandable; }

            set
            {
                SetProperty(ref isPurchaseExpandable, value);
                IsPurchaseEmptyLabelVisible = TicketField?.PurchaseOrderNumber == null;
            }

        }

        /// <summary>
        /// Check Notes Expandie
        /// </summary>
        public bool IsNotesExpandable
        {
            get { return isNotesExpandable; }

            set
            {
                try
                {
                    // Expanding restarts paging. Page 0 with an unknown total (-1) makes
                    // CanLoadNextTicketNotePage true, so the command loads page 1. Collapsing only
                    // stores the flag and keeps the loaded notes.
                    if (value)
                    {
                        TicketNotesPageNumber = 0;
                        TotalTicketNotesCount = -1;
                        if (LoadNextTicketNotePageCommand.CanExecute())
                            LoadNextTicketNotePageCommand.Execute();
                    }
                }
                catch (Exception) { }
                // Errors from starting the load are swallowed above, so the flag is stored in
                // every case.
                SetProperty(ref isNotesExpandable, value);

            }

        }

        /// <summary>
        /// Check Change Expandie
        /// </summary>
        public bool IsChangeExpandable
        {
            get { return isChangeExpandable; }

            set
            {
                SetProperty(ref isChangeExpandable, value);
                IsChangeEmptyLabelVisible = TicketField?.ChangeID == null;
            }

        }

        /// <summary>
        /// Check Assignment Expandie
        /// </summary>
        public bool IsAssignmentsExpandable
        {
            get { return isAssignmentsExpandable; }

            set
            {
                // Expanding reloads the assignments every time; collapsing only stores the flag.
                if (value)
                    LoadAssignmentCommand.Execute();

                SetProperty(ref isAssignmentsExpandable, value);
            }

        }

        /// <summary>
        /// Check Attachments Expandie
        /// </summary>
        public bool IsAttachmentsExpandable
        {
            get { return isAttachmentsExpandable; }

            set
            {
                // Expanding reloads the attachments every time; collapsing only stores the flag.
                // Errors from starting the command are logged, and the flag is still stored.
                if (value)
                {
                    try
                    {
                        LoadAttachmentCommand.Execute();
                    }
                    catch (Exception ex)
                    {
                        UtilLog.Instance.Write(ex);
                    }
                }

                SetProperty(ref isAttachmentsExpandable, value);
            }

        }

        private bool _isTBIVisible;
        public bool IsTBIVisible { get => _isTBIVisible; set => SetProperty(ref _isTBIVisible, value); }
        public TicketDetailPageViewModel(INavigationService navigationService, IHelpDeskService ticketService) : base(navigationService)
        {
            _ticketService = ticketService;
            _navigationService = navigationService;
            // The permission lookups block on .Result inside the constructor. Any exception ends
            // the block, so the flags after the failing lookup stay false.
            try
            {
                //Permission Checking for TBI VIsibility
                IsTBIVisible = PermissionDBHelper.Instance.GetPermission(PermissionId.TicketModify).Result.CanModify;

                //Get Solution
                IsSolutionViewPermission = PermissionDBHelper.Instance.GetPermission(PermissionId.SolutionView).Result.CanView;

                //Assignment Permission
                IsAssignmentHasViewPermission = PermissionDBHelper.Instance.GetPermission(PermissionId.AssignmentsView).Result.CanView;

                //Ticket Notes Permission
                IsTicketNotesViewPermission = PermissionDBHelper.Instance.GetPermission(PermissionId.TicketNotesView).Result.CanView;

                //Purchase Order
                IsPurchaseOrderViewPermission = PermissionDBHelper.Instance.GetPermission(PermissionId.PurchaseOrderView).Result.CanView;

                //Change Request
                IsChangeRequestViewPermission = PermissionDBHelper.Instance.GetPermission(PermissionId.ChangeRequestView).Result.CanView;

                //Attachment
                IsAttachmentViewPermission = PermissionDBHelper.Instance.GetPermission(PermissionId.TicketAttachmentView).Result.CanView;

            }
            catch (Exception) { }
            // add new note reload once receive a messaging from add new note page
            MessagingCenter.Subscribe<AddNotePageViewModel, TicNote>(this, "RefreshTicketNote", (page, notes) =>
            {
                // Only notes added to this ticket matter, compared with the ticketId from the last
                // navigation. The page is stepped back and the total reset to -1, so
                // LoadNextTicketNotePage, which fetches page + 1, reloads the page already shown:
                // page 2 becomes 1 and is fetched again as 2.
                if (page?.GetParentId() == ticketId)
                {
                    // Marshalled to the main thread because the handler changes bound properties
                    // and collections.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Collapsed notes are not reloaded here; expanding the panel later fetches
                        // page 1 afresh.
                        if (IsNotesExpandable)
                        {
                            TicketNotesPageNumber--;
                            TotalTicketNotesCount = -1;
                            LoadNextTicketNotePageCommand.Execute();
                        }
                    });
                }
            });

            //Update Ticket Detail
            MessagingCenter.Subscribe<CreateTicketPageViewModel, Ticket>(this, "UpdateTicket", (page, ticket) =>
            {
                // General info is reloaded only when the saved ticket's ID matches. GetGeneralInfo
                // still skips the fetch while the general panel is collapsed.
                if (ticket?.TicketID?.Value == ticketId)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        GetGeneralInfo();
                    });
                }
            });
        }

        #region AttachmentPopup
        /// <summary>
        /// Get ticket attachments
        /// </summary>
        private async void GetAttachment()
        {
            try
            {
                IsBusy = true;
                // The await lets IsBusy take effect before the synchronous service call. A null
                // result would make the ObservableCollection constructor throw; the error is then
                // logged and the previous Attachments and count are kept.
                await Task.Delay(100);

                Attachments = new ObservableCollection<TicketAttachment>(_ticketService.GetTicketAttachments(ticketId));
                AttachmentCount = Attachments.Count.ToString();
                // Added to Make attachment empty
                IsAttachmentEmptyLabelVisible = Attachments.Count == 0 ? true : false;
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
        private DelegateCommand _addNoteClickCommand;
        private bool isGeneralExpandable;
        private bool isSolutionExpandable;
        private bool isPurchaseExpandable;
        private bool isNotesExpandable;
        private bool isChangeExpandable;
        private bool isAssignmentsExpandable;
        private bool isAttachmentsExpandable;
        private bool _addNoteIsVisible;
        private bool _addAssignmentIsVisible;

        /// <summary>
        /// Decides whether the new note will be the ticket's first before opening AddNotePage. When
        /// the notes panel is collapsed, page 1 is fetched first so that Notes reflects the server.
        /// When it is expanded, the page already shown is used.
        /// </summary>
        private async void ExecuteAddNoteNavigationCommand()
        {
            NavigationParameters navigationParam = new NavigationParameters();
            navigationParam.Add("ticketId", ticketId);

            try
            {
                if (!IsNotesExpandable)
                {
                    IsBusy = true;
                    await Task.Delay(100);

                    // Same reset as expanding the panel, then page 1 is fetched and recorded as
                    // current. The page-count label is not updated on this path.
                    TicketNotesPageNumber = 0;
                    TotalTicketNotesCount = -1;
                    GetTicketNotes(TicketNotesPageNumber + 1);
                    TicketNotesPageNumber = TicketNotesPageNumber + 1;
                }
                // Notes stays null when the ticket has none, which makes this the first note.
                if (Notes == null || Notes.Count == 0)
                    navigationParam.Add("IsFirstNote", true);
                else
                    navigationParam.Add("IsFirstNote", false);

            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

            // Navigation sits after the try block, so it runs even if preparing the parameters
            // threw.
            await NavigationService.NavigateAsync("AddNotePage", navigationParam);
        }


        public DelegateCommand AddNoteNavigationCommand => _addNoteClickCommand ?? (_addNoteClickCommand = new DelegateCommand(ExecuteAddNoteNavigationCommand));

        public bool AddNoteIsVisible
        {
            get => _addNoteIsVisible;
            set => SetProperty(ref _addNoteIsVisible, value);

        }


        public bool AddAssignmentIsVisible
        {
            get => _addAssignmentIsVisible;
            set => SetProperty(ref _addAssignmentIsVisible, value);
        }
        private DelegateCommand _assignmentClickCommand;
        /// <summary>
        /// Opens the create-assignment page through the parameterless NavigateToAssignment
        /// overload, which needs TicketField to be loaded.
        /// </summary>
        public DelegateCommand AssignmentNavigationCommand => _assignmentClickCommand ?? (_assignmentClickCommand = new DelegateCommand(NavigateToAssignment));

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Navigation without parameters changes nothing, so the loaded state is kept. Without
            // "pageTicketId" the previous ticketId is reused, and a non-numeric value makes
            // int.Parse throw.
            if (parameters.Count > 0)
            {
                #region Permissions

                // Add-button visibility is re-read on every navigation that carries parameters.
                // GetGeneralInfo may later hide the add-assignment button for a closed ticket.
                AddNoteIsVisible = PermissionDBHelper.Instance.GetPermission(PermissionId.TicketNotesView).Result.CanCreate;
                AddAssignmentIsVisible = PermissionDBHelper.Instance.GetPermission(PermissionId.AssignmentsView).Result.CanCreate;
                ticketId = parameters.ContainsKey("pageTicketId") ? int.Parse(parameters["pageTicketId"].ToString()) : ticketId;
                // For ticketId 42 the title is the localized "Ticket" text followed by " 42".
                Title = LocalizedResources.Instance.GetString("Ticket") + string.Format(" {0}", ticketId);

                // Arriving with "IsNewAssignment" opens the assignments panel instead of general
                // info, and the ticket itself is not refetched on this path.
                if (parameters.ContainsKey("IsNewAssignment"))
                {
                    this.IsAssignmentsExpandable = true;
                    GetAssignments();
                }

                else
                {
                    // The flag must be set before GetGeneralInfo runs, because that method only
                    // fetches while it is true.
                    IsGeneralExpandable = true;
                    GetGeneralInfo();
                    RaisePropertyChanged("OnNavigatedTo");
                    RaisePropertyChanged("IsGeneralExpandable");
                }
                #endregion
            }
        }

        private DelegateCommand _LoadNextTicketNotePageCommand;
        /// <summary>
        /// The next-page command is guarded by CanLoadNextTicketNotePage, and its enabled state is
        /// refreshed whenever TicketNotesPageNumber changes.
        /// </summary>
        public DelegateCommand LoadNextTicketNotePageCommand => _LoadNextTicketNotePageCommand ?? (_LoadNextTicketNotePageCommand = new DelegateCommand(LoadNextTicketNotePage, CanLoadNextTicketNotePage));

        private DelegateCommand _LoadPreviousTicketNotePageCommand;
        public DelegateCommand LoadPreviousNotePageCommand => _LoadPreviousTicketNotePageCommand ?? (_LoadPreviousTicketNotePageCommand = new DelegateCommand(LoadPreviousTicketNotePage, CanLoadPreviousTicketNotePage));

        public async void LoadNextTicketNotePage()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                // GetTicketNotes updates the total before the page number changes, so the
                // CanExecuteChanged raised by the page setter sees the new total. With 12 notes,
                // moving from page 1 to page 2 gives the label "2 / 3".
                GetTicketNotes(TicketNotesPageNumber + 1);
                TicketNotesPageNumber = TicketNotesPageNumber + 1;
                TicketNotesPageCount = TicketNotesPageNumber.ToString() + " / " + Math.Ceiling(Convert.ToDecimal(TotalTicketNotesCount) / Convert.ToDecimal(RECORDLIMIT)).ToString();
            }
            finally
            {
                IsBusy = false;
            }

        }

        public bool CanLoadNextTicketNotePage()
        {
            // An unknown total (-1) always allows a next page. Otherwise more pages exist while
            // the records covered so far are fewer than the total: with 12 notes, page 2 covers 10
            // < 12, so next is enabled, and page 3 covers 15, so it is not.
            return TotalTicketNotesCount == -1 || TicketNotesPageNumber * RECORDLIMIT < TotalTicketNotesCount;
        }

        public async void LoadPreviousTicketNotePage()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                // Mirrors LoadNextTicketNotePage but fetches page - 1; from page 3 with 12 notes
                // it fetches page 2, and the label becomes "2 / 3".
                GetTicketNotes(TicketNotesPageNumber - 1);
                TicketNotesPageNumber = TicketNotesPageNumber - 1;
                TicketNotesPageCount = TicketNotesPageNumber.ToString() + " / " + Math.Ceiling(Convert.ToDecimal(TotalTicketNotesCount) / Convert.ToDecimal(RECORDLIMIT)).ToString();
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Previous is possible only from page 2 onward; page 0 (nothing loaded) and page 1 disable
        /// it.
        /// </summary>
        public bool CanLoadPreviousTicketNotePage() { return TicketNotesPageNumber > 1; }

        public void GetTicketNotes(int pageNumber)
        {
            try
            {
                // Fetches one page of at most RECORDLIMIT notes for the current ticket. The
                // returned Count becomes TotalTicketNotesCount, which the paging checks and the
                // page label treat as the overall note total.
                var ticketNotes = _ticketService.GetTicketDetailNotes(ticketId, RECORDLIMIT, pageNumber);
                TotalTicketNotesCount = ticketNotes.Count;

                // With zero notes, an existing collection is emptied in place rather than
                // replaced, and Notes stays null if no page was ever loaded. The add-note and edit
                // paths treat null and empty alike as having no notes.
                if (TotalTicketNotesCount == 0)
                {
                    if (Notes != null)
                    {
                        Notes.Clear();
                    }
                    NoteCount = TotalTicketNotesCount.ToString();
                }
                else
                {
                    // A non-empty result replaces the collection. NoteCount then shows the number
                    // of notes on this page, not TotalTicketNotesCount.
                    Notes = new ObservableCollection<TicNote>(ticketNotes.Notes);

                    NoteCount = Notes.Count.ToString();

                }

                IsNoteEmptyLabelVisible = TotalTicketNotesCount > 0 ? false : true;

            }
            catch (Exception ex)
            {
                // On failure the previous Notes, NoteCount and total are left unchanged.
                UtilLog.Instance.Write(ex);
            }
        }

        /// <summary>
        /// Opens the ticket editor in edit mode with the lock flag set and the isChangeLinked value
        /// from the last GetGeneralInfo. Like the add-note path, it first makes sure Notes is
        /// loaded so it can decide IsFirstNote.
        /// </summary>
        private async void EditNavigation()
        {
            NavigationParameters navigationParam = new NavigationParameters();
            navigationParam.Add("pageType", "edit");
            navigationParam.Add("ticketId", ticketId);
            navigationParam.Add("isChangeLinked", isChangeLinked);
            navigationParam.Add("isLockRecord", true);

            try
            {
                if (!IsNotesExpandable)
                {
                    IsBusy = true;
                    await Task.Delay(100);
                    TicketNotesPageNumber = 0;
                    TotalTicketNotesCount = -1;
                    GetTicketNotes(TicketNotesPageNumber + 1);
                    TicketNotesPageNumber = TicketNotesPageNumber + 1;
                }

                // As on the add-note path, a null Notes collection (a ticket without notes) counts
                // as "first note".
                if (Notes == null || Notes.Count == 0)
                    navigationParam.Add("IsFirstNote", true);
                else
                    navigationParam.Add("IsFirstNote", false);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

            // Uses the NavigationService member and runs even if the preparation above threw.
            await NavigationService.NavigateAsync("CreateTicketPage", navigationParam);
        }

        /// <summary>
        /// Get Ticket General Information
        /// </summary>
        private async void GetGeneralInfo()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(300);
                // Nothing is fetched while the general panel is collapsed, so an update message
                // arriving in that state changes nothing.
                if (IsGeneralExpandable)
                {
                    // The service call returns the ticket directly. TicketField is assigned before
                    // the checks below, so a null ticket or State leaves TicketField set, throws
                    // into the catch, and keeps the previous isChangeLinked and add-assignment
                    // flag.
                    TicketField = _ticketService.GetTicketAsync(ticketId);
                    isChangeLinked = TicketField.ChangeID != null;
                    // A ticket in state "C" hides the add-assignment button. Any other state keeps
                    // the permission-based value from OnNavigatedTo and never turns the button
                    // back on.
                    AddAssignmentIsVisible = TicketField.State.Value == "C" ? false : AddAssignmentIsVisible;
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
        /// Navigate to assignment create page
        /// </summary>
        private async void NavigateToAssignment()
        {
            // TicketField must already be loaded; until it is (or when its fetch failed) the tap
            // does nothing.
            if (TicketField == null)
            {
                return;
            }
            // Each optional ticket value is passed only when present, and each sequence key
            // travels with its display text, e.g. "priority" with "priorityvalue". The receiving
            // page gets no key at all for an absent field.
            NavigationParameters navigationParams = new NavigationParameters();
            navigationParams.Add("ticketId", ticketId);

            if (TicketField.TicketSummary != null)
                navigationParams.Add("summary", TicketField.TicketSummary?.Value);

            if (TicketField.Category != null)
            {
                navigationParams.Add("category", TicketField.Category?.Value);
                navigationParams.Add("seq_category", TicketField.Seq_Category?.Value);
            }

            if (TicketField.Seq_Priority != null)
            {
                navigationParams.Add("priority", TicketField.Seq_Priority?.Value);
                navigationParams.Add("priorityvalue", TicketField.Priority?.Value);
            }

            if (TicketField.Seq_AssignedTo != null)
            {
                navigationParams.Add("technician", TicketField.Seq_AssignedTo?.Value);
                navigationParams.Add("technicianvalue", TicketField.AssignedToTechnician?.Value);
            }

            if (TicketField.Seq_Group != null)
            {
                navigationParams.Add("group", TicketField.Seq_Group?.Value);
                navigationParams.Add("groupvalue", TicketField.Group?.Value);
            }

            // Requestor phone, email, location and department are added only inside this block, so
            // they are dropped when no requestor sequence is set.
            if (TicketField.Seq_Requestor != null)
            {
                navigationParams.Add("requestor", TicketField.Seq_Requestor?.Value);
                navigationParams.Add("requestorvalue", TicketField.Requestor?.Value);

                if (TicketField.RequestorPhone != null)
                    navigationParams.Add("requestorphone", TicketField.RequestorPhone?.Value);

                if (TicketField.RequestorEmailAddress != null)
                    navigationParams.Add("requestoremail", TicketField.RequestorEmailAddress?.Value);

                if (TicketField.Location != null)
                    navigationParams.Add("requestorlocation", TicketField.Location?.Value);

                if (TicketField.Department != null)
                    navigationParams.Add("requestordepartment", TicketField.Department?.Value);
            }

            await _navigationService.NavigateAsync("CreateAssignmentPage", navigationParams);
        }

        /// <summary>
        /// Get Assignments
        /// </summary>
        private async void GetAssignments()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                // Called from the assignments expander and from OnNavigatedTo after a new
                // assignment. Each call replaces AssignmentCollection as a whole.
                var assignment = _ticketService.GetTicketAssignments(ticketId);
                // A null result from the service is shown as an empty list, so the count reads "0"
                // and the empty label appears.
                if (assignment == null)
                {
                    AssignmentCollection = new ObservableCollection<Models.Assignments>();
                }
                else
                {
                    AssignmentCollection = new ObservableCollection<Assignments>(assignment);
                }
                AssignmentCount = AssignmentCollection.Count.ToString();
                IsAssignmentEmptyLabelVisible = AssignmentCollection.Count == 0 ? true : false;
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
        #endregion
    }
}
