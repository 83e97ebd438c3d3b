// Stand-in for Prism.Forms' page navigation service (Prism is not served): navigation by page
// name, relative to the page (or view) the service belongs to, through Xamarin.Forms' own page
// APIs (MainPage, MasterDetailPage.Detail, NavigationPage push/pop/remove, modal push/pop), with
// the view models' navigation callbacks. Written from the app's callers only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Mvvm;
using Xamarin.Forms;

#pragma warning disable CS0618 // MasterDetailPage: the app's HomePage is one.

namespace Prism.Navigation
{
    internal class PageNavigationService : INavigationService
    {
        private readonly Func<string, Page> _createPage;
        private readonly BindableObject _view;

        /// <param name="createPage">Creates a page by its registered name.</param>
        /// <param name="view">The page or view this service navigates from; null for the application's.</param>
        internal PageNavigationService(Func<string, Page> createPage, BindableObject view)
        {
            _createPage = createPage;
            _view = view;
        }

        public async Task NavigateAsync(string name, NavigationParameters parameters = null)
        {
            parameters = parameters ?? new NavigationParameters();
            var scheme = name.IndexOf("://", StringComparison.Ordinal);
            var absolute = scheme >= 0 || name.StartsWith("/");
            var segments = name.Substring(scheme >= 0 ? scheme + 3 : 0).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var back = segments.TakeWhile(s => s == "..").Count();
            segments.RemoveRange(0, back);

            // Every page of the chain is created (with its view model) before anything is shown.
            var pages = new List<Page>();
            var pageParameters = new List<NavigationParameters>();
            foreach (var segment in segments)
            {
                var query = segment.IndexOf('?');
                var segmentParameters = new NavigationParameters(query >= 0 ? segment.Substring(query + 1) : null);
                foreach (var parameter in parameters.Where(p => !segmentParameters.ContainsKey(p.Key)))
                {
                    segmentParameters.Add(parameter.Key, parameter.Value);
                }
                var page = _createPage(query >= 0 ? segment.Substring(0, query) : segment);
                if (ViewModelLocator.GetAutowireViewModel(page) == null)
                {
                    ViewModelLocator.SetAutowireViewModel(page, true);
                }
                pages.Add(page);
                pageParameters.Add(segmentParameters);
            }

            var left = ShownPage();
            var current = OwnPage() ?? left;
            absolute |= current == null;
            for (var i = 0; i < pages.Count; i++)
            {
                ViewModelOf<INavigatingAware>(pages[i])?.OnNavigatingTo(pageParameters[i]);
            }

            // The chain is joined up while it is not shown (Detail, NavigationPage root and pushes),
            // then its first page is put in place, then any page that must go modally is pushed.
            var removed = new List<Page>();
            var joined = 1;
            while (joined < pages.Count && !NeedsModal(pages[joined - 1], pages[joined]))
            {
                await AttachAsync(pages[joined - 1], pages[joined], removed);
                joined++;
            }
            if (absolute)
            {
                await SetMainPageAsync(pages[0], removed);
            }
            else if (back > 0)
            {
                await ReplaceAsync(current, pages[0], back, removed);
            }
            else
            {
                // From a MasterDetailPage, or to a NavigationPage from a page in its Detail, the
                // Detail changes; else the page goes on from the current page.
                var masterDetail = current as MasterDetailPage
                    ?? (pages[0] is NavigationPage ? Ancestors(current).OfType<MasterDetailPage>().FirstOrDefault() : null);
                await AttachAsync(masterDetail ?? current, pages[0], removed);
            }
            for (; joined < pages.Count; joined++)
            {
                await AttachAsync(pages[joined - 1], pages[joined], removed);
            }

            ViewModelOf<INavigatedAware>(left)?.OnNavigatedFrom(parameters);
            for (var i = 0; i < pages.Count; i++)
            {
                ViewModelOf<INavigatedAware>(pages[i])?.OnNavigatedTo(pageParameters[i]);
            }
            foreach (var page in removed)
            {
                Destroy(page);
            }
        }

