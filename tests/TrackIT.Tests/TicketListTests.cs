/*
 * Tests the ticket list, and holds TicketScreens, the helpers the ticket tests in this folder
 * share. A TicketsPage comes from ShowTickets, which signs in, or restarts the app when already
 * signed in, and waits for the first load. Detail, assignment, category and note pages are then
 * reached by firing the same tap gestures, row taps and commands a user would trigger. Tests that
 * change the server's store run those changes through WithStore and, for most of them, undo them
 * in finally blocks, because each class shares one ServerRun. Find and Texts walk the logical
 * tree, so assertions read what the page would show.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using HelpDeskServer;
using TrackIT.Helpers;
using TrackIT.ViewModels;
using TrackIT.Views;
using TrackIT.Views.CategoryView;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The ticket list (TicketsPage): the default view, the views popup, the next page.
    /// </summary>
    public class TicketListTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public TicketListTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void DefaultViewShowsTheOpenTicketsItsTitleAndTheAddButton()
        {
            // ShowTickets returns only after the default view has loaded and the view model is no
            // longer busy.
            var page = TicketScreens.ShowTickets(run);
            var viewModel = (TicketsPageViewModel)page.BindingContext;
            var list = page.FindByName<ListView>("lstView");

            Assert.Equal("Open Tickets", viewModel.Title);
            // The default view lists the open tickets in the order asserted here, and ticket 1004
            // is not among them.
            Assert.Equal(new[] { 1005, 1003, 1002, 1001 }, viewModel.TicketList.Select(ticket => ticket.TicketID.Value));
            Assert.True(list.IsVisible);
            // Row 3 is the last of the four rows, which is ticket 1001.
            Assert.Contains("#1001 Printer on floor 2 is jammed", TicketScreens.Texts(TicketScreens.Row(list, 3)));
            Assert.False(viewModel.IsLabelEmptyVisible);
            // The add toolbar item is found by its command rather than its text.
            Assert.Contains(page.ToolbarItems, item => item.Command == viewModel.AddCommand);
        }

        [Fact]
        public void TheViewsPopupPicksAViewOfAssignments()
        {
            var page = TicketScreens.ShowTickets(run);
            var viewModel = (TicketsPageViewModel)page.BindingContext;
            // The popup already exists among the page's children, hidden, before the title view is
            // tapped.
            var popup = TicketScreens.Find<AllViewsContentView>(page).Single();

            ServerRun.Tap(NavigationPage.GetTitleView(page));
            // This captures whether the tap showed the popup and hid the ticket list.
            var shown = popup.IsVisible && !page.FindByName<ListView>("lstView").IsVisible;
            var views = TicketScreens.Find<ListView>(popup).Single();
            // The row index is looked up from the view named "WebGrid.85", so the test does not
            // depend on the order of the views.
            views.NotifyRowTapped(viewModel.Views.IndexOf(viewModel.Views.Single(view => view.Name == "WebGrid.85")), null);
            // Picking a view closes the popup and loads assignments instead of tickets.
            PhoneRun.WaitUntil(() => !popup.IsVisible && viewModel.ShowAssignmentList && !viewModel.IsBusy, "the assignments view");

            Assert.True(shown);
            Assert.Equal("My Open Assignments", viewModel.Title);
            Assert.Equal(new[] { 2004, 2003 }, viewModel.AssignmentList.Select(assignment => assignment.AssignmentID.Value));
            Assert.True(TicketScreens.Find<AssignmentView>(page).Single().IsVisible);
            Assert.False(page.FindByName<ListView>("lstView").IsVisible);
        }

        [Fact]
        public void TheListsEndLoadsTheNextPageUntilTheViewsCountIsReached()
        {
            // The 31 copies plus the seeded open tickets give 35, the count the selected view
            // reports below.
            run.WithStore(store => AddOpenTickets(store, 31));
            try
            {
                var page = TicketScreens.ShowTickets(run);
                var viewModel = (TicketsPageViewModel)page.BindingContext;
                var list = page.FindByName<ListView>("lstView");
                var first = viewModel.TicketList.Count;

                // Reaching the last row asks for the next page, and the wait ensures it arrived.
                TicketScreens.ScrollToEnd(list);
                PhoneRun.WaitUntil(() => viewModel.TicketList.Count > first && !viewModel.IsBusy, "the next page");
                // The second scroll to the end happens after all 35 rows are loaded, so it must
                // load nothing more; CanExecute confirms this.
                TicketScreens.ScrollToEnd(list);

                // The first page holds 30 rows.
                Assert.Equal(30, first);
                Assert.Equal(35, viewModel.SelectedView.Count);
                // Distinct ensures the second page added no ticket twice.
                Assert.Equal(35, viewModel.TicketList.Select(ticket => ticket.TicketID.Value).Distinct().Count());
                Assert.False(viewModel.LoadNextTicketPageCommand.CanExecute());
            }
            finally
            {
                // This removes every ticket with an Id above 2000 and keeps the seeded tickets,
                // whose ids lie below 2000, for the other tests.
                run.WithStore(store => store.Tickets.RemoveAll(ticket => ticket.Id > 2000));
            }
        }

        /// <summary>
        /// Makes count copies of ticket 1005 by copying each of its fields, then overwrites field
        /// "1" with 3000 plus the copy's number. For count 31 the values run from 3001 to 3031. The
        /// method returns true only so it can be passed to WithStore.
        /// </summary>
        private static bool AddOpenTickets(Store store, int count)
        {
            var open = store.Tickets.Single(ticket => ticket.Id == 1005);
            for (int i = 1; i <= count; i++)
            {
                var ticket = new HelpDeskServer.Record();
                foreach (var field in open)
                {
                    ticket[field.Key] = field.Value;
                }
                ticket["1"] = 3000 + i;
                store.Tickets.Add(ticket);
            }
            return true;
        }
    }

    /// <summary>
    /// The ticket list by the server's permissions: assignments when tickets may not be viewed,
    /// else the "cannot view" text; the add button only with ticket create rights.
    /// </summary>
    public class TicketListPermissionTests : IClassFixture<ServerRun>
    {
        private readonly ServerRun run;

        public TicketListPermissionTests(ServerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void WithoutTicketRightsAssignmentsShowAndWithoutEitherTheCannotViewText()
        {
            run.WithStore(store =>
            {
                var tickets = store.Permissions.Single(permission => permission.ModuleId == 24);
                // The chained assignment sets both rights to false and returns false, which
                // WithStore discards.
                return tickets.CanView = tickets.CanCreate = false;
            });
            var page = TicketScreens.ShowTickets(run);
            var assignments = (TicketsPageViewModel)page.BindingContext;
            // The add button leaves the toolbar once the app has read the reduced rights.
            PhoneRun.WaitUntil(() => page.ToolbarItems.Count == 0, "the add button to go");
            // A second permission turned off on top of the first leaves the user with neither
            // rights.
            run.WithStore(store => store.Permissions.Single(permission => permission.ModuleId == 27).CanView = false);
            // The app is already signed in, so ShowTickets restarts it and the new permissions
            // take effect.
            var nothing = (TicketsPageViewModel)TicketScreens.ShowTickets(run).BindingContext;

            Assert.Equal("My Open Assignments", assignments.Title);
            Assert.Equal(new[] { 2004, 2003 }, assignments.AssignmentList.Select(assignment => assignment.AssignmentID.Value));
            Assert.False(assignments.IsAddVisible);
            Assert.True(nothing.IsLabelEmptyVisible);
            Assert.Equal(LocalizedResources.Instance.GetString("CanNotViewTicketsAssignments"), nothing.NoRecords);
            // With neither list shown, only the cannot-view label remains.
            Assert.False(nothing.ShowTicketList || nothing.ShowAssignmentList);
        }
    }

    /// <summary>
    /// What the user sees and does on the ticket pages: the list after sign-in (or a restart when
    /// signed in), rows, sections, taps, and the category and note pages the forms open.
    /// </summary>
    internal static class TicketScreens
    {
        /// <summary>Signs in (or starts the signed-in app again) and waits for the list's first load.</summary>
        public static TicketsPage ShowTickets(ServerRun run)
        {
            // A signed-in app goes straight to the list on restart, while a signed-out one needs
            // the full sign-in.
            if (AuthManager.Instance.GetLoginIn())
            {
                run.Start();
            }
            else
            {
                run.SignIn();
            }
            var page = run.WaitFor<TicketsPage>();
            var viewModel = (TicketsPageViewModel)page.BindingContext;
            // The load counts as done in any of the three states the list can end in, and only
            // once the busy flag is clear.
            PhoneRun.WaitUntil(() => (viewModel.ShowTicketList || viewModel.ShowAssignmentList || viewModel.IsLabelEmptyVisible) && !viewModel.IsBusy, "the ticket list");
            return page;
        }

        /// <summary>Taps the ticket's row in the list and waits for its detail page to load.</summary>
        public static TicketDetailPage OpenTicket(ServerRun run, int ticketId)
        {
            var tickets = ShowTickets(run);
            var list = tickets.FindByName<ListView>("lstView");
            var viewModel = (TicketsPageViewModel)tickets.BindingContext;
            // The wait also covers Views, so a list that is still filling or is null does not
            // count as loaded.
            PhoneRun.WaitUntil(() => viewModel.Views != null && !viewModel.IsBusy && viewModel.TicketList?.Any(ticket => ticket.TicketID.Value == ticketId) == true, "the ticket in the list");
            var rows = (IList<Models.Ticket>)list.ItemsSource;
            // The row index comes from the list's own items, so the tap hits the ticket whatever
            // the sort order.
            list.NotifyRowTapped(rows.IndexOf(rows.Single(ticket => ticket.TicketID.Value == ticketId)), null);
            var page = run.WaitFor<TicketDetailPage>();
            var detail = (TicketDetailPageViewModel)page.BindingContext;
            // The detail page counts as ready only when it holds this ticket's id.
            PhoneRun.WaitUntil(() => detail.TicketField?.TicketID?.Value == ticketId && !detail.IsBusy, "the ticket");
            return page;
        }

        /// <summary>Opens the ticket, its assignments section and the assignment's row.</summary>
        public static AssignmentDetailPage OpenAssignment(ServerRun run, int ticketId, int assignmentId)
        {
            var ticket = OpenTicket(run, ticketId);
            var viewModel = (TicketDetailPageViewModel)ticket.BindingContext;
            var list = Find<ListView>(Expand(ticket, "AssignmentExpandableView")).Single();
            // The assignment must be in the collection before its row index is searched; otherwise
            // FindIndex would return -1.
            PhoneRun.WaitUntil(() => viewModel.AssignmentCollection?.Any(assignment => assignment.AssignmentID.Value == assignmentId) == true, "the ticket's assignments");
            var rows = ((IEnumerable)list.ItemsSource).Cast<Models.Assignments>().ToList();
            list.NotifyRowTapped(rows.FindIndex(row => row.AssignmentID.Value == assignmentId), null);
            var page = run.WaitFor<AssignmentDetailPage>();
            var assignment = (AssignmentDetailPageViewModel)page.BindingContext;
            // The wait also requires the add-note control to be visible, so callers can use the
            // page's note actions right away.
            PhoneRun.WaitUntil(() => assignment.AssignmentField?.AssignmentID.Value == assignmentId && assignment.AddNoteIsVisible && !assignment.IsBusy, "the assignment");
            return page;
        }

        /// <summary>
        /// From the form on screen, opens the category pages and drills down them by name, then
        /// taps Select on the last one and waits for the form again.
        /// </summary>
        public static void ChooseCategory<TForm>(ServerRun run, ICommand open, params string[] path) where TForm : Page
        {
            // Waiting for the form first ensures the open command runs from the form on screen.
            run.WaitFor<TForm>();
            open.Execute(null);
            Page page = run.WaitFor<CategoryMainPage>();
            // Level 0 uses the main category command and leads to CategorySecondaryPage. Later
            // levels use the secondary command and lead to CategoryDynamicPage. The last name is
            // selected instead. For example, the path {"Hardware", "Printer"} taps Hardware on the
            // main page, then selects Printer on the secondary page and presses Select.
            for (var i = 0; i < path.Length; i++)
            {
                var categories = (CategoryMainPageViewModel)page.BindingContext;
                PhoneRun.WaitUntil(() => categories.Categories?.Any(c => c.Description == path[i]) == true, path[i]);
                var category = categories.Categories.Single(c => c.Description == path[i]);
                if (i == path.Length - 1)
                {
                    categories.SelectCategory = category;
                    ((ICommand)categories.OnClickSelectCommand).Execute(null);
                    run.WaitFor<TForm>();
                }
                else
                {
                    ((ICommand)(i == 0 ? categories.SelectMainCategoryCommand : categories.SelectSecondryCategoryCommand)).Execute(category);
                    // The predicate compares against this copy, so the page already shown is not
                    // taken for the next level.
                    var shown = page;
                    page = run.WaitFor(p => p != shown && (i == 0 ? p is CategorySecondaryPage : p is CategoryDynamicPage), "the next category level");
                }
            }
        }

        /// <summary>Waits for AddNotePage and its note types.</summary>
        public static AddNotePageViewModel WaitForAddNote(ServerRun run)
        {
            var note = (AddNotePageViewModel)run.WaitFor<AddNotePage>().BindingContext;
            // The note page's lists count as loaded once a note type is selected and the page is
            // no longer busy.
            PhoneRun.WaitUntil(() => note.SelectedNoteType != null && !note.IsBusy, "the note page's lists");
            return note;
        }

        /// <summary>The page's expandable section with the ClassId.</summary>
        public static Renderers.ExpandableView Section(Page page, string classId)
        {
            // Single throws when no section, or more than one, has the ClassId.
            return Find<Renderers.ExpandableView>(page).Single(view => view.ClassId == classId);
        }

        /// <summary>Taps a section's header, unless it is open, and waits for what it loads.</summary>
        public static Renderers.ExpandableView Expand(Page page, string classId)
        {
            var section = Section(page, classId);
            if (!section.IsExpanded)
            {
                Tap(section.PrimaryView);
            }
            // The wait also checks the page's busy flag, because opening a section can start a
            // load.
            PhoneRun.WaitUntil(() => section.IsExpanded && !((ViewModelBase)page.BindingContext).IsBusy, classId + " to open");
            return section;
        }

        /// <summary>Fires every tap gesture of the view, as a tap on the screen does.</summary>
        public static void Tap(View view)
        {
            // The gestures are copied to a list first, so a handler that changes them does not
            // break the loop.
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            {
                tap.SendTapped(view);
            }
        }

        /// <summary>Taps the view under root whose tap runs the command.</summary>
        public static void TapCommand(Element root, ICommand command)
        {
            // The search is depth first, from root down, and takes the first view with a tap bound
            // to the command. First throws when there is none.
            Tap(Find<View>(root).First(view => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(tap => tap.Command == command)));
        }

        /// <summary>The list's last row appears, as when the user scrolls to the end.</summary>
        public static void ScrollToEnd(ListView list)
        {
            var rows = (IList)list.ItemsSource;
            // A fresh cell from the template, bound to the last item and sent through
            // SendCellAppearing, raises the list's item-appearing event as scrolling would. An
            // empty list throws, because the index becomes -1.
            var cell = (Cell)list.ItemTemplate.CreateContent();
            cell.BindingContext = rows[rows.Count - 1];
            list.SendCellAppearing(cell);
        }

        public static Element Row(ListView list, int index)
        {
            // This reads the templated cell at the index and returns its view, so the row must use
            // a ViewCell.
            return ((ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[index]).View;
        }

        public static IEnumerable<T> Find<T>(Element root) where T : Element
        {
            // The walk is pre-order over logical children: the root first, then each child's
            // subtree, and only then does it filter by type.
            return new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Find<Element>)).OfType<T>();
        }

        /// <summary>The texts of the labels the user sees under root.</summary>
        public static List<string> Texts(Element root)
        {
            var texts = new List<string>();
            // A hidden element is skipped together with everything under it, so only texts a user
            // could see are returned.
            if (root is VisualElement visual && !visual.IsVisible)
            {
                return texts;
            }
            if (root is Label label)
            {
                // Formatted text is preferred, since its ToString joins the span texts; otherwise
                // the label's Text is used.
                texts.Add(label.FormattedText?.ToString() ?? label.Text);
            }
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                texts.AddRange(Texts(child));
            }
            return texts;
        }
    }
}
