/*
 * Builds the side menu of the main shell and routes each menu pick either to a detail page or to
 * logout. On construction it synchronously replaces the locally stored permissions with those from
 * the help desk service. It then creates the menu from MasterPages, even if that refresh failed.
 * OnNavigatedTo marks the item named by the "pageName" parameter, which the login flow sends as
 * TicketsPage. NavigateCommand acts on whichever item is currently selected.
 */
using System;
using System.Linq;
using Prism.Commands;
using System.Collections.Generic;
using Prism.Navigation;
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.DependencyServices;
using TrackIT.Helpers;
using TrackIT.Services.User;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TrackIT.ViewModels
{
    public class HomePageViewModel : ViewModelBase
    {
        #region Properties 

        public INavigationService _navigationService { get; set; }
        public IHelpDeskService _helpDeskService;
        private readonly IUserService _userService;
        List<MasterPageItem> menuList;

        public MasterPages _masterPages;
        private MasterPageItem _selectedMenuItem;
        #endregion
        #region Bindings
        public List<MasterPageItem> MenuList
        {
            get { return menuList; }
            set
            {
                SetProperty(ref menuList, value);
                RaisePropertyChanged("MenuList");
            }
        }

        /// <summary>
        /// Name and Email are read once when the view model is built; they raise no change
        /// notification, so later changes in AuthManager do not reach the view.
        /// </summary>
        public string Name { get; set; } = AuthManager.Instance.GetFullName();
        public string Email { get; set; } = AuthManager.Instance.GetEmail();
        public string VersionNumber { get; set; }

        public string ProfileImage { get; set; } = "profile_default_pic.png";
        #endregion
        #region Commands
        public DelegateCommand NavigateCommand { get; private set; }
        #endregion


        public HomePageViewModel(INavigationService navigationService, IHelpDeskService helpDeskService, IUserService userService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            _helpDeskService = helpDeskService;
            _userService = userService;
            SetModulesPermission();
            NavigateCommand = new DelegateCommand(Navigate);
            VersionNumber = AppInfo.VersionString;

        }
        /// <summary>
        /// Moves the IsSelected flag from the previous item to the new one. A null value that
        /// differs from the current item is dereferenced, so callers must pass an existing item.
        /// </summary>
        public MasterPageItem SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            set
            {

                if (_selectedMenuItem != value)
                {
                    if (_selectedMenuItem != null)
                        _selectedMenuItem.IsSelected = false;
                    value.IsSelected = true;
                    _selectedMenuItem = value;
                    RaisePropertyChanged("SelectedMenuItem");
                }
            }
        }

        /// <summary>
        /// Any item whose PageName contains "Logout" ends the session instead of navigating. Other
        /// items navigate relatively, so "TicketsPage" becomes "NavigationPage/TicketsPage" inside
        /// the current shell.
        /// </summary>
        private async void Navigate()
        {
            try
            {
                if (SelectedMenuItem.PageName.Contains("Logout"))
                {
                    try
                    {
                        // Failures of the service logout are swallowed, so the local logout in
                        // finally still runs.
                        _userService.Logout();

                    }
                    catch (Exception) { }
                    finally
                    {
                        // The predicate clears IsSelected on each item named "Logout" and returns
                        // false every time, so the whole list is walked and nothing is returned.
                        _masterPages.MenuList.Where(x => x.PageName == "Logout").FirstOrDefault(i => i.IsSelected = false);
                        AuthManager.Instance.LogOut();
                    }
                    return;
                }
                await _navigationService.NavigateAsync("NavigationPage/" + SelectedMenuItem.PageName);

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SetPermission method" + ex.Message);
            }
        }

        //USING THIS CODE WE CAN GET SERVICE TO FETCH THE PERMISSION
        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
        /// <summary>
        /// Deletes the existing rows only when there are some, then saves each fetched permission,
        /// blocking on every database task. A failure anywhere is logged, and the menu is still
        /// built in finally.
        /// </summary>
        private void SetModulesPermission()
        {
            try
            {
                var permissionList = _helpDeskService.GetPermissions();
                if (PermissionDBHelper.Instance.GetAllPermission().Result.Count > 0)
                {
                    PermissionDBHelper.Instance.DeletePermission().Wait();
                }
                foreach (var permission in permissionList.Permissions)
                {
                    PermissionDBHelper.Instance.SavePermission(permission).Wait();
                }

            }
            catch(Exception ex)
            {
                logger.Error(ex, "Error while fetching and setting permissions.", "SetModulesPermission", "HomePageViewModel"); 
            }
            finally
            {
                _masterPages = new MasterPages();
                MenuList = new List<MasterPageItem>();
                MenuList = _masterPages.MenuList;
            }
        }
        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only the "pageName" key is read, and its value must match a menu item's PageName; an
            // empty parameter set leaves the selection as it was.
            if (parameters.Count > 0)
            {
                var PageName = parameters["pageName"].ToString();
                SelectedMenuItem = _masterPages.MenuList.FirstOrDefault(x => x.PageName == PageName);
            }
        }

    }
}
