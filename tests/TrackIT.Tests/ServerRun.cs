using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using HelpDeskServer;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using StandIn;
using TrackIT.ViewModels;
using TrackIT.Views;
using TrackIT.Views.PopUp;
using Xamarin.Forms;

namespace TrackIT.Tests
{
    /// <summary>
    /// The app on the Android stand-in with a help-desk server stand-in of its own on a free
    /// loopback port (IClassFixture&lt;ServerRun&gt;), and the user's sign-in steps. A class that
    /// needs other server settings derives a fixture that passes them, e.g.
    /// <c>base(new Dictionary&lt;string, string&gt; { ["HelpDesk:WebApiVersion"] = "20.19.2.0" })</c>.
    /// </summary>
    public class ServerRun : PhoneRun
    {
        public ServerRun() : this(new Dictionary<string, string>())
        {
        }

        protected ServerRun(IDictionary<string, string> settings)
        {
            Server = HelpDeskHost.StartAsync("http://127.0.0.1:0", settings).GetAwaiter().GetResult();
        }

        public HelpDeskHost Server { get; }

        /// <summary>Reads or changes what the server stored, in its gate, as the app may be calling it.</summary>
        public T WithStore<T>(Func<Store, T> work)
        {
            Server.Store.Gate.Wait();
            try
            {
                return work(Server.Store);
            }
            finally
            {
                Server.Store.Gate.Release();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Starts the app as the launcher does and signs in as the user would: the server's
        /// address on DomainUrlPage (when the app asks for it), name and password on LoginPage,
        /// the group from the group popup (the user's first when none is named), then Login.
        /// Returns HomePage once it shows TicketsPage.
        /// </summary>
        public HomePage SignIn(string userName = "jsmith", string password = "secret1", string group = null)
        {
            var page = Start();
            var login = page as LoginPage ?? EnterServerAddress((DomainUrlPage)page);
            var viewModel = EnterCredentials(login, userName, password);
            WaitUntil(() => viewModel.IsEnbleGroups && !viewModel.IsBusy, "the user's groups");
            PickGroup(group ?? viewModel.Groups.First());
            TapFooter(login);
            return WaitForHome();
        }

        /// <summary>Types the server's address on DomainUrlPage and continues to LoginPage.</summary>
        public LoginPage EnterServerAddress(DomainUrlPage page, string address = null)
        {
            ((DomainUrlPageViewModel)page.BindingContext).DomainUrl = address ?? Server.BaseAddress;
            TapFooter(page);
            return WaitFor<LoginPage>();
        }

        /// <summary>
        /// Types the user name and password and leaves the password field, which loads the
        /// user's groups.
        /// </summary>
        public LoginPageViewModel EnterCredentials(LoginPage page, string userName, string password)
        {
            var viewModel = (LoginPageViewModel)page.BindingContext;
            // The page shows before its view model hears of the navigation, which shows the group field.
            WaitUntil(() => viewModel.IsVisibleGroup, "the group field");
            viewModel.UserName = userName;
            viewModel.Password = password;
            ((ICommand)viewModel.GetGroupCommand).Execute(null);
            return viewModel;
        }

        /// <summary>Taps the group row of LoginPage and the group in the popup it opens.</summary>
        public void PickGroup(string group)
        {
            var viewModel = (LoginPageViewModel)WaitFor<LoginPage>().BindingContext;
            ((ICommand)viewModel.GroupClickCommand).Execute(null);
            TapRow<Models.Group>(WaitForPopup<GroupPopupPage>(), g => g.Code == group);
        }

        /// <summary>Waits for a T on top of the popups.</summary>
        public static T WaitForPopup<T>() where T : PopupPage
        {
            T popup = null;
            WaitUntil(() => (popup = PopupNavigation.Instance.PopupStack.LastOrDefault() as T) != null, typeof(T).Name);
            return popup;
        }

        /// <summary>
        /// Waits for the one row of the popup's list that the user looks for and for its cell (the
        /// popups fill their lists off the main thread), taps it and, unless told otherwise, waits
        /// for the popup to close.
        /// </summary>
        public static void TapRow<TRow>(PopupPage popup, Func<TRow, bool> which, bool closes = true)
        {
            var list = popup.FindByName<ListView>("lstPickerValues");
            var index = -1;
            WaitUntil(() => list.ItemsSource is IList<TRow> rows && rows.Any(which) && list.TemplatedItems.Count > (index = rows.IndexOf(rows.Single(which))), "the popup's row and its cell");
            list.NotifyRowTapped(index, null);
            if (closes)
            {
                WaitUntil(() => !PopupNavigation.Instance.PopupStack.Contains(popup), "the popup to close");
            }
        }

        /// <summary>Taps the button at the foot of DomainUrlPage or LoginPage (its template).</summary>
        public static void TapFooter(ContentPage page)
        {
            Tap(((Grid)page.Content).Children.Last(child => child is ContentView content && content.ControlTemplate != null));
        }

        /// <summary>
        /// Taps a view as the user would: its tap gesture, or that of the root of its template;
        /// a disabled view takes no taps.
        /// </summary>
        public static void Tap(View view)
        {
            if (!view.IsEnabled)
            {
                return;
            }
            var target = view.GestureRecognizers.Count > 0 ? view : (View)((IElementController)view).LogicalChildren.First();
            var tap = target.GestureRecognizers.OfType<TapGestureRecognizer>().First();
            tap.Command.Execute(tap.CommandParameter);
        }

        /// <summary>Does what the user does and waits for the alert it brings.</summary>
        public static AndroidState.Alert AlertFrom(Action action)
        {
            var shown = AndroidState.Alerts.Count;
            action();
            WaitUntil(() => AndroidState.Alerts.Count > shown, "an alert");
            return AndroidState.Alerts[shown];
        }

        /// <summary>
        /// Taps the item of HomePage's side menu that opens the named page (TicketsPage,
        /// SearchPage, AssetManagementPage, or Logout).
        /// </summary>
        public static void OpenMenu(string pageName)
        {
            var home = (HomePage)Application.Current.MainPage;
            var menu = home.Master.FindByName<ListView>("listView");
            var items = ((IEnumerable<Models.MasterPageItem>)menu.ItemsSource).ToList();
            menu.NotifyRowTapped(items.FindIndex(item => item.PageName == pageName), null);
        }

        /// <summary>Waits for HomePage showing TicketsPage, its views and list loaded.</summary>
        public HomePage WaitForHome()
        {
            var tickets = (TicketsPageViewModel)WaitFor<TicketsPage>().BindingContext;
            WaitUntil(() => tickets.Views != null && !tickets.IsBusy, "the ticket views");
            return (HomePage)Application.Current.MainPage;
        }
    }

    /// <summary>A help-desk server stand-in that answers as version 20.19.1.</summary>
    public class ServerRun_20_19_1 : ServerRun
    {
        public ServerRun_20_19_1() : base(new Dictionary<string, string> { ["HelpDesk:WebApiVersion"] = "20.19.1.0" })
        {
        }
    }

    /// <summary>A help-desk server stand-in that answers as version 20.19.2.</summary>
    public class ServerRun_20_19_2 : ServerRun
    {
        public ServerRun_20_19_2() : base(new Dictionary<string, string> { ["HelpDesk:WebApiVersion"] = "20.19.2.0" })
        {
        }
    }
}
