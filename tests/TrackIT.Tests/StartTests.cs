using System;
using System.Diagnostics;
using TrackIT.Helpers;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// On a new device the splash stays a second, then the app asks for the server's address.
    /// </summary>
    public class NewDeviceStartTests : IClassFixture<PhoneRun>
    {
        private readonly PhoneRun run;

        public NewDeviceStartTests(PhoneRun run)
        {
            this.run = run;
        }

        [Fact]
        public void SplashThenDomainUrlPage()
        {
            var clock = Stopwatch.StartNew();

            var page = run.Start();

            Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(1));
            Assert.IsType<DomainUrlPageViewModel>(Assert.IsType<DomainUrlPage>(page).BindingContext);
        }
    }

    /// <summary>
    /// A sign-out leaves a flag that the next start reads: it opens the sign-in page, the address
    /// being known.
    /// </summary>
    public class SignOutStartTests : IClassFixture<PhoneRun>
    {
        private readonly PhoneRun run;

        public SignOutStartTests(PhoneRun run)
        {
            this.run = run;
        }

        [Fact]
        public void StartAfterSignOutShowsLoginPage()
        {
            run.Start();
            AuthManager.Instance.LogOut();

            var page = run.Start();

            Assert.IsType<LoginPageViewModel>(Assert.IsType<LoginPage>(page).BindingContext);
        }
    }
}
