/*
 * Walks the first-run flow from a started app: LanguagePage is opened by name through
 * DomainUrlPage's navigation service, a language is chosen, and the self role is tapped. The test
 * then checks that both choices are stored in preferences and that a new DomainUrlPage follows.
 */
using System.Linq;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The first-run pages, reached by name: the language, then the role, then the server address.
    /// </summary>
    public class FirstRunTests : IClassFixture<PhoneRun>
    {
        private readonly PhoneRun run;

        public FirstRunTests(PhoneRun run)
        {
            this.run = run;
        }

        [Fact]
        public void LanguageThenRoleAreStoredAndLeadToDomainUrlPage()
        {
            var start = (DomainUrlPage)run.Start();
            ((DomainUrlPageViewModel)start.BindingContext)._navigationService.NavigateAsync("LanguagePage");
            var languages = (LanguagePageViewModel)run.WaitFor<LanguagePage>().BindingContext;

            // Setting SelectedLang alone moves on to SelectRolePage; no button is tapped.
            languages.SelectedLang = languages.LanguageList.Single(language => language.Name == "German");
            var role = run.WaitFor<SelectRolePage>();
            ServerRun.Tap(role.FindByName<ContentView>("SelfTemplate"));
            // The predicate excludes the start page, which is also a DomainUrlPage.
            var domain = run.WaitFor(page => page is DomainUrlPage && page != start, "a new DomainUrlPage");

            Assert.Equal("German", Preferences.Get("SelectedLanguage", null));
            Assert.Equal("Self", Preferences.Get("UserType", null));
            Assert.IsType<DomainUrlPageViewModel>(domain.BindingContext);
        }
    }
}
