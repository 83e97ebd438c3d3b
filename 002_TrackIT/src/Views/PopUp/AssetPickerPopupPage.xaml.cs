/*
 * Lets the user pick one lookup value for an asset field from a paged list in a popup. On
 * appearing it fetches the first page from the asset service, puts a placeholder entry first when
 * any rows came back, and sizes the list to its row count. An infinite-scroll behavior then
 * fetches further pages through LoadNextPageCommand while CanLoadNextPage allows it, sharing
 * PageNumber and TotalCount with the first load. Tapping an item passes it and the lookup type to
 * AddItemDelegate and closes the popup, after a confirmation first for an unavailable technician.
 */
using Rg.Plugins.Popup.Pages;
using TrackIT.Models;
using Xamarin.Forms;
using TrackIT.Helpers;
using TrackIT.Services.Asset;
using Rg.Plugins.Popup.Services;
using TrackIT.Utils;
using TrackIT.ViewModels;
using System.Threading.Tasks;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using TrackIT.Behaviors;
using System.Linq;

namespace TrackIT.Views.PopUp
{
    public partial class AssetPickerPopupPage : PopupPage
    {
        const int PAGE_SIZE = 30;
        int PageNumber;
        /// <summary>
        /// A value of -1 means no count is known yet, so CanLoadNextPage allows a load before any
        /// page has arrived.
        /// </summary>
        int TotalCount = -1;
        public IAssetService _assetService;

        string pickerTitle;
        bool _isLoaderBusy;
        DelegateCommand _LoadNextPageCommand;
        private string lookupType;
        private ModuleSequeceEnum moduleSequece;
        private AssetFieldSequeceEnum fieldSequece;
        private OrderBySequenceEnum orderBySequence;
        private int? filterBySequence;
        private bool IsLookupField;
        #region Properties
        public ObservableCollection<CustomLookup> DisplayValues { get; set; }
        public string PickerTitle
        {
            get
            {
                return pickerTitle;
            }
            set
            {
                pickerTitle = value;
            }
        }
        public bool IsLoaderBusy
        {
            get
            {
                return _isLoaderBusy;
            }
            set
            {
                _isLoaderBusy = value;
            }
        }

        public DelegateCommand LoadNextPageCommand
        {
            get
            {
                if (_LoadNextPageCommand == null)
                {
                    // Created once on first read, so the InfiniteScroll behavior in the
                    // constructor and any later reader share the same command, with
                    // CanLoadNextPage as its can-execute check.
                    _LoadNextPageCommand = new DelegateCommand(LoadNextPage, CanLoadNextPage);

                }

                return _LoadNextPageCommand;

            }
            set
            {
                _LoadNextPageCommand = value;
            }
        }


        public CreateAssetPageViewModel.AddItemDelegate AddItemDelegate { get; internal set; }

        private bool CanLoadNextPage()
        {
            // Paging applies only to non-lookup fields with no filter. Example with PAGE_SIZE 30
            // and TotalCount 75: PageNumber 2 gives 60 < 75, so more loads; PageNumber 3 gives 90,
            // so loading stops.
            return !IsLookupField && !filterBySequence.HasValue && (TotalCount == -1 || ((PageNumber) * PAGE_SIZE) < TotalCount);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Callers must set AddItemDelegate before an item is tapped, because Handle_ItemTapped
        /// invokes it without a null check.
        /// </summary>
        public AssetPickerPopupPage(IAssetService assetService, string lookuptype, ModuleSequeceEnum moduleSequeceEnum, AssetFieldSequeceEnum fieldSequeceEnum, OrderBySequenceEnum orderBySequenceEnum, int? filterBySeq = null, bool isLookup = false,string fieldDisplayName = "")
        {
            InitializeComponent();
            _assetService = assetService;
            this.lookupType = lookuptype;
            lblTitle.Text = LocalizedResources.Instance.GetString("Select") + " " + fieldDisplayName;
            this.moduleSequece = moduleSequeceEnum;
            this.fieldSequece = fieldSequeceEnum;
            this.orderBySequence = orderBySequenceEnum;
            this.filterBySequence = filterBySeq;
            lblNoRecords.IsVisible = false;
            // Reading LoadNextPageCommand here creates the command; IsLookupField is set
            // afterwards, which still works because CanLoadNextPage reads it each time it runs.
            lstPickerValues.Behaviors.Add(new InfiniteScroll() { LoadMoreCommand = LoadNextPageCommand });
            IsLookupField = isLookup;
            //Check if popup is available in the stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                //Remove from View
                PopupNavigation.Instance.PopAllAsync(true);
            }
        }
        #endregion

