// Stand-in for FormsAppCompatActivity of Xamarin.Forms.Platform.Android (the Android platform
// assembly, which no registry serves for this machine), written from Xamarin.Forms' public API:
// LoadApplication starts the App and follows the page on screen as a platform does, through
// MainPage, modal pages, NavigationPage pushes and pops and master-detail changes. Pages that come
// on screen get Appearing, those that leave it Disappearing, and each page shown is printed
// ("page: TicketsPage") and kept in StandIn.AndroidState.VisiblePage. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using StandIn;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            Screen.Show(application);
        }
    }

    internal static class Screen
    {
        private static readonly object gate = new object();
        private static readonly HashSet<Page> followed = new HashSet<Page>();
        private static Application application;
        private static List<Page> onScreen = new List<Page>();
        private static bool updating;
        private static bool changedAgain;

        public static void Show(Application app)
        {
            lock (gate)
            {
                if (application != null)
                {
                    application.PropertyChanged -= OnApplicationPropertyChanged;
                    application.ModalPushed -= OnModalChanged;
                    application.ModalPopped -= OnModalChanged;
                }
                application = app;
                followed.Clear();
                onScreen = new List<Page>();
                AndroidState.VisiblePage = null;
            }
            Application.Current = app;
            app.PropertyChanged += OnApplicationPropertyChanged;
            app.ModalPushed += OnModalChanged;
            app.ModalPopped += OnModalChanged;
            app.SendStart();
            Update();
        }

        private static void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                Update();
            }
        }

        private static void OnModalChanged(object sender, ModalEventArgs e) => Update();

        /// <summary>
        /// Works out the pages on screen again and sends the changes. A change that happens while
        /// this runs (a page's Appearing that navigates, another thread) makes it run once more.
        /// </summary>
        private static void Update()
        {
            lock (gate)
            {
                if (updating)
                {
                    changedAgain = true;
                    return;
                }
                updating = true;
            }
            try
            {
                while (true)
                {
                    ShowChanges();
                    lock (gate)
                    {
                        if (!changedAgain)
                        {
                            updating = false;
                            return;
                        }
                        changedAgain = false;
                    }
                }
            }
            catch
            {
                lock (gate)
                {
                    updating = false;
                    changedAgain = false;
                }
                throw;
            }
        }

        private static void ShowChanges()
        {
            Page root = application.NavigationProxy.ModalStack.LastOrDefault() ?? application.MainPage;
            var pages = new List<Page>();
            Collect(root, pages);
            var before = onScreen;
            onScreen = pages;
            Page visible = root == null ? null : Innermost(root);
            if (visible != AndroidState.VisiblePage)
            {
                AndroidState.VisiblePage = visible;
                if (visible != null)
                {
                    Console.WriteLine($"page: {Name(visible)}");
                }
            }
            foreach (var page in before.AsEnumerable().Reverse().Where(page => !pages.Contains(page)))
            {
                page.SendDisappearing();
            }
            foreach (var page in pages.Where(page => !before.Contains(page)))
            {
                Follow(page);
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
        }

        /// <summary>A page on screen and the pages it shows: a master-detail page shows both.</summary>
        private static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
            {
                return;
            }
            pages.Add(page);
            switch (page)
            {
                case NavigationPage navigation:
                    Collect(navigation.CurrentPage, pages);
                    break;
                case FlyoutPage flyout:
                    Collect(flyout.Flyout, pages);
                    Collect(flyout.Detail, pages);
                    break;
            }
        }

        /// <summary>The page the user looks at: a presented master covers the detail.</summary>
        private static Page Innermost(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation when navigation.CurrentPage != null:
                    return Innermost(navigation.CurrentPage);
                case FlyoutPage flyout when flyout.IsPresented && flyout.Flyout != null:
                    return flyout.Flyout;
                case FlyoutPage flyout when flyout.Detail != null:
                    return Innermost(flyout.Detail);
                default:
                    return page;
            }
        }

        private static string Name(Page page) =>
            page.Parent is FlyoutPage flyout && flyout.Flyout == page ? $"{flyout.GetType().Name} menu" : page.GetType().Name;

        private static void Follow(Page page)
        {
            lock (gate)
            {
                if (!followed.Add(page))
                {
                    return;
                }
            }
            switch (page)
            {
                case NavigationPage navigation:
                    navigation.Pushed += (sender, e) => Update();
                    // A page being popped disappears while it is still the top of the stack, as
                    // the platform takes it off the screen before the stack drops it.
                    ((INavigationPageController)navigation).PopRequested += (sender, e) => e.Page.SendDisappearing();
                    navigation.Popped += (sender, e) => Update();
                    navigation.PoppedToRoot += (sender, e) => Update();
                    break;
                case FlyoutPage flyout:
                    flyout.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == nameof(FlyoutPage.Detail) || e.PropertyName == nameof(FlyoutPage.Flyout) || e.PropertyName == "Master" || e.PropertyName == nameof(FlyoutPage.IsPresented))
                        {
                            Update();
                        }
                    };
                    break;
            }
        }
    }
}
