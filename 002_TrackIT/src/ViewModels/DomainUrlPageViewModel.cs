/*
 * Collects the server address on the first setup screen and checks it against the server's web
 * API. Only a passing address is stored, after which the user moves on to the login page. Continue
 * drives the flow: it validates input and connectivity and awaits CheckWebUrl, which requests the
 * API documentation page and records the version header. It then hands the trimmed address to
 * AuthManager. The header image follows screen orientation through a DeviceDisplay handler that is
 * attached in the constructor and detached in Destroy. OnNavigatedTo refills the field from the
 * stored "DomainUrl" preference, and Continue removes that preference after a successful check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TrackIT.DependencyServices;
using System.Net.Http;
using Newtonsoft.Json;
using TrackIT.Models;
using static System.Net.WebRequestMethods;
using System.Net;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using TrackIT.Helpers;
using Xamarin.Essentials;

namespace TrackIT.ViewModels
{
    public class DomainUrlPageViewModel : ViewModelBase
    {
        #region -- Public DelegateCommand --

        public DelegateCommand ButtonClickCommand { get; set; }
        public DelegateCommand BackClickCommand { get; set; }
        #endregion
        #region -- Public INavigationService --
        public INavigationService _navigationService { get; set; }
        #endregion

        #region ---Protected Variables---
        private string mainImageUrl;
        private string _domainUrl;
        #endregion
        #region -- Constructor --

        public DomainUrlPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            ButtonClickCommand = new DelegateCommand(Continue);
            BackClickCommand = new DelegateCommand(GoBack);
            IsEnable = true;
            IsVisibleBackKey = false;
            // The handler is attached to a static event; Destroy detaches it when the page goes.
            DeviceDisplay.ScreenMetricsChanged += OnScreenMetricsChanged;
            // The event only fires on later changes, so the first image is chosen from the current
            // orientation here.
            SetImages(DeviceDisplay.ScreenMetrics.Orientation);
        }
        #endregion
        /// <summary>
        /// Only Landscape picks the landscape image; Portrait and Unknown both fall through to the
        /// default image.
        /// </summary>
        private void SetImages(ScreenOrientation screenOrientation)
        {
            if (ScreenOrientation.Landscape==screenOrientation)
            {
                MainImageUrl = "domain_url_landscape.png";
            }
            else
            {
                MainImageUrl = "domain_url.png";
            }
        }

        private void OnScreenMetricsChanged(object sender, ScreenMetricsChangedEventArgs e)
        {
            SetImages(e.Metrics.Orientation);

        }

        public override void Destroy()
        {
            base.Destroy();
            DeviceDisplay.ScreenMetricsChanged -= OnScreenMetricsChanged;
        }
        #region -- Public properties --

        public string MainImageUrl
        {
            get { return mainImageUrl; }
            set { SetProperty(ref mainImageUrl, value); }
        }

        /// <summary>
        /// These are constant values for this step; the login view model returns "2" and false for
        /// the same properties.
        /// </summary>
        public bool IsContinueIconVisible
        {
            get { return true; }
        }

        public string PageNumber
        {
            get { return "1"; }
        }

        public string ButtonText
        {
            get { return LocalizedResources.Instance.GetString("Continue"); }
        }
        public string DomainUrl
        {
            get { return _domainUrl; }
            set { SetProperty(ref _domainUrl, value); }
        }

        // BackKey is for persistant login issue, therefore i hide the back key for this open page.
        public bool IsVisibleBackKey { get; set; }

        #endregion

        #region -- Private helpers --

        /// <summary>
        /// Runs from ButtonClickCommand. The check only runs when the field is non-empty, and the
        /// stored value is the trimmed text.
        /// </summary>
        private async void Continue()
        {
            if (!string.IsNullOrEmpty(DomainUrl))
            {
                IsBusy = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // CheckWebUrl catches its own exceptions and returns false, so network errors
                    // end in the incompatible-server alert below.
                    var webUrlResult = await CheckWebUrl();

                    if (webUrlResult)
                    {

                        // Clears the value kept for prefilling in OnNavigatedTo before the new
                        // address is stored through AuthManager.
                        Preferences.Remove("DomainUrl");
                        AuthManager.Instance.SetDomainUrl(DomainUrl.Trim());
                        await _navigationService.NavigateAsync("LoginPage");
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), "The specified URL is invalid or points to an incompatible Track-It! version. To use Track-It! mobile, the Track-It! server version must be 20.19.01.84 or higher" , LocalizedResources.Instance.GetString("OK"));
                    }
                }
                else
                {

                    IsBusy = false;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("CheckInternetConnectivity"), LocalizedResources.Instance.GetString("OK"));

                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), LocalizedResources.Instance.GetString("OK"));
            }
            // Resets the busy flag on every path, both after the alerts and after the navigation
            // has been awaited.
            IsBusy = false;
        }
        /// <summary>
        /// Starts GoBackAsync without awaiting it, so its result and any failure are not observed
        /// here.
        /// </summary>
        private void GoBack()
        {
            if (_navigationService != null)
            {
                _navigationService.GoBackAsync();
            }
        }
        /// <summary>
        /// The initializer runs once for the type, so an ILogManager implementation must be
        /// registered with DependencyService before this view model is first created.
        /// </summary>
        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
        private async Task<bool> CheckWebUrl()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(120);
                    HttpResponseMessage response = await client.GetAsync(DomainUrl.Trim() + "/webapi/swagger/ui/index");
                    // The response's request URI is checked as well as the status, so a 200 coming
                    // from some other address is rejected.
                    if (HttpStatusCode.OK == response.StatusCode && response.RequestMessage.RequestUri.OriginalString.Contains("swagger/ui/index"))
                    {
                        // Header names match case-insensitively. If the TI-WebApi-Version header
                        // is missing, FirstOrDefault yields a default pair whose Value is null,
                        // First throws, and the catch below turns that into false.
                        string webApiVersion = response.Headers.FirstOrDefault(header => header.Key.Equals("TI-WebApi-Version", StringComparison.OrdinalIgnoreCase)).Value.First();
                        AuthManager.Instance.SetWebAPIVersion(webApiVersion);
                        // After setting the webapi version, registeres the types for apisclient again
                        (Xamarin.Forms.Application.Current as App).ReregisterTypes();

                        return true;
                    }
                    else
                    {
                        logger.Trace("Could not connect to webapi: Status Code - " + response.StatusCode.ToString(), "CheckWebUrl", "DomainUrlPageViewModel"); 
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error while connecting to webapi server: ", "CheckWebUrl", "DomainUrlPageViewModel");
                return false;
            }
        }
        /// <summary>
        /// A previously saved address prefills the field; the "IsLoginPage" flag is removed only in
        /// that case.
        /// </summary>
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            var url = Preferences.Get("DomainUrl", null);
            if (url != null)
            {
                DomainUrl = url;
                Preferences.Remove("IsLoginPage");
            }

        }
        #endregion
    }
}
