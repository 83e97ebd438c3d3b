/*
 * Tests signed-in behaviour against a served help-desk store, each class with its own ServerRun
 * fixture. They cover the side menu built from permissions, sign-out, a restart that picks view
 * models by server version, and token refresh. Each test changes the store through WithStore, then
 * restarts or navigates so the app reads the change. It checks both the app's state and what the
 * store recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prism.Mvvm;
using TrackIT.Helpers;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// HomePage's side menu: the user, the items the server's permissions allow, their pages.
    /// </summary>
    public class HomeMenuTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public HomeMenuTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void MenuShowsTheUserFollowsPermissionsAndOpensPages()
        {
            // Signs in as a named account, so the menu's name and email come from that account.
            var home = run.SignIn("alee", "secret3");
            var viewModel = (HomePageViewModel)home.BindingContext;
            // Menu page names are captured now, before the store changes below alter what later
            // starts show.
            var items = viewModel.MenuList.Select(item => item.PageName).ToList();
            var shown = new List<Page>();
            foreach (var pageName in new[] { "SearchPage", "AssetManagementPage", "TicketsPage" })
            {
                ServerRun.OpenMenu(pageName);
                // Each opened page is awaited by its type name; the assertions later check that
                // each one sits inside a NavigationPage.
                shown.Add(run.WaitFor(page => page.GetType().Name == pageName, pageName));
            }
            // Clearing the modify right on this permission record removes the asset entry after
            // the next start, as the restarted menu shows.
            run.WithStore(store => store.Permissions.Single(p => p.ModuleId == 139).CanModify = false);

            // Restarting makes the app build a new HomePage view model from the changed
            // permissions.
            run.Start();
            var restarted = (HomePageViewModel)run.WaitForHome().BindingContext;
            // A server that holds no ticket and assignment permission records: no help-desk entry.
            run.WithStore(store => store.Permissions.RemoveAll(p => p.ModuleId == 24 || p.ModuleId == 27));
            run.Start();
            var restricted = (HomePageViewModel)run.WaitForHome().BindingContext;

            Assert.Equal(("Anna Lee", "anna.lee@example.com"), (viewModel.Name, viewModel.Email));
            // TicketsPage comes first and Logout last, whatever order the pages were opened in.
            Assert.Equal(new[] { "TicketsPage", "SearchPage", "AssetManagementPage", "Logout" }, items);
            Assert.All(shown, page => Assert.IsType<NavigationPage>(page.Parent));
            Assert.Equal(new[] { "TicketsPage", "SearchPage", "Logout" }, restarted.MenuList.Select(item => item.PageName));
            Assert.Equal(new[] { "SearchPage", "Logout" }, restricted.MenuList.Select(item => item.PageName));
        }
    }

    /// <summary>
    /// Sign-out from the menu: the server's session ends, the stored sign-in goes, LoginPage shows.
    /// </summary>
    public class SignOutTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public SignOutTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void SignOutEndsTheSessionAndShowsLoginPage()
        {
            run.SignIn();
            ServerRun.OpenMenu("SearchPage");
            run.WaitFor<SearchPage>();

            // Logout is opened from the menu in the same way as a page.
            ServerRun.OpenMenu("Logout");
            var login = (LoginPageViewModel)run.WaitFor<LoginPage>().BindingContext;
            // The login page fills the user name after it shows, so it is awaited before the
            // stored state is checked.
            PhoneRun.WaitUntil(() => login.UserName != null, "the user name");

            Assert.Empty(run.WithStore(store => store.Sessions.ToList()));
            Assert.False(Preferences.ContainsKey("IsLogin"));
            Assert.Null(SecureStorage.GetAsync("Token").Result);
            // The remembered user name is shown upper-cased.
            Assert.Equal("JSMITH", login.UserName);
        }
    }

    /// <summary>
    /// A restart while signed in opens HomePage and TicketsPage with the server version's view
    /// models.
    /// </summary>
    public class RestartTests : IClassFixture<RestartTests.Version2Run>
    {
        private readonly ServerRun run;

        public RestartTests(Version2Run run)
        {
            this.run = run;
        }

        [Fact]
        public void RestartOpensHomeWithTheServerVersionsViewModels()
        {
            run.SignIn();
            // The session's token is kept so the test can show that the restart reuses it rather
            // than signing in again.
            var session = run.WithStore(store => store.Sessions.Single().AccessToken);
            // A new process knows only the naming convention.
            ViewModelLocationProvider.Register<CreateTicketPage, CreateTicketPageViewModel>();

            run.Start();
            var home = run.WaitForHome();
            var tickets = (TicketsPageViewModel)run.WaitFor<TicketsPage>().BindingContext;
            tickets.AddCommand.Execute();
            var create = run.WaitFor<CreateTicketPage>();

            Assert.IsType<HomePageViewModel>(home.BindingContext);
            Assert.Equal(session, run.WithStore(store => store.Sessions.Single().AccessToken));
            // Despite the plain registration above, the form must get the 2019_02 view model, so
            // the choice has to come from the server version this fixture sets.
            Assert.IsType<ViewModels.v2019_02.CreateTicketPageViewModel_2019_02>(create.BindingContext);
        }

        public class Version2Run : ServerRun
        {
            public Version2Run() : base(new Dictionary<string, string> { ["HelpDesk:WebApiVersion"] = "20.19.2.84" })
            {
            }
        }
    }

    /// <summary>
    /// An expired token is refreshed and the call goes through; a refused refresh signs out.
    /// </summary>
    public class TokenRefreshTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public TokenRefreshTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void ExpiredTokenIsRefreshedRefusedRefreshSignsOut()
        {
            run.SignIn();
            var first = run.WaitFor<TicketsPage>();
            var expired = run.WithStore(store =>
            {
                var session = store.Sessions.Single();
                // Backdating the session by a minute makes the app's next call meet an expired
                // token.
                session.Expires = DateTime.UtcNow.AddMinutes(-1);
                return session.AccessToken;
            });

            ServerRun.OpenMenu("TicketsPage");
            // Opening the menu again builds a new TicketsPage whose list load must succeed through
            // the refresh.
            var tickets = run.WaitFor(page => page is TicketsPage && page != first, "a new TicketsPage");
            PhoneRun.WaitUntil(() => ((TicketsPageViewModel)tickets.BindingContext).TicketList != null, "the ticket list");
            var renewed = run.WithStore(store => store.Sessions.Single().AccessToken);
            // The app must store the refreshed token.
            var stored = SecureStorage.GetAsync("Token").Result;
            // Removing every session means the refresh is refused too, which must end at LoginPage
            // with the sign-in flag cleared.
            run.WithStore(store => store.Sessions.RemoveAll(session => true));
            ServerRun.OpenMenu("TicketsPage");
            run.WaitFor<LoginPage>();

            Assert.NotEqual(expired, renewed);
            Assert.Equal(renewed, stored);
            Assert.False(Preferences.ContainsKey("IsLogin"));
        }
    }
}
