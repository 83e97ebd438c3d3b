/*
 * Drives the sign-in screens against a running server fixture. The address page first rejects an
 * empty address and an unreachable one with alerts. It then accepts the server's own address,
 * padded with spaces, and moves on to the login page. On the login page a wrong password raises an
 * alert, and a live session stored for the same user on another device is taken over. xUnit shares
 * one ServerRun per test class, so Preferences, AuthManager and the server's store carry their
 * state from step to step within a test.
 */
using System;
using System.Linq;
using HelpDeskServer;
using TrackIT.Helpers;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The server's address on DomainUrlPage: checked against the server, stored, then LoginPage.
    /// </summary>
    public class ServerAddressTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public ServerAddressTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void EmptyAndUnreachableAddressesAlertAServerAddressOpensLogin()
        {
            // On a device with no stored address, Start returns the address page, so the cast
            // holds.
            var page = (DomainUrlPage)run.Start();
            var viewModel = (DomainUrlPageViewModel)page.BindingContext;

            viewModel.DomainUrl = "";
            var empty = ServerRun.AlertFrom(() => ServerRun.TapFooter(page));
            // ClosedPort gives a port with nothing listening, so the address is well formed but
            // the server check fails, which the app reports as an invalid URL.
            viewModel.DomainUrl = $"http://127.0.0.1:{PhoneRun.ClosedPort()}";
            var unreachable = ServerRun.AlertFrom(() => ServerRun.TapFooter(page));
            // The spaces around the real address test trimming: the value stored under "DomainUrl"
            // and asserted below is the bare BaseAddress.
            var login = run.EnterServerAddress(page, " " + run.Server.BaseAddress + " ");

            Assert.Equal(LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), empty.Message);
            Assert.Contains("URL is invalid", unreachable.Message);
            Assert.IsType<LoginPageViewModel>(login.BindingContext);
            Assert.Equal(run.Server.BaseAddress, Preferences.Get("DomainUrl", null));
            // The API version comes from the server during the address check and is kept by
            // AuthManager, so it must match the fixture's settings.
            Assert.Equal(run.Server.Settings.WebApiVersion, AuthManager.Instance.GetWebAPIVersion());
        }
    }

    /// <summary>
    /// Sign-in on LoginPage: the user's groups, a wrong password, a session held elsewhere.
    /// </summary>
    public class SignInTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public SignInTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void WrongPasswordAlertsTakingOverAnotherDevicesSessionSignsIn()
        {
            var login = run.EnterServerAddress((DomainUrlPage)run.Start());
            var wrong = ServerRun.AlertFrom(() => run.EnterCredentials(login, "mmueller", "secret1"));
            // WithStore runs the lambda on the server's store and returns its result, so the
            // lambda needs a return value, and true is a placeholder.
            run.WithStore(store =>
            {
                // The session expires an hour ahead, so it has not expired when the sign-in below
                // runs, and its device id differs from the phone's, so the server sees the user as
                // signed in elsewhere.
                store.Sessions.Add(new Session { UserName = "mmueller", Group = 2, DeviceId = "another-phone", AccessToken = "a", RefreshToken = "r", Expires = DateTime.UtcNow.AddHours(1) });
                return true;
            });

            var home = run.SignIn("mmueller", "secret2", "Hardware");

            Assert.Equal(LocalizedResources.Instance.GetString("InValidUserMessage"), wrong.Message);
            // Last is used because the alert list also holds the earlier alerts from this run.
            var takeOver = StandIn.AndroidState.Alerts.Last(alert => alert.Title == LocalizedResources.Instance.GetString("UserLoggedIn"));
            Assert.StartsWith("The user mmueller is already logged in on another device.", takeOver.Message);
            Assert.Equal(LocalizedResources.Instance.GetString("Yes"), takeOver.Answer);
            Assert.IsType<HomePageViewModel>(home.BindingContext);
            var session = run.WithStore(store => store.Sessions.Single());
            // Single proves the other device's session was replaced rather than kept beside the
            // new one, and it now carries the group and device id of this sign-in.
            Assert.Equal(("mmueller", 3, Preferences.Get("DeviceId", null)), (session.UserName, session.Group, session.DeviceId));
            Assert.Equal("Hardware", Preferences.Get("Group", null));
        }
    }
}
