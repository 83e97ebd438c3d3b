/*
 * Drives a search screen over tickets, assignments and solutions, offering only the modules the
 * stored permissions allow the user to view. The term, mode and module the user picks feed
 * SearchCommand, and Search_Command copies them into the chosen module's ModuleSearch options. It
 * then runs SearchService.SearchAsync, replaces that module's list and shows only that list's
 * view. The LoadNext…Page commands reuse the options left by the last search and append further
 * results to the same list. Their CanLoadNext… checks compare PageLimit times PageNumber against
 * the total Count. Each path sets IsBusy around the work and refreshes the SearchCount text
 * through RecordsCount.
 */
namespace TrackIT.ViewModels
{
    using Prism.Commands;
    using Prism.Navigation;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using TrackIT.Extensions;
    using TrackIT.Helpers;
    using TrackIT.Models;
    using TrackIT.Services.HelpDesk;
    using TrackIT.Services.Search;
    using Xamarin.Forms;

    public class SearchPageViewModel : ViewModelBase
    {
        #region PRIVATE MEMBERS/VARIBLES

        //SEARCH RECORD LIMIT
        private const int RECORDLIMIT = 30;

        //SEARCH MAX CONTENT LENGTH
        private const int MAXCONTENTLENGTH = 150;

        /// <summary>
        /// Shared by Search_Command and the three LoadNext…Page methods, and set once in the
        /// constructor.
        /// </summary>
        public SearchService _SearchService;

        #endregion PRIVATE MEMBERS/VARIBLES

        #region PROPERTIES

