/*
 * Drives the assignment screens against server fixtures: opening an assignment's detail page,
 * creating one from a ticket, editing one, and closing one with a resolution note.
 * AssignmentJobTests holds the create, edit and close facts plus picker and list helpers over a
 * ServerRun; AssignmentTests adds the detail-page fact on its fixture, and
 * OlderServerAssignmentTests runs the shared facts on a 20.19.1 fixture. The Newer flag switches
 * the expectations that differ by version: the view-model type, the priority set from the
 * category, technician paging, record locks and the duration format. Facts seed the fixture's
 * store through WithStore, run view-model commands directly, poll with ServerRun.WaitUntil, then
 * check both the screens and the stored records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using StandIn;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// Assignments on a 20.19.3 server (CreateAssignmentViewModel_2019_02): the detail page, and
    /// the create, edit and close jobs of <see cref="AssignmentJobTests"/>.
    /// </summary>
    public class AssignmentTests : AssignmentJobTests, IClassFixture<ServerRun>
    {
        public AssignmentTests(ServerRun run) : base(run)
        {
        }

        [Fact]
        public void DetailShowsEachSectionAndOpensWhatItLinks()
        {
            run.WithStore(store =>
            {
                // Seven notes are added to assignment 2001, one minute apart, so "Step 7" is the
                // newest; one link attachment without a scheme is added too.
                store.Notes.AddRange(Enumerable.Range(1, 7).Select(i => new HelpDeskServer.Note { Sequence = 100 + i, Module = 27, OwnerId = 2001, Date = new DateTime(2024, 5, 4, 8, i, 0, DateTimeKind.Utc), Technician = "jsmith", Group = "Help Desk", NoteType = 2, ActivityCode = 97, Text = $"<b>Step {i}</b>" }));
                store.Attachments.Add(new HelpDeskServer.Attachment { Sequence = 50, Module = 27, OwnerId = 2001, URLLink = "vendor.example.com/rollers" });
                // WithStore takes a function that returns a value, so the seeding returns true.
                return true;
            });
            var page = TicketScreens.OpenAssignment(run, 1001, 2001);
            var viewModel = (AssignmentDetailPageViewModel)page.BindingContext;

            Assert.Equal("Assignment 2001", page.Title);
            Assert.Contains("Order a replacement roller", Texts(TicketScreens.Section(page, "ExpandableView")));
            TicketScreens.Expand(page, "NoteExpandableView");
            // The counter reads "current / total"; with five rows a page the notes span two pages.
            ServerRun.WaitUntil(() => viewModel.AssignmentNotesPageCount == "1 / 2", "the first page of notes");
            var notes = Rows(page, "NoteExpandableView");
            Assert.Equal(5, notes.Count);
            // The first row on page one is the newest seeded note.
            Assert.Contains("Step 7", Texts(notes[0]));
            TicketScreens.TapCommand(page, viewModel.LoadNextAssignmentNotePageCommand);
            ServerRun.WaitUntil(() => viewModel.AssignmentNotesPageCount == "2 / 2", "the second page of notes");
            Assert.Equal("Roller ordered.", Texts(Rows(page, "NoteExpandableView")[2]).Last());
            // On the last page the next-page command can no longer execute.
            Assert.False(((ICommand)viewModel.LoadNextAssignmentNotePageCommand).CanExecute(null));
            TicketScreens.TapCommand(page, viewModel.LoadPreviousAssignmentNotePageCommand);
            ServerRun.WaitUntil(() => viewModel.AssignmentNotesPageCount == "1 / 2", "the first page again");
            TicketScreens.Expand(page, "SuccessorExpandableView");
            ServerRun.WaitUntil(() => Rows(page, "SuccessorExpandableView").Count == 1, "the successors");
            // A successor row reads "id - summary (status)".
            Assert.Equal("2002 - Fit the new roller (Open)", Texts(Rows(page, "SuccessorExpandableView")[0]).Single());
            TicketScreens.Expand(page, "AttachmentExpandableView");
            ServerRun.WaitUntil(() => Rows(page, "AttachmentExpandableView").Count == 2, "the attachments");
            // Every non-empty label in the attachment rows is tapped, which opens both the
            // attached file and the link.
            foreach (var label in Rows(page, "AttachmentExpandableView").SelectMany(row => TicketScreens.Find<Label>(row)).Where(label => !string.IsNullOrEmpty(label.Text)))
            {
                TicketScreens.Tap(label);
            }
            ServerRun.WaitUntil(() => Opened("roller-quote.txt") && Opened("http://vendor.example.com/rollers"), "the file and the link to open");
            TicketScreens.Expand(page, "SolutionExpandableView");
            // The solution is the only label in its section with formatted text; Single fails
            // otherwise.
            var solution = TicketScreens.Find<Label>(TicketScreens.Section(page, "SolutionExpandableView")).Single(label => label.FormattedText != null);
            Assert.Equal("1 - Clearing a paper jam", solution.FormattedText.ToString());
            TicketScreens.Tap(solution);
            Assert.Equal(1, ((SolutionsPageViewModel)run.WaitFor<SolutionsPage>().BindingContext).solutionId);
            // Back until the original detail page is shown again.
            run.Back(shown => shown == page);

            // NotifyRowTapped on index 0 acts as a tap on the first successor row.
            List(page, "SuccessorExpandableView").NotifyRowTapped(0, null);
            var successor = (AssignmentDetailPage)run.WaitFor(shown => shown is AssignmentDetailPage && shown != page, "the successor");
            TicketScreens.Expand(successor, "PredecessorExpandableView");
            ServerRun.WaitUntil(() => Rows(successor, "PredecessorExpandableView").Count == 1, "the predecessors");
            Assert.Equal("2001 - Order a replacement roller (In Progress)", Texts(Rows(successor, "PredecessorExpandableView")[0]).Single());
            List(successor, "PredecessorExpandableView").NotifyRowTapped(0, null);
            var predecessor = (AssignmentDetailPage)run.WaitFor(shown => shown is AssignmentDetailPage && shown != successor, "the predecessor");
            Assert.Equal(2001, ((AssignmentDetailPageViewModel)predecessor.BindingContext).assignmentId);
            // The ticket number label in the main section links to the ticket's detail page.
            TicketScreens.Tap(TicketScreens.Find<Label>(TicketScreens.Section(predecessor, "ExpandableView")).First(label => label.Text == "1001"));
            Assert.Equal(1001, ((TicketDetailPageViewModel)run.WaitFor<TicketDetailPage>().BindingContext).ticketId);
        }
    }

    /// <summary>The create, edit and close jobs on a 20.19.1 server (CreateAssignmentPageViewModel).</summary>
    public class OlderServerAssignmentTests : AssignmentJobTests, IClassFixture<ServerRun_20_19_1>
    {
        public OlderServerAssignmentTests(ServerRun_20_19_1 run) : base(run)
        {
        }
    }

    /// <summary>
    /// Creating an assignment from a ticket, editing one and closing one with its resolution note,
    /// on the server version of the deriving class (20.19.2 and newer lock records, set the
    /// priority from the hierarchy and page the technicians).
    /// </summary>
    public abstract class AssignmentJobTests
    {
        protected readonly ServerRun run;

        protected AssignmentJobTests(ServerRun run)
        {
            this.run = run;
        }

        private bool Newer => run.Server.Settings.WebApiVersion != "20.19.1.0";

        [Fact]
        public void CreateFromATicketIsPrefilledPicksItsValuesAndSaves()
        {
            run.WithStore(store =>
            {
                // Thirty-one extra technicians (sequences 10 to 40) join group 2; the technician
                // picker then holds 34 rows in all.
                store.Technicians.AddRange(Enumerable.Range(10, 31).Select(i => new HelpDeskServer.Technician { Sequence = i, UserName = $"tech{i}", FirstName = "Tech", LastName = i.ToString(), Groups = { 2 } }));
                return true;
            });
            var ticket = TicketScreens.OpenTicket(run, 1001);
            // The assignment command on the ticket page opens CreateAssignmentPage prefilled from
            // ticket 1001.
            TicketScreens.TapCommand(ticket, ((TicketDetailPageViewModel)ticket.BindingContext).AssignmentNavigationCommand);
            var page = run.WaitFor<CreateAssignmentPage>();
            var viewModel = (CreateAssignmentPageViewModel)page.BindingContext;
            var field = viewModel.AssignmentField;
            // Groups and defaults load asynchronously; the wait ends only when the selected group
            // is one of the loaded groups and the technician, lookup and status defaults are in
            // place.
            ServerRun.WaitUntil(() => viewModel.Groups != null && viewModel.Groups.Contains(viewModel.SelectedGroup) && viewModel.SelectedAssignedTechnician?.FullName == "Maria Mueller"
                && field.CustomLookUp1.Value == "Remote" && field.Status.Value == "Open", "the ticket's values and the defaults");

            // A newer server binds the form to CreateAssignmentViewModel_2019_02, an older one to
            // the base view model.
            Assert.Equal(Newer, viewModel is ViewModels.v2019_02.CreateAssignmentViewModel_2019_02);
            Assert.Equal(("Create Assignment", "Printer on floor 2 is jammed", "Printer", "3-Medium", "Bruce Wayne", "Head Office", "Hardware"),
                (page.Title, field.AssignmentSummary.Value, field.Category.Value, field.Priority.Value, field.Requestor.Value, field.Location.Value, viewModel.SelectedGroup.Code));
            // With the summary cleared, save raises FieldsCanntBeEmpty instead of saving.
            field.AssignmentSummary.Value = "";
            var empty = ServerRun.AlertFrom(() => ((ICommand)viewModel.CreateClickCommand).Execute(null));
            Assert.Equal(LocalizedResources.Instance.GetString("FieldsCanntBeEmpty"), empty.Message);
            field.AssignmentSummary.Value = "Replace the tray 2 roller";
            Pick(viewModel.ClickOnStatus, "In Progress");
            Pick(viewModel.ClickOnPriority, "1-Critical");
            Pick(viewModel.ClickOnRequestor, "Clark Kent");
            TicketScreens.ChooseCategory<CreateAssignmentPage>(run, viewModel.ClickOnCategory, "Hardware", "Laptop");
            // On a newer server choosing the category resets the priority to the category's 4-Low;
            // an older one keeps the 1-Critical just picked.
            Assert.Equal(Newer ? "4-Low" : "1-Critical", field.Priority.Value);
            Pick(viewModel.ClickOnGroup, "Network");
            // Changing the group clears the technician back to the placeholder.
            Assert.Equal(LocalizedResources.Instance.GetString("PlaceholderSelect"), viewModel.SelectedAssignedTechnician.FullName);
            var technicians = Open(viewModel.ClickOnAssignToTech);
            // A newer server pages the technicians, showing 31 of 34 at first; an older one lists
            // all 34 at once.
            Assert.Equal(Newer ? 31 : 34, Picker(technicians).Count);
            Picker(technicians, out var list);
            // Making the last cell appear requests the next page, which brings the list to 34.
            list.SendCellAppearing(list.TemplatedItems.Last());
            ServerRun.WaitUntil(() => Picker(technicians).Count == 34, "the next page of technicians");
            Choose(technicians, "John Smith");
            viewModel.DueDate = DateTime.Today.AddDays(3);
            viewModel.DueTime = TimeSpan.FromHours(15);
            field.CustomText1.Value = "Bin 4";
            Pick(viewModel.ClickOnLookup1, "On Site");
            var toasts = AndroidState.Toasts.Count;
            ((ICommand)viewModel.CreateClickCommand).Execute(null);

            // Saving returns to the ticket page, whose assignment list grows to three.
            var detail = (TicketDetailPageViewModel)run.WaitFor<TicketDetailPage>().BindingContext;
            ServerRun.WaitUntil(() => detail.AssignmentCollection?.Count == 3, "the ticket's assignments");
            // The new assignment is taken as the last in the ticket's list.
            var id = detail.AssignmentCollection.Last().AssignmentID.Value;
            Assert.Equal("Replace the tray 2 roller", detail.AssignmentCollection.Last().AssignmentSummary.Value);
            Assert.Contains($"#{id} Assignment created successfully", AndroidState.Toasts.Skip(toasts));
            var stored = run.WithStore(store => store.Assignment(id));
            // Values are compared in key order; key "85" is read as a date so the due date and
            // time, converted to UTC, compare as a DateTime.
            Assert.Equal(new object[] { 1001, "Replace the tray 2 roller", 3, Newer ? 4 : 1, 2, 2, 1, 2, "Bin 4", "On Site", DateTime.Today.AddDays(3).AddHours(15).ToUniversalTime() },
                new[] { "22", "18", "15", "113", "80", "4", "14", "12", "72", "124", "85" }.Select(key => key == "85" ? stored.Date(key) : stored[key]));
        }

        [Fact]
        public void EditLoadsTheAssignmentLocksItAndSaves()
        {
            var due = new DateTime(2024, 5, 9, 16, 0, 0, DateTimeKind.Utc);
            // The due date is seeded in UTC; the form must show it in local time as DueDate plus
            // DueTime.
            run.WithStore(store => store.Assignment(2004)["85"] = due);
            var detail = TicketScreens.OpenAssignment(run, 1003, 2004);
            var detailModel = (AssignmentDetailPageViewModel)detail.BindingContext;
            ((ICommand)detailModel.EditNavigationCommand).Execute(null);
            var page = run.WaitFor<CreateAssignmentPage>();
            var viewModel = (CreateAssignmentPageViewModel)page.BindingContext;
            var field = viewModel.AssignmentField;
            // Opening the editor locks the assignment only on a newer server, so the lock's
            // presence must equal Newer.
            ServerRun.WaitUntil(() => field.AssignmentSummary.Value == "Deliver the laptop" && viewModel.DueDate != null && Locks().Contains("27/2004/jsmith") == Newer, "the assignment's values");

            Assert.Equal(("Edit Assignment 2004", "Save", "Laptop", "4-Low", "Help Desk", "John Smith", due.ToLocalTime()),
                (page.Title, viewModel.ButtonTitle, field.Category.Value, field.Priority.Value, viewModel.SelectedGroup.Code, viewModel.SelectedAssignedTechnician.FullName, viewModel.DueDate.Value + viewModel.DueTime.Value));
            // On a newer server choosing Network sets the priority to its 1-Critical; the button
            // stays Save either way.
            TicketScreens.ChooseCategory<CreateAssignmentPage>(run, viewModel.ClickOnCategory, "Network");
            Assert.Equal((Newer ? "1-Critical" : "4-Low", "Save"), (field.Priority.Value, viewModel.ButtonTitle));
            field.AssignmentSummary.Value = "Deliver the laptop and its dock";
            var toasts = AndroidState.Toasts.Count;
            ((ICommand)viewModel.CreateClickCommand).Execute(null);
            ServerRun.WaitUntil(() => AndroidState.Toasts.Skip(toasts).Contains("#2004 Assignment updated successfully"), "the save");
            // Back until the detail page that opened the editor is shown.
            run.Back(shown => shown == detail);

            var stored = run.WithStore(store => store.Assignment(2004));
            // The due date is saved back unchanged, with the new summary and, on a newer server,
            // the new priority.
            Assert.Equal(new object[] { "Deliver the laptop and its dock", 7, Newer ? 1 : 4, 1, due }, new[] { "18", "15", "113", "14", "85" }.Select(key => stored[key]));
            // Leaving the editor lets the lock go; on an older server there was none to begin
            // with.
            ServerRun.WaitUntil(() => !Locks().Contains("27/2004/jsmith"), "the unlock");
            // The detail page picks up the saved summary on its own.
            ServerRun.WaitUntil(() => detailModel.AssignmentField.AssignmentSummary.Value == "Deliver the laptop and its dock", "the detail page's update");

            // An assignment without a group and a technician opens with the placeholders and saves.
            run.WithStore(store => store.Assignment(2002).Remove("4") & store.Assignment(2002).Remove("14"));
            var other = TicketScreens.OpenAssignment(run, 1001, 2002);
            ((ICommand)((AssignmentDetailPageViewModel)other.BindingContext).EditNavigationCommand).Execute(null);
            var unassigned = (CreateAssignmentPageViewModel)run.WaitFor<CreateAssignmentPage>().BindingContext;
            var placeholder = LocalizedResources.Instance.GetString("PlaceholderSelect");
            // With no group and no technician stored, both pickers show the localized placeholder.
            ServerRun.WaitUntil(() => unassigned.AssignmentField.AssignmentSummary.Value == "Fit the new roller" && unassigned.SelectedGroup?.Code == placeholder
                && unassigned.SelectedAssignedTechnician?.FullName == placeholder && Locks().Contains("27/2002/jsmith") == Newer, "the assignment's placeholders");
            unassigned.AssignmentField.AssignmentSummary.Value = "Fit the new roller today";
            toasts = AndroidState.Toasts.Count;
            ((ICommand)unassigned.CreateClickCommand).Execute(null);
            ServerRun.WaitUntil(() => AndroidState.Toasts.Skip(toasts).Contains("#2002 Assignment updated successfully"), "the save");
            var saved = run.WithStore(store => store.Assignment(2002));
            // Saving with the placeholders adds neither key back to the stored record.
            Assert.Equal(("Fit the new roller today", false, false), (saved.Text("18"), saved.ContainsKey("4"), saved.ContainsKey("14")));
        }

        [Fact]
        public void NotesAddFromTheAssignmentAndClosingAsksForAResolutionNote()
        {
            var detail = TicketScreens.OpenAssignment(run, 1003, 2003);
            var detailModel = (AssignmentDetailPageViewModel)detail.BindingContext;
            TicketScreens.TapCommand(detail, detailModel.AddNoteNavigationCommand);
            // Both duration strings are thirty minutes, the newer server's form having more parts;
            // the detail page then shows 0.5 as time spent.
            AddNote("Laptop imaged", Newer ? "000:00:30:00" : "00:30:00");
            run.WaitFor<AssignmentDetailPage>();
            ServerRun.WaitUntil(() => detailModel.AssignmentField.TotalTimeSpent?.Value == 0.5f, "the assignment's time spent");

            ((ICommand)detailModel.EditNavigationCommand).Execute(null);
            var viewModel = (CreateAssignmentPageViewModel)run.WaitFor<CreateAssignmentPage>().BindingContext;
            ServerRun.WaitUntil(() => viewModel.AssignmentField.Status.Value == "In Progress" && viewModel.SelectedGroup?.Code == "Help Desk", "the assignment's values");
            // Choosing Closed makes the next save ask for a resolution note first.
            Pick(viewModel.ClickOnStatus, "Closed");
            var toasts = AndroidState.Toasts.Count;
            ((ICommand)viewModel.CreateClickCommand).Execute(null);
            // Leaving the note page without a note saves nothing; the next save asks again.
            TicketScreens.WaitForAddNote(run);
            // Back until the editor shows again, with nothing saved yet.
            run.Back(shown => shown is CreateAssignmentPage);
            ((ICommand)viewModel.CreateClickCommand).Execute(null);
            // The resolution note is added with no duration.
            var resolution = AddNote("Image checked", null);
            // The note page opens flagged as a resolution note with the Resolution type already
            // chosen.
            Assert.Equal((true, "Resolution"), (resolution.IsResolutionNote, resolution.SelectedNoteType.Name));
            run.WaitFor<CreateAssignmentPage>();
            // The save completes only after the note is added, and Save turns disabled afterwards.
            ServerRun.WaitUntil(() => AndroidState.Toasts.Skip(toasts).Contains("#2003 Assignment updated successfully") && !viewModel.IsSaveEnabled, "the save");

            // The stored status and the assignment's two notes, in the order added with their
            // types, confirm the close.
            Assert.Equal(4, run.WithStore(store => store.Assignment(2003).Int("80")));
            Assert.Equal(new[] { ("Laptop imaged", 1), ("Image checked", 3) }, run.WithStore(store => store.Notes.Where(note => note.Module == 27 && note.OwnerId == 2003).Select(note => (note.Text, note.NoteType)).ToList()));
        }

        /// <summary>Types the note (and its duration) on AddNotePage and taps Add.</summary>
        private AddNotePageViewModel AddNote(string text, string duration)
        {
            // The AddNotePage view model comes from TicketScreens once the page has opened.
            var viewModel = TicketScreens.WaitForAddNote(run);
            viewModel.Note = text;
            viewModel.Duration = duration;
            ((ICommand)viewModel.AddClickCommand).Execute(null);
            return viewModel;
        }

        /// <summary>Opens a picker popup, taps the row that shows the text and waits for it to close.</summary>
        private static void Pick(ICommand open, string text)
        {
            Choose(Open(open), text);
        }

        private static PopupPage Open(ICommand open)
        {
            // The popup on top before the tap, so the wait accepts only a newly pushed popup.
            var before = PopupNavigation.Instance.PopupStack.LastOrDefault();
            open.Execute(null);
            PopupPage popup = null;
            // The wait also needs the picker's rows to be an IList<CustomLookup>, which Picker
            // returns as null until then.
            ServerRun.WaitUntil(() => (popup = PopupNavigation.Instance.PopupStack.LastOrDefault()) != null && popup != before && Picker(popup) != null, "the picker's values");
            return popup;
        }

        private static IList<CustomLookup> Picker(PopupPage popup) => Picker(popup, out _);

        /// <summary>
        /// The ListView is handed out as well so a caller can make its cells appear and load more
        /// rows.
        /// </summary>
        private static IList<CustomLookup> Picker(PopupPage popup, out ListView list)
        {
            list = popup.FindByName<ListView>("lstPickerValues");
            return list.ItemsSource as IList<CustomLookup>;
        }

        private static void Choose(PopupPage popup, string text)
        {
            // A row matches on any of six fields, so one helper serves the status, priority,
            // requestor, category, group, technician and lookup pickers.
            ServerRun.TapRow<CustomLookup>(popup, row => new[] { row.Name, row.FullName, row.FullTechName, row.Code, row.StatusID, row.PriorityId }.Contains(text));
        }

        private string[] Locks()
        {
            // Each lock becomes "module/sequence/user", the form the facts search for.
            return run.WithStore(store => store.Locks.Select(held => $"{held.Module}/{held.Sequence}/{held.UserName}").ToArray());
        }

        /// <summary>The rows (cells) of the list in a page's section.</summary>
        protected static List<ViewCell> Rows(Page page, string section)
        {
            // The section's templated cells are cast to ViewCell; the cast throws if any cell is
            // another type.
            return List(page, section).TemplatedItems.Cast<ViewCell>().ToList();
        }

        protected static ListView List(Page page, string section)
        {
            // Single requires exactly one ListView inside the named section.
            return TicketScreens.Find<ListView>(TicketScreens.Section(page, section)).Single();
        }

        protected static bool Opened(string end)
        {
            // Matches on the end of each opened URI, so a bare file name or a full link both work.
            return PhoneRun.OpenedUris().Any(uri => uri.ToString().EndsWith(end));
        }

        protected static List<string> Texts(ViewCell row) => Texts(row.View);

        /// <summary>The texts of the visible labels under the element (not the element itself).</summary>
        protected static List<string> Texts(Element element)
        {
            // Labels that are hidden are skipped, and a label without Text contributes its
            // formatted text instead.
            return TicketScreens.Find<Label>(element).Where(label => label != element && label.IsVisible).Select(label => label.Text ?? label.FormattedText?.ToString()).ToList();
        }
    }
}
