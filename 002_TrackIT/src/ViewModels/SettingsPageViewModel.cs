/*
 * View model for the settings page that only stores the injected navigation service after handing
 * it to the base class.
 */
namespace TrackIT.ViewModels
{
    using Prism.Navigation;

    public class SettingsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Navigation Service
        /// </summary>
        public INavigationService _navigationService { get; set; }

        public SettingsPageViewModel(INavigationService navigationService)
            :base(navigationService)
        {
            _navigationService = navigationService;
        }
    }
}
