/*
 * Backs an assignment detail screen: it takes the assignment id from navigation, loads the
 * assignment's general info, and loads the notes, attachments, predecessors and successors
 * sections whenever their expander flag is set to true. Each section loader sets IsBusy, yields
 * briefly, calls the help desk service synchronously, and then replaces the bound collection along
 * with its count and empty-label properties. Notes are paged five at a time. The page number and
 * total count are shared by the next and previous commands, their CanExecute checks, the add-note
 * and edit flows, and a MessagingCenter handler. Permission flags are read once in the
 * constructor, and messages from other view models reload general info or notes only for the same
 * assignment id.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Text;
using Prism.Services;
using System.Collections.ObjectModel;
using TrackIT.Models;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using TrackIT.Extensions;
using Xamarin.Essentials;
using TrackIT.DependencyServices;
using TrackIT.Services.HelpDesk;
using TrackIT.Helpers;
using SettingsPage = TrackIT.Views.SettingsPage;
using AssignmentDetailPage = TrackIT.Views.AssignmentDetailPage;

namespace TrackIT.ViewModels
{
    public class AssignmentDetailPageViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Notes page size, used both as the request size and as the divisor for the page total;
        /// for example, 12 notes give Math.Ceiling(12 / 5) = 3 pages.
        /// </summary>
        const int RECORDLIMIT = 5;
        private int _AssignmentNotesPageNumber;
        /// <summary>
        /// -1 means the total is not known yet, which makes CanLoadNextAssignmentNotePage return
        /// true so the first page can be fetched; after each fetch it holds the Count reported by
        /// the service.
        /// </summary>
        private int TotalAssignmentNotesCount { get; set; } = -1;
        private int _GeneralInfoHeight;
        private string _attachmentCount;
        private string _PredecessorCount;
        private string _SuccessorCount;
        private string _AssignmentNotesPageCount;
        /// <summary>
        /// Row heights are fixed at construction from the runtime platform and are not raised as
        /// property changes.
        /// </summary>
        public int AttachmentRowHeight { get; set; } = Device.RuntimePlatform == Device.iOS ? 60 : 75;
        public int AssignmentRowHeight { get; set; } = Device.RuntimePlatform == Device.iOS ? 65 : 60;
        public IHelpDeskService _assignmentService;
        private Assignments assignmentField;
        private ObservableCollection<AssignmentAttachment> _Attachments;
        private ObservableCollection<AssignmentDependencies> _Successors;
        private ObservableCollection<AssignmentDependencies> _Predecessors;
        private ObservableCollection<AssignmentNote> _AssignmentNotes;
        private bool _IsAttachmentEmptyLabelVisible;
        private bool _IsSuccessorEmptyLabelVisible;
        private bool _IsSolutionEmptyLabelVisible;
        private bool _IsPredecessorEmptyLabelVisible;
        private bool _isNoteEmptyLabelVisible;
        /// <summary>
        /// Set only from the "pageAssignmentId" navigation parameter; every service call uses it,
        /// and both message handlers compare against it.
        /// </summary>
        public int assignmentId;
        private string _noteCount;
        private bool _isEditVisible;

        #endregion

        #region Properties

        /// <summary>
        /// Is 0 before any notes load and 1-based afterwards; setting it re-evaluates CanExecute on
        /// both paging commands, because both depend on this value.
        /// </summary>
        public int AssignmentNotesPageNumber
        {
            get { return _AssignmentNotesPageNumber; }
            set
            {
                SetProperty(ref _AssignmentNotesPageNumber, value);
                LoadNextAssignmentNotePageCommand.RaiseCanExecuteChanged();
                LoadPreviousAssignmentNotePageCommand.RaiseCanExecuteChanged();
            }
        }
        public int GeneralInfoHeight
        {
            get { return _GeneralInfoHeight; }
            set { SetProperty(ref _GeneralInfoHeight, value); }
        }
        public string AttachmentCount
        {
            get { return _attachmentCount; }
            set { SetProperty(ref _attachmentCount, value); }
        }
        public string PredecessorCount
        {
            get { return _PredecessorCount; }
            set { SetProperty(ref _PredecessorCount, value); }
        }
        public string SuccessorCount
        {
            get { return _SuccessorCount; }
            set { SetProperty(ref _SuccessorCount, value); }
        }
        public string AssignmentNotesPageCount
        {
            get { return _AssignmentNotesPageCount; }
            set { SetProperty(ref _AssignmentNotesPageCount, value); }
        }
        public INavigationService _navigationService { get; set; }
        public Assignments AssignmentField { get => assignmentField; set => SetProperty(ref assignmentField, value); }
        public ObservableCollection<AssignmentAttachment> Attachments { get => _Attachments; set => SetProperty(ref _Attachments, value); }
        public ObservableCollection<AssignmentDependencies> Successors { get => _Successors; set => SetProperty(ref _Successors, value); }
        public ObservableCollection<AssignmentDependencies> Predecessors { get => _Predecessors; set => SetProperty(ref _Predecessors, value); }
        public ObservableCollection<AssignmentNote> AssignmentNotes { get => _AssignmentNotes; set => SetProperty(ref _AssignmentNotes, value); }
        public bool IsAssignmentHasViewPermission { get; set; }
        public bool HasTicketViewPermission { get; set; }
        public bool IsAttachmentViewPermission { get; set; }
        public bool IsAssignmentNotesViewPermission { get; set; }
        public bool IsSolutionViewPermission { get; set; }

        public bool IsAttachmentEmptyLabelVisible
        {
            get { return _IsAttachmentEmptyLabelVisible; }
            set { SetProperty(ref _IsAttachmentEmptyLabelVisible, value); }
        }
        public bool IsSuccessorEmptyLabelVisible
        {
            get { return _IsSuccessorEmptyLabelVisible; }
            set { SetProperty(ref _IsSuccessorEmptyLabelVisible, value); }
        }
        public bool IsSolutionEmptyLabelVisible
        {
            get { return _IsSolutionEmptyLabelVisible; }
            set { SetProperty(ref _IsSolutionEmptyLabelVisible, value); }
        }
        public bool IsPredecessorEmptyLabelVisible
        {
            get { return _IsPredecessorEmptyLabelVisible; }
            set { SetProperty(ref _IsPredecessorEmptyLabelVisible, value); }
        }
        public bool IsNoteEmptyLabelVisible
        {
            get { return _isNoteEmptyLabelVisible; }
            set { SetProperty(ref _isNoteEmptyLabelVisible, value); }
        }
        public string NoteCount
        {
            get { return _noteCount; }
            set { SetProperty(ref _noteCount, value); }
        }
        public bool IsEditVisible
        {
            get { return _isEditVisible; }
            set { SetProperty(ref _isEditVisible, value); }
        }
        #endregion

        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService when the instance is created;
        /// DownLoadAttachment hands it the downloaded bytes and the file name.
        /// </summary>
        private IDownloader downloader = DependencyService.Get<IDownloader>();

        #region Constructor
        /// <summary>
        /// Each permission lookup blocks on .Result until it finishes, so all these flags are fixed
        /// before the page binds and are not refreshed later.
        /// </summary>
        public AssignmentDetailPageViewModel(INavigationService navigationService, IHelpDeskService assignmentService) : base(navigationService)
        {
            _assignmentService = assignmentService;
            _navigationService = navigationService;
            AddNoteIsVisible = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.Assignment_Notes).Result.CanCreate;
            IsAssignmentHasViewPermission = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.Assignments).Result.CanView;
            HasTicketViewPermission = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.HelpDesk_Tickets).Result.CanView;
            IsEditVisible = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.Assignments).Result.CanModify;
            IsAssignmentNotesViewPermission = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.Assignment_Notes).Result.CanView;
            IsSolutionViewPermission = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.Solutions).Result.CanView;
            IsAttachmentViewPermission = PermissionDBHelper.Instance.GetPermission((int)PermissionFeatures.Assignment_Attachments).Result.CanView;
            // Reloads general info when an assignment is saved elsewhere; the reload is posted to
            // the main thread because it changes a bound property.
            MessagingCenter.Subscribe<CreateAssignmentPageViewModel, TrackIT.Models.Assignments>
            (this, "UpdateAssignment", (page, assignmentResult) =>
             {
                 // If the result or its AssignmentID is null, the lifted comparison with the int
                 // is false, so nothing reloads.
                 if (assignmentResult?.AssignmentID?.Value == assignmentId)
                 {
                     Device.BeginInvokeOnMainThread(() => { GetGeneralInfo(); });

                 }
             });

            // Refreshes the current notes page after a note is added, but only for this assignment
            // and only while the notes section is expanded.
            MessagingCenter.Subscribe<AddNotePageViewModel, TrackIT.Models.AssignmentNote>
            (this, "RefreshAssignmentNote", (page, notes) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (page?.GetParentId() == assignmentId && this.IsNotesExpandable)
                    {
                        // Stepping back one page and clearing the total lets
                        // LoadNextAssignmentNotePage fetch the same page again and recompute the
                        // page total; on page 2, the number becomes 1, page 2 is fetched, and the
                        // number returns to 2.
                        AssignmentNotesPageNumber = AssignmentNotesPageNumber - 1;
                        TotalAssignmentNotesCount = -1;
                        LoadNextAssignmentNotePageCommand.Execute();
                    }
                });
            });
        }
        #endregion

        #region Expander Logic
        private bool isGeneralExpandable;
        /// <summary>
        /// Each time this becomes true, general info is fetched again; collapsing loads nothing.
        /// </summary>
        public bool IsGeneralExpandable
        {
            get { return isGeneralExpandable; }
            set
            {
                SetProperty(ref isGeneralExpandable, value);
                if (isGeneralExpandable)
                {
                    GetGeneralInfo();
                }
            }
        }
        /// <summary>
        /// The service call is synchronous despite its name. On an exception the error is logged
        /// and AssignmentField keeps its earlier value.
        /// </summary>
        public void GetGeneralInfo()
        {
            try
            {
                AssignmentField = _assignmentService.GetAssignmentAsync(assignmentId);
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
        }
        private bool isSolutionExpandable;
        /// <summary>
        /// Expanding this section makes no service call, so the empty label reflects whatever
        /// AssignmentField GetGeneralInfo last loaded.
        /// </summary>
        public bool IsSolutionExpandable
        {
            get { return isSolutionExpandable; }
            set
            {
                SetProperty(ref isSolutionExpandable, value);
                // With no linked solution (or no assignment loaded), the empty label is shown in
                // place of the solution details.
                IsSolutionEmptyLabelVisible = AssignmentField?.SolutionID != null ? false : true;
            }
        }
        private bool isNotesExpandable;
        /// <summary>
        /// Expanding always restarts paging from the first page; collapsing leaves the loaded page
        /// and counters as they are.
        /// </summary>
        public bool IsNotesExpandable
        {
            get { return isNotesExpandable; }
            set
            {
                SetProperty(ref isNotesExpandable, value);
                if (isNotesExpandable)
                {
                    try
                    {
                        // Page 0 with an unknown total (-1) makes CanLoadNextAssignmentNotePage
                        // true, so the guarded Execute below loads page 1.
                        AssignmentNotesPageNumber = 0;
                        TotalAssignmentNotesCount = -1;
                        if (LoadNextAssignmentNotePageCommand.CanExecute())
                        {
                            LoadNextAssignmentNotePageCommand.Execute();
                        }
                    }
                    catch (Exception ex)
                    {
                        UtilLog.Instance.Write(ex);
                    }

                }
            }
        }

        private bool isSuccessorExpandable;
        /// <summary>
        /// Successors are fetched again on every expansion, so the list shows the service's current
        /// state.
        /// </summary>
        public bool IsSuccessorExpandable
        {
            get { return isSuccessorExpandable; }
            set
            {
                SetProperty(ref isSuccessorExpandable, value);
                if (isSuccessorExpandable)
                {
                    LoadSuccessorCommand.Execute();
                }
            }
        }
        private bool isPredecessorExpandable;
        /// <summary>
        /// Predecessors are fetched again on every expansion, in the same way as successors.
        /// </summary>
        public bool IsPredecessorExpandable
        {
            get { return isPredecessorExpandable; }
            set
            {
                SetProperty(ref isPredecessorExpandable, value);
                if (isPredecessorExpandable)
                {
                    LoadPredecessorCommand.Execute();
                }
            }
        }
        #endregion
        #region CommandDeclaration
        private DelegateCommand<AssignmentAttachment> downLoadCommand;
        private DelegateCommand<string> openURICommand;
        private DelegateCommand editNavigationCommand;
        private DelegateCommand _addNoteClickCommand;

        public DelegateCommand<AssignmentAttachment> DownLoadCommand =>
            downLoadCommand ?? (downLoadCommand = new DelegateCommand<AssignmentAttachment>(DownLoadAttachment));
        public DelegateCommand<string> OpenURLCommand =>
            openURICommand ?? (openURICommand = new DelegateCommand<string>(OpenURL));
        public DelegateCommand EditNavigationCommand =>
            editNavigationCommand ?? (editNavigationCommand = new DelegateCommand(EditNavigation));
        public DelegateCommand AddNoteNavigationCommand =>
                _addNoteClickCommand ?? (_addNoteClickCommand = new DelegateCommand(ExecuteAddNoteNavigationCommand));

        private DelegateCommand<Nullable<int>> navigateToParentTicketCommand;
        public DelegateCommand<Nullable<int>> NavigateToParentTicketCommand =>
            navigateToParentTicketCommand ?? (navigateToParentTicketCommand = new DelegateCommand<Nullable<int>>(NavigateToParentTicket));

        private DelegateCommand<Nullable<int>> navigateToSuccessorPredecessorCommand;
        public DelegateCommand<Nullable<int>> NavigateToSuccessorPredecessorCommand =>
            navigateToSuccessorPredecessorCommand ?? (navigateToSuccessorPredecessorCommand = new DelegateCommand<Nullable<int>>(NavigateToSuccessorPredecessor));

        private DelegateCommand<Nullable<int>> navigateToSolutionCommand;
        public DelegateCommand<Nullable<int>> NavigateToSolutionCommand =>
            navigateToSolutionCommand ?? (navigateToSolutionCommand = new DelegateCommand<Nullable<int>>(NavigateToSolution));

        #endregion
        private bool _addNoteIsVisible;
        public bool AddNoteIsVisible
        {
            get { return _addNoteIsVisible; }
            set { SetProperty(ref _addNoteIsVisible, value); }
        }


        private bool isAttachmentsExpandable;
        /// <summary>
        /// Attachments are fetched again on every expansion through LoadAttachmentCommand.
        /// </summary>
        public bool IsAttachmentsExpandable
        {
            get { return isAttachmentsExpandable; }
            set
            {
                SetProperty(ref isAttachmentsExpandable, value);
                if (isAttachmentsExpandable)
                {
                    LoadAttachmentCommand.Execute();
                }
            }
        }


        #region Commands
        private DelegateCommand _LoadNextAssignmentNotePageCommand;
        /// <summary>
        /// Guarded by CanLoadNextAssignmentNotePage; the AssignmentNotesPageNumber setter raises
        /// CanExecuteChanged so bound buttons update after each page move.
        /// </summary>
        public DelegateCommand LoadNextAssignmentNotePageCommand
        {
            get
            {
                return _LoadNextAssignmentNotePageCommand ?? (_LoadNextAssignmentNotePageCommand
                       = new DelegateCommand(LoadNextAssignmentNotePage, CanLoadNextAssignmentNotePage));
            }
        }

        private DelegateCommand _LoadAttachmentCommand;
        public DelegateCommand LoadAttachmentCommand
        {
            get
            {
                return _LoadAttachmentCommand ?? (_LoadAttachmentCommand
                       = new DelegateCommand(GetAttachment));
            }
        }
        private DelegateCommand _LoadPredecessorCommand;
        public DelegateCommand LoadPredecessorCommand
        {
            get
            {
                return _LoadPredecessorCommand ?? (_LoadPredecessorCommand
                       = new DelegateCommand(LoadPredecessor));
            }
        }
        private DelegateCommand _LoadSuccessorCommand;
        public DelegateCommand LoadSuccessorCommand
        {
            get
            {
                return _LoadSuccessorCommand ?? (_LoadSuccessorCommand
                       = new DelegateCommand(LoadSuccessor));
            }
        }
        private DelegateCommand _LoadPreviousAssignmentNotePageCommand;
        /// <summary>
        /// Guarded by CanLoadPreviousAssignmentNotePage, so the previous button is disabled on page
        /// 1.
        /// </summary>
        public DelegateCommand LoadPreviousAssignmentNotePageCommand
        {
            get
            {
                return _LoadPreviousAssignmentNotePageCommand ?? (_LoadPreviousAssignmentNotePageCommand
                       = new DelegateCommand(LoadPreviousAssignmentNotePage, CanLoadPreviousAssignmentNotePage));
            }
        }
        private DelegateCommand<object> navigateToNoteCommand;
        public DelegateCommand<object> NavigateToNoteCommand =>
            navigateToNoteCommand ?? (navigateToNoteCommand = new DelegateCommand<object>(NavigateToNote));
        #endregion
        #region CommandsHandlers
        /// <summary>
        /// This is async void, so callers cannot await it; the 100 ms delay hands control back to
        /// the UI loop after IsBusy is set and before the blocking service call.
        /// </summary>
        public async void LoadNextAssignmentNotePage()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                // The page is fetched before the number is advanced. GetAssignmentNotes swallows
                // its own errors, so the number advances even when the fetch fails. On page 1 of
                // 12 notes, page 2 is fetched, the number becomes 2, and the label reads "2 / 3".
                GetAssignmentNotes(AssignmentNotesPageNumber + 1);
                AssignmentNotesPageNumber = AssignmentNotesPageNumber + 1;
                // The decimal cast avoids integer division, so the ceiling rounds a partial page
                // up; with 7 notes, 7 / 5 = 1.4 gives 2 pages.
                AssignmentNotesPageCount = AssignmentNotesPageNumber.ToString() + " / " + Math.Ceiling((decimal)TotalAssignmentNotesCount / RECORDLIMIT).ToString();
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Count is treated as the total across all pages, while NoteCount ends up holding only the
        /// number of notes on the fetched page. Exceptions are logged and swallowed, so callers
        /// continue as if the fetch had run.
        /// </summary>
        public void GetAssignmentNotes(int pageNumber)
        {
            try
            {
                RootAssignmentNote assignmentNote = _assignmentService.GetAssignmentDetailNotes(assignmentId, RECORDLIMIT, pageNumber);
                TotalAssignmentNotesCount = assignmentNote.Count;
                if (TotalAssignmentNotesCount == 0)
                {
                    // AssignmentNotes stays null until the first non-empty page arrives, so it is
                    // cleared in place only when it exists; clearing keeps the same bound
                    // collection instead of replacing it.
                    if (AssignmentNotes != null)
                        AssignmentNotes.Clear();
                    NoteCount = TotalAssignmentNotesCount.ToString();
                }
                else
                {
                    // A non-empty page replaces the whole collection with that page's notes
                    // instead of appending, so only one page is ever shown.
                    AssignmentNotes = new ObservableCollection<AssignmentNote>(assignmentNote.AssignmentNotes);
                    NoteCount = AssignmentNotes.Count.ToString();
                }
                IsNoteEmptyLabelVisible = (TotalAssignmentNotesCount > 0) ? false : true;
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
        }
        /// <summary>
        /// Returns true while the total is unknown, or while the pages loaded so far have not
        /// covered it. With 12 notes, page 2 gives 10 &lt; 12, which is true, and page 3 gives 15
        /// &lt; 12, which is false.
        /// </summary>
        public bool CanLoadNextAssignmentNotePage()
        {
            return (TotalAssignmentNotesCount == -1) || (AssignmentNotesPageNumber * RECORDLIMIT < TotalAssignmentNotesCount);
        }

        /// <summary>
        /// Replaces the attachments list with everything the service returns for this id. If the
        /// call throws or returns null, the ObservableCollection constructor throws, the error is
        /// logged, and the previous list and count remain.
        /// </summary>
        private async void GetAttachment()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                Attachments = new ObservableCollection<AssignmentAttachment>(_assignmentService.GetAssignmentAttachments(assignmentId, 0, 0));
                // Both the count label and the empty label come from the returned list, not from a
                // separate total.
                AttachmentCount = Attachments.Count.ToString();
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
        /// <summary>
        /// Works the same way as GetAttachment but fills Predecessors and its count and empty-label
        /// properties from the predecessor service call.
        /// </summary>
        private async void LoadPredecessor()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                Predecessors = new ObservableCollection<AssignmentDependencies>(_assignmentService.GetAssignmentPredecessors(assignmentId, 0, 0));
                PredecessorCount = Predecessors.Count.ToString();
                IsPredecessorEmptyLabelVisible = Predecessors.Count == 0 ? true : false;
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
        /// Works the same way as LoadPredecessor but for successors.
        /// </summary>
        private async void LoadSuccessor()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);
                Successors = new ObservableCollection<AssignmentDependencies>(_assignmentService.GetAssignmentSuccessors(assignmentId, 0, 0));
                SuccessorCount = Successors.Count.ToString();
                IsSuccessorEmptyLabelVisible = Successors.Count == 0 ? true : false;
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
        /// Mirrors LoadNextAssignmentNotePage: on page 3, page 2 is fetched and the number drops to
        /// 2. The number drops even if the fetch failed.
        /// </summary>
        public async void LoadPreviousAssignmentNotePage()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(100);

                GetAssignmentNotes(AssignmentNotesPageNumber - 1);

                AssignmentNotesPageNumber = AssignmentNotesPageNumber - 1;
                AssignmentNotesPageCount = AssignmentNotesPageNumber.ToString() + " / " + Math.Ceiling((decimal)TotalAssignmentNotesCount / RECORDLIMIT).ToString();

            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// Because the command is guarded here, page 0 is never requested through it.
        /// </summary>
        public bool CanLoadPreviousAssignmentNotePage()
        {
            return AssignmentNotesPageNumber > 1;
        }

        #endregion
        #region Prism Navigation
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // assignmentId is only taken from "pageAssignmentId". Without it (as when AddNotePage
            // goes back with "assignmentId"), it keeps its earlier value, which is 0 on a fresh
            // instance.
            if (parameters.ContainsKey("pageAssignmentId"))
            {
                assignmentId = int.Parse(parameters["pageAssignmentId"].ToString());
                Title = LocalizedResources.Instance.GetString("Assignment") + $" {assignmentId}";
            }
            // A zero id, either never set or unparsed, skips all loading, so the page stays empty.
            if (assignmentId > 0)
            {
                IsGeneralExpandable = true;
                GetGeneralInfo();
                RaisePropertyChanged("OnNavigatedTo");
                // Raised explicitly because SetProperty sends no notification when
                // IsGeneralExpandable was already true, as on a return visit.
                RaisePropertyChanged("IsGeneralExpandable");
            }
        }

        /// <summary>
        /// Checks storage permission first. If it is not granted, the rationale alert may appear,
        /// and then the result of the permission request replaces the status. Only a granted status
        /// downloads the file.
        /// </summary>
        private async void DownLoadAttachment(AssignmentAttachment attachment)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);

                if (status != PermissionStatus.Granted)
                {
                    // The rationale alert is shown only when the platform reports that one should
                    // be shown; the permission request follows either way.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Storage))
                    {
                        await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("NeedStorage"), LocalizedResources.Instance.GetString("OK"));
                    }

                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    status = results[Plugin.Permissions.Abstractions.Permission.Storage];
                }

                if (status == PermissionStatus.Granted)
                {
                    IsBusy = true;
                    await Task.Delay(300);
                    // A null attachment still passes the permission flow and the busy delay, but
                    // nothing is downloaded.
                    if (attachment != null)
                    {
                        // The attachment's Sequence picks the file on the service. The bytes and
                        // the file name are then handed to the platform downloader to save and
                        // open.
                        byte[] bytedata = await _assignmentService.DownloadAsync(attachment.Sequence.Value);
                        downloader.SaveandOpenFile(bytedata, attachment.FileName.Value);
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("StorageDenied"), LocalizedResources.Instance.GetString("TryLater"), LocalizedResources.Instance.GetString("OK"));
                }           
            }
            catch (Exception ex)
            {
                // Failures are only written to the console; the user sees no error, and the
                // finally block clears IsBusy even when it was never set.
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }


        private void OpenURL(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    Device.OpenUri(new UriBuilder(url).Uri);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Takes an object because the binding passes the selected item untyped; anything that is
        /// not an AssignmentNote is ignored, and navigation errors are swallowed without a log.
        /// </summary>
        public async void NavigateToNote(object objSelectedNote)
        {
            try
            {
                var noteSelected = objSelectedNote as AssignmentNote;
                if (noteSelected != null)
                {
                    NavigationParameters navParameters = new NavigationParameters();
                    navParameters.Add("pageNote", noteSelected);
                    await _navigationService.NavigateAsync("NotesPage", navParameters);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Sends "IsFirstNote" so the edit page knows whether notes exist. If the notes section is
        /// collapsed, page 1 is fetched first to find out; if it is expanded, the page already
        /// loaded decides.
        /// </summary>
        private async void EditNavigation()
        {

            NavigationParameters navigationParam = new NavigationParameters();
            navigationParam.Add("pageType", "edit");
            navigationParam.Add("assignmentId", assignmentId);
            navigationParam.Add("isLockRecord", true);
            try
            {
                if (!IsNotesExpandable)
                {
                    IsBusy = true;
                    await Task.Delay(100);

                    // Moves the shared paging state to page 1 even though the notes section stays
                    // collapsed; expanding it later resets paging again anyway.
                    AssignmentNotesPageNumber = 0;
                    TotalAssignmentNotesCount = -1;
                    GetAssignmentNotes(AssignmentNotesPageNumber + 1);
                    AssignmentNotesPageNumber = AssignmentNotesPageNumber + 1;
                }

                // Only the loaded page is inspected, which is enough to tell whether any note
                // exists, since an empty result clears the collection.
                if (AssignmentNotes != null && AssignmentNotes.Count > 0)
                {
                    navigationParam.Add("IsFirstNote", false);
                }
                else
                {
                    navigationParam.Add("IsFirstNote", true);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Note Exception: " + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
            // Navigation runs outside the try, so it happens even when the notes check failed. In
            // that case "IsFirstNote" may be missing, and a navigation error escapes this async
            // void method.
            await _navigationService.NavigateAsync("CreateAssignmentPage", navigationParam);
        }

        /// <summary>
        /// Navigates only for a positive ticket id and only when the user may view tickets;
        /// otherwise the tap does nothing.
        /// </summary>
        private async void NavigateToParentTicket(Nullable<int> objParentTicketID)
        {
            try
            {
                if (objParentTicketID.HasValue && objParentTicketID.Value > 0 && HasTicketViewPermission == true)
                {
                    await _navigationService.NavigateAsync("TicketDetailPage", new NavigationParameters(string.Format("pageTicketId={0}", objParentTicketID.Value)));
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Parent Ticket Exception: " + ex.Message);
            }
        }

        private async void NavigateToSuccessorPredecessor(Nullable<int> recordId)
        {
            try
            {
                if (recordId.HasValue && recordId.Value > 0)
                {
                    // Opens another instance of this page with the dependency's id under
                    // "pageAssignmentId", the key OnNavigatedTo reads.
                    await _navigationService.NavigateAsync("AssignmentDetailPage", new NavigationParameters(string.Format("pageAssignmentId={0}", recordId.Value)));
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Successor or Predecessor Exception: " + ex.Message);
            }
        }

        private async void NavigateToSolution(Nullable<int> objSelectedSolutionID)
        {
            try
            {
                // A missing or non-positive solution id does nothing, and navigation failures are
                // swallowed silently.
                if (objSelectedSolutionID.HasValue && objSelectedSolutionID.Value > 0)
                {
                    await _navigationService.NavigateAsync("SolutionsPage", new NavigationParameters(string.Format("pageSolutionId={0}", objSelectedSolutionID.Value)));
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Prepares the same "IsFirstNote" flag as EditNavigation before opening the add-note page,
        /// which publishes "RefreshAssignmentNote" back to this view model.
        /// </summary>
        private async void ExecuteAddNoteNavigationCommand()
        {
            NavigationParameters navigationParam = new NavigationParameters();
            // The id goes under "assignmentId", not "pageAssignmentId", so the value travels to
            // the add-note page without being the key OnNavigatedTo reads for a new id.
            navigationParam.Add("assignmentId", assignmentId);
            navigationParam.Add("IsAssignment", true);

            try
            {
                if (!IsNotesExpandable)
                {
                    IsBusy = true;
                    await Task.Delay(100);
                    AssignmentNotesPageNumber = 0;
                    TotalAssignmentNotesCount = -1;
                    GetAssignmentNotes(AssignmentNotesPageNumber + 1);
                    AssignmentNotesPageNumber = AssignmentNotesPageNumber + 1;
                }
                if (AssignmentNotes != null && AssignmentNotes.Count > 0)
                {
                    navigationParam.Add("IsFirstNote", false);
                }
                else
                {
                    navigationParam.Add("IsFirstNote", true);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Note Exception: " + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
            // As in EditNavigation, navigation happens outside the try, whether or not the notes
            // fetch succeeded.
            await NavigationService.NavigateAsync("AddNotePage", navigationParam);
        }
    }
}
