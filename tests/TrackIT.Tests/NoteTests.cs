using System;
using System.Linq;
using System.Windows.Input;
using StandIn;
using TrackIT.Helpers;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>Notes on a 20.19.1 server: AddNotePageViewModel and NoteViewModel, HH:MM:SS.</summary>
    public class NoteTests : NoteJobs, IClassFixture<ServerRun_20_19_1>
    {
        /// <summary>
        /// Typed 013005 is 01:30:05, so 3600 + 1800 + 5 = 5405 seconds. The seeded 93784 seconds is
        /// 26 h 3 min 4 s, which shows as 26:03:04.
        /// </summary>
        public NoteTests(ServerRun_20_19_1 run) : base(run, "013005", 5405, "26:03:04")
        {
        }
    }

    /// <summary>
    /// Notes on a newer server: AddNotePageViewModel_2019_03 and NoteViewModel_2019_03,
    /// DDD:HH:MM:SS.
    /// </summary>
    public class NoteTests_2019_03 : NoteJobs, IClassFixture<ServerRun>
    {
        /// <summary>
        /// Typed 001023005 is 1 day 02:30:05, so 86400 + 7200 + 1800 + 5 = 95405 seconds. 93784
        /// seconds is 1 day plus 2 h 3 min 4 s, which shows as 001:02:03:04.
        /// </summary>
        public NoteTests_2019_03(ServerRun run) : base(run, "001023005", 95405, "001:02:03:04")
        {
        }
    }

    /// <summary>
    /// Adding a note to a ticket or an assignment from its detail page, and reading a note, with
    /// the view models the server's version picks: the duration is typed into the entry that
    /// DurationMaskBehavior shapes, and read back as the note view model formats it.
    /// </summary>
    public abstract class NoteJobs
    {
        private readonly ServerRun run;
        /// <summary>
        /// Set once by the derived fixture class, so one test body checks both duration formats.
        /// </summary>
        private readonly string typedDuration;
        private readonly double durationSeconds;
        private readonly string shownDuration;

        protected NoteJobs(ServerRun run, string typedDuration, double durationSeconds, string shownDuration)
        {
            this.run = run;
            this.typedDuration = typedDuration;
            this.durationSeconds = durationSeconds;
            this.shownDuration = shownDuration;
        }

        private static string Text(string key) => LocalizedResources.Instance.GetString(key);

        [Fact]
        public void TicketNoteTakesItsDefaultsIsSavedAndListed()
        {
            var detail = TicketScreens.OpenTicket(run, 1005);
            var ticket = (TicketDetailPageViewModel)detail.BindingContext;
            TicketScreens.Expand(detail, "NoteExpandableView");
            var (page, note) = OpenAddNote(detail, ticket.AddNoteNavigationCommand);

            // A ticket note starts not private with the private switch visible; the assignment
            // test expects the opposite pair.
            Assert.Equal(("Description", "General Note", false, true), (note.SelectedNoteType.Name, note.SelectedActivityCode.Description, note.IsPrivate, note.IsPrivateNoteControlVisible));
            Assert.Equal((note.SelectedNoteType, note.SelectedActivityCode), (page.FindByName<Picker>("picNoteType").SelectedItem, page.FindByName<Picker>("picActivityCode").SelectedItem));
            // Add with no note text and no duration raises the empty-fields alert; the Single on
            // the store below would fail if this attempt had stored a note.
            Assert.Equal(Text("FieldsCanntBeEmpty"), ServerRun.AlertFrom(() => ((ICommand)note.AddClickCommand).Execute(null)).Message);
            Assert.Equal(Text("TicketNoteSave"), Save(page, note, "Replaced the roller.\nPrinted a test page."));
            run.WaitFor<TicketDetailPage>();
            var stored = run.WithStore(store => store.Notes.Single(n => n.Module == 24 && n.OwnerId == 1005));
            // The newline typed in the note is stored as <br/>, and the duration is stored in
            // seconds as the derived class computed.
            Assert.Equal(("Replaced the roller.<br/>Printed a test page.", durationSeconds, 1, 97, false), (stored.Text, stored.Duration, stored.NoteType, stored.ActivityCode, stored.Private));
            // The detail page reloads its notes on its own threads, so the count is polled; the
            // row's Sequence ties it to the stored note.
            ServerRun.WaitUntil(() => ticket.Notes?.Count == 1, "the ticket's notes");
            Assert.Equal(stored.Sequence, ticket.Notes.Single().Sequence.Value);
            // Opened a second time, the page defaults the note type to Technician Note, not
            // Description.
            Assert.Equal("Technician Note", OpenAddNote(detail, ticket.AddNoteNavigationCommand).Item2.SelectedNoteType.Name);
        }

        [Fact]
        public void AssignmentNoteIsPrivateSavedAndListed()
        {
            var detail = OpenAssignment(1001, 2002);
            var assignment = (AssignmentDetailPageViewModel)detail.BindingContext;
            var (page, note) = OpenAddNote(detail, assignment.AddNoteNavigationCommand);

            Assert.Equal(("Description", "General Note", true, false), (note.SelectedNoteType.Name, note.SelectedActivityCode.Description, note.IsPrivate, note.IsPrivateNoteControlVisible));
            Assert.Equal(string.Format(Text("CreateSuccess"), Text("AssignmentNote")), Save(page, note, "Roller fitted."));
            run.WaitFor<AssignmentDetailPage>();
            var stored = run.WithStore(store => store.Notes.Single(n => n.Module == 27 && n.OwnerId == 2002));
            Assert.Equal(("Roller fitted.", durationSeconds, 1, 97, true), (stored.Text, stored.Duration, stored.NoteType, stored.ActivityCode, stored.Private));
            ServerRun.WaitUntil(() => assignment.AssignmentNotes?.Count == 1, "the assignment's notes");
            Assert.Equal(stored.Sequence, assignment.AssignmentNotes.Single().Sequence.Value);
        }

        [Fact]
        public void AssignmentNoteShowsItsHeaderTextAndDuration()
        {
            var date = new DateTime(2024, 5, 5, 9, 0, 0, DateTimeKind.Utc);
            // Anna Lee writes the note on John Smith's assignment: the header names its author.
            run.WithStore(store =>
            {
                // Seeded before the page opens, so the detail page's first load lists it; the '\n'
                // in Text is expected back as <br/> in the web view.
                store.Notes.Add(new HelpDeskServer.Note { Sequence = 50, Module = 27, OwnerId = 2003, Date = date, Technician = "alee", NoteType = 1, ActivityCode = 1, Text = "Laptop imaged.\nDrivers updated.", Duration = 93784 });
                return true;
            });
            var detail = OpenAssignment(1003, 2003);
            var assignment = (AssignmentDetailPageViewModel)detail.BindingContext;
            ServerRun.WaitUntil(() => assignment.AssignmentNotes?.Count == 1, "the assignment's notes");
            // Taps the first row of the list bound to the notes collection, which opens NotesPage
            // for that note.
            TicketScreens.Find<ListView>(detail).Single(list => list.ItemsSource == assignment.AssignmentNotes).NotifyRowTapped(0, null);
            var page = run.WaitFor<NotesPage>();
            var note = (NoteViewModel)page.BindingContext;
            // The note loads its own fields after the page shows, so Duration and IsBusy are
            // awaited before any text is read.
            ServerRun.WaitUntil(() => note.Duration != null && !note.IsBusy, "the note");
            // The expected date comes from the same platform helper the app uses, applied to the
            // UTC seed in local time, so the machine's time zone and culture do not matter.
            var dateText = DependencyService.Get<DependencyServices.ISystemSettingsHelper>().GetLocalDateTimeToString(date.ToLocalTime());

            Assert.Equal("Description", page.Title);
            Assert.Equal(new[] { "By Technician Anna Lee on " + dateText, "Activity Code Description", "Phone Call", "Duration", shownDuration }, TicketScreens.Texts(page));
            Assert.Equal("Laptop imaged.<br/>Drivers updated.", ((HtmlWebViewSource)TicketScreens.Find<WebView>(page).Single().Source).Html);
        }

        [Fact]
        public void AddAsksForAnActivityCodeAndKeepsTheSessionWhenTheServerIsDown()
        {
            // No activity code has sequence 97, so none is picked for the user.
            var general = run.WithStore(store => store.ActivityCodes.Single(code => code.Sequence == 97));
            // Removed only until the page has loaded its codes; it is put back at once because the
            // class fixture's store is shared with the other tests.
            run.WithStore(store => store.ActivityCodes.Remove(general));
            var detail = TicketScreens.OpenTicket(run, 1002);
            TicketScreens.TapCommand(detail, ((TicketDetailPageViewModel)detail.BindingContext).AddNoteNavigationCommand);
            var note = TicketScreens.WaitForAddNote(run);
            run.WithStore(store => { store.ActivityCodes.Add(general); return true; });
            note.Note = "Called the requestor.";

            // Read before any change: with no sequence-97 code, the page leaves the activity code
            // unpicked.
            var picked = note.SelectedActivityCode;
            var missing = ServerRun.AlertFrom(() => ((ICommand)note.AddClickCommand).Execute(null));
            // Picking the first listed code fills the last empty field, so the next Add reaches
            // the network.
            note.SelectedActivityCode = note.ActivityCodes.First();
            var domain = Xamarin.Essentials.Preferences.Get("DomainUrl", null);
            AuthManager.Instance.SetDomainUrl("http://127.0.0.1:" + PhoneRun.ClosedPort());
            var down = ServerRun.AlertFrom(() => ((ICommand)note.AddClickCommand).Execute(null));
            AuthManager.Instance.SetDomainUrl(domain);

            Assert.Null(picked);
            Assert.Equal(Text("FieldsCanntBeEmpty"), missing.Message);
            Assert.Contains("refused", down.Message);
            // The failed request must neither sign the user out nor leave the Add note page.
            Assert.True(AuthManager.Instance.GetLoginIn());
            Assert.IsType<AddNotePage>(AndroidState.VisiblePage);
            // ToList runs inside the gate, so the query is not enumerated after the gate is
            // released.
            Assert.Empty(run.WithStore(store => store.Notes.Where(n => n.Module == 24 && n.OwnerId == 1002).ToList()));
        }

        /// <summary>Opens the assignment from its ticket, then the assignment's notes section.</summary>
        private AssignmentDetailPage OpenAssignment(int ticketId, int assignmentId)
        {
            var page = TicketScreens.OpenAssignment(run, ticketId, assignmentId);
            TicketScreens.Expand(page, "NoteExpandableView");
            return page;
        }

        /// <summary>Taps Add note on the detail page and waits for the pickers' defaults.</summary>
        private (AddNotePage, AddNotePageViewModel) OpenAddNote(Page detail, ICommand addNote)
        {
            TicketScreens.TapCommand(detail, addNote);
            var page = run.WaitFor<AddNotePage>();
            var viewModel = (AddNotePageViewModel)page.BindingContext;
            // The pickers' defaults arrive from the server after the page shows, so both
            // selections and IsBusy are awaited before the tests read them.
            ServerRun.WaitUntil(() => viewModel.SelectedNoteType != null && viewModel.SelectedActivityCode != null && !viewModel.IsBusy, "the note's defaults");
            return (page, viewModel);
        }

        /// <summary>Types the duration into its entry and the text, taps Add; returns the toast.</summary>
        private string Save(AddNotePage page, AddNotePageViewModel viewModel, string text)
        {
            // Single expects exactly one Entry, the duration one; its Text is set on the view, as
            // typing would set it.
            TicketScreens.Find<Entry>(page).Single().Text = typedDuration;
            viewModel.Note = text;
            // Counted before the tap, so the toast returned is the first one this save raises.
            var toasts = AndroidState.Toasts.Count;
            ((ICommand)viewModel.AddClickCommand).Execute(null);
            ServerRun.WaitUntil(() => AndroidState.Toasts.Count > toasts, "the toast");
            return AndroidState.Toasts[toasts];
        }
    }
}
