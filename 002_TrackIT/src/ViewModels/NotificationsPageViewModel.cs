/*
 * Notifications page view model that keeps the injected navigation service in its own property and
 * also passes it on to the base class.
 */
using Prism.Navigation;
using TrackIT.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.ViewModels
{
    public class NotificationsPageViewModel :ViewModelBase
    {
        public NotificationsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        public INavigationService _navigationService { get; set; }
    }
}
