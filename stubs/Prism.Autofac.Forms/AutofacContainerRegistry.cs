// Stand-in for Prism.Autofac.Forms' container registry (Prism is not served): the registrations of
// IContainerRegistry made on an Autofac ContainerBuilder. Written from the app's callers only.
using Autofac;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Autofac
{
    internal class AutofacContainerRegistry : IContainerRegistry
    {
        private readonly ContainerBuilder _builder;

        public AutofacContainerRegistry(ContainerBuilder builder)
        {
            _builder = builder;
        }

        public void RegisterForNavigation<TView>() where TView : Page
        {
            _builder.RegisterType<TView>().Named<Page>(typeof(TView).Name);
        }

        public void RegisterForNavigation<TView, TViewModel>() where TView : Page
        {
            RegisterForNavigation<TView>();
            ViewModelLocationProvider.Register<TView, TViewModel>();
        }

        public void Register<TFrom, TTo>() where TTo : TFrom
        {
            _builder.RegisterType<TTo>().As<TFrom>();
        }

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            _builder.RegisterType<TTo>().As<TFrom>().SingleInstance();
        }
    }
}
