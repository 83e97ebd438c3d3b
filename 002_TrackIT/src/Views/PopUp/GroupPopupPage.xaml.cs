/*
 * Shows a popup that asks the user to pick a group. When it appears it fetches the groups for the
 * stored user name and password through the user service, adds a localized placeholder entry at
 * the top, and lists them in a list sized to fit every row. Tapping a row hands that group to
 * AddItemDelegate and closes the popup. ShowLoader and HideLoader bracket both the fetch and the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using TrackIT.Models;
using TrackIT.Services.User;
using TrackIT.ViewModels;
using TrackIT.Helpers;
using System.Collections.ObjectModel;


namespace TrackIT.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupPopupPage : PopupPage
    {
        private string Password;
        private string UserName;
        public IList<Group> Groups
        {
            get => groups;
            set { groups = value; }
        }

        private IUserService _userService;
        private IList<Group> groups;
        /// <summary>
        /// Must be set before any row is tapped, because Handle_ItemTapped invokes it without a
        /// null check.
        /// </summary>
        public  LoginPageViewModel.AddItemDelegate AddItemDelegate { get; internal set; }

        public GroupPopupPage(IUserService userService, string password, string userName)
        {
            InitializeComponent();
            this._userService = userService;
            this.Password = password;
            this.UserName = userName;
            lblTitle.Text = LocalizedResources.Instance.GetString("PleaseSelectGroup");
            lblNoRecords.IsVisible = false;
            // Dismisses popups already on the stack; the call is not awaited, so the constructor
            // returns before they finish closing.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // LoadGroups is async void, so this catch only sees exceptions thrown before its
                // first await; later failures are handled inside LoadGroups.
                LoadGroups();

            }
            catch (Exception)
            {
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back press, so the popup stays until a row is
            // tapped or OnClose runs.
            return true;
        }

        private async void LoadGroups()
        {
            try
            {
                ShowLoader();
                Groups = new List<Group>();
                var _groups = new ObservableCollection<Group>((await _userService.GetGroupsAsync(this.UserName, this.Password)).Groups);
                // The placeholder is added only when the service returned groups, so three groups
                // give four rows and an empty result leaves Groups empty.
                if (_groups.Count > 0)
                {
                    Groups.Add(new Group()
                    {
                        Code = LocalizedResources.Instance.GetString("PlaceholderSelect")
                    });
                }
                foreach (var group in _groups)
                {
                    Groups.Add(group);
                }
                if (Groups.Count > 0)
                {
                    lstPickerValues.ItemsSource = Groups;
                    // With a RowHeight of 40 and four rows the list asks for 160, enough to show
                    // every row without scrolling.
                    lstPickerValues.HeightRequest = (lstPickerValues.RowHeight * Groups.Count);
                    lblNoRecords.IsVisible = false;
                }
                else
                {
                    lstPickerValues.IsVisible = false;
                    lblNoRecords.IsVisible = true;
                }
            }
            catch (Exception)
            {
                // Any failure during the fetch, including a null response, shows the no-records
                // label instead of the list.
                lstPickerValues.IsVisible = false;
                lblNoRecords.IsVisible = true;
            }
            finally
            {
                HideLoader();
            }
        }

        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ShowLoader();
            var item = e.Item as Group;
            if (item != null)
            {
                AddItemDelegate.Invoke(item);
                // Closes the topmost popup, which is this page.
                await PopupNavigation.Instance.PopAsync();
            }
            // Runs whether or not the tapped item was a Group, so the loader never stays visible.
            HideLoader();
        }

        async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();


        }
        /// <summary>
        /// Shows the spinner and the IndicatorView overlay together; HideLoader reverses all four
        /// settings.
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
    }
}
