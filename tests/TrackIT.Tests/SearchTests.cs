/*
 * Signs in, opens search from the menu and searches each module, checking the result lists, the
 * records text and the visibility flags. It taps a result of each kind and comes back, and it
 * loads a second page of solutions by raising the last cell's appearing event, as scrolling would.
 * Search sets the term, mode and module by their localized names and waits for IsBusy to clear.
 */
using System;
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
    /// Search from the menu: tickets, assignments and solutions, all or any words, the records
    /// text, the next page on scrolling, the empty text, and the page a tapped result opens.
    /// </summary>
    public class SearchTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public SearchTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void SearchCountsPagesAndOpensEachKindOfResult()
        {
            run.WithStore(store =>
            {
                // Adds 33 solutions, ids 100 to 132, all matching "toner", so the results need
                // more than one page.
                store.Solutions.AddRange(Enumerable.Range(100, 33).Select(id => new HelpDeskServer.Solution { Sequence = id, Summary = $"Toner tip {id}", Text = "Shake the toner cartridge.", LastModified = DateTime.UtcNow, LastUser = "jsmith" }));
                return true;
            });
            run.SignIn();
            ServerRun.OpenMenu("SearchPage");
            var page = run.WaitFor<SearchPage>();
            var viewModel = (SearchPageViewModel)page.BindingContext;
            // The result lists sit in the first child of the page's grid; the assignment and
            // solution lists are the content of their wrapper views.
            var results = (StackLayout)((Grid)page.Content).Children[0];
            var ticketList = results.Children.OfType<ListView>().Single();
            var assignmentList = (ListView)results.Children.OfType<AssignmentView>().Single().Content;
            var solutionList = (ListView)results.Children.OfType<SolutionListContentView>().Single().Content;
            string Text(string key) => LocalizedResources.Instance.GetString(key);

            Assert.Equal(new[] { Text("Ticket"), Text("Assignment"), Text("SolutionInfo") }, viewModel.Modules);
            Search(viewModel, "printer jammed", "AllWords", "Ticket");
            Assert.Equal(new[] { 1001 }, viewModel.TicketList.Select(row => row.TicketID.Value));
            // A single hit reads as Records 1 to 1 of Total 1, with the ticket list shown and the
            // empty flag off.
            Assert.Equal(("Records 1 to 1 of Total 1", true, false), (viewModel.SearchCount, viewModel.ShowTicketsList, viewModel.IsRecordEmpty));
            ticketList.NotifyRowTapped(0, null);
            var ticket = (TicketDetailPageViewModel)run.WaitFor<TicketDetailPage>().BindingContext;
            ServerRun.WaitUntil(() => ticket.ticketId == 1001, "ticket 1001");
            // Back waits for SearchPage itself, so the view model held above is still the one on
            // screen.
            run.Back(shown => shown is SearchPage);

            Search(viewModel, "new roller", "AllWords", "Assignment");
            Assert.Equal(new[] { 2002 }, viewModel.AssignmentList.Select(row => row.AssignmentID.Value));
            Search(viewModel, "new roller", "AnyWords", "Assignment");
            // With AnyWords, 2001 also matches and is listed second, which is why row 1 is tapped
            // below.
            Assert.Equal(new[] { 2002, 2001 }, viewModel.AssignmentList.Select(row => row.AssignmentID.Value));
            // Same proves the list view is bound to this collection instance, so row indexes map
            // onto AssignmentList.
            Assert.Same(viewModel.AssignmentList, assignmentList.ItemsSource);
            assignmentList.NotifyRowTapped(1, null);
            var assignment = (AssignmentDetailPageViewModel)run.WaitFor<AssignmentDetailPage>().BindingContext;
            ServerRun.WaitUntil(() => assignment.assignmentId == 2001, "assignment 2001");
            run.Back(shown => shown is SearchPage);

            Search(viewModel, "zebra", "AnyWords", "Assignment");
            // No match gives an empty list, sets the empty flag and shows a zero records text.
            Assert.Equal((0, true, "Records 0 to 0 of Total 0"), (viewModel.AssignmentList.Count, viewModel.IsRecordEmpty, viewModel.SearchCount));

            Search(viewModel, "toner", "AllWords", "SolutionInfo");
            // The first page holds 30 of the 33, so the text reads 1 to 30, and the solution list
            // replaces the assignment list on screen.
            Assert.Equal((30, "Records 1 to 30 of Total 33", true, false), (viewModel.SolutionList.Count, viewModel.SearchCount, viewModel.ShowSolutionsList, viewModel.ShowAssignmentsList));
            // Index 29 is the last cell of the first page; its appearing triggers the load of the
            // next page.
            solutionList.SendCellAppearing(solutionList.TemplatedItems[29]);
            ServerRun.WaitUntil(() => viewModel.SolutionList.Count == 33 && !viewModel.IsBusy, "the next page of solutions");
            Assert.Equal("Records 1 to 33 of Total 33", viewModel.SearchCount);
            // Results run from the highest id down, 132 to 100, so row 32 is solution 100.
            Assert.Equal(Enumerable.Range(100, 33).Reverse(), viewModel.SolutionList.Select(row => row.SolutionID.Value));
            // Once all 33 are loaded, the next-page command can no longer run.
            Assert.False(((ICommand)viewModel.LoadNextSolutionPageCommand).CanExecute(null));
            solutionList.NotifyRowTapped(32, null);
            var solution = (SolutionsPageViewModel)run.WaitFor<SolutionsPage>().BindingContext;
            ServerRun.WaitUntil(() => solution.solutionId == 100, "solution 100");
        }

        /// <summary>Types the term, picks the mode and module, taps Search and waits for the answer.</summary>
        public static void Search(SearchPageViewModel viewModel, string term, string mode, string module)
        {
            viewModel.SearchTerm = term;
            viewModel.SelectedMode = LocalizedResources.Instance.GetString(mode);
            viewModel.SelectedModule = LocalizedResources.Instance.GetString(module);
            ((ICommand)viewModel.SearchCommand).Execute(null);
            // The search completes on the app's threads; IsBusy clearing marks the results as set.
            ServerRun.WaitUntil(() => !viewModel.IsBusy, "the search results");
        }
    }
}
