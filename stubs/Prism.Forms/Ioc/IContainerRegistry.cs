// Stand-in for Prism's IContainerRegistry and IPlatformInitializer (Prism is not served): the
// registrations that the app's RegisterTypes and a platform initializer make. Written from the
// app's callers only; Prism.Autofac.Forms implements it on an Autofac ContainerBuilder.
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>Makes TView reachable by navigation under its type name.</summary>
        void RegisterForNavigation<TView>() where TView : Page;

        /// <summary>As RegisterForNavigation&lt;TView&gt;, and maps TView to TViewModel.</summary>
        void RegisterForNavigation<TView, TViewModel>() where TView : Page;

        void Register<TFrom, TTo>() where TTo : TFrom;

        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
    }
}

namespace Prism
{
    using Prism.Ioc;

    /// <summary>A platform head's registrations, made before the app's own.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