        #region Overriden Methods
        protected override bool OnBackButtonPressed()
        {
            //Returning true will preventing to close a PopupPage the on backbutton is pressed.
            return true;
        }
        protected override void OnAppearing()
        {

            base.OnAppearing();

            try
            {
                // Any exception from loading is swallowed here, leaving the page open.
                LoadData();
            }
            catch (Exception)
            {
            }
        }

        #region Custom Methods

        private void LoadData()
        {

            try
            {
                AIloader.IsVisible = true;
                // A new collection on each load means showing the page again restarts at page 1
                // instead of appending duplicates.
                DisplayValues = new ObservableCollection<CustomLookup>();

                // Page numbers start at 1, and the first request asks for one page of PAGE_SIZE
                // rows.
                var results = _assetService.GetFieldSequences<CustomLookup>(moduleSequece, fieldSequece, orderBySequence,filterBySequence,                  PAGE_SIZE,1, IsLookupField);
                if(results.Results.Count > 0)
                {
                    // The placeholder is added only when results exist, so an empty result reaches
                    // the no-records branch below. Its text goes into all three name properties so
                    // that whichever one the row template binds shows it.
                    DisplayValues.Add(new CustomLookup { LocationName = LocalizedResources.Instance.GetString("PlaceholderSelect"), DepartmentName = LocalizedResources.Instance.GetString("PlaceholderSelect"), FullName = LocalizedResources.Instance.GetString("PlaceholderSelect") });
                }
                // The placeholder is not part of this server-side count, so paging math stays in
                // service rows.
                TotalCount = results.count;
                PageNumber = 1;
                foreach (var item in results.Results)
                {
                    DisplayValues.Add(item);
                }
                if (DisplayValues.Count > 0)
                {
                    lstPickerValues.ItemsSource = DisplayValues;
                    // The list grows to fit every row, for example 31 rows (placeholder plus 30)
                    // at a row height of 40 gives 1240.
                    lstPickerValues.HeightRequest = lstPickerValues.RowHeight * DisplayValues.Count;
                    lblNoRecords.IsVisible = false;
                }
                else
                {
                    lstPickerValues.IsVisible = false;
                    lblNoRecords.IsVisible = true;
                }
                AIloader.IsVisible = false;

            }
            catch (Exception)
            {
                // A failed load shows the no-records label in place of the list.
                lstPickerValues.IsVisible = false;
                lblNoRecords.IsVisible = true;
                AIloader.IsVisible = false;
            }
            finally
            {
                AIloader.IsVisible = false;
            }
        }

        private async void LoadNextPage()
        {
            try
            {
                AIloader.IsVisible = true;
                // The short delay gives the loader a chance to render before the synchronous
                // service call.
                await Task.Delay(100);
                var results = _assetService.GetFieldSequences<CustomLookup>(moduleSequece, fieldSequece, orderBySequence, filterBySequence, PAGE_SIZE, PageNumber + 1, IsLookupField);
                // PageNumber advances only after the call returns, so a failed call requests the
                // same page again on the next scroll.
                PageNumber += 1;
                TotalCount = results.count;
                foreach (var item in results.Results)
                {
                    DisplayValues.Add(item);
                }               

                if (DisplayValues.Count > 0)
                {
                    // The height is recalculated so the grown list shows all its rows.
                    lstPickerValues.HeightRequest = lstPickerValues.RowHeight * DisplayValues.Count;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                AIloader.IsVisible = false;
            }
        }
        #endregion

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            var dataItem = e.Item as CustomLookup;
            if (dataItem != null)
            {
                // The confirmation applies only to the filtered asset Group field when the tapped
                // entry is marked unavailable; choosing Cancel keeps the popup open with nothing
                // selected.
                if (moduleSequece == ModuleSequeceEnum.Asset && fieldSequece == AssetFieldSequeceEnum.Group && filterBySequence.HasValue && !dataItem.Available)
                {
                    // Without a reason, the message gets an empty string in the reason slot.
                    var reasonText = string.IsNullOrEmpty(dataItem.Reason) ? "" : string.Format(LocalizedResources.Instance.GetString("MessageFromTechnician"), dataItem.Reason);
                    var message = string.Format(LocalizedResources.Instance.GetString("TechnicianUnavailable"), dataItem.FullTechName, reasonText);
                    var proceed = await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), message, LocalizedResources.Instance.GetString("OK"), LocalizedResources.Instance.GetString("Cancel"));
                    if (!proceed)
                    {
                        return;
                    }
                }
                // The selection is passed back before the popup is removed.
                AddItemDelegate(dataItem, lookupType);
                await PopupNavigation.Instance.PopAsync(true);

            }
        }

        async void OnClose(System.Object sender, System.EventArgs e)
        {
            // Closes the popup without passing back any selection.
            await PopupNavigation.Instance.PopAsync(true);
        }
        #endregion
    }
}
