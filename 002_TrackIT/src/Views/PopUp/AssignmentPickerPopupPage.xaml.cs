/*
 * Shows a popup list of assignment field values, loaded page by page from IAssignmentService, and
 * passes the tapped entry back through AddAssignmentHandler. The constructor stores the query
 * parameters and attaches an infinite-scroll behavior to the paging command. OnAppearing calls
 * LoadData, which fetches page 1, puts a placeholder entry first and records TotalCount.
 * LoadNextPage then appends further pages while CanLoadNextPage allows, so PageNumber and
 * TotalCount are shared between these methods. AddAssignmentHandler must be set before an item is
 * tapped, because it is invoked without a null check.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Commands;
using Rg.Plugins.Popup.Services;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.AssignmentOperation;
using TrackIT.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class AssignmentPickerPopupPage
    {
        #region Private Declarations
        /// <summary>
        /// Number of records requested per service call; together with PageNumber it decides
        /// whether more pages remain.
        /// </summary>
        protected const int PAGE_SIZE = 30;
        /// <summary>
        /// Count of pages loaded so far: LoadData resets it to 1 and LoadNextPage increments it
        /// after each fetch.
        /// </summary>
        protected int PageNumber;
        #endregion

        #region Public Declarations
        public IAssignmentService _assignmentService;
        /// <summary>
        /// LoadData replaces this collection each time; when results exist, index 0 holds the
        /// placeholder, so Count is one more than the number of fetched records.
        /// </summary>
        public ObservableCollection<CustomLookup> DisplayValues { get; set; }
        #endregion

        #region Bindable Properties
        private string pickerTitle;
        public string PickerTitle
        {
            get => this.pickerTitle;
            set => this.pickerTitle = value; 
        }
        
        private bool _isLoaderBusy;
        public bool IsLoaderBusy
        {
            get { return _isLoaderBusy; }
            set { _isLoaderBusy = value; }
        }

        private DelegateCommand _LoadNextAssignmentPageCommand;

        public DelegateCommand LoadNextAssignmentPageCommand
        {
            get
            {
                // Created lazily and reused; the constructor reads this property for the scroll
                // behavior, so the instance exists from construction on.
                if (_LoadNextAssignmentPageCommand == null)
                {
                    _LoadNextAssignmentPageCommand = new DelegateCommand(this.LoadNextPage, CanLoadNextPage);
                }
                return _LoadNextAssignmentPageCommand;
            }
            set
            {
                _LoadNextAssignmentPageCommand = value;
            }
        }
        #endregion

        #region Delegates
        public delegate void AddAssignmentDelegate(CustomLookup customLookup);
        /// <summary>
        /// Receives the chosen item from Handle_ItemTapped just before the popup closes.
        /// </summary>
        public AddAssignmentDelegate AddAssignmentHandler;
        #endregion

        #region Constructor
        public AssignmentPickerPopupPage(IAssignmentService assignmentService ,string lookuptype, ModuleSequeceEnum moduleSequeceEnum, AssignmentFieldSequeceEnum fieldSequeceEnum,
            OrderBySequenceEnum orderBySequenceEnum , int? filterBySeq = null, bool isLookup = false ,string fieldDisplayName = "")
        {
            InitializeComponent();
            _assignmentService = assignmentService;
            lookupType = lookuptype;
            // With the default empty fieldDisplayName, the title is the localized "Select"
            // followed by a trailing space.
            lblTitle.Text = LocalizedResources.Instance.GetString("Select") + " " + fieldDisplayName;
            moduleSequece = moduleSequeceEnum;
            fieldSequece = fieldSequeceEnum;
            orderBySequence = orderBySequenceEnum;
            filterBySequence = filterBySeq;
            lblNoRecords.IsVisible = false;
            // The behavior is given the paging command, whose can-execute check is
            // CanLoadNextPage.
            lstPickerValues.Behaviors.Add(new Behaviors.InfiniteScroll { LoadMoreCommand = this.LoadNextAssignmentPageCommand });
            IsLookupField = isLookup;
            // Any popups already on the stack are dismissed; the task is discarded, so
            // construction does not wait for it.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                //The stack is not empty!
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
            }
        }


        #endregion

        #region Protect Method

        protected virtual bool CanLoadNextPage()
        {
            // Paging applies only to unfiltered, non-lookup queries, and TotalCount -1 means
            // unknown, which allows paging. Example: with TotalCount 75, PageNumber 1 gives 30<75
            // and PageNumber 2 gives 60<75, but PageNumber 3 gives 90<75, false, so three pages
            // load.
            return (!IsLookupField && !filterBySequence.HasValue && (TotalCount == -1 || PageNumber * PAGE_SIZE < TotalCount));
        }

        #endregion


        #region OnBackButtonPressed
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the popup closes only through
            // OnClose or a selection.
            return true;
        }
        #endregion

        #region On Appearing
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Runs on every appearance, rebuilding the list and resetting PageNumber;
                // exceptions are ignored here.
                this.LoadData();
            }
            catch (Exception)
            {
            }
        }



        #endregion

        #region Private Methods

        private void LoadData()
        {
            try
            {
                ShowLoader();
                this.DisplayValues = new ObservableCollection<CustomLookup>();
                var items = this._assignmentService.GetFieldSequences<CustomLookup>(moduleSequece, fieldSequece, orderBySequence, filterBySequence, AssignmentPickerPopupPage.PAGE_SIZE, 1, IsLookupField);
                // The placeholder is added only when page 1 has records, so an empty result leaves
                // DisplayValues empty and shows the no-records label.
                if (items.Results.Count > 0)
                {
                    this.DisplayValues.Add(new CustomLookup { Name = LocalizedResources.Instance.GetString("PlaceholderSelect"), Code = LocalizedResources.Instance.GetString("PlaceholderSelect"), PriorityId = LocalizedResources.Instance.GetString("PlaceholderSelect"), FullName = LocalizedResources.Instance.GetString("PlaceholderSelect"), FullTechName = LocalizedResources.Instance.GetString("PlaceholderSelect") });
                }
                TotalCount = items.count;
                PageNumber = 1;
                foreach (CustomLookup recommendation in items.Results)
                {
                    DisplayValues.Add(recommendation);
                }

                if (this.DisplayValues.Count > 0)
                {
                    this.lstPickerValues.ItemsSource = DisplayValues;
                    // Sizes the list to its rows so it grows with content; for example, RowHeight
                    // 40 with the placeholder plus 30 items gives 1240.
                    this.lstPickerValues.HeightRequest = lstPickerValues.RowHeight * DisplayValues.Count;
                    this.lblNoRecords.IsVisible = false;
                }
                else
                {
                    this.lstPickerValues.IsVisible = false;
                    this.lblNoRecords.IsVisible = true;
                }
                HideLoader();
            }
            catch (Exception)
            {
                // Any failure while loading is shown as having no records.
                this.lstPickerValues.IsVisible = false;
                this.lblNoRecords.IsVisible = true;
               
            }
            finally
            {
                HideLoader();
            }
        }

        /// <summary>
        /// -1 means the total is not yet known; the service count overwrites it after each fetch.
        /// </summary>
        protected int TotalCount = -1;
        private ModuleSequeceEnum moduleSequece;
        private AssignmentFieldSequeceEnum fieldSequece;
        private OrderBySequenceEnum orderBySequence;
        private int? filterBySequence ;
        private string lookupType;
        protected bool IsLookupField;

        /// <summary>
        /// Fetches page PageNumber + 1 and appends it to the existing list without another
        /// placeholder.
        /// </summary>
        private async void LoadNextPage()
        {
            try
            {
                ShowLoader();
                // Waits 100 ms after showing the loader before making the synchronous service
                // call.
                await Task.Delay(100);
                var results = this._assignmentService.GetFieldSequences<CustomLookup>(moduleSequece, fieldSequece, orderBySequence, filterBySequence, AssignmentPickerPopupPage.PAGE_SIZE, PageNumber + 1, IsLookupField);
                // Incremented only after the call returns, so if the call throws, PageNumber stays
                // the same and the same page is requested next time.
                PageNumber++;
                TotalCount = results.count;

                foreach (CustomLookup recommendation in results.Results)
                {
                    DisplayValues.Add(recommendation);
                }
                if (this.DisplayValues.Count > 0)
                {
                    // Re-sizes the list to cover the appended rows.
                    this.lstPickerValues.HeightRequest = lstPickerValues.RowHeight * DisplayValues.Count;
                }
               
            }
            catch (Exception)
            {

            }
            finally
            {
                HideLoader();
            }

        }

        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ShowLoader();
            var dataItem = e.Item as CustomLookup;
            if (dataItem != null)
            {
                // The confirmation appears only for the assignment Group field on a filtered
                // query, when the tapped item is unavailable and has a positive Sequence.
                if (moduleSequece == ModuleSequeceEnum.Assignment && fieldSequece == AssignmentFieldSequeceEnum.Group &&
                    filterBySequence != null &&
                    dataItem.Available == false && dataItem.Sequence > 0)
                {
                    var messageReason =
                        string.Format(
                            LocalizedResources.Instance.GetString("TechnicianUnavailable"),
                            dataItem.FullTechName,
                            string.Format(LocalizedResources.Instance.GetString("MessageFromTechnician"),
                                (string.IsNullOrEmpty(dataItem.Reason)) ? LocalizedResources.Instance.GetString("NoReason") : dataItem.Reason));

                    // The loader is hidden first so it does not cover the alert.
                    this.HideLoader();
                    // DisplayAlert returns false for Cancel; the method then returns without a
                    // selection and the popup stays open.
                    if (!await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), messageReason,
                        LocalizedResources.Instance.GetString("OK"), LocalizedResources.Instance.GetString("Cancel")))
                    {
                        return;
                    }
                    
                }
                // The caller receives the item before the popup is popped.
                AddAssignmentHandler(dataItem);
                await PopupNavigation.Instance.PopAsync();
                this.HideLoader();
            }
            
        }

        private async void OnClose(object sender, EventArgs e)
        {
            // Closes without invoking AddAssignmentHandler, so nothing is selected.
            await PopupNavigation.Instance.PopAsync();
        }

        #endregion

        #region Loader Methods
        /// <summary>
        /// The indicator and its overlay view are always toggled together; HideLoader reverses
        /// every setting made here.
        /// </summary>
        private void ShowLoader()
        {
            ActivityIndicator.IsEnabled = true;
            ActivityIndicator.IsRunning = true;
            ActivityIndicator.IsVisible = true;
            IndicatorView.IsVisible = true;
        }

        private void HideLoader()
        {
            ActivityIndicator.IsEnabled = false;
            ActivityIndicator.IsRunning = false;
            ActivityIndicator.IsVisible = false;
            IndicatorView.IsVisible = false;
        }
        #endregion
    }
}
