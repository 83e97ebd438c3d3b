/*
 * Shows a fixed list of seven languages and stores the one picked under the "SelectedLanguage"
 * preference before moving on to the role selection page. Picking happens through the SelectedLang
 * setter, which also triggers navigation. Because of that, restoring a saved language in
 * OnNavigatedTo forwards the user straight to SelectRolePage.
 */
using Prism.Navigation;
using System.Collections.Generic;
using System.Linq;
using TrackIT.Models;
using Xamarin.Essentials;

namespace TrackIT.ViewModels
{
    public class LanguagePageViewModel : ViewModelBase
    {

        /// <summary>
        /// The list is filled before the navigation service is stored; navigation only happens
        /// later, from the SelectedLang setter.
        /// </summary>
        public LanguagePageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            LoadLanguageList();
            _navigationService = navigationService;
        }
        public INavigationService _navigationService;

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            var language = Preferences.Get("SelectedLanguage", null);
            if (language != null)
            {
                // A saved name that matches no entry gives null, which the setter ignores while
                // nothing is selected yet.
                SelectedLang = LanguageList.FirstOrDefault(x => x.Name == language);
            }

        }
        #region Private 

        List<Languages> _languageList;
        private Languages _selectedLang;

        #endregion


        #region Bindings
        public List<Languages> LanguageList
        {
            get { return _languageList; }
            set
            {
                SetProperty(ref _languageList, value);
                RaisePropertyChanged("LanguageList");
            }
        }

        public Languages SelectedLang
        {
            get { return _selectedLang; }
            set
            {
                if (_selectedLang != value)
                {
                    if (_selectedLang != null)
                        _selectedLang.IsSelected = false;
                    value.IsSelected = true;
                    _selectedLang = value;
                    // Persists the choice before navigating, so the next visit can restore it;
                    // NavigateAsync is not awaited.
                    Helpers.PreferenceManager.SetPrefernce("SelectedLanguage", _selectedLang.Name);
                    RaisePropertyChanged("SelectedLang");
                    _navigationService.NavigateAsync("SelectRolePage");
                }

            }
        }
        #endregion


        /// <summary>
        /// Writes the backing field directly, so no change notification is raised for this initial
        /// list.
        /// </summary>
        private void LoadLanguageList()
        {
            _languageList = new List<Languages>();
            _languageList.Add(new Languages() { Name = "English", IsSelected = false });
            _languageList.Add(new Languages() { Name = "French", IsSelected = false });
            _languageList.Add(new Languages() { Name = "German", IsSelected = false });
            _languageList.Add(new Languages() { Name = "Portuguese", IsSelected = false });
            _languageList.Add(new Languages() { Name = "Chinese", IsSelected = false });
            _languageList.Add(new Languages() { Name = "Arabic", IsSelected = false });
            _languageList.Add(new Languages() { Name = "Spanish", IsSelected = false });

        }
    }
}
