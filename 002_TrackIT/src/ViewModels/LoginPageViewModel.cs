/*
 * Signs a user in on the second setup screen, optionally under a group, and opens the tickets page
 * on success. OnNavigatedTo uses the "UserType" preference, defaulting to "Tech", to decide
 * whether a group is required, and prefills the user name from AuthManager. Groups come either
 * from GetGroups, which loads them for the typed credentials and picks the first, or from a popup
 * that reports its choice through AddItemDelegate. Continue authenticates off the UI thread and
 * saves user, group and login state in AuthManager. On a session conflict it asks the user and
 * retries with the override flag set.
 */
using TrackIT.Validation;
using TrackIT.Services.User;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TrackIT.Models;
using Newtonsoft.Json;
using TrackIT.Helpers;

using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using TrackIT.Views.PopUp;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;

namespace TrackIT.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        #region -- Public DelegateCommand --
        /// <summary>
        /// Takes the override flag as a string command parameter and passes it through to
        /// Authenticate.
        /// </summary>
        public DelegateCommand<string> ButtonClickCommand { get; set; }
        public DelegateCommand BackClickCommand { get; set; }

        private DelegateCommand groupClickCommand;
        public DelegateCommand GetGroupCommand { get; set; }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public DelegateCommand GroupClickCommand => groupClickCommand ?? (groupClickCommand = new DelegateCommand(ClickOnGroup));
        #endregion

        #region -- Service --
        private readonly IUserService _userService;
        #endregion

        #region -- Public INavigationService --
        public INavigationService _navigationService { get; set; }
        #endregion
        #region ---Protected Variables---
        private string mainImageUrl;

        private bool _isVisibleGroup;
        private string _userName;
        private string _password;
        private IList<string> groups;
        private string _selectedGroup;
        private bool _isEnbleGroups;
        /// <summary>
        /// Set once authentication succeeds, so exceptions thrown later in Continue, such as during
        /// navigation, no longer raise an alert.
        /// </summary>
        private bool isLoggedIn;
        #endregion

        #region -- Constructor --
        public LoginPageViewModel(INavigationService navigationService, IUserService userService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            _userService = userService;
            ButtonClickCommand = new DelegateCommand<string>(Continue);
            BackClickCommand = new DelegateCommand(GoBack);
            GetGroupCommand = new DelegateCommand(GetGroups);
            IsVisibleBackKey = true;

            DeviceDisplay.ScreenMetricsChanged += OnScreenMetricsChanged;
            // Sets the first image from the current orientation; the handler on the static event
            // is removed again in Destroy.
            SetImages(DeviceDisplay.ScreenMetrics.Orientation);
        }
        #endregion
        private void SetImages(ScreenOrientation screenOrientation)
        {
            if (ScreenOrientation.Landscape == screenOrientation)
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
        /// Constants for this step: page "2" without the continue icon, compared with "1" with the
        /// icon on the domain URL page.
        /// </summary>
        public bool IsContinueIconVisible
        {
            get { return false; }
        }

        public string PageNumber
        {
            get { return "2"; }
        }

        public string ButtonText
        {
            get { return LocalizedResources.Instance.GetString("Login"); }
        }
        public bool IsVisibleGroup
        {
            get { return _isVisibleGroup; }
            set
            {
                _isVisibleGroup = value;
                RaisePropertyChanged("IsVisibleGroup");
            }
        }
        public string UserName
        {
            get { return _userName; }
            // Spaces are stripped on every assignment, so "ab cd" is stored as "abcd". A null
            // value would make Replace throw, so callers must pass a string.
            set { SetProperty(ref _userName, value.Replace(" ", "")); }
        }
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public IList<string> Groups
        {
            get { return groups; }
            set { SetProperty(ref groups, value); }
        }
        public string SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                SetProperty(ref _selectedGroup, value);

            }
        }

        public bool IsVisibleBackKey { get; set; }

        public bool IsEnbleGroups
        {
            get { return _isEnbleGroups; }
            set { SetProperty(ref _isEnbleGroups, value); }
        }

        #endregion

        #region Overridden methods
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            IsEnable = true;
            // The group field starts disabled on each visit until groups are loaded or picked.
            IsEnbleGroups = false;
            // Users of type "Tech", and anyone with no stored type, must choose a group.
            if (Preferences.Get("UserType", "Tech") == "Tech")
            {
                IsVisibleGroup = true;
            }
            else
            {
                IsVisibleGroup = false;
            }

            if (!string.IsNullOrEmpty(AuthManager.Instance.GetUserName()))
            {
                UserName = AuthManager.Instance.GetUserName();
            }
        }
        #endregion
        #region -- Private helpers --
        /// <summary>
        /// Runs the login with isOverride "false" from the button, or "true" when retried after a
        /// session conflict. Empty credentials, a missing group while groups are shown, or no
        /// internet each end with an alert before any request is made.
        /// </summary>
        private async void Continue(string isOverride= "false")
        {
            if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password) && !IsBusy)
            {
                if (IsVisibleGroup)
                {
                    var result = validateGroup();
                    if (!result)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("PleaseSelectGroup"), LocalizedResources.Instance.GetString("OK"));
                        return;
                    }
                }

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    try
                    {
                        IsBusy = true;
                        // Authenticate runs on a thread-pool thread, so the UI is not blocked
                        // while it contacts the server.
                        var res = await Task.Run(() =>
                        {

                            return _userService.Authenticate(UserName, Password, SelectedGroup, isOverride);
                        });
                        if (res)
                        {
                            isLoggedIn = true;
                            // These AuthManager updates and the language switch happen only after
                            // Authenticate returns true.
                            AuthManager.Instance.SetUserName(UserName);  
                            AuthManager.Instance.SetGroup(SelectedGroup);
                            AuthManager.Instance.SetLoginIn(true);
                            LocalizedResources.Instance.SetLanguage();
                            NavigationParameters parameters = new NavigationParameters("pageName=TicketsPage");
                            await _navigationService.NavigateAsync("TrackIT:///HomePage/NavigationPage/TicketsPage", parameters);
                        }
                        else
                        {
                            IsBusy = false;
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("AuthenticationFailed"), LocalizedResources.Instance.GetString("OK"));
                        }
                    }
                    catch (CustomException ex)
                    {
                        // Both this handler and the general one below show the exception's
                        // message, but only while isLoggedIn is still false.
                        IsBusy = false;
                        Console.WriteLine(ex.Message);
                        if (!isLoggedIn)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex.Message, LocalizedResources.Instance.GetString("OK"));
                        }
                    }
                    catch (SessionException ex)
                    {
                        IsBusy = false;
                        Console.WriteLine(ex.Message);
                        // The server's message is HTML and is turned into plain text for the
                        // dialog. Choosing Yes starts Continue again with the override flag,
                        // without awaiting it.
                        var isYes = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("UserLoggedIn"), HtmlToStringHelper.Instance.HtmlToString(ex.Message), LocalizedResources.Instance.GetString("Yes"), LocalizedResources.Instance.GetString("No"));
                        if (isYes)
                        {
                            Continue("true");
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Console.WriteLine(ex.Message);
                        if (!isLoggedIn)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex.Message, LocalizedResources.Instance.GetString("OK"));
                        }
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
                IsBusy = false;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), LocalizedResources.Instance.GetString("OK"));
            }
        }
        /// <summary>
        /// Returns to the domain URL page with an absolute URI, which resets the stack, and drops
        /// the "UserName" preference.
        /// </summary>
        private void GoBack()
        {
            if (_navigationService != null)
            {
                _navigationService.NavigateAsync("TrackIT:///DomainUrlPage");
            }
            else
            {
                _navigationService.NavigateAsync("TrackIT:///DomainUrlPage");
            }
            Preferences.Remove("UserName");
        }

        /// <summary>
        /// Previous results are cleared first, so groups loaded for other credentials cannot stay
        /// selectable. The request needs the group field visible and both credentials filled in,
        /// and it selects the first returned group code. An empty list or any unexpected error
        /// shows the invalid-user alert, while a CustomException shows its own message.
        /// </summary>
        private async void GetGroups()
        {
            if (Groups != null)
            {
                Groups.Clear();
                SelectedGroup = null;
                IsEnbleGroups = false;
            }
            if (IsVisibleGroup && !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(UserName))
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {

                    try
                    {

                        IsBusy = true;
                        var groupRoot = await _userService.GetGroupsAsync(UserName, Password);
                        ObservableCollection<Group> Items = new ObservableCollection<Group>(groupRoot.Groups);
                        // Only the Code of each group is kept, so SelectedGroup and Authenticate
                        // work with codes.
                        Groups = Items.Select(x => x.Code).ToList();
                        if(Groups.Count > 0)
                        {
                            IsEnbleGroups = true;
                            SelectedGroup = Groups.FirstOrDefault();
                        }
                        else { await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("InValidUserMessage"), LocalizedResources.Instance.GetString("OK"));}
                    }
                    catch (CustomException ex)
                    {
                        IsBusy = false;
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex.Message, LocalizedResources.Instance.GetString("OK"));
                        
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("InValidUserMessage"), LocalizedResources.Instance.GetString("OK"));
                    }
                    finally
                    {
                        // Clears the busy flag on the success path as well.
                        IsBusy = false;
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
                IsBusy = false;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), LocalizedResources.Instance.GetString("OK"));
            }
        }


        /// <summary>
        /// True only for a non-null, non-empty SelectedGroup.
        /// </summary>
        private bool validateGroup()
        {
            if (!string.IsNullOrEmpty(SelectedGroup))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Callback signature the group popup uses to hand back the chosen group.
        /// </summary>
        public delegate void AddItemDelegate(Group group);

        /// <summary>
        /// Gives the popup the current credentials, and HandleAddItemDelegate as its
        /// AddItemDelegate callback.
        /// </summary>
        private async void ClickOnGroup()
        {
            var popUp = new GroupPopupPage(_userService, Password, UserName);
            popUp.AddItemDelegate = new AddItemDelegate(HandleAddItemDelegate);

            await PopupNavigation.Instance.PushAsync(popUp);
        }

        /// <summary>
        /// Stores the chosen code. The placeholder entry counts as no selection and disables the
        /// group field; any other value enables it.
        /// </summary>
        private void HandleAddItemDelegate(Group group)
        {
            SelectedGroup = group.Code;
            if (SelectedGroup == Resources.GenResources.PlaceholderSelect)
            {
                IsEnbleGroups = false;
            }
            else
            {
                IsEnbleGroups = true;
            }
        }

        #endregion


    }
}
