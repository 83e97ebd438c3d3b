// The Android stand-in's own controls (no library has this class): how alerts and action sheets
// are answered, what the user was shown (alerts, action sheets, toasts) and the page on screen.
// Tests and the launcher use it; the app does not.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace StandIn
{
    public static class AndroidState
    {
        internal static readonly List<Alert> AlertList = new List<Alert>();
        internal static readonly List<string> ToastList = new List<string>();

        /// <summary>
        /// True presses an alert's accept button, false its cancel button. Starts true unless
        /// STANDIN_ALERT_ANSWER is "cancel". An alert with only one button is answered with it.
        /// </summary>
        public static bool AcceptAlerts { get; set; } = !string.Equals(Environment.GetEnvironmentVariable("STANDIN_ALERT_ANSWER"), "cancel", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The button an action sheet is answered with (its text); a text the sheet does not show
        /// dismisses it with its cancel button. Null, the start unless STANDIN_ACTION_SHEET_ANSWER
        /// is set, presses the sheet's first button.
        /// </summary>
        public static string ActionSheetAnswer { get; set; } = Environment.GetEnvironmentVariable("STANDIN_ACTION_SHEET_ANSWER");

        /// <summary>Every alert and action sheet shown, in order, with the answer given.</summary>
        public static IReadOnlyList<Alert> Alerts => Snapshot(AlertList);

        /// <summary>The text of every toast shown, in order.</summary>
        public static IReadOnlyList<string> Toasts => Snapshot(ToastList);

        /// <summary>
        /// The page the user sees: the innermost page of the top modal page, else of the
        /// application's MainPage (a master-detail page's master while it is presented).
        /// </summary>
        public static Page VisiblePage { get; internal set; }

        internal static void Record<T>(List<T> list, T item)
        {
            lock (list)
            {
                list.Add(item);
            }
        }

        private static T[] Snapshot<T>(List<T> list)
        {
            lock (list)
            {
                return list.ToArray();
            }
        }

        public class Alert
        {
            /// <summary>"alert" or "action sheet".</summary>
            public string Kind { get; internal set; }

            public string Title { get; internal set; }

            /// <summary>The alert's message; null for an action sheet.</summary>
            public string Message { get; internal set; }

            /// <summary>The buttons as shown: accept then cancel; destruction, buttons, cancel.</summary>
            public IReadOnlyList<string> Buttons { get; internal set; }

            /// <summary>The button pressed.</summary>
            public string Answer { get; internal set; }
        }
    }
}