        public async Task<bool> GoBackAsync(NavigationParameters parameters = null)
        {
            parameters = parameters ?? new NavigationParameters();
            var current = OwnPage() ?? ShownPage();
            var navigationPage = Ancestors(current).OfType<NavigationPage>().FirstOrDefault();
            var modalStack = Application.Current.MainPage?.Navigation.ModalStack;
            Page popped;
            if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
            {
                popped = await navigationPage.PopAsync();
            }
            else if (modalStack != null && modalStack.Count > 0)
            {
                popped = await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            else
            {
                return false;
            }
            ViewModelOf<INavigatedAware>(Leaf(popped))?.OnNavigatedFrom(parameters);
            ViewModelOf<INavigatedAware>(ShownPage())?.OnNavigatedTo(parameters);
            Destroy(popped);
            return true;
        }

        /// <summary>A page goes modally unless its host is a MasterDetailPage or a NavigationPage
        /// (or a page in one) that can take it.</summary>
        private static bool NeedsModal(Page host, Page page)
        {
            return !(host is MasterDetailPage) && (NavigationPageOf(host) == null || page is NavigationPage);
        }

        private static async Task AttachAsync(Page host, Page page, List<Page> removed)
        {
            if (host is MasterDetailPage masterDetail)
            {
                if (masterDetail.Detail != null)
                {
                    removed.Add(masterDetail.Detail);
                }
                masterDetail.Detail = page;
            }
            else if (!NeedsModal(host, page))
            {
                await NavigationPageOf(host).PushAsync(page);
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(page);
            }
        }

        /// <summary>Absolute navigation: the modal pages go, and the page becomes the main page.</summary>
        private static async Task SetMainPageAsync(Page page, List<Page> removed)
        {
            var application = Application.Current;
            if (application.MainPage != null)
            {
                var navigation = application.MainPage.Navigation;
                while (navigation.ModalStack.Count > 0)
                {
                    removed.Add(await navigation.PopModalAsync(false));
                }
                removed.Add(application.MainPage);
            }
            application.MainPage = page;
        }

        /// <summary>"../X": the page shows in place of the current page (and, for "../../X", of
        /// the one below it too).</summary>
        private static async Task ReplaceAsync(Page current, Page page, int back, List<Page> removed)
        {
            var application = Application.Current;
            if (current.Parent is NavigationPage navigationPage)
            {
                var stack = navigationPage.Navigation.NavigationStack.ToList();
                await navigationPage.PushAsync(page);
                for (var i = stack.IndexOf(current); i >= 0 && back > 0; i--, back--)
                {
                    navigationPage.Navigation.RemovePage(stack[i]);
                    removed.Add(stack[i]);
                }
            }
            else if (current.Parent is MasterDetailPage masterDetail)
            {
                await AttachAsync(masterDetail, page, removed);
            }
            else if (application.MainPage == current)
            {
                removed.Add(current);
                application.MainPage = page;
            }
            else
            {
                removed.Add(await application.MainPage.Navigation.PopModalAsync(false));
                await application.MainPage.Navigation.PushModalAsync(page);
            }
        }

        /// <summary>Calls Destroy on the view models of the page and of the pages it holds.</summary>
        private static void Destroy(Page page)
        {
            if (page is MasterDetailPage masterDetail)
            {
                Destroy(masterDetail.Master);
                Destroy(masterDetail.Detail);
            }
            if (page is NavigationPage navigationPage)
            {
                foreach (var child in navigationPage.Navigation.NavigationStack.ToList())
                {
                    Destroy(child);
                }
            }
            ViewModelOf<IDestructible>(page)?.Destroy();
        }

        /// <summary>The page the user sees: the top modal page, else the main page, followed
        /// down through Detail and NavigationPage.CurrentPage.</summary>
        private static Page ShownPage()
        {
            var page = Application.Current?.MainPage;
            return page == null ? null : Leaf(page.Navigation.ModalStack.LastOrDefault() ?? page);
        }

        private static Page Leaf(Page page)
        {
            while (true)
            {
                if (page is MasterDetailPage masterDetail && masterDetail.Detail != null)
                {
                    page = masterDetail.Detail;
                }
                else if (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
                {
                    page = navigationPage.CurrentPage;
                }
                else
                {
                    return page;
                }
            }
        }

        private static T ViewModelOf<T>(Page page) where T : class
        {
            return page == null ? null : ViewModelLocator.GetViewModel(page) as T;
        }

        private static NavigationPage NavigationPageOf(Page page)
        {
            return page as NavigationPage ?? page.Parent as NavigationPage;
        }

        /// <summary>The page of the service's view while it is shown, else null.</summary>
        private Page OwnPage()
        {
            var page = PageOf(_view);
            return IsShown(page) ? page : null;
        }

        /// <summary>The page itself, or the page that holds the view.</summary>
        private static Page PageOf(BindableObject view)
        {
            var element = view as Element;
            while (element != null && !(element is Page))
            {
                element = element.Parent;
            }
            return element as Page;
        }

        /// <summary>The page and the pages that hold it.</summary>
        private static IEnumerable<Page> Ancestors(Page page)
        {
            for (Element element = page; element is Page; element = element.Parent)
            {
                yield return (Page)element;
            }
        }

        /// <summary>Whether the page is part of what the application shows (a page that was
        /// popped or replaced is not, and navigation from it goes from the shown page).</summary>
        private static bool IsShown(Page page)
        {
            Element element = page;
            while (element != null && !(element is Application))
            {
                element = element.Parent;
            }
            return element != null;
        }
    }
}
