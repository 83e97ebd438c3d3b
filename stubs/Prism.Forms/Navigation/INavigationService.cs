// Stand-in for Prism's navigation interfaces (Prism is not served): the service a view model gets
// to navigate from its own page, and the callbacks its view model receives as pages come and go.
// Written from the app's callers only.
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// "TrackIT:///A/B" replaces the main page with that chain; "A/B" goes on from this
        /// service's page; "../A" replaces that page. The parameters go to every page created.
        /// </summary>
        Task NavigateAsync(string name, NavigationParameters parameters = null);

        /// <summary>Pops the top page and hands the parameters to the page then shown.</summary>
        Task<bool> GoBackAsync(NavigationParameters parameters = null);
    }

    public interface INavigatedAware
    {
        /// <summary>Called on the view model of the page that navigation leaves.</summary>
        void OnNavigatedFrom(NavigationParameters parameters);

        /// <summary>Called on the view model of a page once it is shown.</summary>
        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigatingAware
    {
        /// <summary>Called on the view model of a new page before it is shown.</summary>
        void OnNavigatingTo(NavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    public interface IDestructible
    {
        /// <summary>Called on the view model of a page that navigation removes for good.</summary>
        void Destroy();
    }
}
