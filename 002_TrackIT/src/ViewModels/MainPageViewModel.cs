/*
 * Minimal view model that only sets the page title to "Main Page".
 */
using Prism.Navigation;

namespace TrackIT.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            Title = "Main Page";
        }
    }
}
