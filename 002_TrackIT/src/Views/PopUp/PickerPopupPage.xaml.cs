/*
 * A popup picker that fetches a paged list of lookup values from the help desk service and shows
 * them in a list headed by a placeholder entry. When a value is tapped, it passes that value to
 * the AddItem delegate and closes. LoadData runs on every appearance and replaces DisplayValues
 * with page 1. LoadNextPageCommand appends later pages for as long as CanLoadNextPage allows.
 * PageNumber and TotalCount are shared by these paths, and callers must assign AddItem before any
 * item can be tapped.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using Plugin.DeviceInfo;
using Prism.Commands;
using Prism.Services;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerPopupPage : PopupPage
    {
        /// <summary>
        /// Rows requested per service call; CanLoadNextPage multiplies it by PageNumber to decide
        /// whether rows remain.
        /// </summary>
        protected const int PAGE_SIZE = 30;
        protected int PageNumber;
        public IHelpDeskService _helpDeskService;
        private string pickerTitle;
        private bool _isLoaderBusy;
        private string lookupType;
        private ModuleSequeceEnum moduleSequece;
        private FieldSequeceEnum fieldSequece;
        private OrderBySequenceEnum orderBySequence;
        private int? filterBySequence;

        protected bool IsLookupField;
        public ObservableCollection<CustomLookup> DisplayValues { get; set; }
        /// <summary>
        /// -1 means no count has been received yet, which CanLoadNextPage treats as more pages
        /// being available.
        /// </summary>
        protected int TotalCount = -1;
        private string pageType = string.Empty;
        public PickerPopupPage(IHelpDeskService helpDeskService, string lookuptype, ModuleSequeceEnum moduleSequeceEnum, FieldSequeceEnum fieldSequeceEnum, OrderBySequenceEnum orderBySequenceEnum, int? filterBySeq = null, string page = "ticket", bool isLookup = false, string fieldDisplayName = "")
        {
            InitializeComponent();
            _helpDeskService = helpDeskService;
            lookupType = lookuptype;
            // With the default empty fieldDisplayName the title is the localized "Select" text
            // followed by a trailing space.
            lblTitle.Text = LocalizedResources.Instance.GetString("Select") + " " + fieldDisplayName;
            moduleSequece = moduleSequeceEnum;
            fieldSequece = fieldSequeceEnum;
            orderBySequence = orderBySequenceEnum;
            filterBySequence = filterBySeq;
            lblNoRecords.IsVisible = false;
            pageType = page;
            IsLookupField = isLookup;
            BindingContext = this;

            // Clears any popups already on the stack while this page is built; the call is not
            // awaited.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the popup closes only through
            // an item tap or OnClose.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                LoadData();
            }
            catch (Exception)
            {

            }
        }


        private void LoadData()
        {
            try
            {
                ShowLoader();
                // A fresh collection on each load, so reappearing restarts at page 1 instead of
                // appending to earlier rows.
                DisplayValues = new ObservableCollection<CustomLookup>();
                PaginationResult<CustomLookup> res = _helpDeskService.GetFieldSequences<CustomLookup>(moduleSequece, fieldSequece, orderBySequence, filterBySequence, PAGE_SIZE, 1, IsLookupField);
                TotalCount = res.count;
                PageNumber = 1;

                // The placeholder is added only when page 1 has results, so an empty result leaves
                // Count at 0 and shows the no-records label; it fills every display field so any
                // bound field shows the prompt.
                if (res.Results.Count > 0)
                {
                    DisplayValues.Add(new Models.CustomLookup()
                    {
                        Name = LocalizedResources.Instance.GetString("PlaceholderSelect"),
                        Code = LocalizedResources.Instance.GetString("PlaceholderSelect"),
                        PriorityId = LocalizedResources.Instance.GetString("PlaceholderSelect"),
                        FullName = LocalizedResources.Instance.GetString("PlaceholderSelect"),
                        FullTechName = LocalizedResources.Instance.GetString("PlaceholderSelect")
                    });
                }
                foreach (CustomLookup item in res.Results)
                {
                    DisplayValues.Add(item);
                }

                if (DisplayValues.Count > 0)
                {
                    lstPickerValues.ItemsSource = DisplayValues;
                    // Sizes the list to its rows, e.g. placeholder plus 30 results at a row height
                    // of 40 gives 31 × 40 = 1240.
                    lstPickerValues.HeightRequest = lstPickerValues.RowHeight * DisplayValues.Count;
                    lblNoRecords.IsVisible = false;
                }
                else
                {
                    lstPickerValues.IsVisible = false;
                    lblNoRecords.IsVisible = true;
                }
                HideLoader();
            }
            catch (Exception)
            {
                // On failure the list is hidden and the no-records label shown; the finally block
                // hides the loader either way.
                lstPickerValues.IsVisible = false;
                lblNoRecords.IsVisible = true;
            }
            finally { HideLoader(); }
        }

        DelegateCommand _LoadNextPageCommand = null;
        public DelegateCommand LoadNextPageCommand
        {
            get
            {
                // Created once; the command's CanExecute is CanLoadNextPage.
                if (_LoadNextPageCommand == null)
                    _LoadNextPageCommand = new DelegateCommand(LoadNextPage, CanLoadNextPage);

                return _LoadNextPageCommand;
            }
            set
            {
                _LoadNextPageCommand = value;
            }
        }

        public delegate void AddItemDelegate(CustomLookup customLookup);
        /// <summary>
        /// Receives the chosen value; the internal setter limits assignment to code in the same
        /// assembly.
        /// </summary>
        public AddItemDelegate AddItem { get; internal set; }

        public string PickerTitle
        {
            get { return pickerTitle; }
            set
            {
                pickerTitle = value;
            }
        }

        public bool IsLoaderBusy
        {
            get { return _isLoaderBusy; }
            set
            {
                _isLoaderBusy = value;
            }
        }

        async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            ShowLoader();
            var dataItem = e.Item as CustomLookup;
            if (dataItem != null)
            {
                // Warns only for the ticket Group field when filtered and the tapped entry is
                // unavailable with a positive Sequence.
                if (moduleSequece == ModuleSequeceEnum.Ticket && fieldSequece == FieldSequeceEnum.Group
                    && filterBySequence != null && !dataItem.Available && dataItem.Sequence > 0)
                {
                    // The localized NoReason text replaces a null or empty Reason inside the
                    // nested technician message.
                    string alertMsg = string.Format(LocalizedResources.Instance.GetString("TechnicianUnavailable"),
                           dataItem.FullTechName, string.Format(LocalizedResources.Instance.GetString("MessageFromTechnician"),
                           string.IsNullOrEmpty(dataItem.Reason) ? LocalizedResources.Instance.GetString("NoReason") : dataItem.Reason));
                    // Hidden before the alert, and choosing Cancel returns without calling
                    // AddItem, leaving the popup open.
                    HideLoader();
                    if (await App.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"),
                       alertMsg, LocalizedResources.Instance.GetString("OK"),
                       LocalizedResources.Instance.GetString("Cancel")) == false)
                        return;
                }
                AddItem(dataItem);
                await PopupNavigation.Instance.PopAsync();
            }
            // Also runs when the tapped item is not a CustomLookup, so the loader never stays on.
            HideLoader();
        }

        protected virtual bool CanLoadNextPage()
        {
            // Paging applies only to unfiltered, non-lookup lists, e.g. PageNumber 2 gives 60 < 75
            // so more loads, while PageNumber 3 gives 90, which is not below 75, so paging stops.
            return !IsLookupField && filterBySequence == null && (TotalCount == -1 || (PageNumber * PAGE_SIZE) < TotalCount);
        }


        private async void LoadNextPage()
        {
            try
            {
                ShowLoader();
                // Awaits 100 ms before the service call, which then runs synchronously.
                await Task.Delay(100);
                PaginationResult<CustomLookup> res = _helpDeskService.GetFieldSequences<CustomLookup>(moduleSequece, fieldSequece, orderBySequence,
                    filterBySequence, PAGE_SIZE, PageNumber + 1, IsLookupField);
                // Advanced only after the call returns, so a failed request leaves PageNumber
                // unchanged and the same page is requested next time.
                PageNumber = PageNumber + 1;
                TotalCount = res.count;

                foreach (CustomLookup item in res.Results)
                {
                    // Later pages are appended to the same bound collection without another
                    // placeholder.
                    DisplayValues.Add(item);
                }
                if (DisplayValues.Count > 0)
                {
                    lstPickerValues.HeightRequest = lstPickerValues.RowHeight * DisplayValues.Count;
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
        private async void OnClose(object sender, EventArgs e)
        {
            // Closing this way never calls AddItem.
            await PopupNavigation.Instance.PopAsync();
        }

        private void ShowLoader()
        {
            // The loader shows both the activity indicator and the surrounding view; IsLoaderBusy
            // is not changed here.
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
    }
}
