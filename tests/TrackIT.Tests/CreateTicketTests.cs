/*
 * Drives the ticket form end to end against a served help-desk store: a test reaches
 * CreateTicketPage from the list's add button or through the detail page's edit command, picks
 * values in popup pickers, saves, then reads the store back through run.WithStore.
 * CreateTicketJobs holds the shared tests and helpers; each subclass binds it to a server fixture
 * and to the view-model type that server's version must give the form. The newer flag switches the
 * expectations that differ between the two forms, such as record locks and priority from the
 * category. The picker helpers depend on one another's order: Open waits for a new popup, Scroll
 * pages through it, and TapRow taps a row of the top popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using StandIn;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.ViewModels;
using TrackIT.Views;
using TrackIT.Views.PopUp;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The ticket form's jobs on a newer server (CreateTicketPageViewModel_2019_02).
    /// </summary>
    public class CreateTicketTests : CreateTicketJobs<ServerRun>
    {
        /// <summary>
        /// The newer server must give the form CreateTicketPageViewModel_2019_02; any other type
        /// makes the type check in Form fail.
        /// </summary>
        public CreateTicketTests(ServerRun run) : base(run, typeof(ViewModels.v2019_02.CreateTicketPageViewModel_2019_02))
        {
        }

        [Fact]
        public void PriorityFollowsTheServersHierarchy()
        {
            var form = NewForm();

            TicketScreens.ChooseCategory<CreateTicketPage>(run, form.ClickOnCategory, "Software");
            Pick(form.ClickOnRequestor, row => row.FullName == "Bruce Wayne");
            // After the category and the first requestor the priority is still null; the second
            // requestor then brings 2-High.
            Assert.Null(form.SelectedPriority);
            Pick(form.ClickOnRequestor, row => row.FullName == "Diana Prince");
            Assert.Equal("2-High", form.SelectedPriority.PriorityId);
            // A hand-picked priority is replaced by the later category change and again by the
            // template's category, so the last source applied wins. WaitUntil is needed because
            // these updates land after the pick returns.
            Pick(form.ClickOnPriority, row => row.PriorityId == "4-Low");
            TicketScreens.ChooseCategory<CreateTicketPage>(run, form.ClickOnCategory, "Network");
            PhoneRun.WaitUntil(() => form.SelectedPriority.PriorityId == "1-Critical", "the category's priority");
            ApplyTemplate(form, "New Laptop");
            PhoneRun.WaitUntil(() => form.SelectedPriority.PriorityId == "4-Low", "the template category's priority");
            // The template swaps the category but keeps the requestor picked earlier, together
            // with that requestor's phone and email.
            Assert.Equal("Laptop", form.SelectedCategory.Description);
            Assert.Equal(("555-0203", "diana.prince@example.com"), (form.SelectedRequestor.Phone, form.SelectedRequestor.EMailAddress));
        }
    }

    /// <summary>
    /// The ticket form's jobs on a 20.19.1 server (CreateTicketPageViewModel).
    /// </summary>
    public class CreateTicketTests_20_19_1 : CreateTicketJobs<ServerRun_20_19_1>
    {
        /// <summary>
        /// Expects the plain CreateTicketPageViewModel, which makes newer false for every inherited
        /// test.
        /// </summary>
        public CreateTicketTests_20_19_1(ServerRun_20_19_1 run) : base(run, typeof(CreateTicketPageViewModel))
        {
        }
    }

    /// <summary>
    /// Creating and editing tickets on CreateTicketPage, with the view model the server's version
    /// gives it.
    /// </summary>
    public abstract class CreateTicketJobs<TRun> : IClassFixture<TRun> where TRun : ServerRun
    {
        /// <summary>
        /// The xUnit class fixture: one instance is shared by every test in a subclass. It is
        /// protected so that subclass tests can drive it directly.
        /// </summary>
        protected readonly TRun run;
        private readonly Type formViewModel;

        /// <summary>Whether the form is the newer servers' (locks, priority hierarchy).</summary>
        private readonly bool newer;

        protected CreateTicketJobs(TRun run, Type formViewModel)
        {
            this.run = run;
            this.formViewModel = formViewModel;
            // Any form type other than the plain one counts as newer, so a further version's view
            // model would also get the lock and priority expectations.
            newer = formViewModel != typeof(CreateTicketPageViewModel);
        }

        [Fact]
        public void CreateFromTheListStoresEveryFieldAndTheListShowsTheTicket()
        {
            var form = NewForm();
            var before = run.WithStore(store => store.Tickets.Count);

            // Saving the untouched form must raise the empty-fields alert and add no ticket;
            // before is the count to compare against.
            var empty = ServerRun.AlertFrom(() => Tap(form.CreateClickCommand));
            Assert.Equal(Text("FieldsCanntBeEmpty"), empty.Message);
            Assert.Equal(before, run.WithStore(store => store.Tickets.Count));

            form.TicketRequest.TicketSummary = "Toner is empty";
            form.TicketRequest.AdditionalInformation = "Floor 3 printer.";
            TicketScreens.ChooseCategory<CreateTicketPage>(run, form.ClickOnCategory, "Hardware", "Printer", "Toner");
            // On the newer form the category also sets a priority, 4-Low here, which the later
            // pick overrides. The older form is not required to set one, so for it only the
            // category is awaited.
            PhoneRun.WaitUntil(() => form.SelectedCategory?.Description == "Toner" && (!newer || form.SelectedPriority?.PriorityId == "4-Low"), "the category (and its priority)");
            Pick(form.ClickOnRequestor, row => row.FullName == "Clark Kent");
            // Picking the requestor fills location and department from that requestor.
            Assert.Equal(("Warehouse", "Logistics"), (form.SelectedLocation.LocationName, form.SelectedDepartment.DepartmentName));
            Pick(form.ClickOnStatus, row => row.StatusID == "In Progress");
            Pick(form.ClickOnPriority, row => row.PriorityId == "2-High");
            Pick(form.ClickOnGroup, row => row.Code == "Network");
            Pick(form.ClickOnAssignToTech, row => row.FullTechName == "Maria Mueller");
            Pick(form.ClickOnLookup2, row => row.Name == "Email");
            // Due date and time are separate fields. The save must combine them: three days ahead
            // at 14:30, which the assertion rebuilds as due plus 14.5 hours.
            var due = DateTime.Today.AddDays(3);
            form.DueDate = due;
            form.DueTime = new TimeSpan(14, 30, 0);
            form.CustomDate1 = due.AddDays(1);
            form.TicketRequest.CustomText1 = "Tray 3";
            form.TicketRequest.CustomInteger1 = 7;
            form.TicketRequest.CustomNumeric1 = 2.5;
            form.TicketRequest.EmailCC = "boss@example.com";
            form.TicketRequest.EmailBCC = "audit@example.com";
            // Toasts are counted first so that the save message is looked for only among toasts
            // shown after this save.
            var toasts = AndroidState.Toasts.Count;
            Tap(form.CreateClickCommand);
            run.WaitFor<TicketsPage>();

            var ticket = run.WithStore(store => store.Tickets.Last());
            Assert.Equal(before + 1, run.WithStore(store => store.Tickets.Count));
            // The store keys ticket fields by string ids. The expected tuples tie each id to a
            // value that was typed or picked, including the record numbers of the picked rows.
            Assert.Equal(("Toner is empty", "Floor 3 printer.", "Tray 3", "boss@example.com", "audit@example.com"), (ticket.Text("22"), ticket.Text("7"), ticket.Text("85"), ticket.Text("185"), ticket.Text("186")));
            Assert.Equal((4, 2, 2, 2, 2, 2, 2, 2, 7), (ticket.Int("11"), ticket.Int("8"), ticket.Int("14"), ticket.Int("15"), ticket.Int("95"), ticket.Int("106"), ticket.Int("4"), ticket.Int("10"), ticket.Int("83")));
            Assert.Equal((1, 2), (ticket.Int("116"), ticket.Int("117")));
            // Stored dates are compared after ToLocalTime, so the form's local due date and time
            // must reach the store as the same instant.
            Assert.Equal(due.AddHours(14.5), ticket.Date("100")?.ToLocalTime());
            Assert.Equal(due.AddDays(1), ticket.Date("81")?.ToLocalTime());
            Assert.Equal(2.5, (double)ticket["84"]);
            // The toast carries the id the store gave the new ticket, prefixed with #.
            Assert.Contains($"#{ticket.Id} {Text("TicketSaveMessage")}", AndroidState.Toasts.Skip(toasts));
            var tickets = (TicketsPageViewModel)run.WaitFor<TicketsPage>().BindingContext;
            // The list reloads after the save without the test waiting for it, so the new ticket
            // is awaited rather than asserted at once.
            PhoneRun.WaitUntil(() => tickets.TicketList?.Any(t => t.TicketID.Value == ticket.Id) == true, "the new ticket in the list");
        }

        [Fact]
        public void TemplateFillsTheFieldsAndTheSaveKeepsItsValues()
        {
            var form = NewForm();
            // The template row is edited first, so text containing an ampersand must reach the
            // form unchanged. The assignment is the lambda's result, which WithStore requires.
            run.WithStore(store => store.Templates.Single(t => t.Name == "Printer Jam").Rows.Single(row => row.Sequence == 7).Value = "Paper & a clip are stuck in the printer.");

            ApplyTemplate(form, "Printer Jam");

            Assert.Equal(("Printer jam", "Paper & a clip are stuck in the printer.", "Tray 2"), (form.TicketRequest.TicketSummary, form.TicketRequest.AdditionalInformation, form.TicketRequest.CustomText1));
            Assert.Equal(("Printer", "3-Medium", "Hardware", "Maria Mueller", "Open", "Building B"), (form.SelectedCategory.Description, form.SelectedPriority.PriorityId, form.SelectedGroup.Code, form.SelectedAssignedTechnician.FullName, form.SelectedStatus.StatusID, form.SelectedLookup1.Name));
            Tap(form.CreateClickCommand);
            run.WaitFor<TicketsPage>();
            var ticket = run.WithStore(store => store.Tickets.Last());
            // The saved ticket keeps the template's name alongside its summary.
            Assert.Equal(("Printer jam", "Printer Jam"), (ticket.Text("22"), ticket.Text("145")));
            Assert.Equal((2, 3, 3, 2, 1, 2), (ticket.Int("11"), ticket.Int("106"), ticket.Int("4"), ticket.Int("10"), ticket.Int("95"), ticket.Int("116")));
        }

        [Fact]
        public void PickersPageTheirValuesAndAskBeforeAnUnavailableTechnician()
        {
            run.WithStore(store =>
            {
                // Forty requestors and thirty-three technicians are added so the pickers hold more
                // rows than the seeded data. Only technician 40 is unavailable, and it has a
                // reason.
                store.Requestors.AddRange(Enumerable.Range(10, 40).Select(i => new HelpDeskServer.Requestor { Sequence = i, RequestorID = $"zz{i}", FirstName = "Zoe", LastName = $"Zed {i}" }));
                store.Technicians.AddRange(Enumerable.Range(10, 33).Select(i => new HelpDeskServer.Technician { Sequence = i, UserName = $"tech{i}", FirstName = "Tom", LastName = $"Tech {i}", Groups = { 3 }, Available = i != 40, Reason = "On leave" }));
                // WithStore takes a function with a result, so the block ends by returning a
                // value.
                return true;
            });
            var form = NewForm();

            var requestors = Scroll(Open(form.ClickOnRequestor));
            // Row zero is the select placeholder, so 44 rows are the placeholder plus 43
            // requestors once every page is loaded.
            Assert.Equal(Text("PlaceholderSelect"), requestors[0].FullName);
            Assert.Equal(44, requestors.Count);
            TapRow(requestors.Single(row => row.FullName == "Zoe Zed 49"));
            // Tapping the last requestor sets the form's requestor to its Sequence, 49.
            Assert.Equal(49, form.SelectedRequestor.Sequence);

            Pick(form.ClickOnGroup, row => row.Code == "Hardware");
            var technicians = Scroll(Open(form.ClickOnAssignToTech));
            // The 35 rows include the placeholder, so 34 technicians are listed for the chosen
            // group after full scrolling.
            Assert.Equal(35, technicians.Count);
            // Only the newer form opens its technician picker as PickerPopupPage_2019_02.
            Assert.Equal(newer, PopupNavigation.Instance.PopupStack.Last() is Views.PopUp.v2019_02.PickerPopupPage_2019_02);
            // With alerts declined, tapping the unavailable technician shows the warning and
            // leaves the popup open, so TapRow is told not to wait for it to close. The finally
            // block restores acceptance for the steps and tests that follow.
            AndroidState.AcceptAlerts = false;
            try
            {
                var unavailable = ServerRun.AlertFrom(() => TapRow(technicians.Single(row => row.FullTechName == "Tom Tech 40"), false));
                Assert.Equal(Text("TechnicianUnavailable"), unavailable.Message);
            }
            finally
            {
                AndroidState.AcceptAlerts = true;
            }
            // Declining the warning leaves the technician unset, still showing the placeholder.
            Assert.Equal(Text("PlaceholderSelect"), form.SelectedAssignedTechnician.FullName);
            // With alerts accepted again, the same unavailable row is taken.
            TapRow(technicians.Single(row => row.FullTechName == "Tom Tech 40"));
            Assert.Equal((40, "Tom Tech 40"), (form.SelectedAssignedTechnician.Sequence, form.SelectedAssignedTechnician.FullName));
        }

        [Fact]
        public void EditFromTheDetailPageSavesAndUpdatesTheDetailPage()
        {
            run.WithStore(store =>
            {
                // A lock held by another user on ticket 1001 makes the newer form open that ticket
                // read-only, with a warning naming the holder. The older form does neither and
                // lets the ticket be saved.
                store.Locks.Add(new HelpDeskServer.RecordLock { Module = 24, Sequence = 1001, UserName = "mmueller" });
                return true;
            });
            var alerts = AndroidState.Alerts.Count;
            // The detail view model is discarded; only the form's state matters for the locked
            // ticket.
            var held = Edit(1001, out _);
            Assert.Equal("Printer on floor 2 is jammed", held.TicketRequest.TicketSummary);
            Assert.Equal((newer, !newer), (held.IsReadOnlyView, held.IsSaveEnabled));
            Assert.Equal(newer, AndroidState.Alerts.Skip(alerts).Any(alert => alert.Message.Contains("being edited by Maria Mueller")));
            // Going back leaves this form, so the next Edit starts again from the list.
            run.Back();

            var form = Edit(1002, out var detail);
            Assert.Equal(("Cannot receive email", "Email", "Open", "2-High", "Help Desk", "Clark Kent", "Warehouse", "Logistics"), (form.TicketRequest.TicketSummary, form.SelectedCategory.Description, form.SelectedStatus.StatusID, form.SelectedPriority.PriorityId, form.SelectedGroup.Code, form.SelectedRequestor.FullName, form.SelectedLocation.LocationName, form.SelectedDepartment.DepartmentName));
            Assert.Equal((false, true), (form.IsReadOnlyView, form.IsSaveEnabled));
            // Only the newer form takes a lock of its own on the ticket it edits, held by the
            // signed-in user.
            Assert.Equal(newer ? 1 : 0, run.WithStore(store => store.Locks.Count(l => l.Sequence == 1002 && l.UserName == "jsmith")));
            form.TicketRequest.TicketSummary = "Cannot receive email on the phone";
            Pick(form.ClickOnStatus, row => row.StatusID == "On Hold");
            var toasts = AndroidState.Toasts.Count;
            Tap(form.CreateClickCommand);
            // UpdateSuccess is a format string filled with the localized word for ticket.
            PhoneRun.WaitUntil(() => AndroidState.Toasts.Skip(toasts).Contains($"#1002 {string.Format(Text("UpdateSuccess"), Text("Ticket"))}"), "the saved toast");
            var ticket = run.WithStore(store => store.Ticket(1002));
            Assert.Equal(("Cannot receive email on the phone", 3, 6), (ticket.Text("22"), ticket.Int("95"), ticket.Int("11")));
            // The detail page under the form must pick up the saved summary without being
            // reopened.
            PhoneRun.WaitUntil(() => detail.TicketField.TicketSummary.Value == "Cannot receive email on the phone", "the detail page's update");
            run.Back();
            Assert.IsType<TicketDetailPage>(AndroidState.VisiblePage);
            // Leaving the form releases its own lock, so only the other user's lock remains. On
            // the older form the count was already one.
            PhoneRun.WaitUntil(() => run.WithStore(store => store.Locks.Count) == 1, "the ticket's unlock");
            Assert.Equal("mmueller", run.WithStore(store => store.Locks.Single().UserName));
        }

        [Fact]
        public void ClosingAsksForTheResolutionNoteAndSavesItWithTheTicket()
        {
            var form = Edit(1003, out _);
            Pick(form.ClickOnStatus, row => row.StatusID == "Closed");

            Tap(form.CreateClickCommand);
            // Leaving the note page without a note saves nothing; the next save asks again.
            TicketScreens.WaitForAddNote(run);
            // Back stops once CreateTicketPage shows again, leaving the form ready for a second
            // save.
            run.Back(shown => shown is CreateTicketPage);
            Tap(form.CreateClickCommand);
            var note = TicketScreens.WaitForAddNote(run);
            Assert.True(note.IsResolutionNote);
            // While the note page is open the ticket keeps its earlier status value, so closing is
            // stored only after the note is added.
            Assert.Equal(1, run.WithStore(store => store.Ticket(1003).Int("95")));
            note.Note = "Laptop handed over.";
            Tap(note.AddClickCommand);
            run.WaitFor<CreateTicketPage>();

            // The status change reaches the store after the note page returns, so it is awaited.
            PhoneRun.WaitUntil(() => run.WithStore(store => store.Ticket(1003).Int("95")) == 4, "the closed ticket");
            // Exactly one note is stored for the ticket, holding the typed text and note type 3.
            var resolution = run.WithStore(store => store.Notes.Single(n => n.Module == 24 && n.OwnerId == 1003));
            Assert.Equal(("Laptop handed over.", 3), (resolution.Text, resolution.NoteType));
            // A closed ticket leaves the form unable to save and without the add-assignment
            // action.
            PhoneRun.WaitUntil(() => !form.IsSaveEnabled && !form.IsBusy, "the closed form");
            Assert.False(form.AddAssignmentIsVisible);
        }

        [Fact]
        public void EditPageAddsANoteThenAnAssignmentPrefilledFromTheTicket()
        {
            var form = Edit(1005, out _);
            var page = run.WaitFor<CreateTicketPage>();
            Assert.Equal((true, true), (form.AddNoteIsVisible, form.AddAssignmentIsVisible));

            // The add-note button is found by its command and clicked through IButtonController,
            // so the page's button wiring is exercised and not just the command.
            var button = TicketScreens.Find<Button>(page).Single(b => b.Command == form.AddNoteNavigationCommand);
            ((IButtonController)button).SendClicked();
            var note = TicketScreens.WaitForAddNote(run);
            Assert.False(note.IsResolutionNote);
            note.Note = "Installer downloaded.";
            // The summary is changed in the store while the note page is open, so the form can
            // show it only if it reloads the ticket after the note is saved.
            run.WithStore(store => store.Ticket(1005)["22"] = "Install the accounting software today");
            Tap(note.AddClickCommand);
            run.WaitFor<CreateTicketPage>();
            PhoneRun.WaitUntil(() => form.TicketRequest.TicketSummary == "Install the accounting software today" && !form.IsBusy, "the ticket reloaded on the form");
            Assert.Equal("Installer downloaded.", run.WithStore(store => store.Notes.Single(n => n.Module == 24 && n.OwnerId == 1005).Text));

            Tap(form.AddAssignmentNavigationCommand);
            var assignment = (CreateAssignmentPageViewModel)run.WaitFor<CreateAssignmentPage>().BindingContext;
            // The assignment page fills its fields from the ticket after it opens, so the summary
            // is awaited first.
            PhoneRun.WaitUntil(() => assignment.AssignmentField?.AssignmentSummary?.Value != null, "the assignment's ticket values");
            // The expected summary is the one changed in the store, not the one the form first
            // loaded.
            Assert.Equal(("Install the accounting software today", "Bruce Wayne", "Head Office", "Finance"), (assignment.AssignmentField.AssignmentSummary.Value, assignment.AssignmentField.Requestor.Value, assignment.AssignmentField.Location.Value, assignment.AssignmentField.Department.Value));
        }

        /// <summary>Opens the ticket from the list, then its edit page from the detail page.</summary>
        private CreateTicketPageViewModel Edit(int id, out TicketDetailPageViewModel detail)
        {
            // TicketsPage is looked up in the home page's detail navigation stack; Single requires
            // exactly one there.
            var tickets = (TicketsPageViewModel)Home().Detail.Navigation.NavigationStack.OfType<TicketsPage>().Single().BindingContext;
            Tap(tickets.NavigateToTicketDetailCommand, id);
            var shown = (TicketDetailPageViewModel)run.WaitFor<TicketDetailPage>().BindingContext;
            // Waits for this ticket's id and for loading to end, so a view model that is still
            // loading or holds another id is not used.
            PhoneRun.WaitUntil(() => shown.TicketField?.TicketID?.Value == id && !shown.IsBusy, "the ticket's details");
            Tap(shown.EditNavigationCommand);
            var form = Form();
            // The department is bound last; IsBusy alone may clear as the form's own lists end.
            PhoneRun.WaitUntil(() => form.TicketRequest.TicketID == id && form.SelectedCategory != null && form.SelectedDepartment != null && !form.IsBusy, "the ticket on the form");
            detail = shown;
            return form;
        }

        /// <summary>Opens the form from the list's add button.</summary>
        protected CreateTicketPageViewModel NewForm()
        {
            var tickets = (TicketsPageViewModel)Home().Detail.Navigation.NavigationStack.OfType<TicketsPage>().Single().BindingContext;
            Tap(tickets.AddCommand);
            return Form();
        }

        /// <summary>Opens the template popup and applies the named template.</summary>
        protected static void ApplyTemplate(CreateTicketPageViewModel form, string name)
        {
            Tap(form.ClickOnTemplate);
            // The popup is awaited, then its row is matched by the template's Name value.
            ServerRun.TapRow<Template>(ServerRun.WaitForPopup<TemplatePickerPage>(), t => t.Name.Value == name);
            // SelectedTemplateName changing and IsBusy clearing together mark the template's
            // values as applied.
            PhoneRun.WaitUntil(() => form.SelectedTemplateName == name && !form.IsBusy, "the template's values");
        }

        private HomePage Home()
        {
            // If a sign-in is stored and the restart lands on TicketsPage, the existing home page
            // is awaited; otherwise the app signs in again. Because of &&, Start runs only when
            // GetLoginIn is true.
            return AuthManager.Instance.GetLoginIn() && run.Start() is TicketsPage ? run.WaitForHome() : run.SignIn();
        }

        /// <summary>Waits for CreateTicketPage and its default status.</summary>
        private CreateTicketPageViewModel Form()
        {
            var form = (CreateTicketPageViewModel)run.WaitFor<CreateTicketPage>().BindingContext;
            // Checks that the server version gave the expected view-model type before any test
            // uses the form.
            Assert.IsType(formViewModel, form);
            // A non-null status marks the form's defaults as loaded.
            PhoneRun.WaitUntil(() => form.SelectedStatus != null && !form.IsBusy, "the form's defaults");
            return form;
        }

        /// <summary>Opens a picker popup and returns its rows once loaded.</summary>
        private static ListView Open(ICommand open)
        {
            // The popup stack is copied first, so a popup that is already open is not mistaken for
            // the new one.
            var before = PopupNavigation.Instance.PopupStack.ToList();
            Tap(open);
            ListView list = null;
            // The assignment inside the condition keeps the last list found; it is returned only
            // once that list has rows.
            PhoneRun.WaitUntil(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is PickerPopupPage popup && !before.Contains(popup)
                && (list = popup.FindByName<ListView>("lstPickerValues")).ItemsSource is IList<CustomLookup> rows && rows.Count > 0, "the picker's values");
            return list;
        }

        /// <summary>Scrolls the picker's list to its end, page by page, and returns its rows.</summary>
        private static IList<CustomLookup> Scroll(ListView list)
        {
            var rows = (IList<CustomLookup>)list.ItemsSource;
            // Takes the top popup as the list's own, as it is right after Open.
            var popup = (PickerPopupPage)PopupNavigation.Instance.PopupStack.Last();
            var loader = popup.FindByName<View>("IndicatorView");
            // Each pass raises the appearing event for the last cell to trigger the next page,
            // then waits for more rows and for the loading indicator to hide. The loop ends when
            // LoadNextPageCommand can no longer execute.
            while (((ICommand)popup.LoadNextPageCommand).CanExecute(null))
            {
                var count = rows.Count;
                list.SendCellAppearing(list.TemplatedItems[count - 1]);
                PhoneRun.WaitUntil(() => rows.Count > count && !loader.IsVisible, "the picker's next page");
            }
            return rows;
        }

        /// <summary>Taps a row of the open picker and, unless told otherwise, waits for it to close.</summary>
        private static void TapRow(CustomLookup row, bool closes = true)
        {
            // The row is matched by reference, so it must come from the same list the popup shows.
            ServerRun.TapRow<CustomLookup>(PopupNavigation.Instance.PopupStack.Last(), shown => shown == row, closes);
        }

        /// <summary>Opens a picker popup and taps the row the user looks for.</summary>
        protected static void Pick(ICommand open, Func<CustomLookup, bool> row)
        {
            // First takes the earliest match on the loaded rows without scrolling, so the sought
            // row must be on the picker's first page.
            TapRow(((IList<CustomLookup>)Open(open).ItemsSource).First(row));
        }

        private static void Tap(ICommand command, object parameter = null)
        {
            command.Execute(parameter);
        }

        private static string Text(string key)
        {
            // Expected messages come from the app's own localized resources, so the tests follow
            // whatever language is current.
            return LocalizedResources.Instance.GetString(key);
        }
    }
}
