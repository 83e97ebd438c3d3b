/*
 * Shows one level of a tree of asset types as a paged list and lets the user drill down or pick a
 * type. OnNavigatedTo reads the parent type id, asset id and title, then LoadAssetType fetches the
 * first page of 30. LoadNextPage appends further pages while CanLoadNextPage allows. Types with
 * children open a deeper page carrying the same asset id, while the select command announces the
 * chosen type through MessagingCenter and goes back past the selection pages.
 */
using System;
using System.Text;
using Prism.Navigation;
using System.Collections.ObjectModel;
using TrackIT.Services;
using TrackIT.Services.Asset;
using Prism.Commands;
using System.Threading.Tasks;
using Xamarin.Forms;

using TrackIT.Validation;

using TrackIT.Models;
using TrackIT.ViewModels;
using Xamarin.Essentials;
using TrackIT.Helpers;
using Rg.Plugins.Popup.Services;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using TrackIT.DependencyServices;


namespace TrackIT.ViewModels
{
    public class AssetTypeMainPageViewModel : ViewModelBase
    {
        public INavigationService _navigationService { get; set; }
        private const int PAGE_SIZE = 30;
        private int PageNumber;

        public AssetService _assetService;

        /// <summary>
        /// Both keep their last values when OnNavigatedTo lacks the matching key. parentAssetId is
        /// passed to every deeper page and back when a type is selected.
        /// </summary>
        int assetTypeId { get; set; }
        int? parentAssetId { get; set; }

        #region Asset Type
        public bool _isCategoryEmptyLabelVisible;
        public bool IsCategoryEmptyLabelVisible
        {
            get => _isCategoryEmptyLabelVisible;
            set => SetProperty(ref _isCategoryEmptyLabelVisible, value);
        }



        private AssetType _selectedAssetType;
        public AssetType SelectedAssetType
        {
            get => _selectedAssetType;
            set => SetProperty(ref _selectedAssetType, value);
        }
        private ObservableCollection<AssetType> _AssetType;
        public ObservableCollection<AssetType> AssetType
        {
            get => _AssetType;
            set => SetProperty(ref _AssetType, value);
        }
        #endregion
        #region Commands

        private DelegateCommand onClickSelectCommand;
        public DelegateCommand OnClickSelectCommand =>
            onClickSelectCommand ?? (onClickSelectCommand = new DelegateCommand(ClickSelectCommand));

        private DelegateCommand<object> selectMainAssetTypeCommand;
        public DelegateCommand<object> SelectMainAssetTypeCommand =>
          selectMainAssetTypeCommand ?? (selectMainAssetTypeCommand = new DelegateCommand<object>(MainAssetTypeCommand));

        private DelegateCommand<object> selectSecondryAssetTypeCommand;
        public DelegateCommand<object> SelectSecondryAssetTypeCommand =>
          selectSecondryAssetTypeCommand ?? (selectSecondryAssetTypeCommand = new DelegateCommand<object>(SecondryAssetTypeCommand));


        /// <summary>
        /// A value of -1 means no count has been received yet, which lets CanLoadNextPage allow the
        /// first request.
        /// </summary>
        private int TotalCount = -1;
        private DelegateCommand _LoadNextPageCommand;
        #endregion
        public AssetTypeMainPageViewModel(INavigationService navigationService, AssetService assetService) : base(navigationService)
        {
            _assetService = assetService;
            _navigationService = navigationService;
            MessagingCenter.Send(this, "OnPopup");
        }

        public DelegateCommand LoadNextPageCommand
        {
            get
            {
                if (_LoadNextPageCommand == null)
                {
                    _LoadNextPageCommand = new DelegateCommand(LoadNextPage, CanLoadNextPage);
                }

                return _LoadNextPageCommand;

            }
            set
            {
                _LoadNextPageCommand = value;
            }
        }

