/*
 * Points the domain page at a loopback port with no listener, presses its button and captures the
 * console while waiting for the alert. It then checks the logged error line for its level, class
 * and method columns, and checks that the same line is in the file that NLog's "file" target names
 * for today.
 */
using System;
using System.IO;
using System.Linq;
using NLog;
using NLog.Targets;
using StandIn;
using TrackIT.ViewModels;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// The app's log lines go to the console and to the day's file in the app's external folder.
    /// </summary>
    public class LoggingTests : IClassFixture<PhoneRun>
    {
        private readonly PhoneRun run;

        public LoggingTests(PhoneRun run)
        {
            this.run = run;
        }

        [Fact]
        public void AnUnreachableServerIsLoggedToConsoleAndTheDaysFile()
        {
            var viewModel = (DomainUrlPageViewModel)run.Start().BindingContext;
            var console = new StringWriter();
            var screen = Console.Out;
            // The app logs from its own threads, so the capture writer is synchronized. The
            // finally restores the real console even when the wait times out.
            Console.SetOut(TextWriter.Synchronized(console));
            try
            {
                int alerts = AndroidState.Alerts.Count;
                viewModel.DomainUrl = "http://127.0.0.1:" + PhoneRun.ClosedPort();
                viewModel.ButtonClickCommand.Execute();
                PhoneRun.WaitUntil(() => AndroidState.Alerts.Count > alerts, "the alert");
            }
            finally
            {
                Console.SetOut(screen);
            }

            // Single throws if the error was logged never or more than once.
            string line = console.ToString().Split('\n').Single(text => text.Contains("Error while connecting to webapi server"));
            Assert.Contains("|  ERROR | DomainUrlPageViewModel  | CheckWebUrl | ", line);
            var file = ((FileTarget)LogManager.Configuration.FindTargetByName("file")).FileName.Render(LogEventInfo.CreateNullEvent());
            Assert.Equal(DateTime.Now.ToString("dd-MM-yyyy") + "-Log.txt", Path.GetFileName(file));
            // Splitting on '\n' leaves a trailing '\r' when lines end in CRLF, and that '\r' must
            // not take part in the file comparison.
            Assert.Contains(line.TrimEnd('\r'), File.ReadAllText(file));
        }
    }
}
