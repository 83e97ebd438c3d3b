/*
 * Common base for the page view models. It provides Prism change notification through
 * BindableBase, a navigation service kept for subclasses, a page Title, and a busy flag tied to an
 * enable flag. The navigation and destroy hooks are empty virtual methods for subclasses to
 * override.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace TrackIT.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, INavigatedAware, INavigatingAware, IDestructible
    {
        private string _title;
        private bool _isBusy;
        private bool _isEnable = true;

        protected INavigationService NavigationService { get; private set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            // Setting IsBusy always sets IsEnable to its opposite; for example, IsBusy true makes
            // IsEnable false, so controls bound to IsEnable follow the busy state.
            set
            {
                SetProperty(ref _isBusy, value);
                IsEnable = !value;
            }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set { SetProperty(ref _isEnable, value); }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public virtual void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
