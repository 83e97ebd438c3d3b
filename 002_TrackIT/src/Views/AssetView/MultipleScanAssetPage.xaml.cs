/*
 * Shows the assets from a scan as a tappable list in a popup and acts on the one the user picks. A
 * tap first closes the popup. If the page was opened with the asset type "AssetTag", the chosen
 * asset is broadcast as "BindAssetTags". Otherwise the app navigates to CreateAssetPage, passing
 * the asset and flagging it as scanned.
 */
using System;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using TrackIT.Helpers;
using TrackIT.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TrackIT.Views.AssetView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleScanAssetPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public INavigationService _navigationService { get; set; }

        string scanType = string.Empty; string Result = string.Empty;
        public MultipleScanAssetPage(AssetList assetList, INavigationService navigationService, string result, string AssetType = "")
        {
            InitializeComponent();
            this._navigationService = navigationService;
            lstPickerValues.ItemsSource = assetList.Asset;

            // Fills the localized "RecordsCount" pattern with 1, the number of listed assets, and
            // the list's own Count value.
            lblResultCount.Text = string.Format(LocalizedResources.Instance.GetString("RecordsCount"), 1, assetList.Asset.Count, assetList.Count);
            lblTitle.Text = LocalizedResources.Instance.GetString("Select") + " " + LocalizedResources.Instance.GetString("Asset");
            scanType = AssetType;
            Result = result;

        }

        async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            Asset selectedAssetObj = e.Item as Asset;
            if (selectedAssetObj != null)
            {
                // The popup is removed before messaging or navigating, so the next step runs with
                // this popup already off the stack.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                // The default empty type, or any value other than "AssetTag", takes the navigation
                // branch.
                if (scanType.Equals("AssetTag"))
                {
                    Xamarin.Forms.MessagingCenter.Send(selectedAssetObj, "BindAssetTags");
                }
                else
                {
                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add("assetId", selectedAssetObj.AssetID.Value);
                    parameter.Add("assetData", selectedAssetObj);
                    parameter.Add("IsScanned", true);

                    await _navigationService.NavigateAsync("CreateAssetPage", parameter);
                }
            }
        }

        /// <summary>
        /// Closes the popup without choosing an asset.
        /// </summary>
        async void Handle_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Drops any "BindAssetTags" subscription this page holds for Asset senders whenever
            // the popup leaves the screen.
            MessagingCenter.Unsubscribe<Asset>(this, "BindAssetTags");
        }
    }
}
