/*
 * Follows a solution from two entry points: a solution search and a ticket's solution link. Both
 * open SolutionsPage, and the test waits until its view model has loaded. The first visit checks
 * the solution's summary, text, public type, issue count, last-update line and rating. It then
 * opens the attachments section, downloads the one file and compares the saved bytes with the
 * server store's content. After going back to the same search page, a ticket search leads to a
 * second solution, and the test checks that one is private.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using TrackIT.Helpers;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// A solution opened from a search and from a ticket: its information, public or private,
    /// its rating, its attachments and their download.
    /// </summary>
    public class SolutionTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public SolutionTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void SolutionShowsItsInformationRatingAndDownloadsItsAttachment()
        {
            run.SignIn();
            ServerRun.OpenMenu("SearchPage");
            var search = (SearchPageViewModel)run.WaitFor<SearchPage>().BindingContext;
            // The arguments are the search text, the word-matching mode and what to search, here
            // solution information.
            SearchTests.Search(search, "jam", "AllWords", "SolutionInfo");
            ((ICommand)search.NavigateToSolutionCommand).Execute(search.SolutionList.Single().SolutionID.Value);
            var page = run.WaitFor<SolutionsPage>();
            var viewModel = (SolutionsPageViewModel)page.BindingContext;
            // The test waits for both the loaded detail and the cleared busy flag, so the
            // assertions do not read a page that is still loading.
            ServerRun.WaitUntil(() => viewModel.SolutionDetail != null && !viewModel.IsBusy, "the solution");
            var solution = viewModel.SolutionDetail;
            // The expected time is built as the page formats it: a UTC time converted to local
            // time, then the short "g" pattern in the current culture. So the comparison holds in
            // any time zone and culture.
            var updated = new DateTime(2024, 1, 10, 9, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("g", CultureInfo.CurrentCulture);

            Assert.Equal(("Solution 1", "Clearing a paper jam", "Open the tray, pull the paper out gently and check the roller for wear."), (viewModel.Title, solution.SolutionSummaryText, solution.SolutionText));
            Assert.Equal((LocalizedResources.Instance.GetString("Public"), LocalizedResources.Instance.GetString("IssuesResolved") + ": 7"), (solution.SolutionType, solution.IssuesResolved));
            // The two spaces between the name and the time are part of the expected text.
            Assert.Equal("Solution Last Updated by mmueller  " + updated, solution.LastUpdatedByText);
            Assert.Equal(("Rating", 4), (solution.SolutionRatingText, solution.SolutionRating));
            Assert.True(viewModel.IsAttachmentViewPermission);
            // Attachments are listed only once their section header is tapped, so the test fires
            // the header's single tap gesture directly.
            var header = page.FindByName<StackLayout>("Header_Attachment");
            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            var attachment = viewModel.Attachments.Single();
            Assert.Equal(("jam-steps.txt", false), (attachment.FileName.Value, viewModel.IsAttachmentEmptyLabelVisible));
            // The download is expected in the app's external files folder under the attachment's
            // file name.
            var file = Path.Combine(Android.App.Application.Context.GetExternalFilesDir(null).ToString(), "jam-steps.txt");
            ((ICommand)viewModel.DownLoadCommand).Execute(attachment);
            // Opening the saved file through the launcher is the sign that the download finished.
            ServerRun.WaitUntil(() => PhoneRun.OpenedUris().Any(uri => uri.LocalPath == file), "the downloaded file to open");
            // The saved bytes must equal the attachment's stored content exactly.
            Assert.Equal(run.WithStore(store => store.Attachments.Single(a => a.FileName == "jam-steps.txt").Content), File.ReadAllBytes(file));

            // Going back to SearchPage keeps the same page, so the search view model from above is
            // reused.
            run.Back(shown => shown is SearchPage);
            SearchTests.Search(search, "vpn", "AllWords", "Ticket");
            ((ICommand)search.NavigateToTicketCommand).Execute(1004);
            var ticket = (TicketDetailPageViewModel)run.WaitFor<TicketDetailPage>().BindingContext;
            // The wait is on the view model's ticketId, so the solution command below runs on
            // ticket 1004 rather than a page still being filled.
            ServerRun.WaitUntil(() => ticket.ticketId == 1004, "ticket 1004");
            ((ICommand)ticket.NavigateToSolutionCommand).Execute(run.WithStore(store => store.Ticket(1004).Int("158")));
            // This is a fresh SolutionsPage for the ticket's solution, and it needs its own wait
            // before it is read.
            var fromTicket = (SolutionsPageViewModel)run.WaitFor<SolutionsPage>().BindingContext;
            ServerRun.WaitUntil(() => fromTicket.SolutionDetail != null && !fromTicket.IsBusy, "the ticket's solution");
            Assert.Equal(("Solution 2", LocalizedResources.Instance.GetString("Private")), (fromTicket.Title, fromTicket.SolutionDetail.SolutionType));
        }
    }
}
