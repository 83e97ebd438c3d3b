/*
 * Asset start page with two commands: one opens the create-asset page, the other starts barcode
 * scanning. Scanning first makes sure the device is registered, registering it if needed. It then
 * checks camera access, requesting it if needed, and only then pushes BarcodeScanPage as a popup
 * with the same asset, navigation and device services.
 */
using Prism;
using Prism.Navigation;
using TrackIT.Services;
using TrackIT.Services.Asset;
using Prism.Commands;
using System;
using Prism.Services;
using TrackIT.Models;
using System.Threading.Tasks;
using Xamarin.Forms;
using TrackIT.Validation;
using TrackIT.Helpers;
using TrackIT.Services.Device;
using TrackIT.DependencyServices;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using TrackIT.Views.AssetView;

namespace TrackIT.ViewModels
{
    public class AssetManagementPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved once for the type through DependencyService and shared by all instances.
        /// </summary>
        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();

        public INavigationService _navigationService { get; set; }

        private DelegateCommand _createAssetNavigationCommand;

        public DelegateCommand CreateAssetNavigationCommand =>
            _createAssetNavigationCommand ?? (_createAssetNavigationCommand = new DelegateCommand(CreateAssetNavigation));

        private DelegateCommand navigateToScanView;
        public DelegateCommand NavigateToScanView =>
            navigateToScanView ?? (navigateToScanView = new DelegateCommand(navigateScan));

        public IAssetService _assetService;
        public IDeviceService _deviceService;

        public AssetManagementPageViewModel(INavigationService navigationService, IAssetService assetService, IDeviceService deviceService) : base(navigationService)
        {
            _navigationService = navigationService;
            _assetService = assetService;
            _deviceService = deviceService;
            Title = LocalizedResources.Instance.GetString("Asset");
        }
        public int assetId;

        /// <summary>
        /// A failure to navigate is only written to the console, and IsBusy is cleared whatever the
        /// outcome.
        /// </summary>
        async void CreateAssetNavigation()
        {
            try
            {
                await _navigationService.NavigateAsync("CreateAssetPage");
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
        async void navigateScan()
        {
            try
            {
                IsBusy = true;

                await Task.Delay(100);

                var status = _deviceService.DeviceStatus();
                // RegistrationStatus is an int on the status object, so it is compared with the
                // enum cast to int. If registration still does not succeed, the command ends with
                // no message.
                if (status.RegistrationStatus != (int)RegistrationStatus.Registered)
                {
                    status = _deviceService.RegisterDevice();
                }
                if (status.RegistrationStatus == (int)RegistrationStatus.Registered)
                {
                    var cameraAccess = await PremissionHelper.CheckCameraPermissions();

                    if (!cameraAccess)
                    {
                        cameraAccess = await PremissionHelper.RequestCameraPermissions();
                    }
                    // When camera access is still denied after the request, no popup opens and
                    // nothing is shown.
                    if (cameraAccess)
                    {
                        await PopupNavigation.Instance.PushAsync(new BarcodeScanPage(_assetService, _navigationService, _deviceService));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the device service, the permission checks or the popup are
                // logged with the method and class names and then shown in an alert.
                logger.Error(ex, null, "navigateScan", nameof(AssetManagementPageViewModel));
                await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"),ex?.Message,LocalizedResources.Instance.GetString("OK") );
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
