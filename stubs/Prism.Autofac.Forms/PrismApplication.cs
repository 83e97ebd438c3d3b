// Stand-in for Prism.Autofac.Forms' PrismApplication (Prism is not served): the base of the app's
// App. It builds an Autofac container from the platform initializer's and the app's
// registrations, creates pages by their registered names and view models through the container,
// each view model with a navigation service bound to its own page, then starts the app through
// OnInitialized. Written from the app's callers only.
using Autofac;
using Autofac.Features.ResolveAnything;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Autofac
{
    public abstract class PrismApplication : Application
    {
        private readonly IContainer _container;

        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            var builder = new ContainerBuilder();
            // View models and concrete services come from the container without a registration of
            // their own; pages only by their navigation names.
            builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource(type => !typeof(BindableObject).IsAssignableFrom(type)));
            var registry = new AutofacContainerRegistry(builder);
            initializer?.RegisterTypes(registry);
            RegisterTypes(registry);
            _container = builder.Build();

            ViewModelLocationProvider.DefaultViewModelFactory = (view, viewModelType) =>
                _container.Resolve(viewModelType, new TypedParameter(typeof(INavigationService), new PageNavigationService(CreatePage, (BindableObject)view)));
            NavigationService = new PageNavigationService(CreatePage, null);
            OnInitialized();
        }

        /// <summary>Navigates from what the application shows (absolute names replace it).</summary>
        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        private Page CreatePage(string name)
        {
            return _container.ResolveNamed<Page>(name);
        }
    }
}
