/*
 * Holds the navigation service for the supports page and adds no behavior beyond passing it to
 * ViewModelBase.
 */
using Prism.Navigation;

namespace TrackIT.ViewModels
{
    public class SupportsPageViewModel : ViewModelBase
    {
        public INavigationService _navigationService { get; set; }
        public SupportsPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
        }
    }
}