        /// <summary>
        /// Search term, entered by the user
        /// </summary>
        private string _SearchTerm;
        /// <summary>
        /// Only a real change raises CanExecuteChanged on SearchCommand, the same as in
        /// SelectedMode and SelectedModule below. SearchCommand has no can-execute delegate, so
        /// this only makes bound controls re-query it. The Can_Search guard inside Search_Command
        /// is what stops an incomplete search.
        /// </summary>
        public string SearchTerm
        {
            get { return _SearchTerm; }
            set
            {
                if (_SearchTerm != value)
                {
                    _SearchTerm = value;
                    SearchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Search Modes with AND / OR options; displayed as ALL WORDS and ANY WORDS
        /// </summary>
        public Dictionary<string, int> SearchModes = new Dictionary<string, int>()
        {
            { LocalizedResources.Instance.GetString("AllWords"), 0},
            { LocalizedResources.Instance.GetString("AnyWords"), 1}
        };

        /// <summary>
        /// Search Modules; displayed as Ticket, Assignment and Solutions
        /// </summary>
        public Dictionary<string, int> SearchModules = new Dictionary<string, int>()
        {
            { LocalizedResources.Instance.GetString("Ticket"), (int)Module.Tickets},
            { LocalizedResources.Instance.GetString("Assignment"), (int)Module.Assignments},
            { LocalizedResources.Instance.GetString("SolutionInfo"), (int)Module.Solution}
        };

        /// <summary>
        /// Mode names for the picker, filled from the SearchModes keys in the constructor.
        /// SelectedMode must be one of these keys because SyncSearchRequestOptions indexes
        /// SearchModes with it. The localized names must differ, since the dictionary initializers
        /// add by key and a repeated key throws when the view model is created.
        /// </summary>
        public List<string> Modes { get; set; }

        /// <summary>
        /// Module names for the picker. This list starts with every SearchModules key, and the
        /// constructor removes the ones the user may not view. SearchModules itself keeps all three
        /// entries, so looking up a selected name still resolves.
        /// </summary>
        public List<string> Modules { get; set; }

        /// <summary>
        /// Search Mode (ALL WORDS / ANY WORDS) selected by the user
        /// </summary>
        private string _SelectedMode;
        public string SelectedMode
        {
            get { return _SelectedMode; }
            set
            {
                if (_SelectedMode != value)
                {
                    _SelectedMode = value;
                    SearchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Selected module to search; Ticket, Assignment or Solution
        /// </summary>
        private string _SelectedModule;
        /// <summary>
        /// Holds a localized display name, not a module id. Search_Command and
        /// SyncSearchRequestOptions map it back to an id through SearchModules.
        /// </summary>
        public string SelectedModule
        {
            get { return _SelectedModule; }
            set
            {
                if (_SelectedModule != value)
                {
                    _SelectedModule = value;
                    SearchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Collection for tickets
        /// </summary>
        private ObservableCollection<Ticket> _TicketList;
        /// <summary>
        /// Search_Command replaces this with a new collection, which SetProperty announces.
        /// LoadNextTicketPage instead adds to the current collection, so the bound list grows in
        /// place.
        /// </summary>
        public ObservableCollection<Ticket> TicketList
        {
            get { return _TicketList; }
            set { SetProperty(ref _TicketList, value); }
        }

        /// <summary>
        /// Selected Ticket Record
        /// </summary>
        public Ticket SelectedTicketRecord { get; set; }

        /// <summary>
        /// Collection for assignments
        /// </summary>
        private ObservableCollection<Assignments> _AssignmentList;
        /// <summary>
        /// Same as TicketList: replaced on each search, appended to on each page load.
        /// </summary>
        public ObservableCollection<Assignments> AssignmentList
        {
            get { return _AssignmentList; }
            set { SetProperty(ref _AssignmentList, value); }
        }

        /// <summary>
        /// Selected Assignment record
        /// </summary>
        public Assignments SelectedAssignmentRecord { get; set; }

        /// <summary>
        /// Collection for solutions
        /// </summary>
        private ObservableCollection<Solution> _SolutionList;
        /// <summary>
        /// Same as TicketList: replaced on each search, appended to on each page load.
        /// </summary>
        public ObservableCollection<Solution> SolutionList
        {
            get { return _SolutionList; }
            set { SetProperty(ref _SolutionList, value); }
        }

        /// <summary>
        /// Selected solution record
        /// </summary>
        public Solution SelectedSolutionRecord { get; set; }

        /// <summary>
        /// Boolean to enable visibility of Tikect list control
        /// </summary>
        private bool _showTicketsList;
        /// <summary>
        /// ShowModuleList clears all three visibility flags before setting one, so after a search
        /// at most one list is shown.
        /// </summary>
        public bool ShowTicketsList
        {
            get { return _showTicketsList; }
            set { SetProperty(ref _showTicketsList, value); }
        }


        /// <summary>
        /// Boolean to enable visibility of Assignment list control
        /// </summary>
        private bool _showAssignmentsList;
        public bool ShowAssignmentsList
        {
            get { return _showAssignmentsList; }
            set { SetProperty(ref _showAssignmentsList, value); }
        }

        /// <summary>
        /// Boolean to enable visibility of Solution list control
        /// </summary>
        private bool _showSolutionsList;
        public bool ShowSolutionsList
        {
            get { return _showSolutionsList; }
            set { SetProperty(ref _showSolutionsList, value); }
        }
        
        /// <summary>
        /// ModuleSearch declarations
        /// </summary>
        public ModuleSearch<Ticket> TicketModuleSearch { get; set; }

        /// <summary>
        /// Each ModuleSearch pairs a module's request options with its latest search data. The
        /// constructor builds one per module with that module's id, and the options object is
        /// reused across searches and page loads.
        /// </summary>
        public ModuleSearch<Assignments> AssignmentModuleSearch { get; set; }

        public ModuleSearch<Solution> SolutionModuleSearch { get; set; }

        /// <summary>
        /// Navigation service
        /// </summary>
        public INavigationService _navigationService { get; set; }

        #region RELAY COMMANDS

        private DelegateCommand<int?> navigateToTicketCommand;
        /// <summary>
        /// Created on first access and reused afterwards. NavigateToTicket checks the bound id, so
        /// a null or non-positive id does nothing.
        /// </summary>
        public DelegateCommand<int?> NavigateToTicketCommand
        {
            get { return navigateToTicketCommand ?? (navigateToTicketCommand = new DelegateCommand<int?>(NavigateToTicket)); }
        }

        private DelegateCommand<int?> navigateToSolutionCommand;
        public DelegateCommand<int?> NavigateToSolutionCommand
        {
            get { return navigateToSolutionCommand ?? (navigateToSolutionCommand = new DelegateCommand<int?>(NavigateToSolution)); }
        }

        private DelegateCommand<int?> navigateToAssignmentDetailCommand;
        public DelegateCommand<int?> NavigateToAssignmentDetailCommand
        {
            get { return navigateToAssignmentDetailCommand ?? (navigateToAssignmentDetailCommand = new DelegateCommand<int?>(NavigateToAssignment)); }
        }

        private DelegateCommand<object> searchCommand;
        /// <summary>
        /// Built without a can-execute delegate, unlike the page-loading commands below. Its object
        /// parameter is passed to Search_Command, which does not use it.
        /// </summary>
        public DelegateCommand<object> SearchCommand
        {
            get { return searchCommand ?? (searchCommand = new DelegateCommand<object>(Search_Command)); }
        }

        #endregion RELAY COMMANDS

        #region PAGINATION

        private DelegateCommand _LoadNextTicketPageCommand;
        /// <summary>
        /// Prism calls CanLoadNextTicketPage to decide whether this command can run. The assignment
        /// and solution commands below follow the same pattern with their own checks.
        /// </summary>
        public DelegateCommand LoadNextTicketPageCommand
        {
            get { return _LoadNextTicketPageCommand ?? (_LoadNextTicketPageCommand = new DelegateCommand(LoadNextTicketPage, CanLoadNextTicketPage)); }
        }

        private DelegateCommand _LoadNextSolutionPageCommand;
        public DelegateCommand LoadNextSolutionPageCommand
        {
            get { return _LoadNextSolutionPageCommand ?? (_LoadNextSolutionPageCommand = new DelegateCommand(LoadNextSolutionPage, CanLoadNextSolutionPage)); }
        }

        private DelegateCommand _LoadNextAssignmentPageCommand;
        public DelegateCommand LoadNextAssignmentPageCommand
        {
            get { return _LoadNextAssignmentPageCommand ?? (_LoadNextAssignmentPageCommand = new DelegateCommand(LoadNextAssignmentPage, CanLoadNextAssignmentPage)); }
        }

        #endregion PAGINATION

        #endregion PROPERTIES

        #region COMMAND DEFINITIONS

        /// <summary>
        /// True only when the term, mode and module are all non-empty. A term made only of spaces
        /// passes.
        /// </summary>
        public bool Can_Search()
        {
            return !string.IsNullOrEmpty(SearchTerm) && !string.IsNullOrEmpty(SelectedMode) && !string.IsNullOrEmpty(SelectedModule);
        }

        /// <summary>
        /// Fetches more results for the last ticket search and appends them. It does not call
        /// SyncSearchRequestOptions, so it reuses the options left in
        /// TicketModuleSearch.ModuleSearchOptions even if the user has since edited the search
        /// fields. Errors are logged, rows already added stay, and IsBusy is cleared in finally.
        /// </summary>
        public async void LoadNextTicketPage()
        {
            try
            {
                IsBusy = true;

                /*Giving some time for the activity indicator to activate
                 *wherein, all the UI elements introduce themselves with the loader
                 *and the api request happens on a back thread pool.
                 */
                await Task.Delay(100);

                //The search data results needs to be appended with the existing TicketList
                TicketModuleSearch.ModuleSearchData = _SearchService.SearchAsync<Ticket>(TicketModuleSearch.ModuleSearchOptions);
                // A null Result appends nothing. Otherwise rows are added one at a time to the
                // existing collection, so rows already shown stay.
                TicketModuleSearch.ModuleSearchData.Result?.ForEach(resultData => TicketList.Add(resultData));
                // Example: with 30 rows shown, 30 more appended and a total of 75, this gives the
                // text for records 1 to 60 of 75.
                SearchCount = RecordsCount(TicketList.Count, TicketModuleSearch.ModuleSearchData.Count);

            }
            catch(Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// More pages remain while PageLimit × PageNumber is below the total Count from the last
        /// response. With PageLimit 30 and Count 75, PageNumber 2 gives 60 &lt; 75, so the command
        /// is enabled; PageNumber 3 gives 90, so it is not.
        /// </summary>
        public bool CanLoadNextTicketPage()
        {
            return TicketModuleSearch.ModuleSearchOptions.PageLimit * TicketModuleSearch.ModuleSearchOptions.PageNumber < TicketModuleSearch.ModuleSearchData.Count;
        }

        /// <summary>
        /// Same flow as LoadNextTicketPage, using AssignmentModuleSearch and AssignmentList.
        /// </summary>
        public async void LoadNextAssignmentPage()
        {
            try
            {
                IsBusy = true;

                /*Giving some time for the activity indicator to activate
                 *wherein, all the UI elements introduce themselves with the loader
                 *and the api request happens on a back thread pool.
                 */
                await Task.Delay(100);

                //The search data results needs to be appended with the existing AssignmentList
                AssignmentModuleSearch.ModuleSearchData = _SearchService.SearchAsync<Assignments>(AssignmentModuleSearch.ModuleSearchOptions);
                AssignmentModuleSearch.ModuleSearchData.Result?.ForEach(resultData => AssignmentList.Add(resultData));
                SearchCount = RecordsCount(AssignmentList.Count, AssignmentModuleSearch.ModuleSearchData.Count);

            }
            catch(Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same test as CanLoadNextTicketPage, using the assignment options and data.
        /// </summary>
        public bool CanLoadNextAssignmentPage()
        {
            return AssignmentModuleSearch.ModuleSearchOptions.PageLimit * AssignmentModuleSearch.ModuleSearchOptions.PageNumber < AssignmentModuleSearch.ModuleSearchData.Count;
        }

        /// <summary>
        /// Same flow as LoadNextTicketPage, using SolutionModuleSearch and SolutionList.
        /// </summary>
        public async void LoadNextSolutionPage()
        {
            try
            {
                IsBusy = true;

                /*Giving some time for the activity indicator to activate
                 *wherein, all the UI elements introduce themselves with the loader
                 *and the api request happens on a back thread pool.
                 */
                await Task.Delay(100);

                //The search data results needs to be appended with the existing SolutionList
                SolutionModuleSearch.ModuleSearchData = _SearchService.SearchAsync<Solution>(SolutionModuleSearch.ModuleSearchOptions);
                SolutionModuleSearch.ModuleSearchData.Result?.ForEach(resultData => SolutionList.Add(resultData));
                SearchCount = RecordsCount(SolutionList.Count, SolutionModuleSearch.ModuleSearchData.Count);

            }
            catch(Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same test as CanLoadNextTicketPage, using the solution options and data.
        /// </summary>
        public bool CanLoadNextSolutionPage()
        {
            return SolutionModuleSearch.ModuleSearchOptions.PageLimit * SolutionModuleSearch.ModuleSearchOptions.PageNumber < SolutionModuleSearch.ModuleSearchData.Count;
        }

        private bool _isRecordEmpty;
        /// <summary>
        /// Search_Command sets this to true when the newly loaded list is empty. Page loads leave
        /// it unchanged.
        /// </summary>
        public bool IsRecordEmpty
        {
            get { return _isRecordEmpty; }
            set { this.SetProperty(ref _isRecordEmpty, value); }
        }

        private bool _hasPerformedSearch;
        /// <summary>
        /// False until the first search finishes without an exception. Nothing in this class sets
        /// it back to false after that.
        /// </summary>
        public bool HasPerformedSearch
        {
            get { return _hasPerformedSearch; }
            set { this.SetProperty(ref _hasPerformedSearch, value); }
        }

        private string _searchCount;
        /// <summary>
        /// Localized summary text, rebuilt by RecordsCount after each search or page load.
        /// </summary>
        public string SearchCount
        {
            get { return _searchCount; }
            set { this.SetProperty(ref _searchCount, value); }
        }

        /// <summary>
        /// Opens TicketDetailPage and passes the id as pageTicketId. Null or non-positive ids are
        /// ignored. Any navigation exception is swallowed without logging, unlike the search
        /// methods.
        /// </summary>
        public async void NavigateToTicket(int? objSelectedTicketID)
        {
            try
            {
                if (objSelectedTicketID.HasValue && objSelectedTicketID.Value > 0)
                {
                    await _navigationService.NavigateAsync("TicketDetailPage", new NavigationParameters(string.Format("pageTicketId={0}", objSelectedTicketID.Value)));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as NavigateToTicket, but opens AssignmentDetailPage and passes pageAssignmentId.
        /// </summary>
        public async void NavigateToAssignment(int? objSelectedAssignmentID)
        {
            try
            {
                if (objSelectedAssignmentID.HasValue && objSelectedAssignmentID.Value > 0)
                {
                    await _navigationService.NavigateAsync("AssignmentDetailPage", new NavigationParameters(string.Format("pageAssignmentId={0}", objSelectedAssignmentID.Value)));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as NavigateToTicket, but opens SolutionsPage and passes pageSolutionId.
        /// </summary>
        public async void NavigateToSolution(int? objSelectedSolutionID)
        {
            try
            {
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
        /// Runs a fresh search for the selected module. Options are synced first, which resets
        /// PageNumber to 0. The module's list is then replaced rather than appended to, so a new
        /// search never mixes with rows from earlier pages. If Can_Search fails, the early return
        /// still passes through finally, which clears IsBusy. If the search call throws, the
        /// exception is logged, the previous list stays and HasPerformedSearch is not set.
        /// </summary>
        public async void Search_Command(object serarch)
        {
            try
            {   
                if(!Can_Search())
                {
                    return;
                }
                
                IsBusy = true;
                
                /*Giving some time for the activity indicator to activate
                 *wherein, all the UI elements introduce themselves with the loader
                 *and the api request happens on a back thread pool.
                 */
                await Task.Delay(100);

                //Sync the properties to ModuleSearchRequest properties, whenever this method is called
                this.SyncSearchRequestOptions();

                // Throws KeyNotFoundException if SelectedModule is not a SearchModules key; the
                // catch below then shows its message and the search does nothing.
                int moduleId = this.SearchModules[this.SelectedModule];

                switch (moduleId)
                {
                    case (int)Module.Tickets:
                        // ShowModuleList runs before the search, so the ticket view becomes
                        // visible even if the search then throws.
                        ShowModuleList((int)Module.Tickets);
                        this.TicketModuleSearch.ModuleSearchData = _SearchService.SearchAsync<Ticket>(this.TicketModuleSearch.ModuleSearchOptions);
                        // A null Result gives an empty collection rather than null, so the empty
                        // check and the count below always have a collection to read.
                        TicketList = this.TicketModuleSearch.ModuleSearchData.Result != null
                            ? new ObservableCollection<Ticket>(this.TicketModuleSearch.ModuleSearchData.Result)
                            : new ObservableCollection<Ticket>();

                        IsRecordEmpty = TicketList.Count == 0;
                        SearchCount = RecordsCount(TicketList.Count, TicketModuleSearch.ModuleSearchData.Count);
                        break;
                    case (int)Module.Assignments:
                        ShowModuleList((int)Module.Assignments);
                        this.AssignmentModuleSearch.ModuleSearchData = _SearchService.SearchAsync<Assignments>(this.AssignmentModuleSearch.ModuleSearchOptions);
                        AssignmentList = this.AssignmentModuleSearch.ModuleSearchData.Result != null ? new ObservableCollection<Assignments>(this.AssignmentModuleSearch.ModuleSearchData.Result) : new ObservableCollection<Assignments>();

                        IsRecordEmpty = AssignmentList.Count == 0;
                        SearchCount = RecordsCount(AssignmentList.Count, AssignmentModuleSearch.ModuleSearchData.Count);
                        break;
                    case (int)Module.Solution:
                        ShowModuleList((int)Module.Solution);
                        this.SolutionModuleSearch.ModuleSearchData = _SearchService.SearchAsync<Solution>(this.SolutionModuleSearch.ModuleSearchOptions);
                        SolutionList = this.SolutionModuleSearch.ModuleSearchData.Result != null ? new ObservableCollection<Solution>(this.SolutionModuleSearch.ModuleSearchData.Result) : new ObservableCollection<Solution>();

                        IsRecordEmpty = SolutionList.Count == 0;
                        SearchCount = RecordsCount(SolutionList.Count, SolutionModuleSearch.ModuleSearchData.Count);
                        break;
                    default:
                        break;
                }
                HasPerformedSearch = true;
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

        #endregion COMMAND DEFINITIONS

        #region LITERAL METHODS

        /// <summary>
        /// The order of steps matters. The lists and ModuleSearch objects exist before any binding
        /// reads them, and Modes and Modules are filled before a selection is taken from them.
        /// Permissions prune Modules before SelectedModule takes the first remaining name.
        /// </summary>
        public SearchPageViewModel(INavigationService navigationService, SearchService searchService)
            :base(navigationService)
        {
            _SearchService = searchService;
            _navigationService = navigationService;
            TicketModuleSearch = new ModuleSearch<Ticket>((int)Module.Tickets);
            AssignmentModuleSearch = new ModuleSearch<Assignments>((int)Module.Assignments);
            SolutionModuleSearch = new ModuleSearch<Solution>((int)Module.Solution);
            TicketList = new ObservableCollection<Ticket>();
            AssignmentList = new ObservableCollection<Assignments>();
            SolutionList = new ObservableCollection<Solution>();
            this.Modes = this.SearchModes.Keys.ToList();
            this.Modules = this.SearchModules.Keys.ToList();
            // Picks the first mode name, so a mode is always selected and Can_Search depends only
            // on the term and module.
            this.SelectedMode = this.Modes[0];
            this.HasPerformedSearch = false;
            this.IsRecordEmpty = false;

            try
            {
                // .Result blocks the constructor on the database lookup. A missing permission record
                // counts as no right; if any lookup throws, the empty catch leaves every module
                // listed and none selected.
                Permission objTicketPermission = PermissionDBHelper.Instance.GetPermission((int)Module.Tickets).Result;
                Permission objAssignmentPermission = PermissionDBHelper.Instance.GetPermission((int)Module.Assignments).Result;
                Permission objSoltionPermission = PermissionDBHelper.Instance.GetPermission((int)Module.Solution).Result;
               
                if (objTicketPermission?.CanView != true)
                {
                    RemoveModuleFromModules((int)Module.Tickets);
                }
                
                if (objSoltionPermission?.CanView != true)
                {
                    RemoveModuleFromModules((int)Module.Solution);
                }
                
                if (objAssignmentPermission?.CanView != true)
                {
                    RemoveModuleFromModules((int)Module.Assignments);
                }
                // If the user may view no module, SelectedModule stays null and Search_Command
                // returns at its guard.
                if (Modules.Count > 0)
                {
                    this.SelectedModule = this.Modules[0];
                }
            }
            catch(Exception)
            {}
            
            IsBusy = false;
        }

        /// <summary>
        /// Rebuilds the selected module's request options from the current SearchTerm, SelectedMode
        /// and SelectedModule. It adds that module's field list and MAXCONTENTLENGTH and resets the
        /// page number to 0. Only the selected module's options change; the other two keep their
        /// earlier values. Both dictionary lookups throw KeyNotFoundException for a name that is
        /// not a key.
        /// </summary>
        private void SyncSearchRequestOptions()
        {
            int objSelectedModuleId = this.SearchModules[this.SelectedModule];
            var objFieldsSeq = new List<int>();
            switch(objSelectedModuleId)
            {
                case (int)Module.Tickets:
                    this.GetFields((int)Module.Tickets, ref objFieldsSeq);
                    this.CopySearchOptionsToSearchRequestOptions(_SearchTerm, this.SearchModes[this.SelectedMode], objSelectedModuleId, this.TicketModuleSearch.ModuleSearchOptions, objFieldsSeq, MAXCONTENTLENGTH, true);
                    break;
                case (int)Module.Assignments:
                    this.GetFields((int)Module.Assignments, ref objFieldsSeq);
                    this.CopySearchOptionsToSearchRequestOptions(_SearchTerm, this.SearchModes[this.SelectedMode], objSelectedModuleId, this.AssignmentModuleSearch.ModuleSearchOptions, objFieldsSeq, MAXCONTENTLENGTH, true);
                    break;
                case (int)Module.Solution:
                    this.GetFields((int)Module.Solution, ref objFieldsSeq);
                    this.CopySearchOptionsToSearchRequestOptions(_SearchTerm, this.SearchModes[this.SelectedMode], objSelectedModuleId, this.SolutionModuleSearch.ModuleSearchOptions, objFieldsSeq, MAXCONTENTLENGTH, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finds the display name mapped to moduleID and removes it from Modules only. When no
        /// entry matches, FirstOrDefault returns a default pair whose Key is null, and the
        /// IsNullOrEmpty check skips it.
        /// </summary>
        private void RemoveModuleFromModules(int moduleID)
        {
            var moduleEntry = this.SearchModules.FirstOrDefault(x => x.Value == moduleID);
            if (!string.IsNullOrEmpty(moduleEntry.Key))
            {
                this.Modules.Remove(moduleEntry.Key);
            }

        }

        /// <summary>
        /// Sets the search parameter properties to ModuleSearchRequest parameter class
        /// </summary>
        private void CopySearchOptionsToSearchRequestOptions(string term, int mode, int moduleId, SearchRequestOptions searchRequestOptions, List<int> fields = null, int maxCharLength = -1, bool resetPageNumber = false)
        {
            // On iOS only, if the term contains an opening curly quote, both curly quote forms
            // become straight double quotes. For example, “disk full” becomes "disk full". On
            // other platforms the term is sent as typed.
            if (Device.RuntimePlatform == Device.iOS && term.IndexOf('“') >= 0)
            {
                term = term.Replace("“", "\"").Replace("”", "\"");
            }
            
            //Filling out the search request with user-selected options
            searchRequestOptions.ModuleId = moduleId;
            searchRequestOptions.Term = term;
            searchRequestOptions.Mode = mode;
            // fields and maxCharLength default to null and -1 when left out.
            // SyncSearchRequestOptions always supplies both.
            searchRequestOptions.FieldsToReturn = fields;
            searchRequestOptions.MaxContentLength = maxCharLength;
            // Every request asks for RECORDLIMIT (30) rows per page, whatever the caller passes.
            searchRequestOptions.PageLimit = RECORDLIMIT;
            // SyncSearchRequestOptions always passes true, so each new search starts from page 0.
            if (resetPageNumber)
            {
                searchRequestOptions.PageNumber = 0;
            }
        }

        /// <summary>
        /// Appends the module's fixed field numbers to FieldsSeq, which SyncSearchRequestOptions
        /// then sends as FieldsToReturn: eight for tickets, nine for assignments, three for
        /// solutions. The ref parameter lets a null list be replaced with a new one. A non-null
        /// list is added to, not cleared, so passing the same list twice would repeat entries. An
        /// unknown module leaves the list unchanged.
        /// </summary>
        private void GetFields(int moduleSeq, ref List<int> FieldsSeq)
        {
            if (FieldsSeq == null)
            {
                FieldsSeq = new List<int>();
            }

            switch (moduleSeq)
            {
                case (int)Module.Tickets://Ticket
                    FieldsSeq.Add(1);
                    FieldsSeq.Add(22);
                    FieldsSeq.Add(107);
                    FieldsSeq.Add(96);
                    FieldsSeq.Add(149);
                    FieldsSeq.Add(68);
                    FieldsSeq.Add(69);
                    FieldsSeq.Add(100);
                    break;
                case (int)Module.Assignments://Assignment
                    FieldsSeq.Add(1);
                    FieldsSeq.Add(18);
                    FieldsSeq.Add(114);
                    FieldsSeq.Add(81);
                    FieldsSeq.Add(138);
                    FieldsSeq.Add(83);
                    FieldsSeq.Add(85);
                    FieldsSeq.Add(101);
                    FieldsSeq.Add(100);
                    break;
                case (int)Module.Solution://Solution
                    FieldsSeq.Add(1);
                    FieldsSeq.Add(5);
                    FieldsSeq.Add(6);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Hides all three lists first, so exactly one list is visible for a known module id. An
        /// unknown id leaves all three hidden.
        /// </summary>
        private void ShowModuleList(int moduleId)
        {
            HideAllViews();
            switch (moduleId)
            {
                case (int)Module.Tickets:
                    ShowTicketsList = true;
                    break;
                case (int)Module.Assignments:
                    ShowAssignmentsList = true;
                    break;
                case (int)Module.Solution:
                    ShowSolutionsList = true;
                    break;
                default:
                    break;
            }
        }

        private void HideAllViews()
        {
            ShowTicketsList = false;
            ShowSolutionsList = false;
            ShowAssignmentsList = false;
        }

        /// <summary>
        /// "Records {0} to {1} of Total {2}": the rows loaded so far, from the first, of the
        /// server's total.
        /// </summary>
        private static string RecordsCount(int loaded, int total)
        {
            // The first number is 1 when any rows are loaded and 0 otherwise. So 30 rows of 75
            // reads as records 1 to 30 of total 75, and an empty result reads as 0 to 0 of its
            // total.
            return string.Format(LocalizedResources.Instance.GetString("RecordsCount"), loaded > 0 ? 1 : 0, loaded, total);
        }

        #endregion LITERAL METHODS
    }
}