        /// <summary>
        /// Does nothing until a type is selected. It sends "SelectAssetType" with the type first,
        /// then waits 2000 ms before navigating back.
        /// </summary>
        async void ClickSelectCommand()
        {
            try
            {
                var assetType = SelectedAssetType;
                if (assetType != null)
                {
                    IsBusy = true;
                    MessagingCenter.Send(this, "SelectAssetType", assetType);
                    if (_navigationService != null)
                    {
                        await Task.Delay(2000);
                        NavigationParameters navigationParam = new NavigationParameters();
                        // Every level gets the asset's id from the one before it, so a new asset
                        // (0) goes back without "assetId".
                        if (parentAssetId != 0)
                        {
                            navigationParam.Add("assetId", parentAssetId);
                        }
                        // A type with no Seq_Parent goes back one page. Any other type goes back
                        // twice, and the first GoBackAsync carries no parameters, so only the page
                        // two levels back receives "assetId".
                        if (assetType.Seq_Parent == null)
                        {
                            await _navigationService.GoBackAsync(navigationParam);
                        }
                        else
                        {
                            await NavigateToMainPage();
                            await _navigationService.GoBackAsync(navigationParam);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        Task<bool> NavigateToMainPage()
        {
            return _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Only types with children navigate; a type whose Children is 0 does nothing here. The
        /// type's Type becomes the next page's title, and the asset id is carried on.
        /// </summary>
        async void MainAssetTypeCommand(object objSelectedAssetType)
        {
            var assetType = objSelectedAssetType as AssetType;
            if (assetType != null)
            {
                if (assetType.Children != 0)
                {
                    NavigationParameters navigationParam = new NavigationParameters();
                    navigationParam.Add("pageAssetTypeId", assetType.Id);
                    navigationParam.Add("pageTitle", assetType.Type);
                    navigationParam.Add("assetId", parentAssetId);
                    await _navigationService.NavigateAsync("AssetTypeSecondaryPage", navigationParam);
                }
            }
        }

        /// <summary>
        /// Unlike MainAssetTypeCommand, this passes the current Title rather than the type's name.
        /// The leading "../" makes Prism drop the current page before pushing AssetTypeDynamicPage,
        /// so deeper levels do not pile up on the stack.
        /// </summary>
        async void SecondryAssetTypeCommand(object objSelectedAssetType)
        {
            var assetType = objSelectedAssetType as AssetType;
            if (assetType != null)
            {
                if (assetType.Children != 0)
                {
                    NavigationParameters navigationParam = new NavigationParameters();
                    navigationParam.Add("pageAssetTypeId", assetType.Id);

                    navigationParam.Add("pageTitle", Title);
                    navigationParam.Add("assetId", parentAssetId);
                    await _navigationService.NavigateAsync("../AssetTypeDynamicPage", navigationParam);
                }
            }
        }
        #region overrides
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only non-empty parameters reload the list. A lower-case "pagetitle" key yields the
            // localized "Select" plus its value; otherwise the "pageTitle" value is used
            // unchanged, which is how both commands here send it.
            if (parameters.Count > 0)
            {
                Title = parameters.ContainsKey("pagetitle") ?
                    $"{LocalizedResources.Instance.GetString("Select")} {(parameters["pagetitle"]).ToString()}" : (parameters["pageTitle"]).ToString();
                assetTypeId = parameters.ContainsKey("pageAssetTypeId") ? int.Parse((parameters["pageAssetTypeId"]).ToString()) : assetTypeId;
                parentAssetId = parameters.ContainsKey("assetId") ? int.Parse((parameters["assetId"]).ToString()) : parentAssetId;
                LoadAssetType(assetTypeId);
            }
        }

        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Removes this instance's "SelectAssetType" subscription for CategoryMainPageViewModel
            // senders.
            MessagingCenter.Unsubscribe<CategoryMainPageViewModel>(this, "SelectAssetType");
        }

        /// <summary>
        /// Always restarts at page 1 and replaces the whole collection, so pages loaded earlier are
        /// dropped. The empty label shows when the first page has no items or the call throws.
        /// </summary>
        private async void LoadAssetType(int Id)
        {
            IsBusy = true;
            await Task.Delay(100);
            try
            {
                PageNumber = 1;
                var result = _assetService.GetAssetTypeById(Id, PAGE_SIZE, PageNumber);

                AssetType = new ObservableCollection<AssetType>(result.AssetTypes);
                TotalCount = result.Count;

                IsCategoryEmptyLabelVisible = AssetType.Count == 0 ? true : false;
            }
            catch (Exception ex)
            {
                #region Error
                System.Console.WriteLine("Navigating AssetType Exception " + ex.Message);
                IsCategoryEmptyLabelVisible = true;
                #endregion
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Example with TotalCount 75: after page 1, 30 &lt; 75 allows page 2; after page 2, 60
        /// &lt; 75 allows page 3; after page 3, 90 is not below 75, so loading stops.
        /// </summary>
        private bool CanLoadNextPage() => TotalCount == -1 || ((PageNumber * PAGE_SIZE) < TotalCount);

        private async void LoadNextPage()
        {
            IsBusy = true;

            await Task.Delay(100);
            try
            {
                // PageNumber goes up only after the service call returns, so a failed request
                // leaves it unchanged and the same page is requested next time.
                var result = _assetService.GetAssetTypeById(assetTypeId, PAGE_SIZE, PageNumber + 1);
                PageNumber++;
                TotalCount = result.Count;
                foreach (var item in result.AssetTypes)
                {
                    AssetType.Add(item);
                }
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
        #endregion
    }
}
