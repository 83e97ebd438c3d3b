/*
 * Exercises the ticket detail page of a signed-in app against the server fixture, always opening
 * tickets through TicketScreens. The first test reads the general section. It then turns off
 * viewing for some modules in the server's permissions and reopens the ticket to see which
 * expandable sections remain; the permissions are restored in a finally block. Further tests page
 * through notes five at a time and open a note, open an assignment, and download an attachment,
 * once with storage permission and once without. Another test checks the change and purchase
 * fields and the "no records" text of empty sections. A second class runs against a
 * ServerRun_20_19_2 fixture and checks the note view model and duration format it gives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.Permissions.Abstractions;
using StandIn;
using TrackIT.Helpers;
using TrackIT.ViewModels;
using TrackIT.Views;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The ticket detail page: general information, and the sections for notes, assignments,
    /// attachments, change and purchase, each by its permission.
    /// </summary>
    public class TicketDetailTests : IClassFixture<ServerRun>
    {
        /// <summary>
        /// The order matters: the visible-section lists below are filtered from this array and
        /// compared in order. The first entry is the general section, which the change test skips.
        /// </summary>
        private static readonly string[] Sections = { "ExpandableView", "NoteExpandableView", "ChangeExpandableView", "SolutionExpandableView", "PurchaseExpandableView", "AssignmentExpandableView", "AttachmentExpandableView" };

        private readonly ServerRun run;

        public TicketDetailTests(ServerRun run)
        {
            this.run = run;
        }

        /// <summary>
        /// This is the localized text that an empty section shows instead of rows.
        /// </summary>
        private static string NoRecords => LocalizedResources.Instance.GetString("NoRecords");

        [Fact]
        public void ATicketShowsItsGeneralInformationAndTheSectionsItsPermissionsAllow()
        {
            var page = TicketScreens.OpenTicket(run, 1001);
            // Skip(1) drops the first label text under the section, so the list starts at the
            // field labels compared below.
            var general = TicketScreens.Texts(TicketScreens.Section(page, "ExpandableView")).Skip(1).ToList();
            // This is recorded before the permissions change, so it shows every section under full
            // rights.
            var shownBefore = Sections.Where(name => TicketScreens.Section(page, name).IsVisible).ToList();
            // Ticket notes, ticket attachments and purchase orders.
            var hidden = new[] { 23, 25, 30 };
            // Changing the server's store alone does not change the open page, so the ticket is
            // opened again below and the app reads the new permissions.
            SetViewing(hidden, false);
            try
            {
                page = TicketScreens.OpenTicket(run, 1001);

                Assert.Equal("Ticket 1001", page.Title);
                Assert.Equal(new[] { "Summary", "Printer on floor 2 is jammed", "Category Full Path", @"Hardware\Printer" }, general.Take(4));
                Assert.Contains("Maria Mueller", general);
                Assert.Contains("Bruce Wayne", general);
                Assert.Equal(Sections, shownBefore);
                Assert.Equal(new[] { "ExpandableView", "ChangeExpandableView", "SolutionExpandableView", "AssignmentExpandableView" }, Sections.Where(name => TicketScreens.Section(page, name).IsVisible));
            }
            finally
            {
                // The permissions are restored even when an assertion fails, because the other
                // tests in this class share the same server store.
                SetViewing(hidden, true);
            }
        }

        [Fact]
        public void NotesShowFiveAPageWithNextAndPreviousAndATappedNoteOpensNotesPage()
        {
            var page = TicketScreens.OpenTicket(run, 1001);
            var viewModel = (TicketDetailPageViewModel)page.BindingContext;
            var notes = TicketScreens.Expand(page, "NoteExpandableView");
            var list = TicketScreens.Find<ListView>(notes).Single();
            // Each snapshot holds the row count, every visible text in the section and the texts
            // of the first row. The pages are captured before paging changes the list.
            var first = (Count: ((IList)list.ItemsSource).Count, Texts: TicketScreens.Texts(notes), Row: TicketScreens.Texts(TicketScreens.Row(list, 0)));
            // TapCommand fires the tap gesture bound to the command, which is the same as tapping
            // the next-page control.
            TicketScreens.TapCommand(notes, viewModel.LoadNextTicketNotePageCommand);
            // Waiting on the page number and the busy flag ensures the list holds the second page
            // before it is read.
            PhoneRun.WaitUntil(() => viewModel.TicketNotesPageNumber == 2 && !viewModel.IsBusy, "the second page of notes");
            var second = (Count: ((IList)list.ItemsSource).Count, Texts: TicketScreens.Texts(notes), Row: TicketScreens.Texts(TicketScreens.Row(list, 0)));
            TicketScreens.TapCommand(notes, viewModel.LoadPreviousNotePageCommand);
            PhoneRun.WaitUntil(() => viewModel.TicketNotesPageNumber == 1 && !viewModel.IsBusy, "the first page of notes");

            // The tap comes after going back, so row 0 is the first note of page one.
            list.NotifyRowTapped(0, null);
            var note = (NoteViewModel)run.WaitFor<NotesPage>().BindingContext;
            PhoneRun.WaitUntil(() => note.NoteText != null && !note.IsBusy, "the note");

            // Five rows on the first page and one on the second give six notes, shown as "1 / 2"
            // and "2 / 2".
            Assert.Equal(5, first.Count);
            Assert.Contains("1 / 2", first.Texts);
            Assert.Equal("Fitting the roller on Monday.", first.Row[1]);
            Assert.Equal(1, second.Count);
            Assert.Contains("2 / 2", second.Texts);
            Assert.Equal("Requestor called: printer on floor 2 is jammed.", second.Row[1]);
            // Going back restores the five rows of the first page in the same list.
            Assert.Equal(5, ((IList)list.ItemsSource).Count);
            // The notes page gets the NoteViewModel_2019_03 subclass here, unlike the older
            // fixture below, which gets NoteViewModel itself.
            Assert.IsType<ViewModels.v2019_03.NoteViewModel_2019_03>(note);
            Assert.Equal("Technician Note(Public)", note.Title);
            Assert.Equal("Fitting the roller on Monday.", note.NoteText);
            Assert.Equal("000:00:15:00", note.Duration);
            Assert.StartsWith("By Technician Maria Mueller on ", note.NoteInfo);
        }

        [Fact]
        public void AssignmentsListTheTicketsAssignmentsAndATappedOneOpensItsPage()
        {
            var page = TicketScreens.OpenTicket(run, 1001);
            var assignments = TicketScreens.Expand(page, "AssignmentExpandableView");
            var list = TicketScreens.Find<ListView>(assignments).Single();
            // Each assignment row is expected to hold exactly one visible label, so Single throws
            // on any other layout.
            var rows = Enumerable.Range(0, 2).Select(row => TicketScreens.Texts(TicketScreens.Row(list, row)).Single()).ToList();

            list.NotifyRowTapped(0, null);
            var assignment = (AssignmentDetailPageViewModel)run.WaitFor<AssignmentDetailPage>().BindingContext;
            PhoneRun.WaitUntil(() => assignment.Title != null && !assignment.IsBusy, "the assignment");

            Assert.Equal(new[] { "2001-Order a replacement roller (In Progress)", "2002-Fit the new roller (Open)" }, rows);
            Assert.Equal(2, ((IList)list.ItemsSource).Count);
            Assert.Equal(LocalizedResources.Instance.GetString("Assignment") + " 2001", assignment.Title);
        }

        [Fact]
        public void AttachmentsDownloadAFileThroughTheDownloaderAndOpenALinkThroughTheLauncher()
        {
            var page = TicketScreens.OpenTicket(run, 1001);
            var viewModel = (TicketDetailPageViewModel)page.BindingContext;
            var attachments = TicketScreens.Expand(page, "AttachmentExpandableView");
            var list = TicketScreens.Find<ListView>(attachments).Single();
            var file = TicketScreens.Row(list, 0);
            var link = TicketScreens.Row(list, 1);
            // The app saves the download into the external files folder under the device's data
            // folder.
            var saved = Path.Combine(DeviceState.DataFolder, "external-files", "jam-report.txt");
            var content = run.WithStore(store => store.Attachments.Single(attachment => attachment.Sequence == 1).Content);

            // The count of opened URIs before tapping lets the waits below detect each new launch.
            var opened = PhoneRun.OpenedUris().Count;
            TicketScreens.TapCommand(file, viewModel.DownLoadCommand);
            PhoneRun.WaitUntil(() => PhoneRun.OpenedUris().Count > opened, "the file to open");
            TicketScreens.TapCommand(link, viewModel.OpenURLCommand);
            // The count must rise by two: once for the downloaded file and once for the link.
            PhoneRun.WaitUntil(() => PhoneRun.OpenedUris().Count > opened + 1, "the link to open");
            var bytes = File.ReadAllBytes(saved);
            // The file is deleted so the File.Exists check at the end shows that the denied
            // attempt saved nothing.
            File.Delete(saved);
            List<AndroidState.Alert> alerts;
            // Storage permission is denied only for this attempt and granted again in the finally
            // block for the other tests.
            PhoneRun.SetPermission(Permission.Storage, PermissionStatus.Denied);
            try
            {
                var shown = AndroidState.Alerts.Count;
                TicketScreens.TapCommand(file, viewModel.DownLoadCommand);
                // Two new alerts are awaited, plus the busy flag clearing, before they are
                // captured.
                PhoneRun.WaitUntil(() => AndroidState.Alerts.Count > shown + 1 && !viewModel.IsBusy, "the storage alerts");
                alerts = AndroidState.Alerts.Skip(shown).ToList();
            }
            finally
            {
                PhoneRun.SetPermission(Permission.Storage, PermissionStatus.Granted);
            }

            Assert.Contains("jam-report.txt (24 B)", TicketScreens.Texts(file));
            Assert.Contains("https://printers.example.com/manual", TicketScreens.Texts(link));
            Assert.Equal(content, bytes);
            // The uris are compared in order: first the saved file as a file URI, then the link.
            Assert.Equal(new[] { new Uri(saved), new Uri("https://printers.example.com/manual") }, PhoneRun.OpenedUris().Skip(opened));
            Assert.Equal(new[] { LocalizedResources.Instance.GetString("NeedStorage"), LocalizedResources.Instance.GetString("TryLater") }, alerts.Select(alert => alert.Message));
            Assert.False(File.Exists(saved));
        }

        [Fact]
        public void ChangeAndPurchaseShowTheirFieldsAndEmptySectionsTheNoRecordsText()
        {
            var change = TicketScreens.OpenTicket(run, 1002);
            // On ticket 1002 every section except the general one is expanded, and empty texts are
            // dropped before comparing.
            var changeTexts = Sections.Skip(1).ToDictionary(name => name, name => TicketScreens.Texts(TicketScreens.Expand(change, name)).Skip(1).Where(text => text != "").ToList());
            var purchase = TicketScreens.OpenTicket(run, 1003);
            // On ticket 1003 only the change and purchase sections are read, in that order.
            var purchaseTexts = new[] { "ChangeExpandableView", "PurchaseExpandableView" }.Select(name => TicketScreens.Texts(TicketScreens.Expand(purchase, name)).Skip(1).ToList()).ToList();

            Assert.Equal(new[] { "Change ID", "501", "Change Summary", "Mail server upgrade", "Change Request Status", "Approved" }, changeTexts["ChangeExpandableView"]);
            // Every section other than the change section shows only the no-records text.
            Assert.All(changeTexts.Where(section => section.Key != "ChangeExpandableView"), section => Assert.Equal(new[] { NoRecords }, section.Value));
            Assert.Equal(new[] { NoRecords }, purchaseTexts[0]);
            Assert.Equal(new[] { "Purchase Order Number", "PO-7731", "Purchase Order Status", "Ordered" }, purchaseTexts[1]);
        }

        /// <summary>
        /// Sets CanView on every stored permission whose module id is in the list, and leaves other
        /// rights alone.
        /// </summary>
        private void SetViewing(int[] moduleIds, bool canView)
        {
            run.WithStore(store =>
            {
                foreach (var permission in store.Permissions.Where(permission => moduleIds.Contains(permission.ModuleId)))
                {
                    permission.CanView = canView;
                }
                // The return value only satisfies WithStore's need for a result.
                return true;
            });
        }
    }

    /// <summary>
    /// On a 2019.2 server a tapped note opens NotesPage with NoteViewModel, its duration in hours.
    /// </summary>
    public class OlderServerNoteTests : IClassFixture<ServerRun_20_19_2>
    {
        /// <summary>
        /// The field has type ServerRun, while the constructor takes ServerRun_20_19_2 and assigns
        /// it here.
        /// </summary>
        private readonly ServerRun run;

        public OlderServerNoteTests(ServerRun_20_19_2 run)
        {
            this.run = run;
        }

        [Fact]
        public void ATappedNoteOpensWithTheOlderViewModel()
        {
            var notes = TicketScreens.Expand(TicketScreens.OpenTicket(run, 1001), "NoteExpandableView");

            TicketScreens.Find<ListView>(notes).Single().NotifyRowTapped(0, null);
            var note = (NoteViewModel)run.WaitFor<NotesPage>().BindingContext;
            PhoneRun.WaitUntil(() => note.NoteText != null && !note.IsBusy, "the note");

            // The exact type is compared, so a subclass of NoteViewModel would fail this check.
            Assert.Equal(typeof(NoteViewModel), note.GetType());
            // This fixture gives the duration without the leading day part asserted in the newer
            // fixture's test.
            Assert.Equal("00:15:00", note.Duration);
        }
    }
}
