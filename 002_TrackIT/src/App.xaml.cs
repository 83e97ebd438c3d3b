/*
 * Starts the Prism app. It registers the navigable pages and the services with the container, and
 * maps the ticket, assignment, asset and note pages to view models chosen by the stored web API
 * version. It then picks the first page from the stored login state and passes sleep and resume
 * events to optional handlers. Prism calls RegisterTypes before OnInitialized, so those version
 * mappings are already in place when the first navigation resolves a page.
 */
using System;
using Prism.Mvvm;
using Prism;
using Autofac;
using Prism.Ioc;
using Prism.Navigation;
using TrackIT.ViewModels;
using TrackIT.Views;
using Prism.Autofac;
using Xamarin.Forms;

using Newtonsoft.Json;
using TrackIT.Models;
using TrackIT.DependencyServices;
using System.Diagnostics;
using Xamarin.Essentials;
using TrackIT.Utils;
using TrackIT.Helpers;
using Polly;

[assembly: Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]

namespace TrackIT
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Set from outside the class. OnSleep and OnResume call these with a null sender and empty
        /// EventArgs, and do nothing while they are null.
        /// </summary>
        public EventHandler OnResumeHandler = null;
        public EventHandler OnSleepHandler = null;

        /// <summary>
        /// Passes a null platform initializer to the base constructor, so no platform-specific
        /// types are registered through it.
        /// </summary>
        public App() : this(null) { }

        public App(IPlatformInitializer initializer) : base(initializer) { }
        
        public INavigationService pNavigationService { get; set; }

        /// <summary>
        /// Every page the app navigates to, by its type name, and the services the view models
        /// and pages take; the Category and AssetType pages share their main page's view model.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<DomainUrlPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<LanguagePage>();
            containerRegistry.RegisterForNavigation<SelectRolePage>();
            containerRegistry.RegisterForNavigation<HomePage>();
            containerRegistry.RegisterForNavigation<TicketsPage>();
            containerRegistry.RegisterForNavigation<SearchPage>();
            containerRegistry.RegisterForNavigation<AssetManagementPage>();
            containerRegistry.RegisterForNavigation<TicketDetailPage>();
            containerRegistry.RegisterForNavigation<AssignmentDetailPage>();
            containerRegistry.RegisterForNavigation<SolutionsPage>();
            containerRegistry.RegisterForNavigation<NotesPage>();
            containerRegistry.RegisterForNavigation<AddNotePage>();
            containerRegistry.RegisterForNavigation<CreateTicketPage>();
            containerRegistry.RegisterForNavigation<CreateAssignmentPage>();
            containerRegistry.RegisterForNavigation<CreateAssetPage>();
            containerRegistry.RegisterForNavigation<Views.CategoryView.CategoryMainPage, CategoryMainPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.CategoryView.CategorySecondaryPage, CategoryMainPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.CategoryView.CategoryDynamicPage, CategoryMainPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AssetTypeView.AssetTypeMainPage, AssetTypeMainPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AssetTypeView.AssetTypeSecondaryPage, AssetTypeMainPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AssetTypeView.AssetTypeDynamicPage, AssetTypeMainPageViewModel>();

            // RegisterSingleton gives every consumer one shared RequestService. The plain Register
            // calls below create a new instance on each resolve.
            containerRegistry.RegisterSingleton<Services.Request.IRequestService, Services.Request.RequestService>();
            containerRegistry.Register<Services.HelpDesk.IHelpDeskService, Services.HelpDesk.HelpDeskService>();
            containerRegistry.Register<Services.HelpDesk.v2019_02.IHelpDeskService_2019_02, Services.HelpDesk.v2019_02.HelpDeskService_2019_02>();
            containerRegistry.Register<Services.AssignmentOperation.IAssignmentService, Services.AssignmentOperation.AssignmentService>();
            containerRegistry.Register<Services.AssignmentOperation.v2019_02.IAssignmentService_2019_02, Services.AssignmentOperation.v2019_02.AssignmentService_2019_02>();
            containerRegistry.Register<Services.Asset.IAssetService, Services.Asset.AssetService>();
            // Registering the concrete class lets it be resolved by its own type as well as by its
            // interface. Each resolve still gets a separate instance. The Search and Solution
            // services below follow the same pattern.
            containerRegistry.Register<Services.Asset.AssetService, Services.Asset.AssetService>();
            containerRegistry.Register<Services.Device.IDeviceService, Services.Device.DeviceService>();
            containerRegistry.Register<Services.User.IUserService, Services.User.UserService>();
            containerRegistry.Register<Services.Note.INoteService, Services.Note.NoteService>();
            containerRegistry.Register<Services.Record.IRecordService, Services.Record.RecordService>();
            containerRegistry.Register<Services.Search.ISearchService, Services.Search.SearchService>();
            containerRegistry.Register<Services.Search.SearchService, Services.Search.SearchService>();
            containerRegistry.Register<Services.Solutions.ISolutionService, Services.Solutions.SolutionService>();
            containerRegistry.Register<Services.Solutions.SolutionService, Services.Solutions.SolutionService>();

            // A signed-in restart skips DomainUrlPage, so the server version's view models are
            // mapped here too.
            ReregisterTypes();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            OnSleepHandler?.Invoke(null, new EventArgs());
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            OnResumeHandler?.Invoke(null, new EventArgs());
        }

        /// <summary>
        /// Prism calls this after RegisterTypes. Because it is async void, nothing awaits it, and
        /// failures are handled only by the catch below.
        /// </summary>
        protected override async void OnInitialized()
        {
            try
            {
                // Runs first so the resource dictionary loaded from XAML exists before the
                // LoginFooterTemplate entry is added to it. The method group is passed as the
                // template's content factory.
                InitializeComponent();
                Resources["LoginFooterTemplate"] = new ControlTemplate(LoadButtonTemplate);
                /**
                 * Going to decide on the first page to navigate based on the login state. 
                 * If the user has been logged in, directly navigates to the ticket page, since we'll asume the 
                 * session is still alive.
                 * Otheerwise decide user should navigates to login page by api domain format.
                 * */

                Console.WriteLine($"Debug app {Preferences.ContainsKey("IsLogin")}");

                // The triple slash makes the URI absolute, so the navigation stack is replaced by
                // HomePage, then a NavigationPage, then TicketsPage. The pageName parameter
                // travels with that navigation.
                if (AuthManager.Instance.GetLoginIn())
                {
                    var url = "HomePage/NavigationPage/TicketsPage";
                    await NavigationService.NavigateAsync($"TrackIT:///{url}", 
                        new NavigationParameters("pageName=TicketsPage"));
                }
                else
                {
                    // The stored value is a string matched case-insensitively, so "True" or "true"
                    // opens LoginPage and anything else opens DomainUrlPage. A null value would
                    // make ToLower throw, and that exception ends in the catch below. Both
                    // branches store the Tech user type before navigating.
                    if (AuthManager.Instance.GetLoginInPage().ToLower().Contains("true"))
                    {
                        PreferenceManager.SetPrefernce("UserType", UserType.Tech);
                        await NavigationService.NavigateAsync("TrackIT:///LoginPage");   
                    }else
                    {
                        PreferenceManager.SetPrefernce("UserType", UserType.Tech);
                        await NavigationService.NavigateAsync("TrackIT:///DomainUrlPage");
                    }
                    
                }
                
            }
            catch (Exception e)
            {
                // Catches failures from loading resources or from either navigation and logs them,
                // so they do not escape the async void method.
                logger.Error(e, "Error while starting app.");
            }

        }

        /// <summary>
        /// Maps the version-dependent pages to view models through ViewModelLocationProvider.
        /// Because the method is public, it can run again after RegisterTypes, and each call
        /// registers the same page types with the mapping for the current version.
        /// </summary>
        public void ReregisterTypes()
        {
            string extractedVersion = AuthManager.Instance.GetWebAPIVersion();
            if (extractedVersion != null)
            {
                int pos = extractedVersion.LastIndexOf('.');
                if (pos >= 0)
                    extractedVersion = extractedVersion.Substring(0, pos);
            }
            else
            {
                extractedVersion = "";
            }

            //Register view-model-locator again with API's version 
            switch (extractedVersion)
            {
                // Uses the view models without a version suffix for four pages. CreateAssetPage
                // gets no mapping in this case.
                case "20.19.1":
                    ViewModelLocationProvider.Register<CreateTicketPage, CreateTicketPageViewModel>();
                    ViewModelLocationProvider.Register<CreateAssignmentPage, CreateAssignmentPageViewModel>();
                    ViewModelLocationProvider.Register<NotesPage, NoteViewModel>();
                    ViewModelLocationProvider.Register<AddNotePage, AddNotePageViewModel>();
                    break;
                // Uses the v2019_02 ticket and assignment view models, with the unsuffixed view
                // models for the asset and note pages.
                case "20.19.2":
                    ViewModelLocationProvider.Register<CreateTicketPage, ViewModels.v2019_02.CreateTicketPageViewModel_2019_02>();
                    ViewModelLocationProvider.Register<CreateAssignmentPage, ViewModels.v2019_02.CreateAssignmentViewModel_2019_02>();
                    ViewModelLocationProvider.Register<CreateAssetPage, CreateAssetPageViewModel>();
                    ViewModelLocationProvider.Register<NotesPage, NoteViewModel>();
                    ViewModelLocationProvider.Register<AddNotePage, AddNotePageViewModel>();
                    break;
                default:
                    ViewModelLocationProvider.Register<CreateTicketPage, ViewModels.v2019_02.CreateTicketPageViewModel_2019_02>();
                    ViewModelLocationProvider.Register<CreateAssignmentPage, ViewModels.v2019_02.CreateAssignmentViewModel_2019_02>();
                    ViewModelLocationProvider.Register<CreateAssetPage, ViewModels.v2019_03.CreateAssetPageViewModel_2019_03>();
                    ViewModelLocationProvider.Register<NotesPage, ViewModels.v2019_03.NoteViewModel_2019_03>();
                    ViewModelLocationProvider.Register<AddNotePage, ViewModels.v2019_03.AddNotePageViewModel_2019_03>();
                    break;
            }
        }
    }
}
