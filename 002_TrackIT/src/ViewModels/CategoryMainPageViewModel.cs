/*
 * View model for a category picker page that loads categories from the help desk service and lets
 * the user drill down or confirm a choice. On navigation it takes a title and a category id from
 * the parameters, fetches the first page of that category's children and shows an empty label if
 * none come back. Further pages are appended through LoadNextPageCommand, which relies on
 * PageNumber, TotalCount and the collection that LoadCategory creates, so a first load must come
 * before any paging. Tapping a category that has children opens a deeper page, while confirming a
 * selection broadcasts it through MessagingCenter and navigates back.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using Xamarin.Forms;

namespace TrackIT.ViewModels
{
    public class CategoryMainPageViewModel : ViewModelBase
    {
        private const int PAGE_SIZE = 30;
        private int PageNumber;
        /// <summary>
        /// -1 means no count has been received yet, and CanLoadNextPage treats that as more pages
        /// being available.
        /// </summary>
        private int TotalCount = -1;
        public INavigationService _navigationService { get; set; }
        public IHelpDeskService _helpdeskService;
        public bool _isCategoryEmptyLabelVisible;

        public bool IsCategoryEmptyLabelVisible
        {
            get { return _isCategoryEmptyLabelVisible; }
            set { SetProperty(ref _isCategoryEmptyLabelVisible, value); }
        }

        private Category _selectedCategory;
        private ObservableCollection<Category> _Category;

        public Category SelectCategory
        {
            get { return _selectedCategory; }
            set { SetProperty(ref _selectedCategory, value); }
        }

        private int categoryId { get; set; }
        
        public CategoryMainPageViewModel(INavigationService navigationService, IHelpDeskService helpdeskService) : base(navigationService)
        {
            _helpdeskService = helpdeskService;
            _navigationService = navigationService;

            // Broadcasts "OnPopup" with this view model as sender as soon as it is constructed.
            MessagingCenter.Send(this, "OnPopup");
        }

        public ObservableCollection<Category> Categories
        {
            get => _Category;
            set { SetProperty(ref _Category, value); }
        }

        private DelegateCommand onClickSelectCommand;
        public DelegateCommand OnClickSelectCommand =>
            onClickSelectCommand ?? (onClickSelectCommand = new DelegateCommand(ClickSelectCommand));

        #region Dynamic Category

        private DelegateCommand<object> selectMainCategoryCommand;

        public DelegateCommand<object> SelectMainCategoryCommand =>
            selectMainCategoryCommand ??
            (selectMainCategoryCommand = new DelegateCommand<object>(MainCategoryCommand));

        private DelegateCommand<object> selectSecondryCategoryCommand;

        public DelegateCommand<object> SelectSecondryCategoryCommand =>
            selectSecondryCategoryCommand ??
            (selectSecondryCategoryCommand = new DelegateCommand<object>(SecondryCategoryCommand));

        #endregion

        /// <summary>
        /// Does nothing without a selection. Otherwise it sends the selection on "SelectCategory",
        /// waits two seconds with IsBusy set, then goes back with the categoryId this page was
        /// opened with, not the selected category's id.
        /// </summary>
        private async void ClickSelectCommand()
        {
            try
            {
                var selectedCategory = SelectCategory;

                if (selectedCategory != null)
                {
                    IsBusy = true;
                    MessagingCenter.Send(this, "SelectCategory", selectedCategory);

                    if (_navigationService != null)
                    {
                        await Task.Delay(2000);

                        var navigationParameters = new NavigationParameters();

                        navigationParameters.Add("categoryId", categoryId);

                        // A category with Parent 0 pops only this page. Any other pops one page
                        // without parameters and then pops again, passing the parameters to the
                        // page two levels down.
                        if (selectedCategory.Parent == 0) //main category
                        {
                            await _navigationService.GoBackAsync(navigationParameters);
                        }
                        else
                        {
                            await NavigateToMainPage();
                            await _navigationService.GoBackAsync(navigationParameters);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The finally block clears IsBusy again, so it is false after both failure and
                // success.
                IsBusy = false;
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private Task<bool> NavigateToMainPage()
        {
            return _navigationService.GoBackAsync();
        }

        #region Dynamic logic

        /// <summary>
        /// Leaf categories (Children of 0) and non-Category arguments are ignored. A category with
        /// children opens the secondary page, titled with its own description and keyed by its id.
        /// </summary>
        private async void MainCategoryCommand(object objSelectedCategory)
        {
            var category = objSelectedCategory as Category;

            if (category != null && category.Children != 0)
            {
                var navParams = new NavigationParameters();
                navParams.Add("pageCategoryId", category.Id);
                navParams.Add("pageTitle", category.Description);

                await _navigationService
                    .NavigateAsync("CategorySecondaryPage", navParams);
            }
        }

        /// <summary>
        /// Unlike the main-category path, this reuses the current page's Title. The "../" prefix
        /// makes Prism remove the current page before pushing the dynamic page, so the stack does
        /// not deepen with each level.
        /// </summary>
        private async void SecondryCategoryCommand(object objSelectedCategory)
        {
            var category = objSelectedCategory as Category;

            if (category != null && category.Children != 0)
            {
                var navParams = new NavigationParameters();
                navParams.Add("pageCategoryId", category.Id);
                navParams.Add("pageTitle", Title);

                await _navigationService.NavigateAsync($"../{"CategoryDynamicPage"}", navParams);
            }
        }

        #endregion

        #region NavigationData

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // An empty parameter set leaves the title, the id and the list unchanged and triggers
            // no reload.
            if (parameters.Count > 0)
            {
                // A lowercase "pagetitle" key gets the localized "Select" prefix. Otherwise the
                // title is read as-is from the "pageTitle" key, and without either (as on a return
                // from a child page) it stays.
                Title = parameters.ContainsKey("pagetitle")
                    ? string.Format("{0} {1}", LocalizedResources.Instance.GetString("Select"), parameters["pagetitle"].ToString())
                    : parameters.ContainsKey("pageTitle") ? parameters["pageTitle"].ToString() : Title;

                // Without "pageCategoryId" the previous id is kept, so a return from a child page
                // reloads the same list. A value that is not an integer makes int.Parse throw
                // here.
                categoryId = parameters.ContainsKey("pageCategoryId")
                    ? int.Parse(parameters["pageCategoryId"].ToString())
                    : categoryId;

                LoadCategory(categoryId);
            }
        }

        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Removes subscriptions to "SelectCategory" that were registered with this type as the
            // sender.
            MessagingCenter.Unsubscribe<CategoryMainPageViewModel>(this, "SelectCategory");
        }

        #endregion

        #region API

        /// <summary>
        /// Always restarts at page 1 and replaces the whole collection rather than appending to it.
        /// Both an empty result and a failed call show the empty label, and a failure leaves the
        /// previous Categories in place.
        /// </summary>
        private async void LoadCategory(int Id)
        {
            IsBusy = true;
            await Task.Delay(100);
            try
            {
                PageNumber = 1;
                var category = _helpdeskService.GetCategoriesById(Id, PAGE_SIZE, PageNumber);
                Categories = new ObservableCollection<Category>(category.Categories);
                TotalCount = category.Count;

                IsCategoryEmptyLabelVisible = Categories.Count == 0;
            }
            catch (Exception ex)
            {
                IsCategoryEmptyLabelVisible = true;
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private DelegateCommand _LoadNextPageCommand;

        public DelegateCommand LoadNextPageCommand
        {
            get {
                if (_LoadNextPageCommand == null)
                    _LoadNextPageCommand = new DelegateCommand(LoadNextPage,CanLoadNextPage);

                return _LoadNextPageCommand;
            }
            set { _LoadNextPageCommand = value; }
        }

        /// <summary>
        /// With PAGE_SIZE 30 and TotalCount 75, loading is allowed after page 1 (30 &lt; 75) and
        /// after page 2 (60 &lt; 75), but not after page 3 (90 ≥ 75).
        /// </summary>
        private bool CanLoadNextPage() => TotalCount == -1 || PageNumber * PAGE_SIZE < TotalCount;

        private async void LoadNextPage()
        {
            IsBusy = true;
            await Task.Delay(100);
            try
            {
                // Requests the next page before PageNumber is incremented, so a failed call leaves
                // PageNumber unchanged and the same page is requested again next time.
                var category = _helpdeskService.GetCategoriesById(categoryId, PAGE_SIZE, PageNumber + 1);

                // The counter advances only after the fetch returns, which keeps it equal to the
                // last page actually received.
                PageNumber++;

                TotalCount = category.Count;

                foreach (var item in category.Categories)
                {
                    Categories.Add(item);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }

        }



        #endregion      

    }
}
