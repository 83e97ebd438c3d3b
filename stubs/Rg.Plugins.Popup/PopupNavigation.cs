// Stand-in for Rg.Plugins.Popup's PopupNavigation (the library is not served): the stack of popup
// pages shown over the app. A pushed popup joins the application (so its resources resolve) and
// appears; a popped one disappears and leaves it, as on the device. Written from the app's callers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();
    }

    internal class PopupStackNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (stack)
                {
                    return stack.ToArray();
                }
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            page.Parent = Application.Current;
            // The platform shows it, so what it shows (its alerts among them) is not held back.
            page.IsPlatformEnabled = true;
            lock (stack)
            {
                stack.Add(page);
            }
            Console.WriteLine($"popup: {page.GetType().Name}");
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (stack)
            {
                if (stack.Count == 0)
                {
                    throw new InvalidOperationException("No popup is shown.");
                }
                page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }
            Close(page);
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            PopupPage[] pages;
            lock (stack)
            {
                pages = stack.ToArray();
                stack.Clear();
            }
            for (int i = pages.Length - 1; i >= 0; i--)
            {
                Close(pages[i]);
            }
            return Task.CompletedTask;
        }

        private static void Close(PopupPage page)
        {
            Console.WriteLine($"popup closed: {page.GetType().Name}");
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}
