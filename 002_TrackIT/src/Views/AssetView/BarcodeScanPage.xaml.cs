/*
 * Shows a popup with a live barcode camera view and an animated scan bar, and routes the first
 * decoded value according to the scan mode passed at construction. In the default or asset-tag
 * mode, the scanned text is looked up as an asset. Several matches open a picker popup, and one
 * match either opens the create-asset page or is returned through the delegate. No match opens the
 * create-asset page with the text as a new tag. Any other mode returns the raw text through the
 * delegate. The isCancelled flag is shared by the result handler, the page lifecycle, the buttons
 * and the animation loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TrackIT.Services.Asset;
using Prism.Navigation;
using ZXing;
using Xamarin.Forms;
using TrackIT.Services.Device;
using TrackIT.ViewModels;
using TrackIT.Helpers;
using TrackIT.Extensions;
using TrackIT.Models;

namespace TrackIT.Views.AssetView
{
    public partial class BarcodeScanPage : PopupPage
    {
        public IAssetService _assetService;
        public IDeviceService _deviceService;
        public INavigationService _navigationService { get; set; }
        /// <summary>
        /// Called with the scanned text, a scan kind and an asset (or null) in asset-tag mode with
        /// one match and in every non-asset-tag mode, so callers using those modes must assign it
        /// before a result arrives.
        /// </summary>
        public CreateAssetPageViewModel.AddScanDelegate AddScanDelegate { get; internal set; }
        /// <summary>
        /// Mode string; "SerialNumber", "AssetTag" and empty are checked. Any other value, e.g.
        /// "X", shows the asset-tag title but is routed like a serial number scan.
        /// </summary>
        string scanType = string.Empty;
        public BarcodeScanPage(IAssetService assetService, INavigationService navigationService, IDeviceService deviceService, string _scanType = "")
        {
            InitializeComponent();
            _assetService = assetService;
            _navigationService = navigationService;
            _deviceService = deviceService;
            scanType = _scanType;
            // Only the exact value "SerialNumber" selects the serial number title; empty and all
            // other modes get the asset-tag title.
            if (scanType.Equals("SerialNumber"))
            {
                lblTitle.Text = LocalizedResources.Instance.GetString("Scan") + " " + LocalizedResources.Instance.GetString("SerialNumber");
            }
            else
            {
                lblTitle.Text = LocalizedResources.Instance.GetString("Scan") + " " + LocalizedResources.Instance.GetString("AssetTag");
            }
            InitScanView();
        }

        bool isCancelled;

        /// <summary>
        /// Handles the scan result when a barcode is successfully scanned.
        /// </summary>
        /// <param name="result"></param>
        public void Handle_OnScanResult(Result result)
        {
            // Stops the ShowScanning loop after its current pass; the scanner can fire several
            // results before IsScanning goes false, and only the first one is handled.
            if (isCancelled)
                return;
            isCancelled = true;
            scannerbar.CancelAnimations();

            // Posts the handling to the main thread, where the view's scanning state is changed
            // and popups and pages are navigated.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    scanView.IsScanning = false;
                    // Empty mode and "AssetTag" share the lookup path.
                    if (string.IsNullOrEmpty(scanType) || scanType.Equals("AssetTag"))
                    {
                        AssetList getAssets = _assetService.GetAsset(result.Text);
                        // The scanner popup is removed first so that the picker popup takes its
                        // place; the mode is forwarded as "AssetTag" or an empty string.
                        if (getAssets != null && getAssets.Count > 1)
                        {
                            await PopupNavigation.Instance.PopAsync();
                            if (scanType.Equals("AssetTag"))
                            {
                                await PopupNavigation.Instance.PushAsync(new MultipleScanAssetPage(getAssets, _navigationService, result.Text, "AssetTag"), true);
                            }
                            else
                            {
                                await PopupNavigation.Instance.PushAsync(new MultipleScanAssetPage(getAssets, _navigationService, result.Text,""), true);
                            }
                        }
                        else if (getAssets != null && getAssets.Count == 1)
                        {
                            await PopupNavigation.Instance.PopAsync();
                            // One match: the parameters carry the first asset's id, the asset
                            // itself and a scanned marker for the create-asset page.
                            var navigationParams = new NavigationParameters
                        {
                            {"assetId",getAssets.Asset.FirstOrDefault().AssetID.Value },
                            {"assetData",getAssets.Asset.FirstOrDefault()},
                            {"IsScanned",true}
                        };
                            // In asset-tag mode the found asset goes back to the caller through
                            // the delegate, and the navigation parameters are not used.
                            if (scanType.Equals("AssetTag"))
                            {
                                AddScanDelegate(result.Text, "AssetTagScan", getAssets.Asset.FirstOrDefault());
                            }
                            else
                            {
                                await _navigationService.NavigateAsync("CreateAssetPage", navigationParams);
                            }
                        }
                        else
                        {
                            // Null or empty lookup result: the scanned text is passed as the tag
                            // of a new asset.
                            await PopupNavigation.Instance.PopAsync();
                            if (string.IsNullOrEmpty(scanType) || scanType.Equals("AssetTag"))
                            {
                                NavigationParameters navigationParams = new NavigationParameters();
                                navigationParams.Add("AssetTag", result.Text);
                                navigationParams.Add("IsScanned", true);
                                await _navigationService.NavigateAsync("CreateAssetPage", navigationParams);
                            }
                        }
                    }
                    else
                    {
                        // The delegate receives the text before the popup is closed; no asset
                        // lookup is done in this mode.
                        AddScanDelegate(result.Text, "SerialNumScan", null);
                        await PopupNavigation.Instance.PopAsync();
                    }
                }
                catch (Exception ex)
                {
                    // Failures in lookup, navigation or the delegate are only logged, so the user
                    // sees no error message.
                    Extensions.UtilLog.Instance.Write(ex);
                }
            });
        }

        #region Method
        /// <summary>
        /// The flag must be cleared before ShowScanning starts, or its loop would exit at once.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            scanView.IsScanning = true;
            //Resume scanning after appearing
            isCancelled = false;
            ShowScanning();
        }

        /// <summary>
        /// Stops the camera and ends the bar loop so neither keeps running after the popup is gone.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            scanView.IsScanning = false;
            isCancelled = true;
            scannerbar.CancelAnimations();
        }

        private async void Handle_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private void InitScanView()
        {
            // Limits decoding to the listed formats; codes in other symbologies are not reported.
            var options = new ZXing.Mobile.MobileBarcodeScanningOptions();
            options.PossibleFormats = new List<BarcodeFormat>() { BarcodeFormat.CODE_128, BarcodeFormat.CODE_93, BarcodeFormat.CODE_39, BarcodeFormat.QR_CODE, BarcodeFormat.UPC_E, BarcodeFormat.EAN_13, BarcodeFormat.PDF_417, BarcodeFormat.AZTEC, BarcodeFormat.CODABAR, BarcodeFormat.DATA_MATRIX, BarcodeFormat.ITF, BarcodeFormat.MAXICODE, BarcodeFormat.RSS_14, BarcodeFormat.UPC_EAN_EXTENSION };
            scanView.Options = options;
            // Queues a second start of scanning on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                scanView.IsScanning = true;
            });
        }

        private void OnStartAnimationButtonClicked(object sender, EventArgs e)
        {
            isCancelled = false;
            ShowScanning();
        }

        private void OnCancelAnimationButtonClicked(object sender, EventArgs e)
        {
            isCancelled = true;
            scannerbar.CancelAnimations();
        }

        /// <summary>
        /// Each pass moves the bar down 300 units over 1000 ms and back up over 1000 ms, so one
        /// cycle takes about 2 seconds. The flag is checked only between passes, and
        /// CancelAnimations ends the translation that is currently running.
        /// </summary>
        private async void ShowScanning()
        {
            while (!isCancelled)
            {
                await scannerbar.TranslateTo(0, 300, 1000);
                await scannerbar.TranslateTo(0, 0, 1000);
            }
        }

        /// <summary>
        /// Asks for confirmation with the device name in the message. The popup closes only after
        /// the user confirms and UnRegisterDevice returns true; if it returns false, no message is
        /// shown.
        /// </summary>
        private async void UnRegister_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The confirmation is shown on the application's main page, while the success
                // message below is shown on this popup.
                if (await App.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Unregister_Confirm_Header"), string.Format(LocalizedResources.Instance.GetString("Unregister_Confirm"), Xamarin.Essentials.DeviceInfo.Name), LocalizedResources.Instance.GetString("OK"), LocalizedResources.Instance.GetString("Cancel")))
                {
                    if (_deviceService.UnRegisterDevice())
                    {
                        await this.DisplayAlert("",LocalizedResources.Instance.GetString("Unregister_Success"), LocalizedResources.Instance.GetString("OK"));
                        await PopupNavigation.Instance.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Extensions.UtilLog.Instance.Write(ex);
            }
        }
        #endregion
    }
}
